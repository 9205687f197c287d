// The program as the tests start it: a fresh engine, the example's scenes, saved data in a new folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    public static string Start(bool boot = true)
    {
        string dir = Path.Combine(Path.GetTempPath(), "ck-tests", Guid.NewGuid().ToString("N"));
        Host.Quiet = true;
        Host.Reset(dir);
        UnityEngine.Random.seed = 1;
        Scenes.RegisterAll();
        if (boot) { Host.Boot(); Host.Run(2f); }
        return dir;
    }

    // A finger taps the screen at x, y; then the game runs on for wait seconds.
    public static void Tap(float x, float y, float wait = 1f) { Host.Tap(x, y); Host.PlayInput(); Host.Run(wait); }
}
