/*
 * Exposes the app's configuration through IApplicationConfigProvider by routing each member to one
 * of two stores. Display, language, frame-rate, codec and the demo-servers flag go to
 * PreferencesHelper together with the Android Context given to the constructor. The autoconnect
 * server id and the last shown view id go to the static ApplicationManager.ConfigStorage, which
 * takes no Context. Each member is a single pass-through call, so every read reflects the store at
 * call time and nothing is cached here.
 */
using System;
using Android.Content;
using Core.Helpers.Helpers;
using Localization;
using Brirarel.Interfaces;
using Brirarel.Util;
using Manager;

namespace Brirarel.Storage
{
    public class ContextDependentConfigurationProvider : IApplicationConfigProvider
    {
        /// <summary>
        /// Held for the lifetime of the provider and passed to every PreferencesHelper call.
        /// </summary>
        private readonly Context _context;

        public ContextDependentConfigurationProvider(Context context)
        {
            _context = context;
        }

        public bool DemoServersAlreadyCreated
        {
            get => PreferencesHelper.GetDemoServersAlreadyCreatedFlag(_context);
            set => PreferencesHelper.SetDemoServersAlreadyCreatedFlag(_context, value);
        }

        public Guid GetAutoconnectingServerId()
        {
            return ApplicationManager.ConfigStorage.GetAutoconnectingServerId();
        }

        public Guid GetLastShownViewId()
        {
            // The view id is kept in ConfigStorage under its grid-id methods, so this getter and
            // SaveLastShownViewId read and write the same value.
            return ApplicationManager.ConfigStorage.GetLastShownGridId();
        }

        public void SaveLastShownViewId(Guid viewId)
        {
            ApplicationManager.ConfigStorage.SaveLastShownGridId(viewId);
        }

        public void SaveAutoconnectingServerId(Guid serverId)
        {
            ApplicationManager.ConfigStorage.SaveAutoconnectingServerId(serverId);
        }

        public MyLocalizationStrings GetLanguage()
        {
            return PreferencesHelper.GetLanguage(_context);
        }

        public ProportionMode GetProporionsMode()
        {
            return PreferencesHelper.GetProporionsMode(_context);
        }

        public int GetOrientation()
        {
            return PreferencesHelper.GetOrientation(_context);
        }

        public int GetFullscreenFps()
        {
            return PreferencesHelper.GetFullscreenFps(_context);
        }

        public int GetMultipictureFps()
        {
            return PreferencesHelper.GetMultipictureFps(_context);
        }

        public bool PreventSleep()
        {
            return PreferencesHelper.PreventSleep(_context);
        }

        public bool HideStatusBar()
        {
            return PreferencesHelper.HideStatusBar(_context);
        }

        public bool UseH264Codec()
        {
            return PreferencesHelper.UseH264Codec(_context);
        }

        /// <summary>
        /// Goes through PreferencesHelper alone; ConfigStorage, which holds the two ids above, is
        /// not called here.
        /// </summary>
        public void ResetConfiguration()
        {
            PreferencesHelper.ResetPreferences(_context);
        }
    }
}
