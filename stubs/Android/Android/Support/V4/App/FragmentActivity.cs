// Stand-in for Android.Support.V4.App.FragmentActivity: an activity whose lifecycle steps move its fragments
// (SupportFragmentManager) along; options menus and activity results reach the fragments; back pops the back stack.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
        FragmentManager manager;
        readonly Dictionary<int, Fragment> requests = new Dictionary<int, Fragment>();
        int nextRequest = 1;

        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentManager SupportFragmentManager => manager ??= new FragmentManager(this, null);

        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); SupportFragmentManager.DispatchState(FragmentManager.Created); }
        protected override void OnStart()
        {
            base.OnStart();
            SupportFragmentManager.DispatchState(FragmentManager.ActivityCreated);
            SupportFragmentManager.ExecutePendingTransactions();
            SupportFragmentManager.DispatchState(FragmentManager.Started);
        }
        protected override void OnPostResume() { base.OnPostResume(); SupportFragmentManager.DispatchState(FragmentManager.Resumed); SupportFragmentManager.ExecutePendingTransactions(); }
        protected override void OnPause() { base.OnPause(); SupportFragmentManager.DispatchState(FragmentManager.Started); }
        protected override void OnStop() { base.OnStop(); SupportFragmentManager.DispatchState(FragmentManager.ActivityCreated); }
        protected override void OnDestroy() { base.OnDestroy(); SupportFragmentManager.DispatchState(FragmentManager.Initializing); }
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Each fragment writes into a fresh Bundle that is then dropped, so nothing it saves
            // reaches outState as it does on Android.
            foreach (var f in SupportFragmentManager.Added) f.OnSaveInstanceState(new Bundle());
        }

        public override void OnBackPressed()
        {
            SupportFragmentManager.ExecutePendingTransactions();
            base.OnBackPressed();
        }

        public void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
        {
            if (requestCode == -1) { StartActivityForResult(intent, -1); return; }
            int index = nextRequest++;
            requests[index] = fragment;
            // Request codes above 16 bits are cut to their low 16 here, where the support library
            // throws IllegalArgumentException; the first such request with code 5 becomes (1 <<
            // 16) + 5 = 65541.
            StartActivityForResult(intent, (index << 16) + (requestCode & 0xffff));
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            int index = requestCode >> 16;
            if (index != 0 && requests.TryGetValue(index, out var fragment))
            {
                requests.Remove(index);
                fragment.OnActivityResult(requestCode & 0xffff, (int)resultCode, data);
                return;
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        internal override void CreateFragmentMenus(IMenu menu)
        {
            foreach (var f in SupportFragmentManager.Added)
                if (f.HasOptionsMenu && !f.IsHidden && f.State >= FragmentManager.Created) f.OnCreateOptionsMenu(menu, MenuInflater);
        }

        internal override bool SelectOptionsItem(IMenuItem item)
        {
            if (base.SelectOptionsItem(item)) return true;
            foreach (var f in SupportFragmentManager.Added)
                if (f.HasOptionsMenu && !f.IsHidden && f.OnOptionsItemSelected(item)) return true;
            return false;
        }
    }
}
