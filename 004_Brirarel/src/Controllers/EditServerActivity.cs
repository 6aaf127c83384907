/*
 * Shows login and password fields and forwards focus, edit, OK and back events to
 * EditServerPresenter, which drives the screen through the IEditServerView members. The stored
 * cloud user name fills the login field before OnViewAppear runs, and it is stored again only when
 * editing finishes.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Brirarel.Interfaces;
using Brirarel.Presenters;
using Brirarel.Storage;
using Brirarel.Util;
using static Localization.CustomLocalization;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Brirarel.Controllers
{
    /// <summary>
    /// The cloud account form for EditServerPresenter.
    /// </summary>
    [Activity]
    public class EditServerActivity : AppCompatActivity, IEditServerView
    {
        public const string EdittingServerIdExtraKey = "EdittingServerId";

        private EditServerPresenter _presenter;
        private EditText _login;
        private EditText _password;
        /// <summary>
        /// True only while the presenter writes the password, so the TextChanged handler does not
        /// report that write as a user edit.
        /// </summary>
        private bool _settingPassword;

        public string Login
        {
            get => _login.Text;
            set => _login.Text = value;
        }

        public string Password
        {
            get => _password.Text;
            set
            {
                _settingPassword = true;
                _password.Text = value;
                _settingPassword = false;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_edit_server);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.edit_server_toolbar));
            SupportActionBar.Title = Strings.LoginToCloud;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _login = FindViewById<EditText>(Resource.Id.edit_server_login);
            _password = FindViewById<EditText>(Resource.Id.edit_server_password);
            _login.Hint = Strings.Login;
            _password.Hint = Strings.Password;
            var okButton = FindViewById<Button>(Resource.Id.edit_server_ok);
            okButton.Text = Strings.Ok;

            // A missing or unparsable id becomes Guid.Empty.
            var serverId = Guid.TryParse(Intent?.GetStringExtra(EdittingServerIdExtraKey), out var id) ? id : Guid.Empty;
            _presenter = new EditServerPresenter(this, new ServersRepository(), new ContextDependentConfigurationProvider(this), serverId);
            Login = PreferencesHelper.GetCloudUserName(this);
            _presenter.OnViewAppear();

            // Gaining focus starts password editing in the presenter; losing it cancels that edit.
            _password.FocusChange += (s, e) =>
            {
                if (e.HasFocus)
                    _presenter.UserStartEditPassword();
                else
                    _presenter.UserCancelEditPassword();
            };
            _password.TextChanged += (s, e) =>
            {
                if (!_settingPassword)
                    _presenter.UserChangePassword();
            };
            okButton.Click += (s, e) => _presenter.OnOkButtonPressed();
        }

        /// <summary>
        /// Both back paths leave the decision to the presenter, which ends the screen through
        /// FinishEditting or CancelEditting.
        /// </summary>
        public override void OnBackPressed() => _presenter.OnBackButtonPressed();

        public override bool OnSupportNavigateUp()
        {
            _presenter.OnBackButtonPressed();
            return true;
        }

        public void FinishEditting(Guid edittingServerGuid)
        {
            // The login as it stands in the field is what OnCreate puts back next time.
            PreferencesHelper.SetCloudUserName(this, Login);
            SetResult(Result.Ok);
            Finish();
        }

        public void CancelEditting()
        {
            SetResult(Result.Canceled);
            Finish();
        }
    }
}
