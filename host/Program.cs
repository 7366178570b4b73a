/*
 * Hosts the game in a console. Main either runs the room editor example, or registers the scenes,
 * loads the main menu and calls Engine.Frame at the pace of Engine.FrameTime. A background thread
 * copies stdin lines into a BlockingCollection. The frame loop takes at most one command per
 * frame, and holds it back while a wait is pending or while it is a key command for a key released
 * in the frame just run. Run splits each command into a verb and argument, and its messages go to
 * Screen, the real stdout, because Console.Out is pointed at stderr. The loop ends on quit, on an
 * engine quit, or once input has ended with no command or wait left.
 */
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
    /// <summary>
    /// Waits, key holds and frame pacing all read Now from this one stopwatch.
    /// </summary>
    static readonly Stopwatch Clock = Stopwatch.StartNew();
    /// <summary>
    /// Each entry is a held key and the time to release it. Key replaces any earlier entry for the
    /// same key.
    /// </summary>
    static readonly List<(KeyCode key, double until)> HeldKeys = new List<(KeyCode, double)>();
    static readonly HashSet<KeyCode> Released = new HashSet<KeyCode>();
    /// <summary>
    /// No new command is taken while Now is below this time.
    /// </summary>
    static double _waitUntil;
    static bool _quit;

    // the screen; the game's own log goes to the error stream, as a phone's log is not on its screen
    static System.IO.TextWriter Screen;

    public static void Main(string[] args)
    {
        if (args.Length == 1 && args[0] == "room-editor") { RoomEditorExample.Run(); return; }
        Screen = Console.Out;
        // From here on, Console writes from the game go to stderr, and only writes through Screen
        // reach stdout.
        Console.SetOut(Console.Error);
        Scenes.RegisterAll();
        var timeServer = new TimeServer();
        // a UNITY_HOSTS given at the start is kept, and the time server is not started
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_HOSTS")))
            Environment.SetEnvironmentVariable("UNITY_HOSTS", "time-service.example=127.0.0.1:" + timeServer.Start());

        var commands = new BlockingCollection<string>();
        // A background thread, so one blocked in ReadLine does not keep the process alive.
        // CompleteAdding at end of input lets the loop see IsCompleted.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        SceneManager.LoadScene("01_MainMenu");
        double next = Now;
        // One frame runs before any command is read.
        Engine.Frame();
        string command = null;
        while (!_quit && !Engine.QuitRequested)
        {
            // one command a frame, as a player's taps come between frames; a key let go stays up one frame
            if (command == null && Now >= _waitUntil && commands.TryTake(out command))
                command = command.Trim();
            // A held-back key command stays in command and is retried next iteration, after
            // Released has been refilled by that frame.
            if (command != null && !(command.StartsWith("key ") && ParseKey(command.Substring(4), out KeyCode key, out _) && Released.Contains(key)))
            {
                Run(command);
                command = null;
            }
            // A trailing "wait 2" still lets 2 seconds of frames run before the loop exits.
            if (_quit || (command == null && commands.IsCompleted && commands.Count == 0 && Now >= _waitUntil))
                break;
            Engine.Frame();
            Released.Clear();
            // FindAll returns a copy, so HeldKeys can be changed inside the loop. For "key Space
            // 0.5" sent at Now = 3, the key goes up at the first check after 3.5.
            foreach (var held in HeldKeys.FindAll(h => Now >= h.until))
            {
                Engine.SetKey(held.key, false);
                HeldKeys.Remove(held);
                Released.Add(held.key);
            }
            next += Engine.FrameTime;
            // If the frames have fallen behind, next resets to Now, so the loop does not run extra
            // frames to catch up.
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
            case "type":
                Found(TypeText(arg), "no active input field named", arg);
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
                // Parsing uses the invariant culture, so "1.5" reads the same under any locale.
                if (double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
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

    // type NAME TEXT: the longest leading words that name an active input field, the rest is its new text (may be empty)
    static bool TypeText(string arg)
    {
        // The name is tried longest first. "Name Input Sir Lancelot" tries the whole string with
        // empty text, then "Name Input Sir" with "Lancelot", then "Name Input" with "Sir
        // Lancelot". The loop stops when no earlier space remains.
        for (int end = arg.Length; end > 0; end = arg.LastIndexOf(' ', end - 1))
        {
            if (Engine.TypeText(arg.Substring(0, end), end < arg.Length ? arg.Substring(end + 1) : ""))
                return true;
        }
        return false;
    }

    static void Key(string arg)
    {
        if (!ParseKey(arg, out KeyCode key, out double seconds))
        {
            Screen.WriteLine("key KEY [seconds]: no key " + arg);
            return;
        }
        // With no seconds given, the hold time is 0, so the key is released after the next frame.
        // Repeating a key restarts its hold.
        Engine.SetKey(key, true);
        HeldKeys.RemoveAll(h => h.key == key);
        HeldKeys.Add((key, Now + seconds));
    }

    static bool ParseKey(string arg, out KeyCode key, out double seconds)
    {
        string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        seconds = 0;
        key = KeyCode.None;
        // One or two parts are allowed, and the key name is matched case-insensitively. IsDefined
        // rejects numeric text such as "9999", which TryParse accepts.
        return parts.Length > 0 && parts.Length < 3 && Enum.TryParse(parts[0], true, out key) && Enum.IsDefined(key)
            && (parts.Length == 1 || double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds));
    }

    static void Found(bool found, string message, string name)
    {
        if (!found)
            Screen.WriteLine(message + " " + name);
    }
}
