using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Engine state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh, with its own PlayerPrefs file, and drives it through the
/// console host's own calls.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs_" + Guid.NewGuid().ToString("N") + ".json");
    protected readonly List<string> log = new List<string>();

    protected GameTest()
    {
        Engine.Out = TextWriter.Null;
        Engine.Logged += log.Add;
        PlayerPrefs.UseFile(prefsFile);
        Services.Store.Reset();
        Services.Analytics.Reset();
        Application.lastOpenedURL = null;
        Start();
    }

    /// <summary>
    /// Starts the program as the player would, keeping the saved progress.
    /// </summary>
    protected void Start()
    {
        Program.Boot();
        Wait(1f);
    }

    protected static string Tap(string name, int n = 1)
    {
        string r = ConsoleHost.Tap(name, n);
        Assert.StartsWith("tapped", r);
        return r;
    }

    protected static void Swipe(float x1, float y1, float x2, float y2)
    {
        ConsoleHost.Swipe(x1, y1, x2, y2);
    }

    protected static void Wait(float seconds)
    {
        ConsoleHost.Wait(seconds);
    }

    protected static string Show()
    {
        return ConsoleHost.Show();
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public void Dispose()
    {
        Engine.Logged -= log.Add;
        Engine.ResetScene();
        File.Delete(prefsFile);
        // The engine logs what a script threw as "SomeException: message"; no run may throw.
        Assert.DoesNotContain(log, l => Regex.IsMatch(l, @"^\w*Exception: "));
    }
}
