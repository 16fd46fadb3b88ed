using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the scene as the start program does, each time with its own saved prefs, and drives it
/// with the program's typed commands.
/// </summary>
static class Game
{
    public static string Screen;

    public static LevelItem Level
    {
        get { return MapController.Instance.CurLevelItem; }
    }

    public static Police Guard
    {
        get { return Level.listPolice[0]; }
    }

    public static PlayerController Player
    {
        get { return PlayerController.instance; }
    }

    /// <summary>
    /// A new launch: the statics of the last scene are let go, as a new process would.
    /// </summary>
    public static void Launch(string prefs = "")
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, prefs.Replace(' ', '\n'));
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
        Engine.Reset();
        Static(typeof(UIManager), "instance").SetValue(null, null);
        Static(typeof(GameManager), "OnChangeGameState").SetValue(null, null);
        Static(typeof(GameManager), "OnGoldChange").SetValue(null, null);
        Static(typeof(LevelItem), "OnProgressChange").SetValue(null, null);
        ((IDictionary)Static(typeof(PoolManager), "listPool").GetValue(null)).Clear();
        ((IDictionary)Static(typeof(PoolManager), "listQueue").GetValue(null)).Clear();
        ((IDictionary)Static(typeof(ResourcesManager), "dicResources").GetValue(null)).Clear();
        Scene.Load();
        Engine.Frame();
        Screen = Host.Screen();
    }

    static FieldInfo Static(Type type, string name)
    {
        return type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
    }

    /// <summary>
    /// Launches, lets the car drive in and presses start.
    /// </summary>
    public static void Play(string prefs = "")
    {
        Launch(prefs);
        Do("wait 1.5", "click MainUI/btnStart");
    }

    public static string Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Screen = Host.Execute(command);
        }
        return Screen;
    }

    public static Transform Ui(string path)
    {
        return GameObject.Find("UIRoot").transform.Find("Canvas/" + path);
    }

    public static Transform Box(int index)
    {
        return Level.transform.Find("Boxes/box" + index);
    }

    /// <summary>
    /// Counts the first boxes as hit, steps 2.5 away from the car and back into it, and waits for
    /// the exit drive and the result.
    /// </summary>
    public static void ReachCar(int boxes)
    {
        Play();
        for (int i = 0; i < boxes; i++)
        {
            Level.OnTrigger(Box(i));
        }
        Player.transform.position = new Vector3(1, 0, 0);
        Engine.Frame();
        Player.transform.position = new Vector3(-1.5f, 0, 0);
        Do("wait 2");
    }

    public static string Output(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return output.ToString();
    }

    public static void WithSetting(string name, string value, Action action)
    {
        Environment.SetEnvironmentVariable(name, value);
        try
        {
            action();
        }
        finally
        {
            Environment.SetEnvironmentVariable(name, null);
        }
    }
}
