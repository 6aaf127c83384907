/*
 * Shows the user's grid views with a per-item selection flag and supports a selection mode for
 * editing and drag reordering. Views pairs each UserView with its selected state: SetViews and
 * AddView add items unselected, while the checkbox handler and ToggleAllViewsSelection update the
 * flags and raise ViewsChanged. Outside selection mode, row actions go out through
 * GridActionInvoked, and inside it a tap toggles the row's checkbox instead. When bound, server
 * views get a lock icon and show neither checkbox nor menu button. SwapItems reorders the list
 * during a drag, and OnDragEnded reports the move as ViewsSwapped events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Brirarel.Models;
using Brirarel.UIControls.ViewHolders;
using Brirarel.Views.ChannelsTree;

namespace Brirarel.UIControls.Adapters
{
    internal class ViewsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Lookup table from grid types to icons, built once and shared by all instances.
        /// </summary>
        private static readonly List<GridDescription> AvailableGrids = GridDescription.GetAvailableContourGrids();
        /// <summary>
        /// Set only through ToggleSelectionMode, which also clears all selections.
        /// </summary>
        private bool _isSelectionMode;

        public event EventHandler<GridClickedEventArgs> GridActionInvoked;

        public event EventHandler<ViewsSwappedEventArgs> ViewsSwapped;

        public event Action ViewsChanged;

        public ViewsAdapter()
        {
            Views = new List<KeyValuePair<Manager.UserView, bool>>();
        }

        /// <summary>Конструктор рекомендуется использовать при создании адаптера для отображения внутри GridView</summary>
        public ViewsAdapter(IEnumerable<Manager.UserView> views)
        {
            SetViews(views);
        }

        /// <summary>
        ///     Модели сеток + состояние их выделения для режима редактирования.
        ///     Состояние выделения не сбрасывается при перезагрузке данных, поэтому заполнять поле Views
        ///     рекомендуется через класс адаптера (конструктор, функция SetViews и пр.)
        /// </summary>
        public List<KeyValuePair<Manager.UserView, bool>> Views { get; set; }

        public override int ItemCount => Views.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (!(holder is GridViewHolder viewHolder))
            {
                return;
            }

            var view = Views[position].Key;
            var gridDescription = AvailableGrids.Find(description => description.Type == view.GreedView);
            var initiatorsInfo = GridDescription.GetSubtitle(view.Cameras.Count, view.IsServerView);

            if (view.IsServerView)
            {
                var imageElement = GetViewAndLockImages(gridDescription);
                viewHolder.GridImage.SetImageDrawable(imageElement);
            }
            else
            {
                viewHolder.GridImage.SetImageResource(gridDescription.ImageRes);
            }

            // Both controls are hidden first so a recycled holder drops the previous row's state,
            // and the branches below show only what this row needs.
            viewHolder.Checkbox.Visibility = ViewStates.Gone;
            viewHolder.PopupMenuButton.Visibility = ViewStates.Gone;
            viewHolder.GridTitle.Text = view.Name;
            viewHolder.GridDescription.Text = initiatorsInfo;
            // This is true for every bound row, because binding implies at least one item.
            viewHolder.DeleteMenuItemEnabled = Views.Count > 0;

            if (_isSelectionMode)
            {
                // If this changes the checkbox state, CheckedChange fires, writes the same value
                // back into Views and raises ViewsChanged.
                viewHolder.Checkbox.Checked = Views[position].Value;
                viewHolder.PopupMenuButton.Visibility = ViewStates.Gone;
                if (!view.IsServerView)
                {
                    viewHolder.Checkbox.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                viewHolder.Checkbox.Visibility = ViewStates.Gone;
                if (!view.IsServerView)
                {
                    viewHolder.PopupMenuButton.Visibility = ViewStates.Visible;
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.grid_item_adapter, parent, false);
            var viewHolder = new GridViewHolder(itemView, false) { ChooseMenuItemEnabled = false };
            viewHolder.Checkbox.Visibility = ViewStates.Gone;

            viewHolder.Checkbox.CheckedChange += (sender, e) =>
            {
                // The position is read from the holder when the change happens rather than
                // captured at creation, so recycling does not send the update to the wrong item.
                OnCheckboxCheckedChanged(e, viewHolder);
            };

            viewHolder.GridClicked += (sender, args) =>
            {
                RaiseGridAction(viewHolder, new GridClickedEventArgs(args.Action, itemView));
            };
            return viewHolder;
        }

        public void ToggleSelectionMode(bool isSelectionMode)
        {
            _isSelectionMode = isSelectionMode;
            // Entering or leaving selection mode clears every non-server selection and refreshes
            // all rows.
            ToggleAllViewsSelection(false);
        }

        public void ToggleAllViewsSelection(bool isSelected)
        {
            for (int i = 0; i < ItemCount; i++)
            {
                var view = Views[i].Key;
                // Server views keep their flag because they cannot be selected through a checkbox.
                if (!view.IsServerView)
                {
                    Views[i] = new KeyValuePair<Manager.UserView, bool>(view, isSelected);
                }
            }
            NotifyDataSetChanged();
            ViewsChanged?.Invoke();
        }

        public void SetViews(IEnumerable<Manager.UserView> views)
        {
            Views = new List<KeyValuePair<Manager.UserView, bool>>();
            // ToList takes a snapshot so the source is enumerated only once.
            foreach (var view in views.ToList())
            {
                Views.Add(new KeyValuePair<Manager.UserView, bool>(view, false));
            }
        }

        /// <summary>
        /// The entry is removed and reinserted; for example, moving position 0 to 2 in [A, B, C]
        /// gives [B, C, A].
        /// </summary>
        public void SwapItems(int sourcePosition, int targetPosition)
        {
            var tempView = Views[sourcePosition];
            Views.Remove(tempView);
            Views.Insert(targetPosition, tempView);

            NotifyItemMoved(sourcePosition, targetPosition);
        }

        public void OnDragEnded(int initialPosition, int finalPosition)
        {
            // A start position of -1, or a drag that ends where it began, raises no events.
            if (initialPosition == -1 || initialPosition == finalPosition)
            {
                return;
            }

            // Moves toward the front go through ShiftLeft, and moves toward the end go through
            // ShiftRight.
            if (initialPosition > finalPosition)
            {
                ShiftLeft(initialPosition, finalPosition);
                return;
            }
            ShiftRight(initialPosition, finalPosition);
        }

        public void AddView(Manager.UserView view)
        {
            Views.Add(new KeyValuePair<Manager.UserView, bool>(view, false));
        }

        /// <summary>
        /// In selection mode, taps on rows whose checkbox is hidden, such as server views, are
        /// ignored, and other taps flip the checkbox, which updates Views through CheckedChange.
        /// </summary>
        private void RaiseGridAction(GridViewHolder viewHolder, GridClickedEventArgs args)
        {
            if (_isSelectionMode)
            {
                if (viewHolder.Checkbox.Visibility != ViewStates.Visible)
                {
                    return;
                }

                viewHolder.Checkbox.Checked = !viewHolder.Checkbox.Checked;
                return;
            }

            GridActionInvoked?.Invoke(this, args);
        }

        private void OnCheckboxCheckedChanged(CompoundButton.CheckedChangeEventArgs e, GridViewHolder viewHolder)
        {
            var position = viewHolder.AdapterPosition;
            var gridView = Views[position].Key;
            Views[position] = new KeyValuePair<Manager.UserView, bool>(gridView, e.IsChecked);
            ViewsChanged?.Invoke();
        }

        private LayerDrawable GetViewAndLockImages(GridDescription gridDescription)
        {
            var layers = new Drawable[2];
            var gridImageLayer = ContextCompat.GetDrawable(Application.Context, gridDescription.ImageRes);
            var lockImageLayer = ContextCompat.GetDrawable(Application.Context, Resource.Drawable.grid_lock);
            // The lock is tinted black here, unlike the white lock in the grid panel adapter.
            lockImageLayer.SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);
            layers[0] = gridImageLayer;
            layers[1] = lockImageLayer;

            return new LayerDrawable(layers);
        }

        private void ShiftLeft(int initialPosition, int finalPosition)
        {
            // Raises one event per step between the positions, each pairing the view now at
            // finalPosition with the view at i; for example, initial 4 and final 1 raise three
            // events, for i = 4, 3 and 2.
            for (var i = initialPosition; i > finalPosition; i--)
            {
                var targetView = Views[finalPosition].Key;
                var sourceView = Views[i].Key;
                ViewsSwapped?.Invoke(this, new ViewsSwappedEventArgs(targetView, sourceView));
            }
        }

        private void ShiftRight(int initialPosition, int finalPosition)
        {
            // Mirror of ShiftLeft: initial 1 and final 4 raise events for i = 1, 2 and 3, each
            // paired with the view at finalPosition.
            for (var i = initialPosition; i < finalPosition; i++)
            {
                var targetView = Views[finalPosition].Key;
                var sourceView = Views[i].Key;
                ViewsSwapped?.Invoke(this, new ViewsSwappedEventArgs(targetView, sourceView));
            }
        }
    }
}
