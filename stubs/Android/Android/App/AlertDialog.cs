// Stand-in for Android.App.AlertDialog and its Builder (the parts are kept in Standin.AlertContent).
using System;
using Android.Content;

namespace Android.App
{
    public class AlertDialog : Dialog
    {
        internal readonly Standin.AlertContent Alert = new Standin.AlertContent();

        protected internal AlertDialog(Context context) : base(context) { }

        public override void SetTitle(string title) { base.SetTitle(title); Alert.Title = title; }
        public void SetMessage(string message) => Alert.Message = message;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Alert.SetButton(whichButton, text, handler);

        public override void Show()
        {
            SetContentView(Alert.Build(this, Context));
            SetCancelable(Alert.Cancelable && Cancelable);
            base.Show();
        }

        public class Builder : Java.Lang.Object
        {
            readonly Standin.AlertContent alert = new Standin.AlertContent();

            public Builder(Context context) { Context = context; }

            public Context Context { get; private set; }

            public Builder SetMessage(string message) { alert.Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { alert.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-1, text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-2, text, handler); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { alert.Items = items; alert.ItemsHandler = handler; return this; }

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
