// Helpers the scene builders share: objects, components with their inspector values, blank placeholder art.
using System;
using UnityEngine;

public static class Kit
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }
    public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        if (set != null) set(c);
        return c;
    }
    // A file in the data folder, as a URL: where runs and tests point the code's download URLs.
    public static string DataUrl(string file) { return "file://" + System.IO.Path.Combine(Application.persistentDataPath, file); }
    // Missing art: a blank texture with the asset's name.
    public static Texture2D Tex(string name, int w = 4, int h = 4) { return new Texture2D(w, h) { name = name }; }
    public static AnimationCurve Ramp(float from, float to) { return AnimationCurve.Linear(0f, from, 1f, to); }
    public static AnimationClip Clip(string name, float length)
    {
        return new AnimationClip { name = name, length = length };
    }
}
