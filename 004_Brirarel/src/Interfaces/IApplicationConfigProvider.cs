/*
 * Exposes stored app settings: the autoconnect server, the last shown view, language, proportions,
 * orientation, fullscreen and multipicture fps, and sleep, status bar and H.264 flags. It also
 * saves two ids, resets everything, and tracks whether demo servers exist.
 */
using Common.Helpers;
using Core.Helpers;
using Helpers = Core.Helpers.Helpers;
using Localization;
using System;

namespace Brirarel.Interfaces
{
    public interface IApplicationConfigProvider
    {
        Guid GetAutoconnectingServerId();

        Guid GetLastShownViewId();

        MyLocalizationStrings GetLanguage();

        Helpers.ProportionMode GetProporionsMode();

        int GetOrientation();

        int GetFullscreenFps();

        int GetMultipictureFps();

        bool PreventSleep();

        bool HideStatusBar();

        bool UseH264Codec();

        void ResetConfiguration();

        void SaveLastShownViewId(Guid viewId);

        void SaveAutoconnectingServerId(Guid serverId);

        bool DemoServersAlreadyCreated { get; set; }
    }
}
