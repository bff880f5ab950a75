// Stand-in for Android.Views and Android.Widget: the views that a layout inflates, and toasts.
using System;
using Android.App;
using Android.Content;

namespace Android.Views
{
    public class View
    {
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public View Parent { get; internal set; }
        /// <summary>
        /// Android's IsShown is also false for a view not attached to a window; here only
        /// visibility up the parents counts.
        /// </summary>
        public bool IsShown { get { return Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown); } }

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
    }

    public enum ViewStates
    {
        Visible = 0,
        Gone = 8
    }
}

namespace Android.Widget
{
    public class TextView : Views.View
    {
        public string Text { get; set; }
    }

    public class Button : TextView
    {
    }

    public class LinearLayout : Views.View
    {
    }

    public class TableLayout : LinearLayout
    {
    }

    public class Toast
    {
        private readonly string text;

        private Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            Device.Toasts.Add(text);
        }
    }

    public enum ToastLength
    {
        Short = 0
    }
}
