/*
 * Static holder of shared services: each getter takes LockObj and creates its object on first use
 * or whenever the field has become null, so callers always receive an instance.
 */
using System.Collections.Generic;
using Brirarel.Util;

namespace Manager
{
    public static class ApplicationManager
    {
        private static AndroidOSHelper _androidOsHelper = new AndroidOSHelper();
        private static ConfigurationStorage _configStorage = new ConfigurationStorage();
        public static string DeviceToken = string.Empty;

        private static Common.Sound.AudioPlayerKeeper _audioPlayerKeeper;
        private static Common.Util.Logger _log;

        private static object _lockObj = new object();

        private static List<Server> _servers = new List<Server>();

        private static UserView _view = new UserView();

        /// <summary>
        /// Created without a lock when null; the static initializer normally sets it first.
        /// </summary>
        public static object LockObj => _lockObj ?? (_lockObj = new object());

	    public static ConfigurationStorage ConfigStorage
        {
            get { lock (LockObj) return _configStorage ?? (_configStorage = new ConfigurationStorage()); }
        }

        public static AndroidOSHelper AndroidOsHelper
        {
            get { lock (LockObj) return _androidOsHelper ?? (_androidOsHelper = new AndroidOSHelper()); }
        }

        public static Common.Sound.AudioPlayerKeeper AudioPlayerKeeper
        {
            get
            {
                // Built once from new AndroidAudioPlayer and AndroidAudioPlayerConfigFactory
                // instances and then reused.
                lock (LockObj)
                    return _audioPlayerKeeper
                           ?? (_audioPlayerKeeper = new Common.Sound.AudioPlayerKeeper
                               (new Brirarel.Sound.AndroidAudioPlayer()
                               , new Brirarel.Sound.AndroidAudioPlayerConfigFactory()));
            }
        }

        public static Common.Util.Logger Log
        {
            get
            {
                lock (LockObj)
                    return _log ?? (_log = new AndroidLogger());
            }
        }

        /// <summary>
        /// Returns the shared list itself, so changes callers make to it afterwards are not covered
        /// by this lock.
        /// </summary>
        public static List<Server> Servers { get { lock (LockObj) return _servers ?? (_servers = new List<Server>()); } }

        public static UserView View
        {
            get { lock (LockObj) return _view ?? (_view = new UserView()); }
            // The setter does not take the lock; assigning null makes the next get create an empty
            // UserView.
            set { _view = value; }
        }
    }
}
