/*
 * Serializable record of one saved server: address, credentials, feature flags, cameras and the
 * user's views, also exposed through the IServer properties at the end. Callers fill
 * ActiveChannels, the name, address and URL dictionaries, and Capabilities through the add and set
 * members. CreateDefaultViews builds views from the active channels, and GetHttpAddress combines
 * Address with a URL from ServersUrlDict. Fields marked OptionalField may be missing from older
 * serialized data, and NonSerialized fields are not stored.
 */
using System;
using Core.Helpers.ChannelsTree;
using System.Collections.Generic;
using System.Linq;
namespace Manager
{
	[Serializable]
    public class Server : Core.Helpers.Helpers.IServer
    {
        /// <summary>
        /// Nullable, so data without a value reads as null; UseSsl and UseActiveDirectory are read
        /// here through GetValueOrDefault(false).
        /// </summary>
        [System.Runtime.Serialization.OptionalField] public bool? EnablePushNotification; 
        [System.Runtime.Serialization.OptionalField] public bool? WasUserNotifiedAboutPush;
        [System.Runtime.Serialization.OptionalField] public bool? UseSsl;
        [System.Runtime.Serialization.OptionalField] public bool? UseActiveDirectory;

        [Obsolete]
        public string ServerVersion;
        /// <summary>
        /// Set only through SetVerserVersion.
        /// </summary>
        public Version VersionOfServer { get; private set; }
        public string Address;
        public string ServerName;
        public string UserName;
        public string Password;
        public string PasswordNotHesh;
        private const int DefaultViewsCount = 3;
        public string SenderId;
        public bool CanGetTranscodedVideoFromMobileServer;
	    public bool CanPtz;
	    public bool CanReceiveSound;
        [System.Runtime.Serialization.OptionalField] public bool CanRunUserScenarios;
        public bool IsDemo;
	    public bool IsVestaDemo;
	    public bool IsActive;
        public bool IsOldVersion;
        public string SenderName;
        public string Error = string.Empty;
        public ServerStat Stat;
        
        public Guid FindServ;
        
        [NonSerialized] 
        public XmlSecObjectInfo SecObjectInfo;
        /// <summary>
        /// Defaults, as width by height, are 120x90, 240x180 and 1280x720.
        /// </summary>
        public Resolution LowResolution = new Resolution(120, 90);
        public Resolution MiddleResolution = new Resolution(240, 180);
        public Resolution HighResolution = new Resolution(1280, 720);

        [NonSerialized] 
        public List<TreeNode<ChannelNodeItem>> Tree = new List<TreeNode<ChannelNodeItem>>();

        public List<Camera> ActiveChannels = new List<Camera>();
        public List<UserView> Views = new List<UserView>();
        [NonSerialized] private Common.Util.ServerCapabilities _capabilities;

        /// <summary>
        /// Maps server id to name; AddNoteToServersNameDict overwrites an existing entry.
        /// </summary>
        public Dictionary<Guid, string> ServersDict = new Dictionary<Guid, string>();
        private Dictionary<Guid, string> _serversArrdessDict = new Dictionary<Guid, string>();

        private Dictionary<Guid, string> _serversUrlDict = new Dictionary<Guid, string>();
        
        public Common.Util.ServerCapabilities Capabilities
        {
            get { return _capabilities; }
            set { _capabilities = value; }
        }

        public void AddNoteToServersNameDict(Guid serverId, string serverName)
        {
            ServersDict[serverId] = serverName;
        }

        public Dictionary<Guid, string> ServersAddressDict
        {
            // Recreates the dictionary when the field is null, so callers always get an instance.
            get { return _serversArrdessDict ?? (_serversArrdessDict = new Dictionary<Guid, string>()); }
        }

        public Dictionary<Guid, string> ServersUrlDict
        {
            get { return _serversUrlDict ?? (_serversUrlDict = new Dictionary<Guid, string>()); }
        }

        /// <summary>
        /// Calls Add on the field directly, so a duplicate serverId throws ArgumentException,
        /// unlike the indexer writes in the name and URL methods.
        /// </summary>
        public void AddNoteToServersArrdessDict(Guid serverId, string url)
        {
            _serversArrdessDict.Add(serverId, url);
        }

        public void AddUrlToServersUrlDict(Guid serverId, string url)
        {
            _serversUrlDict[serverId] = url;
        }

        public void SetVerserVersion(Version ver)
        {
            VersionOfServer = ver;
        }

        /// <summary>
        /// These four members read Capabilities without a null check, so it must be assigned before
        /// any of them is called; serialization does not keep it.
        /// </summary>
        public bool IsServerSupportPushNotification()
        {
	        return Capabilities.IsMobilePushSupported;
        }

