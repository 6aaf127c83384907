// Stand-in for Android.Support.Design.Widget: CoordinatorLayout (behaviors from layout_behavior, nested scrolls from
// a scrolling RecyclerView), FloatingActionButton, Snackbar (shown ones kept in Standin.UiLog.Snackbars),
// BottomSheetBehavior/Dialog/DialogFragment, TextInputLayout/TextInputEditText.
using System;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CoordinatorLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CoordinatorLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        internal void NestedScroll(Android.Views.View target, int dx, int dy)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                var behavior = (child.LayoutParameters as LayoutParams)?.Behavior;
                // OnStartNestedScroll is asked on every scroll step here, where CoordinatorLayout
                // asks once per gesture; axes 2 and 1 are vertical and horizontal.
                if (behavior == null || !behavior.OnStartNestedScroll(this, child, target, target, dy != 0 ? 2 : 1)) continue;
                behavior.OnNestedScroll(this, child, target, dx, dy, 0, 0);
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                Gravity = Standin.Attrs.GetGravity(attrs, "layout_gravity", GravityFlags.NoGravity);
                var name = attrs?.GetAttributeValue(Standin.Platform.AppNamespace, "layout_behavior");
                if (name == null) return;
                name = Standin.ResourceTable.ResolveValue(name);
                var type = Type.GetType(name) ?? Standin.Inflater.FindType(name.StartsWith(".") ? c.PackageName + name : name);
                // A name no type matches leaves Behavior null; the support library throws a
                // RuntimeException instead.
                if (type != null) Behavior = (Behavior)Activator.CreateInstance(type, c, attrs);
            }
            public GravityFlags Gravity { get; set; }
            public Behavior Behavior { get; set; }
        }

        public abstract class Behavior : Java.Lang.Object
        {
            protected Behavior() { }
            protected Behavior(Context context, IAttributeSet attrs) { }
            protected Behavior(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual bool OnStartNestedScroll(CoordinatorLayout coordinatorLayout, Java.Lang.Object child, Android.Views.View directTargetChild, Android.Views.View target, int nestedScrollAxes) => false;
            public virtual void OnNestedScroll(CoordinatorLayout coordinatorLayout, Java.Lang.Object child, Android.Views.View target, int dxConsumed, int dyConsumed, int dxUnconsumed, int dyUnconsumed) { }
        }
    }

    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FloatingActionButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FloatingActionButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void Show() => Show(null);
        public void Hide() => Hide(null);
        /// <summary>
        /// The listener is ignored; the support library calls its onShown once the button is shown.
        /// </summary>
        public void Show(OnVisibilityChangedListener listener) => Visibility = ViewStates.Visible;
        public void Hide(OnVisibilityChangedListener listener) { Visibility = ViewStates.Gone; listener?.OnHidden(this); }

        public abstract class OnVisibilityChangedListener : Java.Lang.Object
        {
            protected OnVisibilityChangedListener() { }
            protected OnVisibilityChangedListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual void OnHidden(FloatingActionButton fab) { }
        }
    }

    public sealed class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2, LengthShort = -1, LengthLong = 0;
        readonly TextView text;
        readonly Button action;

        Snackbar(Context context, string message, int duration)
        {
            Duration = duration;
            var bar = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            text = new TextView(context) { Text = message, Id = Standin.ResourceTable.GetId("id", "snackbar_text") };
            action = new Button(context) { Id = Standin.ResourceTable.GetId("id", "snackbar_action"), Visibility = ViewStates.Gone };
            bar.AddView(text);
            bar.AddView(action);
            View = bar;
        }

        /// <summary>The snackbar shown last (the host presses its action).</summary>
        public static Snackbar Current { get; private set; }
        public Android.Views.View View { get; }
        public int Duration { get; set; }
        public bool IsShown { get; private set; }

        public static Snackbar Make(Android.Views.View view, string text, int duration) => new Snackbar(view.Context, text, duration);
        public static Snackbar Make(Android.Views.View view, int resId, int duration) => Make(view, view.Context.GetString(resId), duration);
        public Snackbar SetText(string message) { text.Text = message; return this; }
        public Snackbar SetAction(string text, Action<Android.Views.View> clickHandler)
        {
            action.Text = text;
            // The action shows even for empty text or a null handler; the support library hides it
            // then.
            action.Visibility = ViewStates.Visible;
            action.Click += (s, e) => { clickHandler(action); Dismiss(); };
            return this;
        }
        public void Show()
        {
            IsShown = true;
            // A snackbar shown before keeps IsShown true; the support library dismisses it for the
            // new one.
            Current = this;
            Standin.UiLog.Add(Standin.UiLog.Snackbars, text.Text + (action.Visibility == ViewStates.Visible ? " [" + action.Text + "]" : ""));
            // A positive Duration gets 2750 ms too; the support library takes it as milliseconds.
            if (Duration != LengthIndefinite) Standin.Looper.Post(Dismiss, Duration == LengthShort ? 1500 : 2750, this);
        }
        public void Dismiss() { IsShown = false; if (Current == this) Current = null; }
    }

    public class BottomSheetBehavior : CoordinatorLayout.Behavior
    {
        public const int StateDragging = 1, StateSettling = 2, StateExpanded = 3, StateCollapsed = 4, StateHidden = 5;
        static readonly ConditionalWeakTable<Android.Views.View, BottomSheetBehavior> Behaviors = new ConditionalWeakTable<Android.Views.View, BottomSheetBehavior>();

        public BottomSheetBehavior() { }
        public BottomSheetBehavior(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Any view gets one, made on first call and kept per view; the support library throws
        /// unless the view's layout params hold a BottomSheetBehavior.
        /// </summary>
        public static BottomSheetBehavior From(Android.Views.View view) => Behaviors.GetValue(view, v => new BottomSheetBehavior());
        /// <summary>
        /// Setting State only stores it; the support library also moves the sheet.
        /// </summary>
        public int State { get; set; } = StateCollapsed;
        public bool Hideable { get; set; }
        public bool SkipCollapsed { get; set; }
    }

    public class BottomSheetDialog : AppCompatDialog
    {
        public BottomSheetDialog(Context context) : base(context) { }
        public BottomSheetDialog(Context context, int theme) : base(context, theme) { }
        protected BottomSheetDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class BottomSheetDialogFragment : AppCompatDialogFragment
    {
        public BottomSheetDialogFragment() { }
        protected BottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override Android.App.Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState) => new BottomSheetDialog(Context, Theme);
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Hint = Standin.Attrs.Get(attrs, "hint"); Orientation = Orientation.Vertical; }
        public TextInputLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected TextInputLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string Hint { get; set; }
        public string Error { get; set; }
        public EditText EditText => Standin.ViewDump.Walk(this).Find(v => v is EditText) as EditText;
    }

    public class TextInputEditText : Android.Support.V7.Widget.AppCompatEditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextInputEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TextInputEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
