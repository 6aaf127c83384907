// Stand-in for Android.Support.V4.Content.Loader and AsyncTaskLoader: loads on the thread pool, delivers on the UI queue
// to the listener the LoaderManager registered.
using System.Threading.Tasks;
using Android.Content;

namespace Android.Support.V4.Content
{
    public class Loader : Java.Lang.Object
    {
        IOnLoadCompleteListener listener;

        public Loader(Context context) { Context = context.ApplicationContext; }

        public Context Context { get; }
        public int Id { get; private set; }
        public bool IsStarted { get; private set; }
        public bool IsReset { get; private set; } = true;
        public bool IsAbandoned { get; private set; }

        public void RegisterListener(int id, IOnLoadCompleteListener listener)
        {
            if (this.listener != null) throw new Java.Lang.IllegalStateException("There is already a listener registered");
            this.listener = listener;
            Id = id;
        }

        public void UnregisterListener(IOnLoadCompleteListener listener)
        {
            if (this.listener != listener) throw new Java.Lang.IllegalArgumentException("Attempting to unregister the wrong listener");
            this.listener = null;
        }

        public virtual void DeliverResult(Java.Lang.Object data) => listener?.OnLoadComplete(this, data);

        public void StartLoading()
        {
            IsStarted = true;
            IsReset = false;
            IsAbandoned = false;
            OnStartLoading();
        }

        public void ForceLoad() => OnForceLoad();

        public void Reset()
        {
            OnReset();
            IsReset = true;
            IsStarted = false;
            IsAbandoned = false;
        }

        protected virtual void OnStartLoading() { }
        protected virtual void OnForceLoad() { }
        protected virtual void OnReset() { }

        public interface IOnLoadCompleteListener : Android.Runtime.IJavaObject
        {
            void OnLoadComplete(Loader loader, Java.Lang.Object data);
        }
    }

    public abstract class AsyncTaskLoader : Loader
    {
        int generation;

        protected AsyncTaskLoader(Context context) : base(context) { }

        public abstract Java.Lang.Object LoadInBackground();

        protected override void OnForceLoad()
        {
            base.OnForceLoad();
            int current = ++generation;
            Task.Run(() =>
            {
                var data = LoadInBackground();
                Standin.Looper.Post(() =>
                {
                    // Results from a superseded or reset load are dropped without any onCanceled
                    // call here, unlike the support library's AsyncTaskLoader.
                    if (current == generation && !IsReset && !IsAbandoned) DeliverResult(data);
                });
            });
        }

        protected override void OnReset()
        {
            base.OnReset();
            generation++;
        }
    }
}
