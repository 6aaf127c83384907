/*
 * Import screen contract: it shows profiles, each paired with a flag, and toggles the loading
 * indicator and the import button.
 */
using System.Collections.Generic;

namespace Core.Helpers.Profiles
{
    public interface IProfilesImportView
    {
        void ShowProfiles(Dictionary<Profile, bool> profiles);

        void SetLoadingIndicatorVisiblity(bool isVisible);

        void SetImportButtonAvailability(bool isAvailable);
    }
}
