// Stand-in for Android.Support.V4.App.FragmentManager and FragmentTransaction: transactions run on the UI queue
// (or at once with ExecutePendingTransactions / CommitNow) and move each fragment to the host's lifecycle state.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    public class FragmentManager : Java.Lang.Object
    {
        internal const int Initializing = 0, Created = 1, ActivityCreated = 2, Started = 3, Resumed = 4;
        internal readonly List<Fragment> Added = new List<Fragment>();
        readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
        readonly FragmentActivity host;
        internal int CurState;
        bool executing;

        internal FragmentManager(FragmentActivity host, Fragment parent) { this.host = host; ParentFragment = parent; }

        internal Fragment ParentFragment { get; }
        public IList<Fragment> Fragments => Added.ToList();
        public bool IsDestroyed => CurState == Initializing && host.IsDestroyed;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        /// <summary>
        /// The tag search falls through to the child fragment managers here, while the support
        /// library's findFragmentByTag looks only at this manager's own fragments.
        /// </summary>
        public Fragment FindFragmentByTag(string tag) => Added.LastOrDefault(f => f.Tag == tag) ?? Added.Select(f => f.ChildManagerOrNull?.FindFragmentByTag(tag)).FirstOrDefault(f => f != null);
        public Fragment FindFragmentById(int id) => Added.LastOrDefault(f => f.Id == id);

        internal void Enqueue(FragmentTransaction t)
        {
            pending.Add(t);
            Standin.Looper.Post(() => ExecutePendingTransactions(), 0, this);
        }

        public bool ExecutePendingTransactions()
        {
            // A call made while transactions are already running returns false in this stub, while
            // the support library's FragmentManager throws IllegalStateException.
            if (executing) return false;
            bool any = false;
            executing = true;
            try
            {
                while (pending.Count > 0)
                {
                    var t = pending[0];
                    pending.RemoveAt(0);
                    Run(t);
                    any = true;
                }
            }
            finally { executing = false; }
            return any;
        }

        internal void Run(FragmentTransaction t)
        {
            foreach (var op in t.Ops)
            {
                if (op.Kind == OpKind.Replace)
                {
                    foreach (var old in Added.Where(f => f.Id == op.ContainerId && f != op.Fragment).ToList()) Remove(old);
                    Add(op.Fragment, op);
                    continue;
                }
                switch (op.Kind)
                {
                    case OpKind.Add: Add(op.Fragment, op); break;
                    case OpKind.Remove: Remove(op.Fragment); break;
                    case OpKind.Show: SetHidden(op.Fragment, false); break;
                    case OpKind.Hide: SetHidden(op.Fragment, true); break;
                }
            }
        }

        void Add(Fragment f, FragmentTransaction.Op op)
        {
            f.Id = op.ContainerId; if (op.Tag != null) f.Tag = op.Tag;
            f.FragmentManager = this; f.Added = true; f.IsRemoving = false;
            // Adding a fragment that is already added is silently accepted here, while the support
            // library throws IllegalStateException ("Fragment already added").
            if (!Added.Contains(f)) Added.Add(f);
            MoveToState(f, CurState);
            if (f.HasOptionsMenu) host.InvalidateOptionsMenu();
        }

        void Remove(Fragment f)
        {
            f.IsRemoving = true;
            MoveToState(f, Initializing);
            Added.Remove(f);
            f.Added = false;
            if (f.HasOptionsMenu) host.InvalidateOptionsMenu();
        }

        void SetHidden(Fragment f, bool hidden)
        {
            // Showing or hiding never calls the fragment's onHiddenChanged here, which the support
            // library does after a hide or show.
            if (f.IsHidden == hidden) return;
            f.IsHidden = hidden;
            if (f.View != null) f.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
        }

        internal void DispatchState(int state)
        {
            CurState = state;
            foreach (var f in Added.ToList()) MoveToState(f, state);
        }

        internal void MoveToState(Fragment f, int target)
        {
            if (f.Added && CurState < target) target = CurState;
            if (f.Added && f.ParentFragment != null) target = Math.Min(target, f.ParentFragment.State);
            while (f.State < target)
            {
                switch (f.State)
                {
                    case Initializing:
                        f.Host = host;
                        f.OnAttach(host);
                        f.OnCreate(null);
                        break;
                    case Created:
                        f.BeforeCreateView();
                        ViewGroup container = f.Id != 0 ? (ParentFragment != null ? ParentFragment.View?.FindViewById(f.Id) : host.FindViewById(f.Id)) as ViewGroup : null;
                        if (f.Id != 0 && container == null) throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + f.Id.ToString("x") + " for fragment " + f);
                        var view = f.OnCreateView(f.OnGetLayoutInflater(null), container, null);
                        f.View = view;
                        if (view != null)
                        {
                            if (container != null) container.AddView(view);
                            if (f.IsHidden) view.Visibility = ViewStates.Gone;
                            f.OnViewCreated(view, null);
                        }
                        f.OnActivityCreated(null);
                        break;
                    case ActivityCreated: f.OnStart(); f.LoaderManagerOrNull?.Start(); break;
                    case Started: f.OnResume(); break;
                }
                f.State++;
                f.ChildManagerOrNull?.DispatchState(Math.Min(f.State, CurState));
            }
            while (f.State > target)
            {
                f.ChildManagerOrNull?.DispatchState(f.State - 1);
                switch (f.State)
                {
                    case Resumed: f.OnPause(); break;
                    case Started: f.OnStop(); break;
                    case ActivityCreated:
                        f.OnDestroyView();
                        if (f.View?.Parent is ViewGroup parent) parent.RemoveView(f.View);
                        f.View = null;
                        break;
                    case Created:
                        f.LoaderManagerOrNull?.Destroy();
                        f.OnDestroy();
                        f.OnDetach();
                        f.Host = null;
                        break;
                }
                f.State--;
            }
        }

        internal enum OpKind { Add, Replace, Remove, Show, Hide }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        internal sealed class Op
        {
            public Op(FragmentManager.OpKind kind, Fragment fragment, int containerId, string tag) { Kind = kind; Fragment = fragment; ContainerId = containerId; Tag = tag; }
            public FragmentManager.OpKind Kind; public Fragment Fragment; public int ContainerId; public string Tag;
        }

        readonly FragmentManager manager;
        internal readonly List<Op> Ops = new List<Op>();
        bool committed;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        FragmentTransaction With(FragmentManager.OpKind kind, Fragment f, int container, string tag) { Ops.Add(new Op(kind, f, container, tag)); return this; }
        public FragmentTransaction Add(Fragment fragment, string tag) => With(FragmentManager.OpKind.Add, fragment, 0, tag);
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => With(FragmentManager.OpKind.Add, fragment, containerViewId, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => With(FragmentManager.OpKind.Add, fragment, containerViewId, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => With(FragmentManager.OpKind.Replace, fragment, containerViewId, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => With(FragmentManager.OpKind.Replace, fragment, containerViewId, tag);
        public FragmentTransaction Remove(Fragment fragment) => With(FragmentManager.OpKind.Remove, fragment, 0, null);
        public FragmentTransaction Show(Fragment fragment) => With(FragmentManager.OpKind.Show, fragment, 0, null);
        public FragmentTransaction Hide(Fragment fragment) => With(FragmentManager.OpKind.Hide, fragment, 0, null);
        public bool IsEmpty => Ops.Count == 0;

        public int Commit()
        {
            if (committed) throw new Java.Lang.IllegalStateException("commit already called");
            committed = true;
            manager.Enqueue(this);
            return -1;
        }
        public int CommitAllowingStateLoss() => Commit();
        public void CommitNow() { committed = true; manager.Run(this); }
    }
}
