// Stand-in support (not an Android type): what the UI showed besides the view tree (toasts, snackbars, dialogs),
// kept for the host to print and for the drivers to act on.
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;

namespace Standin
{
    public static class UiLog
    {
        public static readonly List<string> Toasts = new List<string>();
        public static readonly List<string> Snackbars = new List<string>();
        /// <summary>Dialogs being shown, the last one on top.</summary>
        public static readonly List<Android.App.Dialog> Dialogs = new List<Android.App.Dialog>();
        /// <summary>The popup menus shown (PopupMenu), the last one on top; cleared when an item is pressed.</summary>
        public static readonly List<Android.Support.V7.Widget.PopupMenu> Popups = new List<Android.Support.V7.Widget.PopupMenu>();

        public static void Add(List<string> list, string text) { lock (list) list.Add(text); }

        /// <summary>The dialogs over the top activity: a dialog belongs to the activity whose context made it.</summary>
        public static List<Android.App.Dialog> Shown => Dialogs.Where(d => { var a = OwnerOf(d.Context); return a == null || a == ActivityStack.Top; }).ToList();

        public static Android.App.Dialog TopDialog => Shown.LastOrDefault();

        static Android.App.Activity OwnerOf(Android.Content.Context c)
        {
            while (!(c is Android.App.Activity) && c is Android.Content.ContextWrapper w) c = w.BaseContext;
            return c as Android.App.Activity;
        }
    }

    /// <summary>A drawable with no content (progress spinners and the like).</summary>
    public sealed class PlainDrawable : Drawable { }
}
