// Stands in for the Android host: what a phone would show, written to standard output, and kept
// for tests to read.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;

namespace Android
{
    public static class Host
    {
        public static readonly List<Intent> Started = new List<Intent>();
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly List<Activity> Finished = new List<Activity>();
        public static string LastToast;
        public static AlertDialog LastDialog;

        /// <summary>The folder behind ExternalCacheDir.</summary>
        public static string CacheDir = Path.Combine(Path.GetTempPath(), "renvazo-cache");

        public static void Show(string line)
        {
            Console.WriteLine(line);
        }
    }
}
