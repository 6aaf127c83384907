// Stand-in for Android.App.Dialog: a window with a content view; Show puts it on top of Standin.UiLog.Dialogs
// (so the host can see it and press its buttons), Dismiss/Cancel take it off.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        bool created;
        IDialogInterfaceOnShowListener showListener;

        public Dialog(Context context) : this(context, 0) { }
        public Dialog(Context context, int themeResId) { Context = context; ThemeResId = themeResId; }
        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; private set; }
        public int ThemeResId { get; private set; }
        Window window;
        public Window Window => window ??= new Window(Context) { DecorView = Root };
        internal FrameLayout Decor { get; private set; }
        public bool IsShowing { get; private set; }
        internal bool Cancelable { get; private set; } = true;
        internal bool CanceledOnTouchOutside { get; private set; } = true;
        internal string TitleText { get; set; }
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        FrameLayout Root => Decor ??= new FrameLayout(Context);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStop() { }
        public virtual void OnBackPressed() { if (Cancelable) Cancel(); }

        internal void EnsureCreated()
        {
            if (created) return;
            created = true;
            OnCreate(null);
        }

        public virtual void Show()
        {
            if (IsShowing) return;
            EnsureCreated();
            IsShowing = true;
            Standin.UiLog.Dialogs.Add(this);
            Standin.Layouts.Run(Root, 1000, 1500);
            // The show listener runs synchronously inside Show here, while Android posts it to the
            // dialog's handler, so there it runs after Show returns.
            showListener?.OnShow(this);
        }

        /// <summary>
        /// Empty in this stub, so nothing is sent on dismiss; Android sends a copy of this message
        /// when the dialog is dismissed.
        /// </summary>
        public void SetDismissMessage(Android.OS.Message msg) { }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Standin.UiLog.Dialogs.Remove(this);
            OnStop();
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            if (!IsShowing) return;
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public void Hide() { IsShowing = false; Standin.UiLog.Dialogs.Remove(this); }

        public virtual void SetContentView(int layoutResID) { Root.RemoveAllViews(); LayoutInflater.Inflate(layoutResID, Root, true); }
        public virtual void SetContentView(View view) { Root.RemoveAllViews(); Root.AddView(view, new ViewGroup.LayoutParams(-1, -2)); }
        public View FindViewById(int id) { EnsureCreated(); return Root.FindViewById(id); }
        public T FindViewById<T>(int id) where T : View { EnsureCreated(); return Root.FindViewById<T>(id); }
        public virtual void SetTitle(string title) => TitleText = title;
        public virtual void SetTitle(int titleId) => SetTitle(Context.GetString(titleId));
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;
        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => showListener = listener;
    }
}
