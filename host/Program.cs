using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;

// The start: loads the first scene and runs frames in time with the clock, reading the player's commands.
public static class Program
{
    static readonly Stopwatch Clock = Stopwatch.StartNew();
    static readonly List<(KeyCode key, double until)> HeldKeys = new List<(KeyCode, double)>();
    static double _waitUntil;
    static bool _quit;

    // the screen; the game's own log goes to the error stream, as a phone's log is not on its screen
    static readonly System.IO.TextWriter Screen = Console.Out;

    public static void Main()
    {
        Console.SetOut(Console.Error);
        Scenes.RegisterAll();
        var timeServer = new TimeServer();
        Environment.SetEnvironmentVariable("UNITY_HOSTS", "time-service.example=127.0.0.1:" + timeServer.Start());

        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        SceneManager.LoadScene("01_MainMenu");
        double next = Now;
        Engine.Frame();
        while (!_quit && !Engine.QuitRequested)
        {
            // one command a frame, as a player's taps come between frames
            string command;
            if (Now >= _waitUntil && commands.TryTake(out command))
                Run(command.Trim());
            if (_quit || (commands.IsCompleted && commands.Count == 0 && Now >= _waitUntil))
                break;
            Engine.Frame();
            for (int i = HeldKeys.Count - 1; i >= 0; i--)
            {
                if (Now < HeldKeys[i].until)
                    continue;
                Engine.SetKey(HeldKeys[i].key, false);
                HeldKeys.RemoveAt(i);
            }
            next += Engine.FrameTime;
            if (next > Now)
                Thread.Sleep(TimeSpan.FromSeconds(next - Now));
            else
                next = Now;
        }
        timeServer.Stop();
    }

    static double Now => Clock.Elapsed.TotalSeconds;

    static void Run(string command)
    {
        int space = command.IndexOf(' ');
        string verb = space < 0 ? command : command.Substring(0, space);
        string arg = space < 0 ? "" : command.Substring(space + 1).Trim();
        switch (verb)
        {
            case "":
                return;
            case "screen":
                Screen.Write(Engine.Describe());
                return;
            case "tap":
                Found(Engine.Tap(arg), "no active button or toggle named", arg);
                return;
            case "press":
                Found(Engine.Press(arg), "no active control named", arg);
                return;
            case "release":
                Found(Engine.Release(arg), "no active control named", arg);
                return;
            case "key":
                Key(arg);
                return;
            case "swipe":
                if (arg == "up" || arg == "down")
                    Engine.Swipe(arg == "up");
                else
                    Screen.WriteLine("swipe up or swipe down");
                return;
            case "wait":
                double seconds;
                if (double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    _waitUntil = Now + seconds;
                else
                    Screen.WriteLine("wait SECONDS");
                return;
            case "quit":
                _quit = true;
                return;
        }
        Screen.WriteLine("unknown command: " + command);
    }

    static void Key(string arg)
    {
        string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        KeyCode key;
        double seconds = 0;
        if (parts.Length == 0 || !Enum.TryParse(parts[0], true, out key) || !Enum.IsDefined(key)
            || (parts.Length > 1 && !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)))
        {
            Screen.WriteLine("key KEY [seconds]: no key " + arg);
            return;
        }
        Engine.SetKey(key, true);
        HeldKeys.Add((key, Now + seconds));
    }

    static void Found(bool found, string message, string name)
    {
        if (!found)
            Screen.WriteLine(message + " " + name);
    }
}
