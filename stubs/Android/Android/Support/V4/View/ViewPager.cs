// Stand-in for Android.Support.V4.View's ViewPager and PagerAdapter: the pager keeps the current page and its
// neighbours instantiated (InstantiateItem/DestroyItem), raises PageSelected, and a horizontal drag turns the page.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1, PositionNone = -2;
        internal event Action Changed;

        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int Count { get; }
        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new Java.Lang.RuntimeException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new Java.Lang.RuntimeException("Required method destroyItem was not overridden");
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        readonly Dictionary<int, Java.Lang.Object> items = new Dictionary<int, Java.Lang.Object>();
        int current;
        float downX;
        bool dragging;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Values below 1 are kept as given here, so 0 keeps only the current page, while the
        /// support library raises them to 1.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;
        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null) { adapter.Changed -= Populate; foreach (var kv in items.ToList()) adapter.DestroyItem(this, kv.Key, kv.Value); items.Clear(); }
                adapter = value;
                current = 0;
                if (adapter != null) { adapter.Changed += Populate; Populate(); }
            }
        }

        /// <summary>
        /// smoothScroll is ignored and the page jumps at once, while the support library animates
        /// the scroll when it is true.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0) return;
            item = Math.Max(0, Math.Min(adapter.Count - 1, item));
            bool changed = item != current;
            current = item;
            Populate();
            if (changed) PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        /// <summary>
        /// Populate never calls startUpdate, setPrimaryItem or finishUpdate, which the support
        /// library's ViewPager calls on each population, so an adapter that commits work in
        /// finishUpdate sees no commit here.
        /// </summary>
        void Populate()
        {
            if (adapter == null) return;
            foreach (var kv in items.ToList())
            {
                int pos = adapter.GetItemPosition(kv.Value);
                // A position other than PositionNone never moves an item to a new index here,
                // while the support library re-keys items to the position the adapter returns.
                if (pos == PagerAdapter.PositionNone || Math.Abs(kv.Key - current) > OffscreenPageLimit || kv.Key >= adapter.Count)
                {
                    items.Remove(kv.Key);
                    adapter.DestroyItem(this, kv.Key, kv.Value);
                }
            }
            for (int i = Math.Max(0, current - OffscreenPageLimit); i <= Math.Min(adapter.Count - 1, current + OffscreenPageLimit); i++)
                if (!items.ContainsKey(i)) items[i] = adapter.InstantiateItem(this, i);
            RequestLayout();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            int w = r - l, h = b - t;
            for (int i = 0; i < ChildCount; i++)
            {
                var c = GetChildAt(i);
                var pos = items.FirstOrDefault(kv => adapter.IsViewFromObject(c, kv.Value));
                int x = (pos.Value == null ? 0 : pos.Key - current) * w;
                c.Measure(MeasureSpec.MakeMeasureSpec(w, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(h, MeasureSpecMode.Exactly));
                c.Layout(x, 0, x + w, h);
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.ActionMasked == MotionEventActions.Down) { downX = ev.GetX(); dragging = false; }
            else if (ev.ActionMasked == MotionEventActions.Move && Math.Abs(ev.GetX() - downX) > 24) dragging = true;
            return dragging;
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down: downX = ev.GetX(); break;
                case MotionEventActions.Move:
                    if (!dragging && Math.Abs(ev.GetX() - downX) > 24) dragging = true;
                    break;
                case MotionEventActions.Up:
                    float dx = ev.GetX() - downX;
                    if (dragging && Math.Abs(dx) > Math.Max(24, Width / 4)) SetCurrentItem(current + (dx < 0 ? 1 : -1), true);
                    dragging = false;
                    break;
            }
            return true;
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public class GestureDetectorCompat : Java.Lang.Object
    {
        readonly GestureDetector detector;
        public GestureDetectorCompat(Context context, GestureDetector.IOnGestureListener listener) { detector = new GestureDetector(context, listener); }
        public bool IsLongpressEnabled { get => detector.IsLongpressEnabled; set => detector.IsLongpressEnabled = value; }
        public bool OnTouchEvent(MotionEvent e) => detector.OnTouchEvent(e);
    }

    public class MenuItemCompat : Java.Lang.Object
    {
        public static IMenuItem SetOnActionExpandListener(IMenuItem item, IOnActionExpandListener listener)
        {
            // Only a Standin.MenuItem keeps the listener, and any other item is returned
            // unchanged, while the support library also wraps the listener for framework menu
            // items.
            if (item is Standin.MenuItem m) m.ExpandListener = listener;
            return item;
        }
        public static Android.Views.View GetActionView(IMenuItem item) => item.ActionView;
        public static IMenuItem SetActionView(IMenuItem item, Android.Views.View view) => item.SetActionView(view);
        public static bool ExpandActionView(IMenuItem item) => item.ExpandActionView();
        public static bool CollapseActionView(IMenuItem item) => item.CollapseActionView();
        public static void SetShowAsAction(IMenuItem item, int actionEnum) => item.SetShowAsAction((ShowAsAction)actionEnum);

        public interface IOnActionExpandListener : IJavaObject
        {
            bool OnMenuItemActionCollapse(IMenuItem item);
            bool OnMenuItemActionExpand(IMenuItem item);
        }
    }

    public class ViewCompat : Java.Lang.Object
    {
        public const int ScrollAxisVertical = 2;
        public static void PostInvalidateOnAnimation(Android.Views.View view) => view.PostInvalidateOnAnimation();
    }
}
