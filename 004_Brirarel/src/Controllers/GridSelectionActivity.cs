/*
 * Shows the grid layouts in a three-column list. A tap starts the camera tree screen for a result,
 * passing the chosen grid type and forwarding the edited view id and connected server taken from
 * this screen's own intent. When that screen returns OK, this one also returns OK and finishes, so
 * its caller gets a single result for the two-step flow. Any other result leaves the user on the
 * layout choice.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Brirarel.Models;
using Brirarel.Views.ChannelsTree.Adapters;
using static Localization.CustomLocalization;

namespace Brirarel.Controllers
{
    /// <summary>
    /// First step of creating or editing a view: the layout. The chosen layout goes on to the camera
    /// tree, which saves the view; its OK closes this screen with OK too.
    /// </summary>
    [Activity(Label = "GridSelectionActivity")]
    public class GridSelectionActivity : AppCompatActivity
    {
        /// <summary>
        /// Keys this screen reads from its own intent and writes unchanged into the intent of the
        /// next screen.
        /// </summary>
        public const string GridTypeExtraKey = "com.brirarel.mobile.GridType";
        public const string EdittingViewGuidExtraKey = "com.brirarel.mobile.EdittingViewGuid";
        public const string ConnectedServerExtraKey = "com.brirarel.mobile.ConnectedServer";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_grid_selection);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.grid_selection_toolbar));
            SupportActionBar.Title = Strings.SelectionGrid;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var adapter = new GridsAdapter();
            adapter.GridClicked += OnGridClicked;
            var grids = FindViewById<RecyclerView>(Resource.Id.grid_selection_grids);
            // Three layouts per row.
            grids.SetLayoutManager(new GridLayoutManager(this, 3));
            grids.SetAdapter(adapter);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A cancelled camera tree screen keeps this one open so another layout can be chosen.
            if (resultCode != Result.Ok) return;
            SetResult(Result.Ok);
            Finish();
        }

        private void OnGridClicked(object sender, GridClickedEventArgs e)
        {
            var intent = new Intent(this, typeof(AddViewTreeActivity));
            // The grid type travels as its enum name string.
            intent.PutExtra(GridTypeExtraKey, e.GridType.ToString());
            // Passed on as received, so a missing id stays missing for the next screen.
            intent.PutExtra(EdittingViewGuidExtraKey, Intent.GetStringExtra(EdittingViewGuidExtraKey));
            intent.PutExtra(ConnectedServerExtraKey, Intent.GetStringExtra(ConnectedServerExtraKey));
            // The request code is never checked in OnActivityResult; this is the only screen
            // started for a result here.
            StartActivityForResult(intent, 0);
        }
    }
}
