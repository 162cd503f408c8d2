// The stand-ins' link to the phone (stubs/Phone) and to the tests: what they show on the screen,
// what they ask the person at the phone's prompt, and whether the network is on.
using System;
using System.Collections.Generic;

namespace StandIns
{
    public static class Handset
    {
        /// <summary>Lines shown by the dialogs, toasts, launcher and map since the phone last printed them.</summary>
        public static readonly List<string> Shown = new List<string>();

        /// <summary>The loading message on the screen, or null.</summary>
        public static string Loading { get; set; }

        /// <summary>The person's answer to a device's question; null or empty means cancelled.</summary>
        public static Func<string, string> Ask { get; set; } = question => null;

        public static bool Online { get; set; } = true;

        public static void Show(string line)
        {
            lock (Shown)
                Shown.Add(line);
        }

        /// <summary>Takes the lines shown so far.</summary>
        public static List<string> TakeShown()
        {
            lock (Shown)
            {
                var lines = new List<string>(Shown);
                Shown.Clear();
                return lines;
            }
        }
    }
}
