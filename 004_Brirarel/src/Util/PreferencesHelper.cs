/*
 * Typed access to the app's default SharedPreferences. Each key has a constant default that serves
 * both as the fallback on read and, for some keys, as the value ResetPreferences writes. Reads go
 * through GetBoolValue, GetIntValue or a local try block, and any exception during a read returns
 * the default. Every write opens its own editor and calls Commit. GetLanguage can write as a side
 * effect: when no language is stored, it saves the choice it derives from the device locale, so
 * later calls take the explicit branch.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Support.V7.Preferences;
using Core.Helpers;
using Helpers = Core.Helpers.Helpers;
using Rebranding = Core.Helpers.Rebranding;

namespace Brirarel.Util
{
    public static class PreferencesHelper
    {
        private const string PrefFpsFullscreenKey = "pref_fps_fullscreen";
        private const string PrefCloudServerUserName = "pref_cloud_user_name";
        private const string PrefFpsMultipictureKey = "pref_fps_multipicture";
        private const string PrefUseH264Key = "pref_use_h264";
        private const string PrefProportionKey = "pref_proportions";
        private const string PrefHideStatusBarKey = "pref_hide_bar";
        private const string PrefScreenOrientationKey = "pref_screen_orient";
        private const string PrefLanguageKey = "pref_language";
        private const string PrefPreventSleepKey = "pref_wakelock";
        private const string PreferencesResetFlagKey = "pref_reset";
        private const string DemoServersAlreadyCreatedKey = "pref_demo_servers_already_created";
        private const string CamerasWasSortedByConfigurationOrderKey = "pref_was_sorted_by_configuration_order";
        private const string PrefMetricaEnabledKey = "pref_metrica_enabled";
        private const string PrefIsFirstRunKey = "pref_first_run";
        private const string PrefIsServerViewWarningShown = "pref_server_view_warning_shown";

        /// <summary>
        /// Read fallbacks for keys never written. ResetPreferences writes seven of these back.
        /// </summary>
        private const bool DefaultUseH264 = false;
        private const bool DefaultHideStatusBar = false;
        private const bool DefaultPreventSleep = false;
        private const int DefaultMultipictureFps = 4;
        private const int DefaultFullscreenFps = 10;
        private const int DefaultProportions = 2;
        private const int DefaultOrientation = 0;
        private const int DefaultLanguage = -1;
        private const bool DefaultDemoServersAlreadyCreated = false;
        private const bool DefaultCamerasWasSortedByConfigurationOrder = true;
        private const bool DefaultMetricaEnabled = false;
        private const bool DefaultIsFirstRun = true;
        private const bool DefaultIsServerViewWarningShown = false;

        /// <summary>
        /// Integer codes stored under the proportion and language keys; the switch in GetLanguage
        /// and the ProportionsModes map translate them.
        /// </summary>
        private const int PropAuto = 0;
        private const int PropNotSave = 1;
        private const int PropSave = 2;
        private const int LangRus = 0;
        private const int LangEng = 1;
        private const int LangPol = 2;

        /// <summary>
        /// Translates the stored proportion code into a ProportionMode; codes missing from the map
        /// are handled by GetProporionsMode.
        /// </summary>
        private static readonly Dictionary<int, Helpers.ProportionMode> ProportionsModes = new Dictionary<int, Helpers.ProportionMode>{
            {PropAuto, Helpers.ProportionMode.Auto},
            {PropNotSave, Helpers.ProportionMode.NoScale},
            {PropSave, Helpers.ProportionMode.KeepProportion},
        };

        /// <summary>
        /// If the key holds a value that is not an int, the read throws inside GetIntValue and the
        /// default of 4 is returned.
        /// </summary>
        public static int GetMultipictureFps(Context c)
        {
            return GetIntValue(c, PrefFpsMultipictureKey, DefaultMultipictureFps);
        }

	    /// <summary>
	    /// Any exception while reading yields an empty string, the same as a missing key.
	    /// </summary>
	    public static string GetCloudUserName(Context c)
        {
            try
            {
                return GetPreferences(c).GetString(PrefCloudServerUserName, string.Empty);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

	    /// <summary>
	    /// Unlike the reads, this write has no try block, so errors reach the caller; Commit writes
	    /// synchronously.
	    /// </summary>
	    public static void SetCloudUserName(Context c, string name)
        {
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(c).Edit();
            editor.PutString(PrefCloudServerUserName, name);
            editor.Commit();
        }

        public static int GetFullscreenFps(Context c)
        {
            return GetIntValue(c, PrefFpsFullscreenKey, DefaultFullscreenFps);
        }

        /// <summary>
        /// The stored flag is negated, so this returns true when the key is absent or false, and
        /// false only when it holds true.
        /// </summary>
        public static bool UseH264Codec(Context c)
        {
            return !GetBoolValue(c, PrefUseH264Key, DefaultUseH264);
        }

        public static bool IsMetricaEnabled(Context c)
        {
            return GetBoolValue(c, PrefMetricaEnabledKey, DefaultMetricaEnabled);
        }

        public static bool IsFirstRun(Context c)
        {
            return GetBoolValue(c, PrefIsFirstRunKey, DefaultIsFirstRun);
        }

        public static bool IsServerViewWarningShown(Context c)
        {
            return GetBoolValue(c, PrefIsServerViewWarningShown, DefaultIsServerViewWarningShown);
        }

        /// <summary>
        /// Stored codes outside 0..2 (for example 7) map to KeepProportion, which is also what the
        /// default code 2 maps to.
        /// </summary>
        public static Helpers.ProportionMode GetProporionsMode(this Context c)
        {
            int id = GetIntValue(c, PrefProportionKey, DefaultProportions);
            return !ProportionsModes.ContainsKey(id) ? Helpers.ProportionMode.KeepProportion : ProportionsModes[id];
        }

        public static bool HideStatusBar(Context c)
        {
            return GetBoolValue(c, PrefHideStatusBarKey, DefaultHideStatusBar);
        }

        public static int GetOrientation(Context c)
        {
            return GetIntValue(c, PrefScreenOrientationKey, DefaultOrientation);
        }

        public static bool PreventSleep(Context c)
        {
            return GetBoolValue(c, PrefPreventSleepKey, DefaultPreventSleep);
        }

        public static bool GetCamerasWasSortedByConfigurationOrder(Context c)
        {
            return GetBoolValue(c, CamerasWasSortedByConfigurationOrderKey, DefaultCamerasWasSortedByConfigurationOrder);
        }

        /// <summary>
        /// The two listed brands always get English strings, and the stored language setting is not
        /// read for them.
        /// </summary>
        public static Localization.MyLocalizationStrings GetLanguage(Context c)
        {
            switch (SharedLogic.Rebranding.Brand)
            {
                case Rebranding.Brand.GarroRex:
                    return new Localization.MyLocalizationStringsEn();
                case Rebranding.Brand.GarreRex:
                    return new Localization.MyLocalizationStringsEn();
            }

            // With no stored value, the default of -1 reaches the default branch, which inspects
            // the device locale.
            int languageId = GetIntValue(c, PrefLanguageKey, DefaultLanguage);

            switch (languageId)
            {
                case LangRus:
                    return new Localization.MyLocalizationStrings();
                case LangEng:
                // Code 2 shares the English branch, so it produces the same strings as code 1.
                case LangPol:
                    return new Localization.MyLocalizationStringsEn();
                default:
                    // Compares the locale's country value with two literals. The chosen code is
                    // saved through SetDefaultLanguage, so the next call returns by code without
                    // looking at the locale again.
                    string loc = c.Resources.Configuration.Locale.Country;
                    if (loc != null && (loc == "RU" || loc == "Русский"))
                    {
                        SetDefaultLanguage(c, LangRus);
                        return new Localization.MyLocalizationStrings();
                    }
                    else //в остальных случаях (да да, даже вот такие странные) — английский
                    {
                        SetDefaultLanguage(c, LangEng);
                        return new Localization.MyLocalizationStringsEn();
                    }
            }
        }

        /// <summary>
        /// Restores only the seven keys written here. Language, orientation, cloud user name,
        /// first-run, metrica and sort-order settings keep their values.
        /// </summary>
        public static void ResetPreferences(Context c)
        {
            ISharedPreferences prefs = GetPreferences(c);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(PrefUseH264Key, DefaultUseH264);
            editor.PutBoolean(PrefHideStatusBarKey, DefaultHideStatusBar);
            editor.PutBoolean(PrefPreventSleepKey, DefaultPreventSleep);
            editor.PutBoolean(DemoServersAlreadyCreatedKey, DefaultDemoServersAlreadyCreated);
            editor.PutInt(PrefFpsMultipictureKey, DefaultMultipictureFps);
            editor.PutInt(PrefFpsFullscreenKey, DefaultFullscreenFps);
            editor.PutInt(PrefProportionKey, DefaultProportions);

            editor.Commit();
            // Written in a second commit, after the defaults are committed, so the reset flag is
            // only set once the defaults are stored.
            SetPreferencesResetFlag(prefs);
        }

        /// <summary>
        /// Reads false when the flag has never been written.
        /// </summary>
        public static bool GetPreferencesResetFlag(Context c)
        {
            return GetBoolValue(c, PreferencesResetFlagKey, false);
        }

        public static void SetPreferencesResetFlag(Context c, bool flag = true)
        {
            SetPreferencesResetFlag(GetPreferences(c), flag);
        }

        public static void SetDemoServersAlreadyCreatedFlag(Context c, bool flag)
        {
            SetDemoServersCreatedFlag(GetPreferences(c), flag);
        }

        public static void SetCamerasWasSortedByConfigurationOrderFlag(Context c, bool flag)
        {
            SetCamerasWasSortedByConfigurationOrderFlag(GetPreferences(c), flag);
        }

        public static bool GetDemoServersAlreadyCreatedFlag(Context c)
        {
            return GetBoolValue(c, DemoServersAlreadyCreatedKey, DefaultDemoServersAlreadyCreated);
        }

        public static void SetIsMetricaEnabled(Context c, bool isMetricaEnabled)
        {
            var prefs = GetPreferences(c);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(PrefMetricaEnabledKey, isMetricaEnabled);
            editor.Commit();
        }

        public static void SetIsFirstRun(Context c, bool isFirstRun)
        {
            var prefs = GetPreferences(c);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(PrefIsFirstRunKey, isFirstRun);
            editor.Commit();
        }

        public static void SetIsServerViewWarningShown(Context c, bool isServerViewWarningShown)
        {
            var prefs = GetPreferences(c);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(PrefIsServerViewWarningShown, isServerViewWarningShown);
            editor.Commit();
        }

        /// <summary>
        /// Takes an already-fetched preferences object so ResetPreferences can reuse the one it
        /// edited.
        /// </summary>
        private static void SetPreferencesResetFlag(ISharedPreferences prefs, bool flag = true)
        {
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(PreferencesResetFlagKey, flag);
            editor.Commit();
        }

        private static void SetDefaultLanguage(Context c, int language)
        {
            var prefs = GetPreferences(c);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutInt(PrefLanguageKey, language);
            editor.Commit();
        }

        private static void SetDemoServersCreatedFlag(ISharedPreferences prefs, bool flag)
        {
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(DemoServersAlreadyCreatedKey, flag);
            editor.Commit();
        }

        private static void SetCamerasWasSortedByConfigurationOrderFlag(ISharedPreferences prefs, bool flag)
        {
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(CamerasWasSortedByConfigurationOrderKey, flag);
            editor.Commit();
        }

        /// <summary>
        /// Shared by every boolean getter; any exception, including a type mismatch on the key,
        /// returns defaultValue.
        /// </summary>
        private static bool GetBoolValue(Context c, string prefName, bool defaultValue)
        {
            try
            {
                return GetPreferences(c).GetBoolean(prefName, defaultValue);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// An address the code names as a literal: the setting of that key, else the literal.
        /// </summary>
        public static string GetAddress(Context c, string key, string defaultAddress)
        {
            try
            {
                // If the key holds a non-string value, the read throws and defaultAddress is
                // returned.
                return GetPreferences(c).GetString(key, defaultAddress);
            }
            catch (Exception)
            {
                return defaultAddress;
            }
        }

        private static int GetIntValue(Context c, string prefName, int defaultValue)
        {
            try
            {
                return GetPreferences(c).GetInt(prefName, defaultValue);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Fetches the default preferences on each call; nothing is cached in this class.
        /// </summary>
        private static ISharedPreferences GetPreferences(Context c)
        {
            return PreferenceManager.GetDefaultSharedPreferences(c);
        }
    }
}
