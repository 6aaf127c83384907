using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Preferences;
using Android.Views;

namespace Brirarel.Fragments
{
    /// <summary>
    /// Base for dialogs bound to a support DialogPreference; the layout comes from the preference's
    /// DialogLayoutResource.
    /// </summary>
    public class PreferenceDialogFragment<T> : AppCompatDialogFragment where T : DialogPreference
    {
        private const string PreferenceKeyArgument = "key";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Restored by the system through the parameterless constructor: the preference is found
            // again by the key kept in the arguments.
            if (Preference == null)
                Preference = (TargetFragment as PreferenceFragmentCompat)?.FindPreference(Arguments?.GetString(PreferenceKeyArgument)) as T;
            // No system title bar; the custom layouts draw their own title.
            SetStyle(StyleNoTitle, StyleNormal);
            // Retained so Preference stays set across a configuration change.
            RetainInstance = true;
        }

        public PreferenceDialogFragment()
        {
            // Required constructor as Android might destroy and recreate this view in case of screen rotation, thus it will need an empty constructor to function
        }

        public PreferenceDialogFragment(T preference)
        {
            Preference = preference;
            Arguments = new Bundle();
            Arguments.PutString(PreferenceKeyArgument, preference.Key);
        }

        public T Preference { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Preference must be set before the view is created, or this throws.
            return inflater.Inflate(Preference.DialogLayoutResource, container, false);
        }

        public override void OnDestroyView()
        {
            var dialog = Dialog;
            // A retained dialog fragment's dialog would otherwise send its dismiss message as the
            // view is torn down during rotation, closing the dialog on recreation.
            if (dialog != null && RetainInstance)
            {
                dialog.SetDismissMessage(null);
            }

            base.OnDestroyView();
        }
    }
}
