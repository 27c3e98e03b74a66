// The start: does Unity's part for the game's scripts. Loads the scene named on the command line
// (default menu), runs frames and passes on the user's taps, read one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.Load(args.Length > 0 ? args[0] : "menu");
        Run("frames 1");
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "frames": Engine.Frames(int.Parse(w[1])); Show(); break;
            case "click": Click(w[1], w.Length > 2 ? new object[] { int.Parse(w[2]) } : new object[0]); break;
            case "pointer": if (Find(w[2]) is GameObject target) Pointer(w[1], target); break;
            case "set": if (Find(w[1]) is GameObject field) Set(field, line.Substring(line.IndexOf(w[1]) + w[1].Length).Trim()); break;
            case "touch":
                Input.touches = new[] { new Touch { position = new Vector2(F(w[1]), F(w[2])), deltaPosition = new Vector2(F(w[3]), F(w[4])), phase = TouchPhase.Moved } };
                break;
            case "release": Input.touches = new Touch[0]; break;
            case "tilt": Input.acceleration = new Vector3(F(w[1]), 0, 0); break;
            case "show": Show(); break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    static GameObject Find(string name)
    {
        foreach (var go in Engine.Objects) if (go.name == name) return go;
        Console.WriteLine("no object " + name);
        return null;
    }

    // A UI button: calls the public method of the active component that has it.
    static void Click(string method, object[] args)
    {
        foreach (var go in Engine.Objects)
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                var m = b.GetType().GetMethod(method);
                if (m == null || !b.enabled || m.GetParameters().Length != args.Length) continue;
                try { m.Invoke(b, args); }
                catch (System.Reflection.TargetInvocationException e) { Engine.Errors.Add(e.InnerException); Console.Error.WriteLine(e.InnerException); }
                return;
            }
        Console.WriteLine("no button " + method);
    }

    // The event system: a finger put on the object (down: enter, then down) or lifted from it (up: up,
    // then exit), or sliding on or off it (enter, exit).
    static void Pointer(string kind, GameObject go)
    {
        var data = new PointerEventData();
        if (kind == "enter" || kind == "down") foreach (var h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
        if (kind == "down") foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        if (kind == "up") foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        if (kind == "exit" || kind == "up") foreach (var h in go.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
    }

    // The user edits a field, slider, toggle or dropdown.
    static void Set(GameObject go, string value)
    {
        var input = go.GetComponent<InputField>();
        if (input) input.text = value;
        var slider = go.GetComponent<Slider>();
        if (slider) slider.value = F(value);
        var toggle = go.GetComponent<Toggle>();
        if (toggle) toggle.isOn = value == "1" || value.ToLower() == "true";
        var dropdown = go.GetComponent<Dropdown>();
        if (dropdown) dropdown.value = int.Parse(value);
    }

    // The screen: each active text and image fill.
    public static List<string> Screen()
    {
        var lines = new List<string>();
        foreach (var go in Engine.Objects)
        {
            var text = go.GetComponent<Text>();
            if (text && text.enabled && text.text != "") lines.Add(go.name + ": " + text.text);
            var image = go.GetComponent<Image>();
            if (image && image.enabled) lines.Add(go.name + ": fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        return lines;
    }

    static void Show()
    {
        Console.WriteLine("--- " + Engine.LoadedLevel);
        foreach (var l in Screen()) Console.WriteLine(l);
    }
}
