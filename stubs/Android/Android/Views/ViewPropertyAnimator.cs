// Stand-in for Android.Views.ViewPropertyAnimator: the end values are applied when the duration has passed on the
// UI queue, with the listener told of start and end.
using System;
using System.Collections.Generic;
using Android.Animation;

namespace Android.Views
{
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        readonly List<Action> changes = new List<Action>();
        long duration = 300;
        Animator.IAnimatorListener listener;
        bool scheduled;

        internal ViewPropertyAnimator(View view) { this.view = view; }

        ViewPropertyAnimator Change(Action a) { changes.Add(a); Schedule(); return this; }
        public ViewPropertyAnimator Alpha(float value) => Change(() => view.Alpha = value);
        public ViewPropertyAnimator TranslationX(float value) => Change(() => view.TranslationX = value);
        public ViewPropertyAnimator TranslationY(float value) => Change(() => view.TranslationY = value);
        public ViewPropertyAnimator X(float value) => Change(() => view.SetX(value));
        public ViewPropertyAnimator Y(float value) => Change(() => view.SetY(value));
        public ViewPropertyAnimator ScaleX(float value) => Change(() => view.ScaleX = value);
        public ViewPropertyAnimator ScaleY(float value) => Change(() => view.ScaleY = value);
        public ViewPropertyAnimator Rotation(float value) => Change(() => view.Rotation = value);
        public ViewPropertyAnimator SetDuration(long duration) { this.duration = duration; return this; }
        public ViewPropertyAnimator SetListener(Animator.IAnimatorListener listener) { this.listener = listener; return this; }
        /// <summary>
        /// Start does nothing in this stub, since the setter calls already queue the change;
        /// Android's start() begins the pending animation at once.
        /// </summary>
        public void Start() { }
        public void Cancel() { Standin.Looper.RemoveAll(this); changes.Clear(); scheduled = false; }

        void Schedule()
        {
            if (scheduled) return;
            scheduled = true;
            Standin.Looper.Post(() =>
            {
                listener?.OnAnimationStart(null);
                Standin.Looper.Post(() =>
                {
                    scheduled = false;
                    foreach (var c in changes.ToArray()) c();
                    changes.Clear();
                    listener?.OnAnimationEnd(null);
                }, duration, this);
            }, 0, this);
        }
    }
}
