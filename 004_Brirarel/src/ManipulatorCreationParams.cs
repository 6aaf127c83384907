/*
 * Holds five boolean options for movement and zoom behaviour, set once through the constructor and
 * read-only afterwards because every setter is private.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Localization;
using Brirarel.UIControls.Additional;
using Brirarel.UIControls.Adapters;

namespace Brirarel
{
    public class ManipulatorCreationParams  
    {
        public bool SupportMoving { get; private set; }

        public bool SupportZooming { get; private set; }

        public bool StepMovingMode { get; private set; }

        public bool SupportDiagonalMoving { get; private set; }

        public bool StepZoomMode { get; private set; }

        /// <summary>
        /// All parameters are positional bools, so swapping two arguments still compiles; the order
        /// is moving, zooming, step moving, diagonal moving, step zoom.
        /// </summary>
        public ManipulatorCreationParams(bool supportMoving, bool supportZooming, bool stepMovingMode, bool supportDiagonalMoving, bool stepZoomMode)
        {
            SupportMoving = supportMoving;
            SupportZooming = supportZooming;
            StepMovingMode = stepMovingMode;
            SupportDiagonalMoving = supportDiagonalMoving;
            StepZoomMode = stepZoomMode;
        }
    }
}
