/*
 * Pairs a decoded bitmap with its camera id, so the pair can be stored in Java collections.
 */
using System;
using Android.Graphics;

namespace Brirarel.Util
{
	public class BitmapWrapper : Java.Lang.Object
	{
		public Bitmap Bitmap { get; set; }

		public Guid CameraId { get; set; }
	}
}
