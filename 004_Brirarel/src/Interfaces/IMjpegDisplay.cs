/*
 * A display that shows raw frames and reports its own width and height.
 */
using Common.Helpers;

namespace Brirarel.Interfaces
{
	public interface IMjpegDisplay
	{
		int DisplayWidth { get; }
		int DisplayHeight { get; }
        void ShowFrame(RawFrame frame);
	}
}
