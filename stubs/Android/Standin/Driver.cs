// Stand-in support (not an Android type): the host's hands on the phone. Views are named by their id name
// (Resource.Id); each action runs the UI queue's due work afterwards. Touches go through DispatchTouchEvent.
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Standin
{
    public static class Driver
    {
        static long time;

        /// <summary>The screen as the host prints it: top activity (title, menu, open search and its suggestions), its view tree, dialogs,
        /// popups, toasts, other apps' intents.</summary>
        public static string Screen()
        {
            Looper.RunPending();
            ActivityStack.LayoutTop();
            var sb = new StringBuilder();
            var top = ActivityStack.Top;
            if (top == null) return "(no activity)\n";
            var bar = (top as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar;
            sb.Append("Activity ").Append(top.GetType().Name).Append(" \"").Append(bar?.Title ?? top.Title).Append('"');
            if (bar?.Subtitle != null) sb.Append(" / \"").Append(bar.Subtitle).Append('"');
            sb.AppendLine();
            var menu = top.OptionsMenu?.Items.Where(i => i.IsVisible).Select(i => (ViewDump.IdName(i.ItemId) ?? i.Title) + (i.IsCheckable ? (i.IsChecked ? "[x]" : "[ ]") : ""));
            if (menu != null && menu.Any()) sb.AppendLine("Menu: " + string.Join(", ", menu));
            foreach (var s in top.OptionsMenu?.Items.Where(i => i.IsActionViewExpanded).Select(i => i.ActionView).OfType<SearchView>() ?? Enumerable.Empty<SearchView>())
                sb.AppendLine("Search \"" + s.Query + "\": " + string.Join(" | ", Enumerable.Range(0, s.SuggestionsAdapter?.Count ?? 0).Select(n => ViewDump.Texts(s.SuggestionsAdapter.GetView(n, null, s)))));
            sb.Append(ViewDump.Print(top.Window.DecorView));
            foreach (var d in UiLog.Shown) sb.AppendLine("Dialog " + d.GetType().Name + (d.TitleText != null ? " \"" + d.TitleText + "\"" : "")).Append(ViewDump.Print(d.Decor));
            foreach (var p in UiLog.Popups.ToList()) sb.AppendLine("Popup: " + string.Join(", ", ((Menu)p.Menu).Items.Where(i => i.IsVisible).Select(i => i.Title)));
            lock (UiLog.Toasts) foreach (var t in UiLog.Toasts) sb.AppendLine("Toast: " + t);
            lock (ActivityStack.ExternalIntents) foreach (var i in ActivityStack.ExternalIntents)
                sb.AppendLine("Intent: " + i.Action + " " + i.Data + (i.GetStringExtra(Android.Content.Intent.ExtraSubject) is string s ? " subject \"" + s + "\"" : "")
                    + (i.Extras?.GetParcelable(Android.Content.Intent.ExtraStream) is object a ? " attachment " + a : ""));
            lock (UiLog.Snackbars) foreach (var t in UiLog.Snackbars) sb.AppendLine("Snackbar: " + t);
            if (AudioOutput.BytesPlayed > 0) sb.AppendLine("Audio: " + AudioOutput.BytesPlayed + " PCM bytes played");
            lock (UiLog.Toasts) UiLog.Toasts.Clear();
            lock (ActivityStack.ExternalIntents) ActivityStack.ExternalIntents.Clear();
            lock (UiLog.Snackbars) UiLog.Snackbars.Clear();
            return sb.ToString();
        }

        /// <summary>The view with an id name, in the top dialog first, then in the top activity (with its menu's action views).</summary>
        public static View Find(string idName)
        {
            ActivityStack.LayoutTop();
            int id = ResourceTable.GetId("id", idName);
            if (id == 0 && idName.StartsWith("0x")) id = Convert.ToInt32(idName.Substring(2), 16);
            if (id == 0) throw new ArgumentException("no id named " + idName);
            var view = UiLog.TopDialog?.Decor?.FindViewById(id) ?? ActivityStack.Top?.FindViewById(id) ?? ActivityStack.Top?.OptionsMenu?.FindItem(id)?.ActionView;
            return view ?? throw new ArgumentException("no view #" + idName + " on the screen");
        }

        static MotionEvent Event(MotionEventActions action, float[] x, float[] y, long down) =>
            MotionEvent.Obtain(down, time, action, x, y);

        static void Touch(View v, MotionEventActions action, float x, float y, long down) =>
            Dispatch(v, Event(action, new[] { x }, new[] { y }, down));

        /// <summary>A touch event handed to a view on the UI thread (its handlers may await).</summary>
        static void Dispatch(View v, MotionEvent e) => Looper.Run(() => v.DispatchTouchEvent(e));

        static void Pass(long ms) { time = Math.Max(time, Looper.Now) + ms; Looper.RunFor(ms); }

        static View Shown(View v) => v.IsShown ? v : throw new InvalidOperationException(ViewDump.Describe(v) + " is not shown");

        /// <summary>A tap in the middle of a view.</summary>
        public static void Tap(View v) => Tap(v, Math.Max(1, v.Width) / 2f, Math.Max(1, v.Height) / 2f);

        /// <summary>A tap at (x, y) in a view's coordinates.</summary>
        static void Tap(View v, float x, float y)
        {
            Shown(v);
            time = Looper.Now;
            long down = time;
            Touch(v, MotionEventActions.Down, x, y, down);
            Pass(50);
            Touch(v, MotionEventActions.Up, x, y, down);
            Looper.RunPending();
        }

        public static void Tap(string idName) => Tap(Find(idName));

        /// <summary>A finger held on a view for 700 ms.</summary>
        public static void LongTap(string idName)
        {
            var v = Shown(Find(idName));
            time = Looper.Now;
            float x = Math.Max(1, v.Width) / 2f, y = Math.Max(1, v.Height) / 2f;
            long down = time;
            Touch(v, MotionEventActions.Down, x, y, down);
            Pass(700);
            Touch(v, MotionEventActions.Up, x, y, down);
            Looper.RunPending();
        }

        /// <summary>Types text into a text field (replacing it), a search view's query, a number picker's value or a
        /// date (yyyy-MM-dd) or time (HH:mm) picker's value.</summary>
        public static void Type(string idName, string text) => Looper.Run(() =>
        {
            switch (Shown(Find(idName)))
            {
                case SearchView s: s.SetQuery(text, false); break;
                case NumberPicker n: n.Pick(int.Parse(text)); break;
                case DatePicker d: var date = DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture); d.UpdateDate(date.Year, date.Month - 1, date.Day); break;
                case TimePicker p: var hm = TimeSpan.Parse(text, System.Globalization.CultureInfo.InvariantCulture); p.Hour = hm.Hours; p.Minute = hm.Minutes; break;
                case TextView t: t.Text = text; break;
                default: throw new InvalidOperationException(idName + " takes no text");
            }
            Looper.RunPending();
        });

        /// <summary>Taps item N of a list (RecyclerView, ListView, Spinner, ViewPager page, search suggestion).</summary>
        public static void Item(string idName, int n) => Looper.Run(() =>
        {
            switch (Shown(Find(idName)))
            {
                case RecyclerView r: Tap(r.FindViewHolderForLayoutPosition(n)?.ItemView ?? throw new ArgumentOutOfRangeException(nameof(n))); break;
                case AbsSpinner s: s.SetSelection(n); break;
                case AdapterView a when a.GetChildAt(n)?.Clickable == true: Tap(a.GetChildAt(n)); break; // a clickable row (a radio button) takes the tap itself
                case AdapterView a: a.PerformItemClick(a.GetChildAt(n), n, a.RawAdapter.GetItemId(n)); break;
                case Android.Support.V4.View.ViewPager p: p.SetCurrentItem(n, true); break;
                case SearchView s: s.ClickSuggestion(n); break;
                case ViewGroup g: // a container (through wrappers of one child): a tap through it in the middle of its child N
                    var inner = g;
                    while (inner.ChildCount == 1 && inner.GetChildAt(0) is ViewGroup only) inner = only;
                    var c = inner.GetChildAt(n) ?? throw new ArgumentOutOfRangeException(nameof(n));
                    float x = c.Width / 2f, y = c.Height / 2f;
                    for (var v = c; v != g; v = (View)v.Parent) { x += v.GetX(); y += v.GetY(); }
                    Tap(g, x, y);
                    break;
                default: throw new InvalidOperationException(idName + " is no list");
            }
            Looper.RunPending();
        });

        /// <summary>A finger moved across a view from (x1, y1) to (x2, y2) in view coordinates, in 10 steps of 16 ms.</summary>
        public static void Drag(string idName, float x1, float y1, float x2, float y2)
        {
            var v = Shown(Find(idName));
            // A list with an ItemTouchHelper: the finger held on an item drags it to the item under (x2, y2), or swipes it.
            if (v is RecyclerView r && Android.Support.V7.Widget.Helper.ItemTouchHelper.Of(r) is var helper && helper != null)
            {
                int At(float x, float y) => Enumerable.Range(0, r.ChildCount).Select(r.GetChildAt)
                    .Where(c => x >= c.Left && x < c.Right && y >= c.Top && y < c.Bottom).Select(r.GetChildAdapterPosition).DefaultIfEmpty(-1).First();
                int from = At(x1, y1), to = At(x2, y2);
                if (from >= 0 && to >= 0 && to != from) helper.Drag(from, to);
                else if (from >= 0 && Math.Abs(x2 - x1) > Math.Abs(y2 - y1)) helper.Swipe(from, x2 > x1 ? Android.Support.V7.Widget.Helper.ItemTouchHelper.Right : Android.Support.V7.Widget.Helper.ItemTouchHelper.Left);
                Looper.RunPending();
                return;
            }
            time = Looper.Now;
            long down = time;
            Touch(v, MotionEventActions.Down, x1, y1, down);
            for (int i = 1; i <= 10; i++)
            {
                Pass(16);
                Touch(v, MotionEventActions.Move, x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10, down);
            }
            Touch(v, MotionEventActions.Up, x2, y2, down);
            Looper.RunPending();
        }

        /// <summary>Two fingers around the middle of a view moving apart (factor &gt; 1) or together.</summary>
        public static void Pinch(string idName, float factor)
        {
            var v = Shown(Find(idName));
            time = Looper.Now;
            long down = time;
            float cx = Math.Max(2, v.Width) / 2f, cy = Math.Max(2, v.Height) / 2f, span = Math.Max(40, Math.Min(v.Width, v.Height) / 4f);
            float[] Xs(float s) => new[] { cx - s / 2, cx + s / 2 };
            float[] Ys() => new[] { cy, cy };
            Dispatch(v, Event(MotionEventActions.Down, new[] { cx - span / 2 }, new[] { cy }, down));
            Pass(16);
            Dispatch(v, Event((MotionEventActions)(5 | 1 << 8), Xs(span), Ys(), down));
            for (int i = 1; i <= 10; i++)
            {
                Pass(16);
                Dispatch(v, Event(MotionEventActions.Move, Xs(span * (1 + (factor - 1) * i / 10)), Ys(), down));
            }
            Dispatch(v, Event((MotionEventActions)(6 | 1 << 8), Xs(span * factor), Ys(), down));
            Dispatch(v, Event(MotionEventActions.Up, new[] { cx - span * factor / 2 }, new[] { cy }, down));
            Looper.RunPending();
        }

        /// <summary>Presses an item (id name or title) of the shown popup menu, else of the top activity's options menu
        /// ("home" is the action bar's up button; an item the activity leaves unhandled expands its action view).</summary>
        public static void Menu(string item) => Looper.Run(() =>
        {
            bool Match(MenuItem i) => ViewDump.IdName(i.ItemId) == item || i.Title == item;
            var popup = UiLog.Popups.LastOrDefault();
            if (popup != null)
            {
                var pi = ((Menu)popup.Menu).Items.FirstOrDefault(Match) ?? throw new ArgumentException("no popup item " + item);
                popup.PerformItemClick(pi);
            }
            else
            {
                var top = ActivityStack.Top ?? throw new InvalidOperationException("no activity");
                top.CreateOptionsMenu();
                IMenuItem mi = item == "home" ? new Menu(top).Add(0, ActivityStack.HomeId, 0, "home") : top.OptionsMenu.Items.FirstOrDefault(i => Match(i) && i.IsVisible);
                if (mi == null) throw new ArgumentException("no menu item " + item);
                if (mi.ItemId == ActivityStack.HomeId && ViewDump.Walk(top.Window.DecorView).OfType<Toolbar>().Any(t => t.PerformNavigationClick())) { }
                else if (mi.IsEnabled && !top.SelectOptionsItem(mi) && mi.ActionView != null) mi.ExpandActionView();
            }
            Looper.RunPending();
        });

        /// <summary>Presses a button of the top dialog: "positive", "negative", "neutral" or the button's text; or the
        /// current snackbar's action ("snackbar").</summary>
        public static void DialogButton(string which)
        {
            if (which == "snackbar")
            {
                var bar = Android.Support.Design.Widget.Snackbar.Current ?? throw new InvalidOperationException("no snackbar");
                Tap(ViewDump.Walk(bar.View).OfType<Button>().First());
                return;
            }
            var d = UiLog.TopDialog ?? throw new InvalidOperationException("no dialog");
            int code = which == "positive" ? -1 : which == "negative" ? -2 : which == "neutral" ? -3 : 0;
            var button = code != 0 ? AlertContent.GetButton(d, code) : ViewDump.Walk(d.Decor).OfType<Button>().FirstOrDefault(b => b.Text == which);
            Tap(button ?? throw new ArgumentException("no dialog button " + which));
        }

        public static void Back() { ActivityStack.Back(); Looper.RunPending(); }
    }
}
