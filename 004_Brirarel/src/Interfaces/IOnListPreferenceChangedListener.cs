/*
 * Receives a changed list preference as its key and an integer value.
 */
namespace Brirarel.Interfaces
{
    public interface IOnListPreferenceChangedListener 
    {
        void OnPreferenceChanged(string preferenceKey, int value);
    }
}
