// Stand-in for Android.Support.V4.App.LoaderManager: keeps the loaders of a fragment or activity by id, starts them
// with their host and hands their results to the callbacks (on the UI queue, as the loaders deliver them).
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;

namespace Android.Support.V4.App
{
    public class LoaderManager : Java.Lang.Object
    {
        readonly Fragment owner;
        readonly Dictionary<int, (Loader Loader, ILoaderCallbacks Callbacks, Listener Listener)> loaders = new Dictionary<int, (Loader, ILoaderCallbacks, Listener)>();

        internal LoaderManager(Fragment owner) { this.owner = owner; }

        bool Started => owner == null || owner.State >= FragmentManager.Started;

        public Loader InitLoader(int id, Bundle args, ILoaderCallbacks callback)
        {
            if (loaders.TryGetValue(id, out var e))
            {
                loaders[id] = (e.Loader, callback, e.Listener);
                e.Listener.Callbacks = callback;
                // Cached data is passed on at once, even before the owner is started, while the
                // support library waits until its loaders are started.
                if (e.Listener.HasData) callback.OnLoadFinished(e.Loader, e.Listener.Data);
                return e.Loader;
            }
            return Create(id, args, callback);
        }

        public Loader RestartLoader(int id, Bundle args, ILoaderCallbacks callback)
        {
            DestroyLoader(id);
            return Create(id, args, callback);
        }

        public void DestroyLoader(int id)
        {
            if (!loaders.TryGetValue(id, out var e)) return;
            loaders.Remove(id);
            // The reset callback runs on every destroy here, while the support library calls
            // onLoaderReset only if data had been delivered.
            e.Callbacks.OnLoaderReset(e.Loader);
            e.Loader.UnregisterListener(e.Listener);
            e.Loader.Reset();
        }

        Loader Create(int id, Bundle args, ILoaderCallbacks callback)
        {
            var loader = callback.OnCreateLoader(id, args);
            var listener = new Listener { Callbacks = callback };
            loader.RegisterListener(id, listener);
            loaders[id] = (loader, callback, listener);
            if (Started) loader.StartLoading();
            return loader;
        }

        internal void Start() { foreach (var e in loaders.Values) if (!e.Loader.IsStarted) e.Loader.StartLoading(); }
        internal void Destroy() { foreach (var id in new List<int>(loaders.Keys)) DestroyLoader(id); }

        sealed class Listener : Java.Lang.Object, Loader.IOnLoadCompleteListener
        {
            public ILoaderCallbacks Callbacks;
            public bool HasData;
            public Java.Lang.Object Data;
            public void OnLoadComplete(Loader loader, Java.Lang.Object data)
            {
                HasData = true; Data = data;
                Callbacks.OnLoadFinished(loader, data);
            }
        }

        public interface ILoaderCallbacks : IJavaObject
        {
            Loader OnCreateLoader(int id, Bundle args);
            void OnLoadFinished(Loader loader, Java.Lang.Object data);
            void OnLoaderReset(Loader loader);
        }
    }
}
