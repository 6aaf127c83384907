// Stand-in for Android.App.AlertDialog and its Builder (the parts are kept in Standin.AlertContent).
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class AlertDialog : Dialog
    {
        internal readonly Standin.AlertContent Alert = new Standin.AlertContent();

        protected internal AlertDialog(Context context) : base(context) { }
        protected internal AlertDialog(Context context, int themeResId) : base(context, themeResId) { }
        protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void SetTitle(string title) { base.SetTitle(title); Alert.Title = title; }
        public void SetMessage(string message) => Alert.Message = message;
        public void SetView(View view) => Alert.View = view;
        public void SetCustomTitle(View customTitleView) => Alert.CustomTitle = customTitleView;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Alert.SetButton(whichButton, text, handler);
        public Button GetButton(int whichButton) => Standin.AlertContent.GetButton(this, whichButton);

        public override void Show()
        {
            SetContentView(Alert.Build(this, Context));
            SetCancelable(Alert.Cancelable && Cancelable);
            base.Show();
        }

        public class Builder : Java.Lang.Object
        {
            readonly Standin.AlertContent alert = new Standin.AlertContent();

            public Builder(Context context) : this(context, 0) { }
            public Builder(Context context, int themeResId) { Context = context; ThemeResId = themeResId; }
            protected Builder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public Context Context { get; private set; }
            int ThemeResId { get; }

            public Builder SetTitle(string title) { alert.Title = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(Context.GetString(titleId));
            public Builder SetMessage(string message) { alert.Message = message; return this; }
            public Builder SetMessage(int messageId) => SetMessage(Context.GetString(messageId));
            public Builder SetView(View view) { alert.View = view; return this; }
            public Builder SetView(int layoutResId) { alert.ViewLayout = layoutResId; return this; }
            public Builder SetCustomTitle(View customTitleView) { alert.CustomTitle = customTitleView; return this; }
            public Builder SetIcon(int iconId) => this;
            public Builder SetCancelable(bool cancelable) { alert.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-1, text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-2, text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-3, text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(Context.GetString(textId), handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(Context.GetString(textId), handler);
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { alert.Items = items; alert.ItemsHandler = handler; return this; }
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            {
                alert.Items = items; alert.CheckedItem = checkedItem; alert.SingleChoice = true; alert.ItemsHandler = handler;
                return this;
            }

            public virtual AlertDialog Create()
            {
                var dialog = new AlertDialog(Context, ThemeResId);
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
