/*
 * Status icons: none, sound on, sound off, or PTZ.
 */
namespace Brirarel.UIControls.Additional
{
	public enum StatusIconType
	{
        None,
		SoundOn,
		SoundOff,
		Ptz
	}
}
