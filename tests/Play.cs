// Test helper: each test plays with prefs of its own, drives the scenes as the player builds them
// through the player's own commands, and fails on any error a script raised.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    static bool registered;
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected Play()
    {
        if (!registered) { Scenes.Register(); registered = true; }
        PlayerPrefs.Use(Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt"));
        Time.timeScale = 1;
        Engine.Errors.Clear();
        Console.SetOut(output);
    }

    public virtual void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(Engine.Errors);
    }

    protected static void Do(params string[] commands) { foreach (var c in commands) Program.Run(c); }
    protected static void Frames(int n) => Engine.Frames(n);
    protected static void Load(string scene) { Engine.Load(scene); Engine.Frame(); }
    protected static T Main<T>() => Camera.main.GetComponent<T>();
    protected static bool Shows(string line) => Program.Screen().Contains(line);
    protected static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

    protected static T Find<T>() where T : Component
    {
        foreach (var go in Engine.Objects) { var c = go.GetComponent<T>(); if (c) return c; }
        return null;
    }
}
