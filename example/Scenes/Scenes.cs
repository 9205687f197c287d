// The scenes of the build, by index and name, as the build settings list them.
using UnityEngine;

public static class Scenes
{
    public static void RegisterAll()
    {
        Host.RegisterScene(0, "Loader", LoaderScene.Build);
        Host.RegisterScene(1, "Menu", MenuScene.Build);
        Host.RegisterScene(2, "Level 1", () => LevelScene.Build(eLevelID.Bar));
        Host.RegisterScene(3, "Level 2", () => LevelScene.Build(eLevelID.Winter));
        Host.RegisterScene(4, "Minicans", MinicansScene.Build);
        Host.RegisterScene(5, "Promo", PromoScene.Build);
    }
}
