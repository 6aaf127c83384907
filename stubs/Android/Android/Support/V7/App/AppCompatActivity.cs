// Stand-in for Android.Support.V7.App: AppCompatActivity with its action bar (title, subtitle, home-as-up kept;
// a Toolbar set as the action bar shows them), AppCompatDialog and AppCompatDialogFragment.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : FragmentActivity
    {
        ActionBar actionBar;

        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Unlike the library, whose getter gives null when the theme has no action bar, this
        /// getter creates one with no toolbar on first use, so it gives null only if read again
        /// before that.
        /// </summary>
        public ActionBar SupportActionBar => actionBar ??= new ActionBar(this, null);
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            actionBar = toolbar == null ? null : new ActionBar(this, toolbar);
            if (toolbar != null) toolbar.NavigationClick += (s, e) => SelectOptionsItem(new Standin.Menu(this).Add(0, Standin.ActivityStack.HomeId, 0, "home"));
        }
        public override string Title { get => base.Title; set { base.Title = value; if (actionBar != null) actionBar.Title = value; } }
        /// <summary>
        /// Here this always finishes the activity and returns true. The library instead navigates
        /// to the parent activity and returns false when none is declared.
        /// </summary>
        public virtual bool OnSupportNavigateUp() { Finish(); return true; }
        internal override bool SelectOptionsItem(IMenuItem item)
        {
            if (base.SelectOptionsItem(item)) return true;
            return item.ItemId == Standin.ActivityStack.HomeId && actionBar != null && actionBar.HomeAsUp && OnSupportNavigateUp();
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly Context context;
        readonly Android.Support.V7.Widget.Toolbar toolbar;
        string title, subtitle;

        internal ActionBar(Context context, Android.Support.V7.Widget.Toolbar toolbar) { this.context = context; this.toolbar = toolbar; }

        public string Title { get => toolbar?.Title ?? title; set { title = value; if (toolbar != null) toolbar.Title = value; } }
        public string Subtitle { get => toolbar?.Subtitle ?? subtitle; set { subtitle = value; if (toolbar != null) toolbar.Subtitle = value; } }
        public bool IsShowing { get; private set; } = true;
        internal bool HomeAsUp { get; private set; }
        public void SetTitle(int resId) => Title = context.GetString(resId);
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;
        /// <summary>
        /// This has an empty body here; the library shows the logo in place of the icon when set.
        /// </summary>
        public void SetDisplayUseLogoEnabled(bool useLogo) { }
        public void Show() { IsShowing = true; if (toolbar != null) toolbar.Visibility = ViewStates.Visible; }
        public void Hide() { IsShowing = false; if (toolbar != null) toolbar.Visibility = ViewStates.Gone; }
    }

    public class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
        public AppCompatDialog(Context context, int theme) : base(context, theme) { }
        protected AppCompatDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ActionBar SupportActionBar => null;
    }

    public class AppCompatDialogFragment : DialogFragment
    {
        public AppCompatDialogFragment() { }
        protected AppCompatDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new AppCompatDialog(Context, Theme);
    }

    public class AlertDialog : AppCompatDialog
    {
        internal readonly Standin.AlertContent Alert = new Standin.AlertContent();

        protected internal AlertDialog(Context context) : base(context) { }

        public override void SetTitle(string title) { base.SetTitle(title); Alert.Title = title; }
        public void SetMessage(string message) => Alert.Message = message;
        public void SetView(Android.Views.View view) => Alert.View = view;
        public void SetCustomTitle(Android.Views.View customTitleView) => Alert.CustomTitle = customTitleView;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Alert.SetButton(whichButton, text, handler);

        public override void Show()
        {
            SetContentView(Alert.Build(this, Context));
            base.Show();
        }

        public class Builder : Java.Lang.Object
        {
            readonly Standin.AlertContent alert = new Standin.AlertContent();

            public Builder(Context context) { Context = context; }

            public Context Context { get; private set; }

            public Builder SetTitle(string title) { alert.Title = title; return this; }
            public Builder SetMessage(string message) { alert.Message = message; return this; }
            public Builder SetView(Android.Views.View view) { alert.View = view; return this; }
            public Builder SetCancelable(bool cancelable) { alert.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-1, text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-2, text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-3, text, handler); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { alert.Items = items; alert.ItemsHandler = handler; return this; }
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            {
                alert.Items = items; alert.CheckedItem = checkedItem; alert.SingleChoice = true; alert.ItemsHandler = handler;
                return this;
            }

            public virtual AlertDialog Create()
            {
                var dialog = new AlertDialog(Context);
                alert.CopyTo(dialog.Alert);
                dialog.SetCancelable(alert.Cancelable);
                return dialog;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }
}
