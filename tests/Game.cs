/*
 * Resets the game to the state of a new process and drives it frame by frame for xUnit tests.
 * Start points the prefs at a temp file and sets every writable static field of the game assembly
 * back to the values captured on the first call. It then clears recorded sounds and prefs, seeds
 * the random generator and builds the scene, optionally for the challenge whose Index matches.
 * Frames, Tap, Until and Squash all advance GameScene, so tests share these statics and run one at
 * a time, as the assembly attribute requires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as a fresh run of the program would, and drives it as a player does.</summary>
public static class Game
{
    /// <summary>
    /// Captured on the first Start call and reused by every later one, so each Start restores the
    /// values the statics held at that moment.
    /// </summary>
    private static Dictionary<FieldInfo, object> s_statics;

    public static void Start(int? challenge = null, string screen = "GameScreen", bool tutorialPlayed = true)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "game-prefs.txt"));
        // The game's statics back to their first values, as in a new process.
        if (s_statics == null)
        {
            s_statics = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(MainLogic).Assembly.GetTypes())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Constants and readonly statics cannot be set back, and fields of open
                    // generic types cannot be read without a type argument, so all three kinds are
                    // left out.
                    if (!field.IsLiteral && !field.IsInitOnly && !type.ContainsGenericParameters)
                    {
                        s_statics[field] = field.GetValue(null);
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> pair in s_statics)
        {
            pair.Key.SetValue(null, pair.Value);
        }
        AudioSource.Played.Clear();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("PLAYED_TUTORIAL", tutorialPlayed ? 1 : 0);
        // A fixed seed makes the generated level the same on every run, which the exact element
        // counts in the tests depend on.
        UnityEngine.Random.InitState(1);
        // Find gives null when no challenge has that Index, so Build then gets null, the same as
        // when no challenge is asked for.
        Build(challenge == null ? null : GameScene.LoadChallenges().Find(c => c.Index == challenge), screen);
    }

    public static void Build(Challenge challenge, string screen = "GameScreen")
    {
        GameScene.Build(challenge, screen);
    }

    public static void Frames(int frames, bool touch = false)
    {
        GameScene.Run(frames, touch);
    }

    public static void Tap(int taps)
    {
        // Each tap is one touched frame followed by one untouched frame, so the game sees a press
        // and a release; nine taps take 18 frames.
        for (int i = 0; i < taps; i++)
        {
            Frames(1, true);
            Frames(1);
        }
    }

    /// <summary>Runs frames until the condition holds, at most max of them.</summary>
    public static void Until(Func<bool> condition, int max = 3000, bool touch = false)
    {
        // The condition is checked before every frame and once more by the assert, so a condition
        // that already holds costs no frames, and one still false after max frames fails the test.
        for (int i = 0; i < max && !condition(); i++)
        {
            Frames(1, touch);
        }
        Assert.True(condition(), "not reached in " + max + " frames");
    }

    public static void Squash()
    {
        // Waits up to 3000 frames for the player to start dying, then up to 60 more for the popup.
        Until(() => GameScene.Player.IsDying());
        Until(() => PopupManager.IsShowing(), 60);
    }

    public static int Achievement(string name)
    {
        return AchievementManager.GetInstance().Get(name);
    }

    /// <summary>Runs with the skin's vars file replaced, then puts it back.</summary>
    public static void WithSkin(string vars, Action action)
    {
        // The shipped text is read before anything is written, so the finally block can put it
        // back even when the action throws.
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Skin", "vars.txt"), shipped = File.ReadAllText(path);
        try
        {
            File.WriteAllText(path, vars);
            action();
        }
        finally
        {
            File.WriteAllText(path, shipped);
        }
    }
}
