// The scenes of the build, by index and name, as the build settings list them.
using UnityEngine;

public static class Scenes
{
    public static void RegisterAll()
    {
        Host.RegisterScene(0, "Loader", LoaderScene.Build);
        Host.RegisterScene(1, "Menu", MenuScene.Build);
    }
}
