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
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected Play()
    {
        if (!registered) { Scenes.Register(); registered = true; }
        PlayerPrefs.Use(prefs);
        Time.timeScale = 1;
        Input.touches = new Touch[0];
        Input.acceleration = Vector3.zero;
        Engine.Errors.Clear();
        Console.SetOut(output);
    }

    public virtual void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
        Assert.Empty(Engine.Errors);
    }

    protected static UI_elements Ui => Scene<UI_elements>();
    protected static mode_game Mode => Scene<mode_game>();
    protected static GameObject Player => Ui.car_target[0];
    protected static GameObject Car(int slot) => Ui.car_target[slot];

    protected static void Race(string track, int mode, int goal = 5, int car = 0, int control = 0)
    {
        PlayerPrefs.SetString("name_pleyer", "Bob");
        PlayerPrefs.SetInt("id_car_select", car);
        PlayerPrefs.SetInt("mode_game", mode);
        PlayerPrefs.SetInt("game_goal", goal);
        PlayerPrefs.SetInt("control", control);
        Load(track);
    }

    protected static void Go() => Do("click click_to_continue", "frames 245");

    protected static int Id(int slot) => Car(slot).GetComponent<RCCCarControllerV2>().ID_Car;
    protected static weaponry Arms(int slot) => Car(slot).GetComponent<weaponry>();

    // Rivals hold still where a test puts them, relative to the player's car.
    protected static void Hold(int slot, Vector3 local)
    {
        Car(slot).GetComponent<RCCCarControllerV2>().canControl = false;
        Car(slot).transform.position = Player.transform.position + Player.transform.rotation * local;
        Car(slot).transform.rotation = Player.transform.rotation;
    }

    // One rival held ahead of the player, the others out of the way.
    protected static void Target(Vector3 ahead)
    {
        Hold(1, ahead);
        for (int i = 2; i < 5; i++) Hold(i, new Vector3(-60 * i, 0, -60));
    }

    protected static void HoldAll()
    {
        for (int i = 1; i < 5; i++) Hold(i, new Vector3(60 * i - 150, 0, 60));
    }

    // What a rocket of the player's (or of the car in slot by) does to a car it hits.
    protected static void Rocket(int slot, float damage, int by = 0)
    {
        Car(slot).transform.SendMessage("ApplyDamage", damage);
        Arms(slot).id_car_clash = Id(by);
    }

    protected static bool Until(System.Func<bool> done, int seconds)
    {
        for (int i = 0; i < seconds * 10 && !done(); i++) Frames(6);
        return done();
    }

    // A later start of the menu: past the first launch, car 0 owned, the player named.
    protected static void Garage()
    {
        PlayerPrefs.SetInt("first_start_game", 1);
        PlayerPrefs.SetInt("buy_car_0", 1);
        PlayerPrefs.SetString("name_pleyer", "Bob");
        Load("menu");
        Frames(1);
    }

    protected static void Do(params string[] commands) { foreach (var c in commands) Program.Run(c); }
    protected static void Frames(int n) => Engine.Frames(n);
    protected static void Load(string scene) { Engine.Load(scene); Engine.Frame(); }
    protected static T Scene<T>() => Camera.main.GetComponent<T>();
    protected static bool Shows(string line) => Program.Screen().Contains(line);
    protected static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

    protected static T Find<T>() where T : Component
    {
        foreach (var go in Engine.Objects) { var c = go.GetComponent<T>(); if (c) return c; }
        return null;
    }
}
