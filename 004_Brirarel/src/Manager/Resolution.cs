/*
 * Serializable width and height pair, used for the three default resolutions of Server.
 */
using System;

namespace Manager
{
	[Serializable]
    public class Resolution
    {
        public int Width;
        public int Height;
        public Resolution(int w, int h)
        {
            Width = w;
            Height = h;
        }
    }
}
