using System;
using System.Collections.Generic;
using System.Reflection;
using Game;
using UnityEngine;
using Xunit;

// The engine's and the game's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays scene "1" built from the basics (camera, credits, canvas) and the parts a test names.</summary>
static class Play
{
    public static void Scene(Action build, bool start = true)
    {
        Host.Reset();
        // A new run of the game: the canvas of the last run is gone, and so is its static state.
        typeof(CanvasUI).GetField("_isInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Global.notStart = true;
        Global.isWin = false;
        Global.resetPos();
        Global.AllEnemies = new Dictionary<int, Enemy>();
        Global.BornTriggers = new Dictionary<int, BornTrigger>();
        Host.Register(Constant.SCENE_NAME, () => { Level.Basics(); build(); });
        Host.Load(Constant.SCENE_NAME);
        if (start) Seconds(2.4f);
    }

    public static void Seconds(float seconds) { Host.Step((int)Math.Round(seconds / 0.02f)); }

    /// <summary>Holds the key for a frame, then lets it go: GetKeyUp is true on that second frame.</summary>
    public static void Press(KeyCode key)
    {
        Host.Hold(key);
        Host.Step();
        Host.Hold();
        Host.Step();
    }

    /// <summary>Puts one object onto another and steps a frame, as the physics would bring them together.</summary>
    public static void Touch(Component mover, Component target)
    {
        mover.transform.position = target.transform.position;
        Host.Step();
    }

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
    }
}
