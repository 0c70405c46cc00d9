using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;
using GoogleMobileAds.Api;
using GooglePlayGames;
using NotificationSystem;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh launch of the game through the example's scenes: prefs in a temporary folder,
/// a fixed random seed, the plug-ins' process-wide state begun anew. What the game and the stand-ins
/// print is kept in Log, and a script that throws inside a message fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "cube-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(log);
        EngineHost.Reset();
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        Time.timeScale = 1;
        foreach (var type in new[] { typeof(RewardBasedVideoAd), typeof(PlayGamesPlatform) })
            type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ((System.Collections.IDictionary)typeof(EventManager).GetField("listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        Analytics.events.Clear();
        GameAnalytics.events.Clear();
        LocalNotification.notifications.Clear();
    }

    protected string Log => log.ToString();

    /// <summary>Launches from "Loading"; unless asked for the tutorial, it is saved as finished first.</summary>
    protected void Launch(bool tutorial = false)
    {
        if (!tutorial)
            ObscuredPrefs.SetBool("TutorialFinished", true);
        Program.Launch(folder);
    }

    /// <summary>Launches the main scene and starts a run with the Play button.</summary>
    protected void StartRun()
    {
        Launch();
        Do("play");
    }

    /// <summary>One line of the example's commands; half a second of frames follows unless it waits.</summary>
    protected string Do(string line) => Program.Execute(line);

    protected void Run(float seconds) => EngineHost.Run(seconds);

    protected GameManager Game => GameManager.instance;
    protected UiManager Ui => UiManager.instance;
    protected Player Cube => GameManager.instance.Player;

    /// <summary>The main-path tile numbered id.</summary>
    protected Platform Tile(int id) => PathManager.instance.platformList.Find(p => p.line.isMainPath && p.id == id);

    /// <summary>The key of a step on the grid.</summary>
    protected static string Dir(Vector3 d) => d.x > 0 ? "right" : d.x < 0 ? "left" : d.z > 0 ? "up" : "down";

    /// <summary>The key that leads from the cube's cell to the main-path tile numbered one more.</summary>
    protected string NextKey() => Dir(Tile(Cube.currentId + 1).order - Cube.currentOrder);

    public void Dispose()
    {
        EngineHost.Reset();
        Console.SetOut(console);
        Directory.Delete(folder, true);
        Assert.DoesNotContain("Exception: ", Log);
    }
}
