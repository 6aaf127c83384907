/*
 * Base frame layout that stacks a background view under a draggable track point, with subclasses
 * supplying both views and the resizing logic. The constructor builds the manipulator model first,
 * asks the subclass for the track point and then the background, and finally hooks the track point
 * model's StartMoving, Move and Stop events to the manipulator model before adding both views.
 * Clear detaches those same three handlers.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Brirarel.Models;
using System.Drawing;

namespace Brirarel.UIControls.Manipulators
{
	public abstract class Manipulator : FrameLayout
	{
		private readonly View _backgroundView;
		private readonly TrackPoint _trackPoint;

		protected Manipulator(Context context, ManipulatorViewParams viewParams, bool stepMode, bool supportDiagonalCommand) : base(context)
		{
			Model = new ManipulatorModel(viewParams.Type, stepMode, supportDiagonalCommand, viewParams.TrackPointMaxOffset);
			// The abstract factories run inside this base constructor, before any subclass
			// constructor body, so overrides can rely only on the context and viewParams they
			// receive.
			_trackPoint = CreateTrackPoint(context, viewParams);
			// Must come after _trackPoint is assigned, because Enable forwards straight to the
			// track point.
			Enable = true;

			_backgroundView = CreateBackgroundView(context, viewParams);

			InitializeView(viewParams);
		}

		public ManipulatorModel Model { get; }

		/// <summary>
		/// When false, the track point's touch handler returns false for every event, so no drag
		/// can start.
		/// </summary>
		public bool Enable
		{
			get => _trackPoint.Enable;
			set => _trackPoint.Enable = value;
		}

		/// <summary>
		/// Unsubscribes the model from the track point's events.
		/// </summary>
		public void Clear()
		{
			_trackPoint.Model.StartMoving -= Model.TrackPointStartedMoving;
			_trackPoint.Model.Move -= Model.TrackPointMoved;
			_trackPoint.Model.Stop -= Model.TrackPointFinishedMoving;
		}

		public abstract void UpdateSize(Size displaySize);

		protected abstract TrackPoint CreateTrackPoint(Context c, ManipulatorViewParams viewParams);

		protected abstract View CreateBackgroundView(Context c, ManipulatorViewParams viewParams);

		/// <summary>
		/// Lets a subclass push new sizes to the views that already exist: background layout, the
		/// track point's maximum offset, then this layout's own parameters.
		/// </summary>
		protected void UpdateViewParams(ManipulatorViewParams viewParams)
		{
			_backgroundView.LayoutParameters = viewParams.BackgroundLayoutParams;
			_trackPoint.SetMaxOffset(viewParams.TrackPointMaxOffset);
			LayoutParameters = viewParams.ManipulatorLayoutParams;
		}

		private void InitializeView(ManipulatorViewParams viewParams)
		{
			SetHandlers();
			LayoutParameters = viewParams.ManipulatorLayoutParams;

			// Added in this order so the background lies beneath the track point in the frame
			// layout's drawing order.
			AddView(_backgroundView);
			AddView(_trackPoint);
		}

		private void SetHandlers()
		{
			_trackPoint.Model.StartMoving += Model.TrackPointStartedMoving;
			_trackPoint.Model.Move += Model.TrackPointMoved;
			_trackPoint.Model.Stop += Model.TrackPointFinishedMoving;
		}
	}
}
