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
    // A material named tex showing Tex(tex); null: no texture. "Diffuse" and "Transparent/Diffuse" have the same properties.
    public static Material Mat(string tex) { return new Material(Shader.Find("Transparent/Diffuse")) { name = tex, mainTexture = tex == null ? null : Tex(tex) }; }
    // A textured quad, on its parent's layer.
    public static GameObject Shown(string name, Transform parent, Vector3 p, Vector3 scale, string tex)
    {
        var go = Obj(name, parent, p.x, p.y, p.z);
        go.transform.localScale = scale;
        go.Add<MeshRenderer>().sharedMaterial = Mat(tex);
        if (parent != null) go.layer = parent.gameObject.layer;
        return go;
    }
    // Missing sound: a blank clip of the given length, and an object with a source that does not play it on awake.
    public static AudioClip Snd(string name, float seconds = 0.1f) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }
    public static AudioSource Sound(string name, Transform parent, float seconds = 0.1f)
    {
        return Obj(name, parent).Add<AudioSource>(a => { a.clip = Snd(name, seconds); a.playOnAwake = false; });
    }
    public static AnimationCurve Ramp(float from, float to) { return AnimationCurve.Linear(0f, from, 1f, to); }
    // endEvent: the function called when the clip ends.
    public static AnimationClip Clip(string name, float length, string endEvent = null)
    {
        var c = new AnimationClip { name = name, length = length };
        if (endEvent != null) c.AddEvent(new AnimationEvent { time = length, functionName = endEvent });
        return c;
    }
}
