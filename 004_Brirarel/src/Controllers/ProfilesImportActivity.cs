/*
 * Shows the profiles shared by the main server of the stored multi-server configuration and
 * imports the ones the user checks. OnCreate wires the views, builds the presenter and starts
 * loading. The presenter then drives the screen through IProfilesImportView: ShowProfiles,
 * SetLoadingIndicatorVisiblity and SetImportButtonAvailability each move their change onto the UI
 * thread, so they may be called from a worker thread. A check box tap goes from the adapter's
 * ProfileClicked event to the presenter's ToggleProfile, and the adapter's data changes only when
 * ShowProfiles hands it a dictionary. The Import button passes the presenter a views repository,
 * sets an OK result and closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Brirarel.Network;
using Brirarel.Presenters;
using Brirarel.Storage;
using Brirarel.Views.ChannelsTree;
using Core.Helpers.Profiles;
using Manager;
using static Localization.CustomLocalization;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Brirarel.Controllers
{
    /// <summary>
    /// The server's shared views with a check box each; Import adds the checked ones as local views.
    /// </summary>
    [Activity(Label = "ProfilesImportActivity")]
    public class ProfilesImportActivity : AppCompatActivity, IProfilesImportView
    {
        private ProfilesImportPresenter _presenter;
        private ProfilesAdapter _adapter;
        private ProgressBar _progressBar;
        private TextView _placeholder;
        private Button _importButton;
        private ServersRepository _serversRepository;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_profiles_import);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.profiles_import_toolbar));
            SupportActionBar.Title = Strings.ImportProfilesAction;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _progressBar = FindViewById<ProgressBar>(Resource.Id.profiles_import_progress);
            _placeholder = FindViewById<TextView>(Resource.Id.profiles_import_placeholder);
            _placeholder.Text = Strings.NoProfilesPlaceholderText;
            _importButton = FindViewById<Button>(Resource.Id.profiles_import_button);
            _importButton.Text = Strings.ImportViews;
            _importButton.Click += OnImportButtonClicked;

            _adapter = new ProfilesAdapter();
            // The handler reads _presenter only when a tap happens, so it can be attached before
            // the presenter is built below.
            _adapter.ProfileClicked += (s, profile) => _presenter.ToggleProfile(profile);
            var list = FindViewById<RecyclerView>(Resource.Id.profiles_import_list);
            list.SetLayoutManager(new LinearLayoutManager(this));
            list.SetAdapter(_adapter);

            _serversRepository = new ServersRepository(false);
            var config = _serversRepository.GetMultipleServersConfig();
            // The provider and the import target come from the same config, so the listed profiles
            // are always those of config.MainServer.
            _presenter = new ProfilesImportPresenter(this, new AndroidServerViewsProvider(new AndroidHttpClient(), ApplicationManager.Log, config, _serversRepository), config.MainServer);
            _presenter.LoadProfilesAsync();
        }

        /// <summary>
        /// Each key is a profile and its value is whether it is checked. The adapter keeps this
        /// dictionary as given, and the placeholder shows only when it is empty.
        /// </summary>
        public void ShowProfiles(Dictionary<Profile, bool> profiles)
        {
            RunOnUiThread(() =>
            {
                _adapter.Profiles = profiles;
                _adapter.NotifyDataSetChanged();
                _placeholder.Visibility = profiles.Any() ? ViewStates.Gone : ViewStates.Visible;
            });
        }

        public void SetLoadingIndicatorVisiblity(bool isVisible)
        {
            RunOnUiThread(() => _progressBar.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone);
        }

        public void SetImportButtonAvailability(bool isAvailable)
        {
            RunOnUiThread(() => _importButton.Enabled = isAvailable);
        }

        private void OnImportButtonClicked(object sender, EventArgs e)
        {
            // The result is set and the screen finishes as soon as the call returns, so a caller
            // can refresh its views when it gets Result.Ok.
            _presenter.ImportSelectedProfiles(new ViewsRepository(Guid.Empty, _serversRepository));
            SetResult(Result.Ok);
            Finish();
        }

        /// <summary>
        /// Rows follow the dictionary's enumeration order. ElementAt walks the dictionary from the
        /// start, so row n is the nth pair, found in time linear in n.
        /// </summary>
        private class ProfilesAdapter : RecyclerView.Adapter
        {
            public Dictionary<Profile, bool> Profiles { get; set; } = new Dictionary<Profile, bool>();

            public event EventHandler<Profile> ProfileClicked;

            public override int ItemCount => Profiles.Count;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = new ProfileViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_profile, parent, false));
                // AdapterPosition is read at tap time, not at creation, so a recycled holder
                // reports the profile it currently shows.
                holder.CheckBox.Click += (s, e) => ProfileClicked?.Invoke(this, Profiles.ElementAt(holder.AdapterPosition).Key);
                return holder;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var profileHolder = (ProfileViewHolder)holder;
                var profile = Profiles.ElementAt(position);
                profileHolder.CheckBox.Text = profile.Key.Name;
                // The check state is set on every bind, so a recycled row never keeps the state of
                // the profile it showed before.
                profileHolder.CheckBox.Checked = profile.Value;
                // The subtitle depends only on the profile's number of cameras.
                profileHolder.Description.Text = GridDescription.GetSubtitle(profile.Key.Cameras.Count);
            }
        }

        private class ProfileViewHolder : RecyclerView.ViewHolder
        {
            public ProfileViewHolder(View itemView) : base(itemView)
            {
                // The child views are looked up once per inflated row and reused on every bind.
                CheckBox = itemView.FindViewById<CheckBox>(Resource.Id.profile_checkbox);
                Description = itemView.FindViewById<TextView>(Resource.Id.profile_description);
            }

            public CheckBox CheckBox { get; }

            public TextView Description { get; }
        }
    }
}
