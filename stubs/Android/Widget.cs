// Stands in for the Android host: Android.Views and Android.Widget.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
        }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            // Gives true even with no Click handler, where Android returns false when no listener
            // was called.
            return true;
        }
    }

    public class LinearLayout : View
    {
        private readonly List<View> _children = new List<View>();

        public LinearLayout(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public void AddView(View child)
        {
            _children.Add(child);
        }

        public View GetChildAt(int index)
        {
            return _children[index];
        }
    }

    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast
    {
        private string _text;

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast { _text = text };
        }

        public void Show()
        {
            Host.LastToast = _text;
            Host.Show("toast: " + _text);
        }
    }
}
