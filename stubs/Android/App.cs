// Stands in for the Android host: Android.App and Android.Support.V7.App.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public View ContentView { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        internal void Create()
        {
            OnCreate(null);
        }

        public void SetContentView(View view)
        {
            ContentView = view;
            if (view is LinearLayout layout)
            {
                for (int i = 0; i < layout.ChildCount; i++)
                {
                    ShowView(layout.GetChildAt(i));
                }
            }
            else
            {
                ShowView(view);
            }
        }

        private static void ShowView(View view)
        {
            if (view is TextView text)
            {
                Host.Show(view.GetType().Name + ": " + text.Text);
            }
        }

        public virtual void Finish()
        {
            Host.Finished.Add(this);
            Host.Show("finish " + GetType().Name);
        }
    }

    public class AlertDialog
    {
        private readonly Dictionary<int, Button> _buttons = new Dictionary<int, Button>();

        public AlertDialog(Context context)
        {
        }

        public string Message { get; private set; }
        public bool IsShowing { get; private set; }

        public void SetMessage(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a button that was never set, and hands buttons out
        /// before Show; Android gives null in both cases.
        /// </summary>
        public Button GetButton(int whichButton)
        {
            return _buttons[whichButton];
        }

        public void Show()
        {
            IsShowing = true;
            Host.LastDialog = this;
            var line = GetType().Name + ": " + Message;
            foreach (var button in _buttons.Values)
            {
                line += " [" + button.Text + "]";
            }
            Host.Show(line);
        }

        public void Dismiss()
        {
            IsShowing = false;
            Host.Show("dismiss " + GetType().Name);
        }

        public class Builder
        {
            private readonly AlertDialog _dialog;

            public Builder(Context context)
            {
                _dialog = new AlertDialog(context);
            }

            public Builder SetMessage(string message)
            {
                _dialog.SetMessage(message);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return SetButton((int)DialogButtonType.Positive, text, handler);
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return SetButton((int)DialogButtonType.Negative, text, handler);
            }

            private Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                var button = new Button(null) { Text = text };
                button.Click += (sender, e) =>
                {
                    // A null handler throws NullReferenceException here, where Android accepts a
                    // null listener and just dismisses the dialog.
                    handler(_dialog, new DialogClickEventArgs(which));
                    _dialog.Dismiss();
                };
                _dialog._buttons[which] = button;
                return this;
            }

            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}
