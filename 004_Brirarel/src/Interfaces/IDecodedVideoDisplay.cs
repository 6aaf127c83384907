/*
 * A display that exposes an Android Surface for decoded video and accepts a video size.
 */
using Android.Views;

namespace Brirarel.Interfaces
{
	public interface IDecodedVideoDisplay
	{
		Surface Surface { get; set; }
		void SetSize(int width, int height);
	}
}
