// Stand-in for Android.OS.PowerManager: wake locks only count their holders (no screen to keep on).
using System;

namespace Android.OS
{
    public sealed class PowerManager : Java.Lang.Object
    {
        internal static readonly PowerManager Instance = new PowerManager();

        PowerManager() { }

        /// <summary>
        /// levelAndFlags is ignored; every lock here only counts its holders, whatever its level.
        /// </summary>
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(tag);

        public sealed class WakeLock : Java.Lang.Object
        {
            int count;
            internal WakeLock(string tag) { Tag = tag; }
            internal string Tag { get; }
            public bool IsHeld { get { lock (this) return count > 0; } }
            public void Acquire() { lock (this) count++; }
            public void Release()
            {
                lock (this)
                {
                    if (count == 0) throw new Java.Lang.RuntimeException("WakeLock under-locked " + Tag);
                    count--;
                }
            }
        }
    }

    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1, ScreenDim = 6, ScreenBright = 10, Full = 26, AcquireCausesWakeup = 0x10000000, OnAfterRelease = 0x20000000,
    }
}
