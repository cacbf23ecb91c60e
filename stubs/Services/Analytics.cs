// Stand-in for the analytics service (Firebase Analytics) the game's FIRhelper hands its events to. Only what the game calls.
using System.Collections.Generic;

namespace Services
{
    /// <summary>
    /// Writes each event as a line "analytics: NAME" or "analytics: NAME PARAM=VALUE" and keeps
    /// the text after "analytics: " in Events.
    /// </summary>
    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void LogEvent(string name)
        {
            Write(name);
        }

        public static void LogEvent(string name, string param, int value)
        {
            Write(name + " " + param + "=" + value);
        }

        /// <summary>
        /// Forgets the events kept so far (for tests).
        /// </summary>
        public static void Reset()
        {
            Events.Clear();
        }

        private static void Write(string text)
        {
            Events.Add(text);
            UnityEngine.Debug.Log("analytics: " + text);
        }
    }
}
