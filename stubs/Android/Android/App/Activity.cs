// Stand-in for Android.App.Activity: a screen driven by Standin.ActivityStack through Android's lifecycle order;
// its content view hangs under a window's decor frame; options menu, results and the back key as on a phone.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    public class Activity : ContextThemeWrapper
    {
        Window window;
        Standin.Menu menu;
        string title;

        public Activity() { }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Intent Intent { get; set; }
        public Application Application => Android.App.Application.Context as Application;
        public Window Window => window ??= new Window(this) { DecorView = new FrameLayout(this) };
        public IWindowManager WindowManager => new Standin.WindowManager(this);
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public ComponentName ComponentName => new ComponentName(PackageName, GetType());
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed { get; internal set; }
        /// <summary>
        /// Without a set title this stub returns the class name, unlike Android, which gives the
        /// activity's label.
        /// </summary>
        public virtual string Title { get => title ?? GetType().Name; set => title = value; }
        public void SetTitle(int titleId) => Title = GetString(titleId);

        internal Result ResultCode { get; private set; } = Result.Canceled;
        internal Intent ResultData { get; private set; }
        internal Standin.Menu OptionsMenu => menu;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void InvalidateOptionsMenu() => Standin.Looper.Post(CreateOptionsMenu, 0, this);

        internal virtual void Dispatch(Standin.Lifecycle step, Bundle state = null)
        {
            switch (step)
            {
                case Standin.Lifecycle.Create: OnCreate(state); break;
                case Standin.Lifecycle.Start: OnStart(); break;
                case Standin.Lifecycle.Restore: OnRestoreInstanceState(state); break;
                case Standin.Lifecycle.Resume: OnResume(); OnPostResume(); CreateOptionsMenu(); break;
                case Standin.Lifecycle.Pause: OnPause(); break;
                case Standin.Lifecycle.Stop: OnStop(); break;
                // Messages queued on the stub looper for this activity are dropped here. On
                // Android, messages that were posted to a handler stay queued after onDestroy.
                case Standin.Lifecycle.Destroy: OnDestroy(); IsDestroyed = true; Standin.Looper.RemoveAll(this); break;
            }
        }

        internal void SaveState(Bundle outState) => OnSaveInstanceState(outState);
        internal void DispatchResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        internal void CreateOptionsMenu()
        {
            if (IsDestroyed) return;
            menu ??= new Standin.Menu(this);
            menu.Clear();
            if (OnCreateOptionsMenu(menu)) CreateFragmentMenus(menu);
        }

        internal virtual void CreateFragmentMenus(IMenu menu) { }

        /// <summary>Stand-in: the user picks an item of the options menu (or the home button).</summary>
        internal virtual bool SelectOptionsItem(IMenuItem item) => OnOptionsItemSelected(item);

        public virtual void SetContentView(int layoutResID)
        {
            var decor = (ViewGroup)Window.DecorView;
            decor.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, decor, true);
        }

        public virtual void SetContentView(View view)
        {
            var decor = (ViewGroup)Window.DecorView;
            decor.RemoveAllViews();
            decor.AddView(view, new ViewGroup.LayoutParams(-1, -1));
        }

        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            var decor = (ViewGroup)Window.DecorView;
            decor.RemoveAllViews();
            decor.AddView(view, @params);
        }

        public virtual View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public void RunOnUiThread(Action action)
        {
            if (Standin.Looper.IsUiThread) action(); else Standin.Looper.Post(action);
        }

        public void SetResult(Result resultCode) => SetResult(resultCode, null);
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public virtual void Finish() => Standin.ActivityStack.Finish(this);
        public bool IsTaskRoot => Standin.ActivityStack.Activities.Count > 0 && Standin.ActivityStack.Activities[0] == this;

        /// <summary>
        /// With no StartActivityHandler set, this stub does nothing, whereas Android starts the
        /// activity or throws when no activity matches the intent.
        /// </summary>
        public override void StartActivity(Intent intent) => Standin.Platform.StartActivityHandler?.Invoke(this, intent, -1);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => Standin.Platform.StartActivityHandler?.Invoke(this, intent, requestCode);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public void Recreate() => Standin.ActivityStack.Recreate(this);
    }
}
