// Stand-in for the Unity player and the phone: a console host that reads commands from standard
// input (tap, swipe, wait, show, quit), runs frames and writes what the player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class ConsoleHost
    {
        /// <summary>
        /// Open views, topmost first (popups, then the current screen); the game's start sets it.
        /// </summary>
        public static Func<IList<GameObject>> Views;

        /// <summary>
        /// Root objects of the loaded level; the game's start sets it.
        /// </summary>
        public static Func<IEnumerable<GameObject>> LevelObjects;

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Run(TextReader input, TextWriter output)
        {
            Engine.Out = output;
            Wait(1f);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string[] p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 0)
                {
                    continue;
                }
                output.WriteLine("> " + line.Trim());
                try
                {
                    switch (p[0])
                    {
                        case "quit":
                            return;
                        case "tap":
                            output.WriteLine(Tap(p[1], p.Length > 2 ? int.Parse(p[2]) : 1));
                            break;
                        case "swipe":
                            Swipe(F(p[1]), F(p[2]), F(p[3]), F(p[4]));
                            break;
                        case "wait":
                            Wait(F(p[1]));
                            break;
                        case "show":
                            output.Write(Show());
                            break;
                        default:
                            output.WriteLine("commands: tap NAME [N] | swipe X1 Y1 X2 Y2 | wait S | show | quit");
                            break;
                    }
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
                {
                    output.WriteLine("bad command: " + line.Trim());
                }
            }
        }

        static float F(string s)
        {
            return float.Parse(s, Inv);
        }

        static IList<GameObject> OpenViews()
        {
            IList<GameObject> views = Views != null ? Views() : null;
            return views ?? new List<GameObject>(Engine.SceneRoots());
        }

        /// <summary>
        /// Clicks the n-th active, interactable button of that name in the topmost view, then lets
        /// half a second pass.
        /// </summary>
        public static string Tap(string name, int n = 1)
        {
            IList<GameObject> views = OpenViews();
            int seen = 0;
            if (views.Count > 0)
            {
                foreach (Button b in views[0].GetComponentsInChildren<Button>())
                {
                    if (b.gameObject.name == name && b.IsActive() && b.interactable && ++seen == n)
                    {
                        b.Click();
                        Wait(0.5f);
                        return "tapped " + name;
                    }
                }
            }
            return "no button " + name + (n > 1 ? " #" + n : "") + " to tap here";
        }

        /// <summary>
        /// Presses at one world point, drags to the other over several frames and lets go.
        /// </summary>
        public static void Swipe(float x1, float y1, float x2, float y2)
        {
            Camera cam = Camera.main;
            Vector3 a = cam.WorldToScreenPoint(new Vector3(x1, y1, 0));
            Vector3 b = cam.WorldToScreenPoint(new Vector3(x2, y2, 0));
            const int steps = 20;
            for (int i = 0; i <= steps; i++)
            {
                Vector3 p = a + (b - a) * (i / (float)steps);
                Input.SetMouse(true, new Vector3(p.x, p.y, 0));
                Engine.Frame();
            }
            Input.SetMouse(false, new Vector3(b.x, b.y, 0));
            Engine.Frame();
        }

        public static void Wait(float seconds)
        {
            Engine.Run(seconds);
        }

        /// <summary>
        /// The open views with their texts and buttons, and the level's objects with positions.
        /// </summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            IList<GameObject> views = OpenViews();
            for (int i = 0; i < views.Count; i++)
            {
                GameObject v = views[i];
                sb.Append("== ").Append(v.name.Replace("(Clone)", "")).Append(i == 0 ? " (top)" : "").Append(" ==\n");
                foreach (Text t in v.GetComponentsInChildren<Text>())
                {
                    if (t.enabled && !string.IsNullOrEmpty(t.text))
                    {
                        sb.Append("  text ").Append(t.gameObject.name).Append(": ").Append(t.text).Append('\n');
                    }
                }
                foreach (Button b in v.GetComponentsInChildren<Button>())
                {
                    if (b.IsActive())
                    {
                        sb.Append("  button ").Append(b.gameObject.name).Append(b.interactable ? "" : " (disabled)").Append('\n');
                    }
                }
            }
            if (LevelObjects != null)
            {
                foreach (GameObject level in LevelObjects())
                {
                    sb.Append("== level ").Append(level.name.Replace("(Clone)", "")).Append(" ==\n");
                    Transform lt = level.transform;
                    for (int i = 0; i < lt.childCount; i++)
                    {
                        Transform c = lt.GetChild(i);
                        if (c.gameObject.activeInHierarchy)
                        {
                            sb.Append("  ").Append(c.gameObject.name).Append(' ').Append(P(c.position)).Append(Points(c)).Append('\n');
                        }
                    }
                }
            }
            return sb.ToString();
        }

        static string P(Vector3 v)
        {
            return string.Format(Inv, "({0:0.00}, {1:0.00})", v.x, v.y);
        }

        static string Points(Transform t)
        {
            Transform first = null;
            Transform last = null;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                if (c.gameObject.name.Contains("Point"))
                {
                    if (first == null)
                    {
                        first = c;
                    }
                    last = c;
                }
            }
            return first == null ? "" : " rope " + P(first.position) + " .. " + P(last.position);
        }
    }
}
