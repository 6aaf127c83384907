/*
 * Fullscreen screen contract: switch the video mode, show an error dialog, set a time text, and
 * report the screen size.
 */
using Common.Helpers;

namespace Brirarel.Interfaces
{
	public interface IFullscreenView
	{
		void SwitchVideoModeTo(VideoModeTypes mode);
		void ShowErrorDialog(string errorTitle, string errorDescription, bool critical);
		void SetTime(string timeValue);
		CustomSize GetScreenSize();
	}
}
