// Stand-in for Android.Support.V4.App.DialogFragment: a fragment that shows its view in a Dialog (made by
// OnCreateDialog) while it is started; dismissing the dialog removes the fragment.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    public class DialogFragment : Fragment
    {
        public const int StyleNormal = 0, StyleNoTitle = 1, StyleNoFrame = 2, StyleNoInput = 3;
        bool dismissed, cancelable = true;

        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Dialog Dialog { get; private set; }
        public int Theme { get; private set; }
        public int Style { get; private set; }
        public bool ShowsDialog { get; set; } = true;
        public bool Cancelable { get => cancelable; set { cancelable = value; Dialog?.SetCancelable(value); } }

        /// <summary>
        /// Style and Theme are only stored; Android also gives StyleNoFrame and StyleNoInput a
        /// panel theme when theme is 0, and applies the style to the dialog's window.
        /// </summary>
        public void SetStyle(int style, int theme) { Style = style; Theme = theme; }

        public virtual void Show(FragmentManager manager, string tag)
        {
            dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public virtual int Show(FragmentTransaction transaction, string tag)
        {
            dismissed = false;
            return transaction.Add(this, tag).Commit();
        }

        public virtual void Dismiss() => DismissInternal();

        void DismissInternal()
        {
            if (dismissed) return;
            dismissed = true;
            Dialog?.Dismiss();
            // Removing never pops a back stack; Android's DialogFragment pops to the entry that
            // Show(FragmentTransaction) committed when it had one.
            if (FragmentManager != null && Added) FragmentManager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
        }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity, Theme);
        public virtual void OnDismiss(IDialogInterface dialog) { if (!dismissed) DismissInternal(); }
        public virtual void OnCancel(IDialogInterface dialog) { }

        internal override void BeforeCreateView()
        {
            if (!ShowsDialog) return;
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(cancelable);
            Dialog.DismissEvent += (s, e) => OnDismiss(Dialog);
            Dialog.CancelEvent += (s, e) => OnCancel(Dialog);
        }

        public override LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState) =>
            LayoutInflater.From(Dialog?.Context ?? Activity);

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (Dialog != null && View != null) Dialog.SetContentView(View);
        }

        public override void OnStart()
        {
            base.OnStart();
            if (Dialog != null && !dismissed) Dialog.Show();
        }

        public override void OnStop()
        {
            base.OnStop();
            Dialog?.Hide();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (Dialog != null) { dismissed = true; Dialog.Dismiss(); Dialog = null; }
        }
    }
}
