// Stands in for the Android host: Android.Content and Android.OS.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using File = Java.IO.File;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    public class Context
    {
        /// <summary>A real folder, Host.CacheDir, made when asked for.</summary>
        public File ExternalCacheDir
        {
            get
            {
                // Never null in this stub; Android gives null when shared storage is not
                // available.
                Directory.CreateDirectory(Host.CacheDir);
                return new File(Host.CacheDir);
            }
        }

        /// <summary>
        /// Shows the intent; one that names an activity class creates that activity, hands it the
        /// intent and runs its OnCreate.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Host.Started.Add(intent);
            Host.Show("start " + intent);
            // Runs the new activity's OnCreate before StartActivity returns, where Android starts
            // it later. An intent that names no activity class is only shown, where Android throws
            // ActivityNotFoundException if no app can handle it.
            if (intent.ActivityType != null && typeof(Activity).IsAssignableFrom(intent.ActivityType))
            {
                var activity = (Activity)Activator.CreateInstance(intent.ActivityType);
                activity.Intent = intent;
                Host.Activities.Add(activity);
                activity.Create();
            }
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Uri uri) : this(action)
        {
            Data = uri;
        }

        public Intent(Context context, System.Type type)
        {
            ActivityType = type;
        }

        public string Action { get; }
        public System.Type ActivityType { get; private set; }
        public Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetClass(Context context, System.Type type)
        {
            ActivityType = type;
            return this;
        }

        public Intent SetDataAndType(Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return _extras.GetValueOrDefault(name);
        }

        public override string ToString()
        {
            var line = Action ?? ActivityType?.Name;
            line += Data != null ? " " + Data : "";
            line += Type != null ? " " + Type : "";
            line += Flags != 0 ? " " + Flags : "";
            foreach (var extra in _extras)
            {
                line += " " + extra.Key + "=" + extra.Value;
            }
            return line;
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}
