using System;
using Core.Helpers.Helpers;

namespace Brirarel
{
    /// <summary>
    /// Resolves the proportions setting for one frame: NoScale stretches, Auto stretches only
    /// when the frame and the view differ in aspect ratio by less than a quarter.
    /// </summary>
    public static class ProportionsModeCalculator
    {
        private const double MaxStretchedAspectRatioDifference = 0.25;

        public static ProportionMode CalculateProportionsMode(ProportionMode proportionsMode, int frameWidth, int frameHeight,
            int viewWidth, int viewHeight)
        {
            switch (proportionsMode)
            {
                case ProportionMode.NoScale:
                    return ProportionMode.Stretch;
                case ProportionMode.Auto:
                    if (frameWidth <= 0 || frameHeight <= 0 || viewWidth <= 0 || viewHeight <= 0)
                    {
                        return ProportionMode.KeepProportion;
                    }

                    var ratio = ((double)frameWidth / frameHeight) / ((double)viewWidth / viewHeight);
                    return Math.Abs(ratio - 1) < MaxStretchedAspectRatioDifference
                        ? ProportionMode.Stretch
                        : ProportionMode.KeepProportion;
                default:
                    return proportionsMode;
            }
        }
    }
}
