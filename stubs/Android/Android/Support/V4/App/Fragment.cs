// Stand-in for Android.Support.V4.App.Fragment: a part of an activity's screen whose lifecycle its FragmentManager
// drives in Android's order (attach, create, create view, activity created, start, resume, and back).
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class Fragment : Java.Lang.Object
    {
        internal int State;
        internal FragmentActivity Host;
        bool hasMenu;
        LoaderManager loaderManager;
        FragmentManager childManager;

        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentActivity Activity => Host;
        public Context Context => Host;
        public Resources Resources => Host?.Resources ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to Activity");
        public Bundle Arguments { get; set; }
        public View View { get; internal set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public FragmentManager FragmentManager { get; internal set; }
        public FragmentManager ChildFragmentManager => childManager ??= new FragmentManager(Host, this) { CurState = State };
        public Fragment ParentFragment => FragmentManager?.ParentFragment;
        public Fragment TargetFragment { get; private set; }
        public int TargetRequestCode { get; private set; }
        public bool IsAdded => Host != null && Added;
        internal bool Added;
        public bool IsRemoving { get; internal set; }
        public bool IsHidden { get; internal set; }
        /// <summary>
        /// Android also requires the view to be attached to a window; that check is absent here.
        /// </summary>
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.Visibility == ViewStates.Visible;
        public bool RetainInstance { get; set; }
        /// <summary>
        /// Invalidates the menu even when the value is unchanged; Android does so only when it
        /// changes.
        /// </summary>
        public bool HasOptionsMenu { get => hasMenu; set { hasMenu = value; if (IsAdded && !IsHidden) Host?.InvalidateOptionsMenu(); } }
        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;
        public LoaderManager LoaderManager => loaderManager ??= new LoaderManager(this);
        internal LoaderManager LoaderManagerOrNull => loaderManager;
        internal FragmentManager ChildManagerOrNull => childManager;

        public string GetString(int resId) => Resources.GetString(resId);
        public void SetTargetFragment(Fragment fragment, int requestCode) { TargetFragment = fragment; TargetRequestCode = requestCode; }
        /// <summary>
        /// A detached fragment gets a NullReferenceException here, where Android throws
        /// IllegalStateException.
        /// </summary>
        public void StartActivity(Intent intent) => Host.StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) => Host.StartActivityFromFragment(this, intent, requestCode);

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState) => LayoutInflater.From(Host);
        internal virtual void BeforeCreateView() { }

        /// <summary>
        /// Unlike Android, no identity hash is shown and the tag comes before the id.
        /// </summary>
        public override string ToString() => GetType().Name + "{" + (Tag != null ? " " + Tag : "") + (Id != 0 ? " id=0x" + Id.ToString("x") : "") + "}";
    }
}