        public bool IsServerSupportPtz()
        {
	        return Capabilities.IsPtzSupported;
        }

        public bool IsSupportHls()
        {
	        return Capabilities.IsH264Supported;
        }

        public bool IsServerSupportArchive()
        {
	        return Capabilities.IsArchiveSupported;
        }

        /// <summary>
        /// Disabled cameras are not added, so default views built later skip them.
        /// </summary>
        public void AddActiveChannel(Camera camera)
        {
            if(!camera.IsDisabled)
                ActiveChannels.Add(camera);
        }

        /// <summary>
        /// Views, credentials and Capabilities are left unchanged.
        /// </summary>
        public void ClearServerSettings()
        {
            ActiveChannels.Clear();
            ServersDict.Clear();
            ServersAddressDict.Clear();
            ServersUrlDict.Clear();
            Error = String.Empty;
        }

        /// <summary>
        /// Replaces all views with three: a phone or non-phone layout per index, with cell j
        /// holding ActiveChannels[j] until either the grid or the channels run out. Example: a grid
        /// of capacity 4 with 2 active channels fills cells 0 and 1 and leaves 2 and 3 empty.
        /// IsDemo is set to 1, 2 and 3 in turn.
        /// </summary>
        public void CreateDefaultViews(bool isPhone)
        {
            Views.Clear();
            for (int i = 0; i < DefaultViewsCount; i++)
            {
                var viewType = Greed.One;
                string name = string.Empty;
                switch (i)
                {
                    case 0:
                        viewType = isPhone
                            ? Greed.One
                            : Greed.Four_v3_2_2;
                        name = Localization.CustomLocalization.Strings.View1;
                        break;
                    case 1:
                        viewType = isPhone
                            ? Greed.Four
                            : Greed.Six_v1_2_3;
                        name = Localization.CustomLocalization.Strings.View2;
                        break;
                    case 2:
                        viewType = isPhone
                            ? Greed.Two
                            : Greed.Nine;
                        name = Localization.CustomLocalization.Strings.View3;
                        break;
                }
                var dict = new Dictionary<int, Guid>();
		        var capacityForGridTypes = Common.Helpers.GridTypesHelper.GetCapacityForGridType(viewType);
		        for (int j = 0; j < capacityForGridTypes; j++)
                {
                    if(ActiveChannels.Count <= j)
                        break;
                    dict.Add(j, ActiveChannels[j].Id);
                }
                var view = new UserView
                {
                    Id = Guid.NewGuid(),
                    Name = name,
                    GreedView = viewType,
                    Dict = dict,
                    IsDemo = (i + 1)
                };
                Views.Add(view);
            }
        }

        /// <summary>
        /// A new address is built only when UseSsl is true: the IP comes from Address and the port
        /// from the URL stored for SenderId. The method falls back to Address when SSL is off, when
        /// no URL is stored, or when either part is empty. SenderId must parse as a Guid, or
        /// Guid.Parse throws.
        /// </summary>
        public string GetHttpAddress()
        {
            if (UseSsl.GetValueOrDefault(false))
            {
                var url = "";
                var guid = Guid.Parse(SenderId);
                if (ServersUrlDict.ContainsKey(guid))
                {
                    url = ServersUrlDict[guid];
                }
                else
                {
                    return Address;
                }
                var ip = new Core.Helpers.ServerAddressParams(Address).Ip;
                var port = new Core.Helpers.ServerAddressParams(url).Port;
                if (ip == string.Empty || port == string.Empty)
                {
                    return Address;
                }
                return $"http://{ip}:{port}";
            }
            return Address;
        }

        public bool IsForDemoAccess()
        {
            return IsDemo || IsVestaDemo;
        }

        /// <summary>
        /// These interface members map onto the serialized fields; Id comes from FindServ.
        /// </summary>
        public Guid Id => FindServ;

        public bool IsActiveDirectoryUser => UseActiveDirectory.GetValueOrDefault(false);

        public string IpAddress => Address;

        public string Name => ServerName;

        public string User => UserName;

        /// <summary>
        /// PasswordHash returns Password, and OriginalPassword returns PasswordNotHesh.
        /// </summary>
        public string PasswordHash => Password;

        public string OriginalPassword => PasswordNotHesh;

        public bool IsDemoServer => IsDemo || IsVestaDemo;

        public IEnumerable<Core.Helpers.Helpers.ICamera> Cameras => ActiveChannels;

        public IEnumerable<Core.Helpers.Helpers.IView> ViewsList
        {
            get => Views;
            // Keeps only the UserView items of the assigned sequence; a null value sets Views to
            // null.
            set => Views = value?.OfType<UserView>().ToList();
        }
    }
}
