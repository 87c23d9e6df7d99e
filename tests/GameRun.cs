using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through its own start, as the host does, with PlayerPrefs in a folder of its own
/// and the static singletons of an earlier run forgotten.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "cnb-test-" + Guid.NewGuid().ToString("N"));

    public GameRun()
    {
        Directory.CreateDirectory(DataPath);
        Restart();
    }

    /// <summary>A new launch of the program on the same saved data.</summary>
    public void Restart()
    {
        EngineHost.Reset(DataPath);
        ForgetSingletons();
        CNBGameStart.Register();
        SceneManager.LoadScene(CNBGameStart.LoadingScene);
    }

    public void Seconds(float seconds)
    {
        EngineHost.RunSeconds(seconds);
    }

    /// <summary>Runs frames until the condition holds; fails after the given game seconds.</summary>
    public void Until(Func<bool> condition, float seconds = 30f)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < seconds * 60f, "the game did not get there in " + seconds + " s");
            EngineHost.RunFrames(1);
        }
    }

    /// <summary>Waits for the home view and closes the popups that arrive with it, as a player does.</summary>
    public void Home()
    {
        Until(() => Find<CNBView.CNBHomeView>() != null);
        do
        {
            EngineHost.RunSeconds(1f);
        }
        while (EngineHost.Click("CloseBtn"));
    }

    public void Click(string name)
    {
        Assert.True(EngineHost.Click(name), "nothing to click named " + name);
        EngineHost.RunFrames(1);
    }

    public string Screen()
    {
        return EngineHost.Screen();
    }

    public static T Find<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    private static void ForgetSingletons()
    {
        Assembly game = typeof(CNBGameStart).Assembly;
        foreach (Type type in game.GetTypes().Concat(typeof(EngineHost).Assembly.GetTypes()))
        {
            Type singleton;
            if (type.ContainsGenericParameters)
            {
                continue;
            }
            try
            {
                singleton = game.GetType("Singleton`1").MakeGenericType(type);
            }
            catch (ArgumentException)
            {
                continue;
            }
            singleton.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        typeof(NotificationCenter).GetField("_defaultCenter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public void Dispose()
    {
        EngineHost.Reset(DataPath);
        Directory.Delete(DataPath, true);
    }
}
