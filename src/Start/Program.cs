using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's start: builds the scene a Unity player would load, then hands over to the console
/// host.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Boot();
        ConsoleHost.Run(System.Console.In, System.Console.Out);
    }

    /// <summary>
    /// Builds a fresh scene; tests call it before driving the host.
    /// </summary>
    public static void Boot()
    {
        Engine.ResetScene();
        Resources.Clear();

        // The project's layer table.
        LayerMask.SetLayers(new Dictionary<string, int>
        {
            { "Ground", 8 },
            { "Wall", 9 },
            { "Player", 10 },
            { "Obstances", 11 },
            { "Door", 12 },
            { "Bone", 13 },
        });

        Levels.Register();

        Engine.BeginBuild();
        GameScene.Build();
        Engine.EndBuild();

        ConsoleHost.Views = OpenViews;
        ConsoleHost.LevelObjects = LevelRoots;
    }

    /// <summary>
    /// Open popups from the top of the stack, then the current screen.
    /// </summary>
    static IList<GameObject> OpenViews()
    {
        List<GameObject> views = new List<GameObject>();
        if (PopupManager.Instance != null)
        {
            foreach (BasePopup pop in PopupManager.Instance.stack)
            {
                if (pop != null && pop.gameObject.activeInHierarchy)
                {
                    views.Add(pop.gameObject);
                }
            }
        }
        if (ScreenManager.Instance != null && ScreenManager.Instance.CurrScr != null)
        {
            views.Add(ScreenManager.Instance.CurrScr.gameObject);
        }
        return views;
    }

    /// <summary>
    /// The loaded level: scene roots named "Level_...".
    /// </summary>
    static IEnumerable<GameObject> LevelRoots()
    {
        List<GameObject> levels = new List<GameObject>();
        foreach (GameObject go in Engine.SceneRoots())
        {
            if (go.name.StartsWith("Level_"))
            {
                levels.Add(go);
            }
        }
        return levels;
    }
}
