/*
 * Holds helpers for the channel tree screen. A menu listener hides the sort and save items while
 * an action view is expanded. A search delegate filters the tree on a background task and feeds
 * suggestions to the SearchView, cancelling the previous search on each keystroke. An item
 * decoration indents node rows by depth. A catalogue of grid layouts comes with a subtitle builder
 * that recognises the List grid by its int.MaxValue capacity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Android.Widget;
using Core.Helpers.ChannelsTree;
using Localization;
using Brirarel.Views.ChannelsTree.Adapters;
using Brirarel.Views.ChannelsTree.AlertDialogs;
using Brirarel.Views.ChannelsTree.ViewHolders;
using Manager;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace Brirarel.Views.ChannelsTree
{
    public class OnSuggestionClickedEventArgs : EventArgs
    {
        public TreeNode<ChannelNodeItem> SuggestedItem { get; set; }
    }

    /// <summary>
    /// Toggles only the sort and save menu items as an action view expands or collapses; all other
    /// items keep their visibility.
    /// </summary>
    public class TreeActivityMenuOnActionExpandListener : Java.Lang.Object, MenuItemCompat.IOnActionExpandListener
    {
        private readonly IMenu _menu;

        public TreeActivityMenuOnActionExpandListener(IMenu menu)
        {
            _menu = menu;
        }

        /// <summary>
        /// Both callbacks return true so the collapse or expansion goes ahead.
        /// </summary>
        public bool OnMenuItemActionCollapse(IMenuItem item)
        {
            SetMenuItemsVisibility(true);

            return true;
        }

        public bool OnMenuItemActionExpand(IMenuItem item)
        {
            SetMenuItemsVisibility(false);

            return true;
        }

        private void SetMenuItemsVisibility(bool visible)
        {
            var mayBeHiddenMenuItemIds = new[] {Resource.Id.tree_menu_sort, Resource.Id.tree_menu_save};

            for (var i = 0; i < _menu.Size(); i++)
            {
                var currentItem = _menu.GetItem(i);

                if (mayBeHiddenMenuItemIds.Contains(currentItem.ItemId))
                {
                    currentItem.SetVisible(visible);
                }
            }
        }
    }

    public class TreeActivitySearchViewDelegate : Java.Lang.Object, SearchView.IOnQueryTextListener,
        SearchView.IOnSuggestionListener
    {
        /// <summary>
        /// With the threshold of 3 below, queries of up to three characters show at most 20
        /// suggestions and longer ones at most 200: "abc" gives 20 and "abcd" gives 200.
        /// </summary>
        private const int SearchResultsLimitWhenTextLengthLessThanLimit = 20;
        private const int SearchResultsLimitWhenTextLengthGreaterThanLimit = 200;
        private const int SearchTextLengthToDisableSearchResultsLimit = 3;

        private readonly Context _context;
        private readonly List<TreeNode<ChannelNodeItem>> _searchSource;
        private readonly SearchResultsAdapter _searchResultsAdapter;
        /// <summary>
        /// Source of the token for the search currently running; RunSearchTask replaces it on every
        /// text change.
        /// </summary>
        private CancellationTokenSource _searchTaskCancelTokenSource;

        public TreeActivitySearchViewDelegate(Context context, SearchView searchView,
            List<TreeNode<ChannelNodeItem>> searchSource)
        {
            _context = context;
            _searchSource = searchSource;

            // Starts with an empty list and cursor so the SearchView has an adapter before the
            // first query.
            var nodes = new List<TreeNode<ChannelNodeItem>>();
            var matrixCursor = SearchResultsAdapter.CreateMatrixCursor(nodes);
            _searchResultsAdapter = new SearchResultsAdapter(_context, matrixCursor, nodes);

            searchView.SuggestionsAdapter = _searchResultsAdapter;
        }

        public event EventHandler<OnSuggestionClickedEventArgs> SuggestionClicked;

        public bool OnQueryTextChange(string newText)
        {
            // Cancels the previous search before its source is replaced, so an older query's
            // results cannot reach the adapter after a newer one starts.
            _searchTaskCancelTokenSource?.Cancel();
            _searchTaskCancelTokenSource?.Dispose();

            RunSearchTask(newText);

            // False leaves the SearchView to its default handling of showing suggestions.
            return false;
        }

        public void RunSearchTask(string textToFind)
        {
            _searchTaskCancelTokenSource = new CancellationTokenSource();
            var token = _searchTaskCancelTokenSource.Token;

            // Searching, trimming and building the cursor run on a thread pool thread. Only the
            // adapter update is posted to the UI thread, and only when the context is an
            // AppCompatActivity.
            Task.Run(async () =>
            {
                try
                {
                    var results = await TreeUtils.SearchByNameAsync(_searchSource, textToFind, token);
                    var resultsLimit = GetSearchResultsLimit(textToFind.Length);
                    results = results.Take(resultsLimit).ToList();
                    var cursor = SearchResultsAdapter.CreateMatrixCursor(results);

                    (_context as AppCompatActivity)?.RunOnUiThread(() =>
                    {
                        try
                        {
                            // Checked again on the UI thread because the query may have changed
                            // while this update waited. A stale result throws here and is dropped,
                            // leaving the current suggestions in place.
                            token.ThrowIfCancellationRequested();

                            // Items and the cursor come from the same results list, so a cursor
                            // row position indexes the matching node in Items.
                            _searchResultsAdapter.Items = results;
                            _searchResultsAdapter.SwapCursor(cursor);
                            _searchResultsAdapter.NotifyDataSetChanged();
                        }
                        catch (Exception)
                        { }
                    });
                }
                catch (Exception)
                { }
            }, token);
        }

        /// <summary>
        /// False lets the SearchView handle submission in its default way.
        /// </summary>
        public bool OnQueryTextSubmit(string query)
        {
            return false;
        }

        public bool OnSuggestionClick(int position)
        {
            // Looks the node up by row position in Items rather than reading it back from the
            // cursor.
            var item = _searchResultsAdapter.Items.ElementAt(position);
            RaiseSuggestionClicked(new OnSuggestionClickedEventArgs {SuggestedItem = item});

            // True tells the SearchView the click is handled, so it skips its default action for
            // the suggestion.
            return true;
        }

        public bool OnSuggestionSelect(int position)
        {
            // True suppresses the default rewriting of the query text when a suggestion is
            // selected.
            return true;
        }

        private void RaiseSuggestionClicked(OnSuggestionClickedEventArgs e)
        {
            SuggestionClicked?.Invoke(this, e);
        }

        private int GetSearchResultsLimit(int textToFindLength)
        {
            if (textToFindLength > SearchTextLengthToDisableSearchResultsLimit)
            {
                return SearchResultsLimitWhenTextLengthGreaterThanLimit;
            }

            return SearchResultsLimitWhenTextLengthLessThanLimit;
        }
    }

    /// <summary>
    /// Indents each channel node row from the left by its tree depth times a step that shrinks for
    /// deep trees on narrow lists.
    /// </summary>
    public class ChannelsTreeViewItemDecoration : RecyclerView.ItemDecoration
    {
        private const int DefaultOffsetStep = 50;

        private readonly int _maxDepth;

        public ChannelsTreeViewItemDecoration(int maxDepth)
        {
            _maxDepth = maxDepth;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);

            if (!(parent.FindContainingViewHolder(view) is ChannelNodeViewHolder channelNodeViewHolder))
            {
                return;
            }

            var depth = channelNodeViewHolder.TreeNode.CalculateDepth();
            // The step is 50 pixels unless maxDepth steps of 50 exceed half the width. In that
            // case it becomes width / 2.7 / maxDepth, which keeps the deepest indent near 37% of
            // the width. Example: width 600 and maxDepth 8 give 400 > 300, so step ≈ 27.8 and
            // depth 3 is indented (int)83.3 = 83.
            var step = DefaultOffsetStep * _maxDepth > parent.Width / 2
                ? parent.Width / 2.7 / _maxDepth
                : DefaultOffsetStep;

            outRect.Left = (int) (step * depth);
        }
    }

    /// <summary>
    /// Describes a selectable grid layout: its type, how many cells it holds and the drawable shown
    /// for it.
    /// </summary>
    public class GridDescription
    {
        public Greed Type { get; set; }
        public int Capacity { get; set; }
        public int ImageRes { get; set; }

        /// <summary>
        /// Lists the grids in order of capacity. The six and eight cell sizes each appear twice, as
        /// custom and regular variants, and List uses int.MaxValue as an unbounded capacity.
        /// </summary>
        public static List<GridDescription> GetAvailableGrids()
        {
            return new List<GridDescription>
            {
                new GridDescription
                {
                    Capacity = 1,
                    ImageRes = Resource.Drawable.grid_1,
                    Type = Greed.One
                },
                new GridDescription
                {
                    Capacity = 2,
                    ImageRes = Resource.Drawable.grid_2,
                    Type = Greed.Two
                },
                new GridDescription
                {
                    Capacity = 4,
                    ImageRes = Resource.Drawable.grid_4,
                    Type = Greed.Four
                },
                new GridDescription
                {
                    Capacity = 6,
                    ImageRes = Resource.Drawable.grid_6_custom,
                    Type = Greed.SixCustom
                },
                new GridDescription
                {
                    Capacity = 6,
                    ImageRes = Resource.Drawable.grid_6,
                    Type = Greed.Six
                },
                new GridDescription
                {
                    Capacity = 8,
                    ImageRes = Resource.Drawable.grid_8_custom,
                    Type = Greed.EightCustom
                },
                new GridDescription
                {
                    Capacity = 8,
                    ImageRes = Resource.Drawable.grid_8,
                    Type = Greed.Eight
                },
                new GridDescription
                {
                    Capacity = 15,
                    ImageRes = Resource.Drawable.grid_15,
                    Type = Greed.Fifteen
                },
                new GridDescription
                {
                    Capacity = int.MaxValue,
                    ImageRes = Resource.Drawable.grid_list,
                    Type = Greed.List
                }
            };
        }

        /// <summary>
        /// Same types, capacities and order as GetAvailableGrids, paired with contour drawables.
        /// </summary>
        public static List<GridDescription> GetAvailableContourGrids()
        {
            return new List<GridDescription>
            {
                new GridDescription
                {
                    Capacity = 1,
                    ImageRes = Resource.Drawable.grid_contour_1,
                    Type = Greed.One
                },
                new GridDescription
                {
                    Capacity = 2,
                    ImageRes = Resource.Drawable.grid_contour_2,
                    Type = Greed.Two
                },
                new GridDescription
                {
                    Capacity = 4,
                    ImageRes = Resource.Drawable.grid_contour_4,
                    Type = Greed.Four
                },
                new GridDescription
                {
                    Capacity = 6,
                    ImageRes = Resource.Drawable.grid_contour_6_custom,
                    Type = Greed.SixCustom
                },
                new GridDescription
                {
                    Capacity = 6,
                    ImageRes = Resource.Drawable.grid_contour_6,
                    Type = Greed.Six
                },
                new GridDescription
                {
                    Capacity = 8,
                    ImageRes = Resource.Drawable.grid_contour_8_custom,
                    Type = Greed.EightCustom
                },
                new GridDescription
                {
                    Capacity = 8,
                    ImageRes = Resource.Drawable.grid_contour_8,
                    Type = Greed.Eight
                },
                new GridDescription
                {
                    Capacity = 15,
                    ImageRes = Resource.Drawable.grid_contour_15,
                    Type = Greed.Fifteen
                },
                new GridDescription
                {
                    Capacity = int.MaxValue,
                    ImageRes = Resource.Drawable.grid_contour_list,
                    Type = Greed.List
                }
            };
        }

        /// <summary>
        /// Builds "N &lt;noun&gt;", choosing one of three localized noun forms from N's last two
        /// digits: 1 and 21 take the ends-on-1 form, 3 and 24 the two-to-four form, 7 and 30 the
        /// five-to-zero form. int.MaxValue gets the List text instead, and server views get a
        /// lowercased non-editable suffix.
        /// </summary>
        public static string GetSubtitle(int camerasCount, bool isServerView = false)
        {
            var strings = CustomLocalization.Strings;
            string baseText;
            var additionalText = ", " + strings.NonEditableView.ToLower();

            var byTwoToFourChars = new[] {'2', '3', '4'};
            var letters = camerasCount.ToString().ToCharArray();
            var lastChar = letters[letters.Length - 1];
            if (lastChar == '1')
            {
                baseText = $"{camerasCount} {strings.CamerasTitleEndsOn1}";
            }
            else if (byTwoToFourChars.Contains(lastChar))
            {
                baseText = $"{camerasCount} {strings.CamerasTitleEndsOn2To4}";
            }
            else
            {
                baseText = $"{camerasCount} {strings.CamerasTitleEndsOn5To0}";
            }

            // A tens digit of 1 overrides the last-digit choice, so 11 through 14 and 111 take the
            // five-to-zero form.
            if (letters.Length > 1 && letters[letters.Length - 2] == '1')
            {
                baseText = $"{camerasCount} {strings.CamerasTitleEndsOn5To0}";
            }

            // int.MaxValue is the List grid's capacity, so that grid shows the List text rather
            // than a count.
            if (camerasCount == int.MaxValue)
            {
                baseText = strings.List;
            }

            if (isServerView)
            {
                return baseText + additionalText;
            }

            return baseText;
        }
    }
}
