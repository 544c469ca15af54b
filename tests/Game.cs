/*
 * Wraps the Host engine for tests, with static state shared by every test. Start resets the host
 * and the game's static score, multiplier and pause flags, chooses a PlayerPrefs file and loads a
 * scene. Run advances frames with keys held. Find and Get read the scene, and Errors filters the
 * log.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene as the example builds it, on a fresh engine with its own PlayerPrefs file, and plays it.
static class Game
{
    public static string Prefs;

    public static void Start(string scene, bool keepPrefs = false)
    {
        Host.Reset();
        if (!keepPrefs)
        {
            // A fresh temp file gives each test empty PlayerPrefs. With keepPrefs, the previous
            // path is reused, so a second Start in the same test reads back what was saved.
            Prefs = Path.GetTempFileName();
        }
        Host.PrefsFile = Prefs;
        MainMenu.paused = false;
        ScoreCounter.Score = 0;
        ScoreCounter.ScoreMulti = 1;
        Example.Scenes.Register();
        Host.LoadScene(scene);
    }

    public static void Run(int frames, params KeyCode[] keys)
    {
        // Keys stay held for every frame of the run and are released by the empty Hold afterwards.
        Host.Hold(keys);
        for (int i = 0; i < frames; i++)
        {
            Host.Frame();
        }
        Host.Hold();
    }

    public static GameObject Find(string path) => Host.Find(path);

    public static T Get<T>(string path) where T : class => Host.Find(path).GetComponent<T>();

    /// <summary>
    /// Only log lines starting with "Error" or "Exception" are returned.
    /// </summary>
    public static List<string> Errors() => Host.TakeLog().FindAll(l => l.StartsWith("Error") || l.StartsWith("Exception"));
}
