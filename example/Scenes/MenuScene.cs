// Scene 1 "Menu": the objects the Menu scene file holds.
using UnityEngine;

public static class MenuScene
{
    public static void Build()
    {
        Kit.Obj("Main Camera").Add<Camera>().tag = "MainCamera";
        Kit.Obj("MenuGUI").Add<MenuGUI>();
    }
}
