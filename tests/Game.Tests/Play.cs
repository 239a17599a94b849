// How the tests play the host's scenes: a fresh start, taps and drags as a finger makes them, the log lines heard.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public static class Play
{
    // One frame: Engine.Run(Frame) steps once.
    public const float Frame = 1f / 30;

    // All state reset, with a new data folder, which it returns.
    public static string Setup()
    {
        // A new GUID folder for every reset, so that tests never share saved data.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        HostApp.Setup(dir);
        return dir;
    }

    // A fresh start of the scene run for `wait` seconds; `before` runs between the reset and the start.
    public static string Begin(string scene, float wait, Action before = null)
    {
        string dir = Setup();
        // Runs before the scene starts, so prefs set here are read by the scene's start-up.
        before?.Invoke();
        Engine.Start(scene);
        Engine.Run(wait);
        return dir;
    }

    public static void Tap(string path, float wait = Frame)
    {
        Tap(Kit.Find(path), wait);
    }

    // Press and release a frame apart, then `wait` seconds.
    public static void Tap(GameObject go, float wait = Frame)
    {
        Assert.NotNull(go);
        Engine.PointerDown(go, Kit.ScreenPoint(go));
        Engine.Step();
        Engine.PointerUp();
        Engine.Run(wait);
    }

    // The pressed pointer moves in a line to `to`, a step a frame.
    public static void Move(Vector2 from, Vector2 to, int frames)
    {
        // Starting at 1, the first move is already a step away and the last lands exactly on `to`.
        // When frames is 0, nothing moves.
        for (int i = 1; i <= frames; i++)
        {
            Engine.PointerMove(Vector2.Lerp(from, to, i / (float)frames));
            Engine.Step();
        }
    }

    // Pressed, moved to the screen point `to` in `frames` frames (the first comes with the press), released, `wait` s.
    public static void Drag(string path, Vector2 to, int frames, float wait)
    {
        GameObject go = Kit.Find(path);
        Vector2 from = Kit.ScreenPoint(go);
        Engine.PointerDown(go, from);
        Move(from, to, frames);
        Engine.PointerUp();
        Engine.Run(wait);
    }

    // Pressed, moved onto `to` in 1 s, zigzagged down to's box for `seconds`, released, `wait` s.
    public static void Drag(string path, string to, float seconds, float wait = 1.5f)
    {
        GameObject go = Kit.Find(path), target = Kit.Find(to);
        Vector2 from = Kit.ScreenPoint(go), c = Kit.ScreenPoint(target), h = Kit.ScreenHalfSize(target);
        Engine.PointerDown(go, from);
        Engine.Step();
        // 30 frames at Frame is one second.
        Move(from, c, 30);
        int frames = Mathf.RoundToInt(seconds * 30);
        for (int f = 0; f < frames; f++)
        {
            // x zigzags across the box with a period of 24 frames, while y falls from the top edge
            // (c.y + h.y) towards the bottom edge.
            Engine.PointerMove(new Vector2(c.x + h.x * Wave(f / 24f), c.y + h.y * (1 - 2f * f / frames)));
            Engine.Step();
        }
        Engine.PointerUp();
        Engine.Run(wait);
    }

    // triangle wave in [-1, 1], starting at 0 (across the box and back in 24 frames)
    static float Wave(float t)
    {
        // Wave(0): p = 0.25 gives 0; Wave(0.25): p = 0.5 gives 1; Wave(0.75): p = 0 gives -1.
        float p = (t + 0.25f) % 1;
        return p < 0.5f ? 4 * p - 1 : 3 - 4 * p;
    }

    // How many log lines end with the text ("sound hair/6", "scene MapPage", "ad video").
    public static int Heard(string text)
    {
        // The leading space makes the text match from a word start, so "Map/0" does not match a
        // line ending "xMap/0".
        return Engine.Lines.Count(l => l.EndsWith(" " + text));
    }

    public static bool Active(string path)
    {
        GameObject go = Kit.Find(path);
        return go != null && go.activeInHierarchy;
    }
}
