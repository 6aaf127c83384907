/*
 * Connects to a video server over its configex endpoint, downloads the XML configuration and fills
 * a Server object from it, turning each outcome into a ServerConnectionState. GetAsync builds a
 * fresh cloud Server and calls ConnectToServer, which downloads the text through the injected
 * IHttpClient and passes it to UploadConfiguration. UploadConfiguration runs the section parsers
 * in a fixed order over one XDocument, and each parser writes its own part of the Server. Download
 * failures, parse exceptions and server error messages all come back as states rather than
 * exceptions, except in GetAsync, which turns any non-success state into a ConfigLoadingException.
 * The security object tree is read separately, with XmlReader, from the raw string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Common.Helpers;
using Common.Util;
using Core.Common.UserScenarios;
using Core.Helpers;
using Core.Helpers.ChannelsTree;
using Core.Helpers.Helpers;
using Core.Helpers.Servers;
using Core.Network;
using Brirarel.Util;
using Manager;
using Newtonsoft.Json.Linq;
using HttpClient = System.Net.Http.HttpClient;
using IServer = Core.Helpers.Helpers.IServer;

namespace Brirarel.Network
{
    public class ServerConfigLoader : Core.Helpers.Servers.IPlatformSingleServerConfigDownloader
    {
        /// <summary>
        /// Shared by both downloads here; ConnectToServer and ParseSecObjects also read its
        /// Platform, WasConnectedWithSsl and SslAddress after each request.
        /// </summary>
        private readonly Core.Network.IHttpClient _client;

        public ServerConfigLoader(Core.Network.IHttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Delegates to the three-argument overload, so it throws ConfigLoadingException for any
        /// state but Success.
        /// </summary>
        public async Task<Core.Helpers.Helpers.IServer> GetAsync(
            string serverUrl,
            string userName,
            string passwordHash,
            CancellationToken cancellationToken)
        {
            return await GetAsync(serverUrl, userName, passwordHash);
        }
        /// <summary>
        /// Builds a new cloud Server with SSL on, Active Directory off and a fresh random FindServ,
        /// then loads its configuration in place. Only a Success state returns the server; every
        /// other state throws ConfigLoadingException carrying that state.
        /// </summary>
        public async Task<IServer> GetAsync(string serverUrl, string userName, string passwordHash)
        {
            var server = new Server
            {
                Address = serverUrl,
                ServerName = "CloudServer",
                UseSsl = true,
                UseActiveDirectory = false,
                EnablePushNotification = true,
                UserName = userName,
                Password = passwordHash,
                FindServ = Guid.NewGuid()
            };

            // UseActiveDirectory was just set to false, so .Value cannot throw here.
            var reqParams = new ServerConnectionParams(server.Address, server.UserName, server.Password, UserSessionHelper.DeviceId, server.UseActiveDirectory.Value);
            var state = await ConnectToServer(server, reqParams);

            if (state != ServerConnectionState.Success)
            {
                throw new ConfigLoadingException(state);
            }

            return server;
        }

        /// <summary>
        /// Returns a state instead of throwing, and logs each caught exception first. Exceptions
        /// before the download give Unknown, download failures give ErrorDownloadingConfiguration,
        /// and exceptions while parsing give ErrorParsingConfiguration. Any other result comes from
        /// UploadConfiguration.
        /// </summary>
        public async Task<ServerConnectionState> ConnectToServer(Server server, ServerConnectionParams connectParam)
        {
            try
            {
                var userType = connectParam.GetUserType();

                // The query carries the user type, the client's platform name, the session id and
                // the device id; ParseSecObjects builds the same URL.
                string parameters =
                $"{connectParam.Url}/configex?usertype={userType}&whoami={_client.Platform}&sessionid={connectParam.SessionId}&computerid={connectParam.DeviceId}";

                // This registers on the static ServicePointManager, so the check applies to every
                // connection that goes through ServicePointManager in the process.
                ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
                Core.Helpers.SharedLogic.HttpClient.SetAuthorizationHeader(connectParam);
                string configuration;

                try
                {
                    configuration = await _client.GetStringAsync(parameters, connectParam.User, connectParam.Password, connectParam.UseActiveDirectory, MimeType.Xml);

                    // The server's flag and address are replaced by the SSL address only when the
                    // client reports an SSL connection; otherwise the Address and UseSsl already
                    // on the server are kept.
                    if (_client.WasConnectedWithSsl)
                    {
                        server.UseSsl = _client.WasConnectedWithSsl;
                        server.Address = _client.SslAddress;
                    }
                }
                catch (Exception ex)
                {
                    ApplicationManager.Log.LogError(ex, "8522213f-6e4d-458f-a0ef-5308205fb063", "GetConfiguration");

                    return ServerConnectionState.ErrorDownloadingConfiguration;
                }

                try
                {

                    // Besides server error states, this catch also turns malformed XML and bad
                    // Guid, Version, int, boolean or RotationMode values thrown by the section
                    // parsers into ErrorParsingConfiguration.
                    return UploadConfiguration(server, configuration);
                }
                catch (Exception ex)
                {
                    ApplicationManager.Log.LogError(ex, "e5a6b808-a293-4e3a-9c43-398a0baa975b", "UploadConfiguration");

                    return ServerConnectionState.ErrorParsingConfiguration;
                }
            }
            catch (System.Exception e)
            {
                ApplicationManager.Log.LogError(e, "CCADC9B1-1DF5-4E7E-9F4E-430C71F2D387", "UploadConfiguration");
                return ServerConnectionState.Unknown;
            }
        }

        /// <summary>
        /// Refreshes only the security object tree: it downloads the same configex document again,
        /// records whether the link used SSL and replaces SecObjectInfo. It has no catch, so
        /// download and parse failures reach the caller. With no client it returns and leaves the
        /// server unchanged.
        /// </summary>
        public async Task ParseSecObjects(Server server)
        {
            if (_client == null)
                return;

            var parameters = new ServerConnectionParams(server.Address, server.UserName, server.Password, UserSessionHelper.DeviceId, server.UseActiveDirectory ?? false);
            string userType = parameters.GetUserType();
            string url = $"{parameters.Url}/configex?usertype={userType}&whoami={_client.Platform}&sessionid={parameters.SessionId}&computerid={parameters.DeviceId}";

            string configuration = await _client.GetStringAsync(url, parameters.User, parameters.Password, parameters.UseActiveDirectory, MimeType.Xml);

            // Set even when the connection was plain, so UseSsl can turn off here; the address is
            // not updated by this method.
            server.UseSsl = _client.WasConnectedWithSsl;

            ParseSecObjects(server, configuration);
        }

        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a certificate only when the platform reports no name, chain or availability
            // error.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Order matters here. ParseConfigurationParams must run before
        /// SetServerCapabilitiesByServerVersion, which reads the VersionOfServer it sets.
        /// ParseMobileServerInfo runs after ParseUserGroupParams, so its IsMobilePushEnabled value
        /// overwrites EnablePushNotification whenever MobileServerInfo exists. Stat becomes On only
        /// on the Success path.
        /// </summary>
        private ServerConnectionState UploadConfiguration(Server s, string configuration)
        {
            // A response that nowhere contains the word Configuration, matched case-insensitively,
            // is taken as a server error message and is never parsed as XML.
            if (configuration.IndexOf("Configuration", StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                return GetServerConnectionErrorState(configuration);
            }

            // Earlier settings are dropped before any section is read, so data from a previous
            // load does not mix with this one.
            s.ClearServerSettings();
            var doc = XDocument.Parse(configuration);
            var xmlns = ParseXmlNamespase(doc);

            ParseServersInfo(s, doc, xmlns);

            ParseChannelsInfo(s, doc, xmlns);

            ParseUserGroupParams(s, doc, xmlns);

            ParseSecObjects(s, configuration);

            // An early return here leaves the server version, the capabilities and Stat unset by
            // this call.
            if (!ParseMobileServerInfo(s, doc, xmlns))
            {
                return ServerConnectionState.MobilServerOff;
            }

            ParseConfigurationParams(s, doc);

            // A server that reports no MobileDevicesCapabilities section gets capabilities derived
            // from its version instead.
            if (configuration.IndexOf("MobileDevicesCapabilities", StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                ParseServerCapabilities(s, doc, xmlns);
            }
            else
            {
                SetServerCapabilitiesByServerVersion(s, s.VersionOfServer);
            }

            // Checked after all parsing, so a NotTranscoderUser result still leaves the server
            // filled in.
            if (!CanGetVideo(doc))
            {
                return ServerConnectionState.NotTranscoderUser;
            }

            s.Stat = ServerStat.On;
            return ServerConnectionState.Success;
        }

        /// <summary>
        /// Every marker is tested, and a later match overwrites an earlier one, so when a response
        /// contains several markers the one checked last wins. For example, a text that contains
        /// both the IncorrectLoginOrPassword and AccessDenied markers yields AccessDenied. No match
        /// gives Unknown.
        /// </summary>
        private ServerConnectionState GetServerConnectionErrorState(string configuration)
        {
            var state = ServerConnectionState.Unknown;

            if (configuration.IndexOf(ConfigExResponseConstants.IncorrectLoginOrPassword, StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                state = ServerConnectionState.IncorrectLoginOrPassword;
            }

            if (configuration.IndexOf(ConfigExResponseConstants.ServerIsNotConfigured, StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                state = ServerConnectionState.ServerIsNotConfigured;
            }

            if (configuration.IndexOf(ConfigExResponseConstants.UnknownRequest, StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                state = ServerConnectionState.UnknownRequest;
            }

            if (configuration.IndexOf(ConfigExResponseConstants.AccessDenied, StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                state = ServerConnectionState.AccessDenied;
            }

            if (configuration.IndexOf(ConfigExResponseConstants.SessionLimitReached, StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                state = ServerConnectionState.SessionLimitReached;
            }

            if (configuration.IndexOf(ConfigExResponseConstants.SessionBanned, StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                state = ServerConnectionState.SessionBanned;
            }

            if (configuration.IndexOf(ConfigExResponseConstants.ConnectionRefused, StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                state = ServerConnectionState.ConnectionRefused;
            }
            if (configuration.IndexOf(ConfigExResponseConstants.UserBlocked, StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                state = ServerConnectionState.UserBlocked;
            }
            if (configuration.IndexOf(ConfigExResponseConstants.HttpsNotSupported, StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                state = ServerConnectionState.HttpsNotSupported;
            }

            return state;
        }

        /// <summary>
        /// For each child of every Servers element, stores its name, URL and connection URL in the
        /// server's dictionaries, keyed by the child's Id. Children without an Id are skipped, and
        /// a missing Name or Url is stored as an empty string. A ConnectionUrl is stored only when
        /// it is present and non-empty.
        /// </summary>
        private void ParseServersInfo(Server s, XDocument doc, string xmlns)
        {
            // xmlns is either empty or in the {namespace} form, so concatenating it gives a string
            // that converts to the expanded XName; with a root namespace abc, this looks up
            // {abc}Servers.
            var sName = $"{xmlns}Servers";

            foreach (var subEl in doc.Root.Descendants(sName).Elements())
            {
                var sIdAttr = subEl.Attribute("Id");

                if (sIdAttr == null)
                {
                    continue;
                }

                // A malformed Id throws FormatException, which ends the whole load as a parsing
                // error.
                var sGuid = new Guid(sIdAttr.Value);

                var sNameAttr = subEl.Attribute("Name");
                var sNameVal = string.Empty;
                if (sNameAttr != null)
                {
                    sNameVal = sNameAttr.Value;
                }

                s.AddNoteToServersNameDict(sGuid, sNameVal);

                var sUrlAttr = subEl.Attribute("Url");
                var sUrlVal = string.Empty;
                if (sUrlAttr != null)
                {
                    sUrlVal = sUrlAttr.Value;
                }

                s.AddUrlToServersUrlDict(sGuid, sUrlVal);

                var sConnUrlAttr = subEl.Attribute("ConnectionUrl");

                if (sConnUrlAttr == null || string.IsNullOrEmpty(sConnUrlAttr.Value))
                {
                    continue;
                }

                s.AddNoteToServersArrdessDict(sGuid, sConnUrlAttr.Value);
            }
        }

        /// <summary>
        /// Adds one Camera for each child of every Channels element that has AttachedToServer, Id
        /// and Name attributes; children missing any of these are skipped.
        /// </summary>
        private void ParseChannelsInfo(Server s, XDocument doc, string xmlns)
        {
            var chName = $"{xmlns}Channels";

            foreach (var subEl in doc.Root.Descendants(chName).Elements())
            {
                var chSrvGuidAttr = subEl.Attribute("AttachedToServer");

                if (chSrvGuidAttr == null)
                {
                    continue;
                }

                var chsrvGuid = new Guid(chSrvGuidAttr.Value);
                var chIdAttr = subEl.Attribute("Id");

                if (chIdAttr == null)
                {
                    continue;
                }

                var chGuid = new Guid(chIdAttr.Value);

                var chNameAttr = subEl.Attribute("Name");
                if (chNameAttr == null)
                {
                    continue;
                }

                var chNameValue = chNameAttr.Value;

                var chIsDisabledAttr = subEl.Attribute("IsDisabled");
                // TryParse accepts only true or false, in any letter case, and leaves false for
                // anything else, so IsDisabled set to 1 reads as false.
                var chIsDisabled = false;
                bool.TryParse(chIsDisabledAttr.Value, out chIsDisabled);

                var chIsSoundOnAttr = subEl.Attribute("IsSoundOn");
                var chIsSoundOn = false;
                bool.TryParse(chIsSoundOnAttr.Value, out chIsSoundOn);

                var chIsAllowedRealtimeAttr = subEl.Attribute("AllowedRealtime");
                var chIsAllowedRealtime = false;
                bool.TryParse(chIsAllowedRealtimeAttr.Value, out chIsAllowedRealtime);

                var chIsArchivingEnabledAttr = subEl.Attribute("IsArchivingEnabled");
                var chIsArchivingEnabled = false;
                bool.TryParse(chIsArchivingEnabledAttr.Value, out chIsArchivingEnabled);

                var chIsAllowedArchiveAttr = subEl.Attribute("AllowedArchive");
                bool chIsAllowedArchive = false;
                bool.TryParse(chIsAllowedArchiveAttr.Value, out chIsAllowedArchive);

                var chIsPtzOnAttr = subEl.Attribute("IsPtzOn");
                bool chIsPtzOn = false;
                bool.TryParse(chIsPtzOnAttr.Value, out chIsPtzOn);

                // These defaults stay when no Streams entry supplies a value for that stream.
                var mainStreamFormat = VideoStreamFormat.Jpeg;
                var additionalStreamFormat = VideoStreamFormat.Jpeg;

                var mainStreamRotationMode = RotationMode.None;
                var additionalStreamRotationMode = RotationMode.None;

                // A stream entry affects the camera only when it has StreamType, StreamFormat and
                // RotationMode. An unrecognised type counts as Unknown, so like every non-Video
                // type it fills the alternative stream, and an unrecognised format becomes H264.
                // When several entries target the same stream, the last one wins.
                foreach (var element in subEl.Descendants(xmlns + "Streams").Elements())
                {
                    var streamTypeAttr = element.Attribute("StreamType");
                    if (streamTypeAttr != null)
                    {
                        if (!Enum.TryParse(streamTypeAttr.Value, out StreamType streamType))
                            streamType = StreamType.Unknown;

                        var streamFormatAttr = element.Attribute("StreamFormat");
                        if (streamFormatAttr != null)
                        {
                            if (!Enum.TryParse(streamFormatAttr.Value, out VideoStreamFormat streamFormat))
                                streamFormat = VideoStreamFormat.H264;

                            var streamRotationMode = element.Attribute("RotationMode");
                            if (streamRotationMode != null)
                            {
                                // Unlike the type and format, an unknown rotation name throws here
                                // instead of falling back, which ends the load as a parsing error.
                                RotationMode gettedMode = (RotationMode)Enum.Parse(typeof(RotationMode), streamRotationMode.Value);
                                if (streamType == StreamType.Video)
                                {
                                    mainStreamFormat = streamFormat;
                                    mainStreamRotationMode = gettedMode;
                                }
                                else
                                {
                                    additionalStreamFormat = streamFormat;
                                    additionalStreamRotationMode = gettedMode;
                                }
                            }
                        }
                    }
                }

                // User scenarios are read from this channel's own UserScenarios descendants and
                // stored on the Camera with the other values.
                var parser = new UserScenarioProcessor();
                var userScenariosEl = subEl.Descendants(xmlns + "UserScenarios");
                var scenariosFromBrirarel = parser.GetUserScenariosFromJson(userScenariosEl, ApplicationManager.Log);

                s.AddActiveChannel(new Camera(chGuid)
                {
                    AttachedToServer = chsrvGuid,
                    Name = chNameValue,
                    IsDisabled = chIsDisabled,
                    AllowedRealtime = chIsAllowedRealtime,
                    AllowedArchive = chIsAllowedArchive,
                    IsArchivingEnabled = chIsArchivingEnabled,
                    IsSoundOn = chIsSoundOn,
                    IsPtzOn = chIsPtzOn,
                    MainStreamFormat = mainStreamFormat,
                    AlternativeStreamFormat = additionalStreamFormat,
                    MainStreamRotationMode = mainStreamRotationMode,
                    AlternativeStreamRotationMode = additionalStreamRotationMode,
                    UserScenarios = scenariosFromBrirarel
                });
            }
        }

        /// <summary>
        /// Returns the root's default namespace wrapped in braces, ready to prefix a local name.
        /// When the root declares none it returns an empty string, and names are then looked up
        /// with no namespace.
        /// </summary>
        private string ParseXmlNamespase(XDocument doc)
        {
            var xlsnsAtrr = doc.Root.Attribute("xmlns");

            if (xlsnsAtrr != null)
            {
                return "{" + xlsnsAtrr.Value + "}";
            }
            return string.Empty;
        }

        /// <summary>
        /// A missing CanGetTranscodedVideoFromMobileServer element under UserGroup means allowed; a
        /// present one allows video only if its text parses as true.
        /// </summary>
        private bool CanGetVideo(XDocument doc)
        {
            var xmlns = ParseXmlNamespase(doc);
            var lookupString = $"{xmlns}CanGetTranscodedVideoFromMobileServer";

            var canGetVideoNode = doc.Root.Descendants(xmlns + "UserGroup")
                .Elements(lookupString).FirstOrDefault();

            var isTurnedOn = false;

            if (canGetVideoNode != null)
            {
                bool.TryParse(canGetVideoNode.Value, out isTurnedOn);
            }
            else
            {
                isTurnedOn = true;
            }

            return isTurnedOn;
        }

        /// <summary>
        /// Reads the group's permission flags from the first matching element under any UserGroup.
        /// Missing elements take the given defaults, which are true for transcoded video and false
        /// for the rest. An element that is present but does not parse as a boolean gives false.
        /// </summary>
        private void ParseUserGroupParams(Server s, XDocument doc, string xmlns)
        {
            var usrGrp = $"{xmlns}UserGroup";
            var descendants = doc.Root.Descendants(usrGrp);

            var canPtz = descendants.Elements(xmlns + "CanPTZ").FirstOrDefault();
            var canReceiveSound = descendants.Elements(xmlns + "CanReceiveSound").FirstOrDefault();
            var canGetTranscoded = descendants.Elements(xmlns + "CanGetTranscodedVideoFromMobileServer").FirstOrDefault();
            var canSendPush = descendants.Elements(xmlns + "CanReceiveMobilePush").FirstOrDefault();
            var canRunUserScenarios = descendants.Elements(xmlns + "CanRunUserScenarios").FirstOrDefault();
            // Passing s.CanPtz and the others as out arguments requires them to be fields of
            // Server.
            SetValueDefaultIfNull(canPtz, out s.CanPtz, false);
            SetValueDefaultIfNull(canReceiveSound, out s.CanReceiveSound, false);
            SetValueDefaultIfNull(canGetTranscoded, out s.CanGetTranscodedVideoFromMobileServer, true);
            SetValueDefaultIfNull(canRunUserScenarios, out s.CanRunUserScenarios, false);
            // Push goes through a local variable and is then assigned to EnablePushNotification;
            // ParseMobileServerInfo overwrites that value later when MobileServerInfo exists.
            SetValueDefaultIfNull(canSendPush, out var canEnablePush, false);
            s.EnablePushNotification = canEnablePush;
        }

        private void SetValueDefaultIfNull(XElement xelement, out bool param, bool defaultValue)
        {
            if (xelement != null)
            {
                bool.TryParse(xelement.Value, out param);
            }
            else
            {
                param = defaultValue;
            }
        }

        /// <summary>
        /// Returns false when the root has no MobileServerInfo child or when its IsEnabled is
        /// false. Otherwise it reads the additional stream sizes into the server's High, Middle and
        /// Low resolutions and returns true.
        /// </summary>
        private bool ParseMobileServerInfo(Server s, XDocument doc, string xmlns)
        {
            //<MobileServerInfo IsEnabled="true">
            //  <MobileServerAdditionalStreams>
            //    <MobileServerAdditionalStream IsEnabled="true" Type = "High" Width="800" Height="600" />
            //    <MobileServerAdditionalStream IsEnabled="true" Type = "Middle" Width="400" Height="300" />
            //    <MobileServerAdditionalStream IsEnabled="true" Type = "Low" Width="176" Height="144" />
            //  </MobileServerAdditionalStreams>
            //</MobileServerInfo>

            var mobInfo = $"{xmlns}MobileServerInfo";

            var mobInfoElement = doc.Root?.Element(mobInfo);
            if (mobInfoElement != null)
            {
                // Push is set before the IsEnabled check, so it is updated even when the method
                // then reports the mobile server off.
                s.EnablePushNotification = IsPushEnabledOnMobileServer(mobInfoElement);
            }
            else
            {
                return false;
            }

            var enabled = true;
            // A missing MobileServerInfo element counts as the mobile server off; a missing
            // IsEnabled attribute means enabled.
            var isEnaledAttr = mobInfoElement.Attributes().FirstOrDefault(a => a.Name == "IsEnabled");
            if (isEnaledAttr != null)
            {
                // bool.Parse throws on anything other than true or false, which ends the load as a
                // parsing error.
                enabled = bool.Parse(isEnaledAttr.Value);
            }

            if (!enabled)
                return false;

            // mobile server additional stream
            foreach (var subEl in mobInfoElement.Elements())
            {
                // Entries without Type, Width or Height are skipped, and a Type name that matches
                // no case changes nothing.
                foreach (var element in subEl.Elements())
                {
                    var tAttr = element.Attribute("Type");
                    if (tAttr == null)
                        continue;
                    var t = tAttr.Value;

                    var isE = element.Attribute("IsEnabled");
                    var isEnabled = false;
                    bool.TryParse(isE.Value, out isEnabled);

                    var wAttr = element.Attribute("Width");
                    var hAttr = element.Attribute("Height");

                    if (wAttr == null || hAttr == null)
                        continue;

                    var w = int.Parse(wAttr.Value);
                    var h = int.Parse(hAttr.Value);

                    // A disabled stream falls back to a fixed size: High to 1280x720, Middle to
                    // 240x180, and Low to whatever MiddleResolution holds at that moment. Low
                    // therefore depends on entry order. With Middle enabled at 400x300 and listed
                    // before a disabled Low, Low becomes 400x300; if Low comes first, it takes the
                    // Middle value from before this loop.
                    switch (t)
                    {
                        case "High":
                            s.HighResolution = isEnabled ? new Resolution(w, h) : new Resolution(1280, 720);
                            break;
                        case "Middle":
                            s.MiddleResolution = isEnabled ? new Resolution(w, h) : new Resolution(240, 180);
                            break;
                        case "Low":
                            s.LowResolution = isEnabled ? new Resolution(w, h) : s.MiddleResolution;
                            break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Any failure, including a missing IsMobilePushEnabled attribute or a value other than
        /// true or false, yields false.
        /// </summary>
        private bool IsPushEnabledOnMobileServer(XElement rootElement)
        {
            try
            {
                return bool.Parse(rootElement.Attribute("IsMobilePushEnabled").Value);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads SenderId and ServerVersion from the root's attributes. A server is marked old when
        /// its version is below the archive-support version or when no version is given. A
        /// malformed version string throws and ends the load as a parsing error.
        /// </summary>
        private void ParseConfigurationParams(Server s, XDocument doc)
        {
            var senderIdAttr = doc.Root.Attribute("SenderId");

            if (senderIdAttr != null)
            {
                s.SenderId = senderIdAttr.Value;
            }

            var versionAttr = doc.Root.Attribute("ServerVersion");

            if (versionAttr != null)
            {
                s.SetVerserVersion(new Version(versionAttr.Value));
                s.IsOldVersion = s.VersionOfServer < FunctionsBrirarelVersion.ArchiveSupport;
            }
            else
            {
                s.IsOldVersion = true;
            }
        }

        /// <summary>
        /// Each capability comes from the first matching element under any
        /// MobileDevicesCapabilities element; a missing element, or one that does not parse, gives
        /// false.
        /// </summary>
        private void ParseServerCapabilities(Server s, XDocument doc, string xmlns)
        {
            var lookupNamespace = $"{xmlns}MobileDevicesCapabilities";
            var descendants = doc.Root.Descendants(lookupNamespace);

            var archiveCapability = descendants.Elements(xmlns + "Archive")
                .FirstOrDefault();

            var hls = descendants.Elements(xmlns + "Hls")
                .FirstOrDefault();

            var hasPtz = descendants.Elements(xmlns + "Ptz").FirstOrDefault();
            var hasMobilePush = descendants.Elements(xmlns + "AppleMobilePush").FirstOrDefault();
            var profilesSupport = descendants.Elements(xmlns + "Profiles").FirstOrDefault();

            SetValueDefaultIfNull(archiveCapability, out bool archiveSupport, false);
            SetValueDefaultIfNull(hls, out bool h264Support, false);
            SetValueDefaultIfNull(hasPtz, out bool ptzSupport, false);
            SetValueDefaultIfNull(hasMobilePush, out bool pushSupport, false);
            SetValueDefaultIfNull(profilesSupport, out bool profilesSupportValue, false);

            s.Capabilities = new ServerCapabilities
            {
                IsArchiveSupported = archiveSupport,
                IsH264Supported = true,
                IsPtzSupported = ptzSupport,
                IsMobilePushSupported = pushSupport,
                IsProfilesSupported = profilesSupportValue
            };
        }

        /// <summary>
        /// Derives capabilities from version thresholds, and each threshold includes its own
        /// version. For example, a version at or above ArchiveSupport but below PtzSupport gets
        /// archive support without PTZ. Profiles are never marked supported on this path.
        /// </summary>
        private void SetServerCapabilitiesByServerVersion(Server s, Version version)
        {
            s.Capabilities = new ServerCapabilities
            {
                IsArchiveSupported = version >= FunctionsBrirarelVersion.ArchiveSupport,
                IsH264Supported = true,
                IsPtzSupported = version >= FunctionsBrirarelVersion.PtzSupport,
                IsMobilePushSupported = version >= FunctionsBrirarelVersion.PushNotificationSupport,
                IsProfilesSupported = false
            };
        }

        /// <summary>
        /// Builds the security object tree from the raw text with XmlReader, not from the XDocument
        /// used by the other parsers. Two stacks are kept in step: each string is the XML of one
        /// node, and the object popped with it is the node that string fills, so the tree is walked
        /// without recursion. Without a RootSecurityObject the server gets an empty root object.
        /// </summary>
        private void ParseSecObjects(Server s, string config)
        {
            var reader = XmlReader.Create(new System.IO.StringReader(config));
            var secInfo = new XmlSecObjectInfo();

            if (reader.ReadToDescendant("RootSecurityObject"))
            {
                // The outer XML of the whole root element, trimmed of surrounding spaces and
                // newlines, becomes the first node to process.
                var rootSecObjectString = reader.ReadOuterXml().Trim(' ', '\n');

                var strInfos = new Stack<string>();

                strInfos.Push(rootSecObjectString);

                var objs = new Stack<XmlSecObjectInfo>();

                objs.Push(secInfo);

                while (strInfos.Count > 0)
                {
                    ReadNextSecObject(strInfos, objs);
                }
            }

            s.SecObjectInfo = secInfo;
        }

        /// <summary>
        /// Pops one node's XML together with its object, adds the node's direct child security
        /// objects and channel ids, and pushes each child for a later pass. Because the stacks are
        /// LIFO, the last child read is processed first, yet ChildSecObjects keeps document order
        /// because children are added as they are read.
        /// </summary>
        private void ReadNextSecObject(Stack<string> strInfos, Stack<XmlSecObjectInfo> objects)
        {
            var curObjInfo = objects.Pop();

            var currentString = strInfos.Pop();
            var currentNode = XmlReader.Create(new System.IO.StringReader(currentString));

            // Only the first ChildSecurityObjects found in document order is read, then
            // ChildChannels is searched after it; without ChildSecurityObjects it is searched
            // from the start.
            if (currentNode.ReadToFollowing("ChildSecurityObjects"))
            {
                XmlReader childReader = XmlReader.Create(new System.IO.StringReader(currentNode.ReadOuterXml().Trim(' ', '\n')));

                // ReadOuterXml consumes the whole child element, so the next ReadToFollowing lands
                // on a following sibling and grandchildren are left for the child's own pass.
                while (childReader.ReadToFollowing("SecObjectInfo"))
                {
                    var childObjInfo = new XmlSecObjectInfo();
                    curObjInfo.ChildSecObjects.Add(childObjInfo);
                    childObjInfo.Name = childReader.GetAttribute("Name");

                    Guid newId;
                    // A missing or unparseable Id leaves the default Guid.
                    Guid.TryParse(childReader.GetAttribute("Id"), out newId);
                    childObjInfo.Id = newId;

                    var childSecObjSrt = childReader.ReadOuterXml();

                    objects.Push(childObjInfo);
                    strInfos.Push(childSecObjSrt);
                }
            }
            else
            {
                // A failed ReadToFollowing leaves the reader at the end of its input, so a fresh
                // reader is needed before searching for ChildChannels.
                currentNode = XmlReader.Create(new System.IO.StringReader(currentString));
            }

            if (currentNode.ReadToFollowing("ChildChannels"))
            {
                XmlReader childChannelReader = XmlReader.Create(new System.IO.StringReader(currentNode.ReadOuterXml().Trim(' ', '\n')));

                // Every ChannelId inside this ChildChannels element adds an entry; text that does
                // not parse adds the default Guid.
                while (childChannelReader.ReadToFollowing("ChannelId"))
                {
                    Guid chId;
                    Guid.TryParse(childChannelReader.ReadElementContentAsString(), out chId);
                    curObjInfo.ChildChannels.Add(chId);
                }
            }


        }
    }
}
