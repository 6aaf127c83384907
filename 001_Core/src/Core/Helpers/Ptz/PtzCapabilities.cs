/*
 * Models camera PTZ capabilities deserialized from server XML and sends PTZ commands over HTTP
 * through PtzRequester. The constructor subscribes to both loaders and requests capabilities at
 * once. Every capabilities completion raises GotPtzCaps and then requests presets. A successful or
 * failed presets load raises GotPtzPresets. Move, zoom and focus commands pass through
 * StartNewRequest, which lets only one such command wait for a response at a time; Stop sends the
 * stop command and reopens that gate. Home, preset, autofocus and moveto requests are sent
 * directly, outside the gate.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using Core.Helpers.Logger;
using Core.Network;
using Core.Network.WebClient;
using System.Xml.Serialization;
using Core.Helpers.Util;
using Common.Helpers;



namespace Core.Helpers.Ptz
{
    /// <summary>
    /// Возможности камеры
    /// </summary>
    public class PtzCapabilities
    {
        // ReSharper disable InconsistentNaming
        public bool HomePositionSupports;
        public bool MoveToSupports;
        public bool AreaZoomSupports;
        public bool ZoomSupports;
        public bool ContiniousZoomSupports;
        public bool AbsoluteZoomSupports;
        public bool MaxMinZoomSupports;
        public bool AutoFocusSupports;
        public bool ManualFocusSupports;   
        public bool ContiniousFocusSupports;
        public bool AutoIrisSupports;
        public bool ManualIrisSupports;
        public bool InfraredLightSupports;
        public bool WipersControlSupports;
        public bool WasherControlSupports;
        public PanTiltDirection SupportedStepMoveDirections;
        /// <summary>
        /// XmlSerializer builds the object with its constructor, so this initializer holds whenever
        /// the XML has no element for the field. The step directions keep the enum's default.
        /// </summary>
        public PanTiltDirection SupportedContiniousMoveDirections = PanTiltDirection.Any;

        public bool SupportMoving => SupportedStepMoveDirections != PanTiltDirection.None || SupportedContiniousMoveDirections != PanTiltDirection.None;
        public bool ContiniousMovingSupports => SupportedContiniousMoveDirections != PanTiltDirection.None;
        /// <summary>
        /// This compares for exact equality with Diagonal, so only a direction set equal to
        /// Diagonal counts.
        /// </summary>
        public bool SupportDiagonalMoving => SupportedStepMoveDirections == PanTiltDirection.Diagonal || SupportedContiniousMoveDirections == PanTiltDirection.Diagonal;
    }

    public class Resolution
    {
        public int Width;
        public int Height;
    }

    /// <summary>
    /// This is the root type the capabilities XML is deserialized into. Resolution may be absent,
    /// and the handler then leaves Width and Height unchanged.
    /// </summary>
    public class CameraCapabilities
    {
        public PtzCapabilities PtzCapabilities;
        public Resolution Resolution;
    }

    public class PtzEventArgs : EventArgs
    {
        public string[] PresetsList { get; private set; }

        public PtzEventArgs(string[] presetsList)
        {
            PresetsList = presetsList;
        }
    }

    /// <summary>
    /// Обработчик запросов PTZ-управления для обоих клиентов
    /// </summary>
    public class PtzRequester
    {
        /// <summary>
        /// GotResponse is volatile because it is set on the response callback thread and read by
        /// StartNewRequest on the calling thread.
        /// </summary>
        private class RequestState
        {
            public volatile bool GotResponse;
            public string Uri;
            public string StopUri;
        }

        /// <summary>
        /// Holds the server URL with URL-encoded login and password, the user type and the channel.
        /// Every command appends its own "&amp;command=..." part to it.
        /// </summary>
        private readonly string _url;

        /// <summary>
        /// The most recent gated command. It is null until the first move, zoom or focus call.
        /// </summary>
        private RequestState _state;

        private readonly IWebClient _ptzCapabilitiesLoader;
        private readonly IThreadPool _threadPool;
        private readonly IWebClient _ptzPresetsLoader;
        private readonly ILogger _logger;

        public PtzRequester(ServerConnectionParams serverConnectionParams, Guid channelId, ILogger logger, IWebClient presetsLoader, IWebClient capabilitiesLoader, IThreadPool threadPool)
        {
            _ptzCapabilitiesLoader = capabilitiesLoader;
            _threadPool = threadPool;
            _ptzPresetsLoader = presetsLoader;
            _logger = logger;
            _ptzCapabilitiesLoader.DownloadStringCompleted += OnDownloadCapsStringCompleted;
            // Both handlers are attached before GetCaps runs, so the first completion cannot be
            // missed.
            _ptzPresetsLoader.DownloadStringCompleted += OnDownloadPresetsStringCompleted;

            var usertype = serverConnectionParams.GetUserType();
            var url = serverConnectionParams.Url;
            var user = serverConnectionParams.User;
            var password = serverConnectionParams.Password;

            _url = $"{url}/ptz?login={WebUtility.UrlEncode(user)}&password={WebUtility.UrlEncode(password)}&usertype={usertype}&channelid={channelId}";

            // PtzCapabilities stays null until a capabilities response deserializes. Until then,
            // StartMove, StartZoom and MoveTo throw when they read it.
            GetCaps();
        }

        public PtzCapabilities PtzCapabilities { get; private set; }
        public string[] Presets { get; private set; }

        public event EventHandler<EventArgs> GotPtzCaps;

        /// <summary>
        /// These are zero until a capabilities response includes a resolution.
        /// </summary>
        protected int Height { get; private set; }
        protected int Width { get; private set; }

        public event EventHandler<EventArgs> GotPtzPresets;

        /// <summary>
        /// для cs клиента и iso мб полезен
        /// Применяется если в STNE 
        ///   &ltptz&gt
        ///     &ltstandarddecoder&gt
        ///        &lt!-- Control of PTZ via TCP (command=StartMove) --&gt
        ///        &ltsettingseditor type="radiobuttonlist" showowncontrol="true"&gt
        ///        &ltlistitem id="dvrinternetylstarv2tcp" value="DVRINTERNETYLSTARv2TCP" label="Использование протокола ylstar-v2/TCP" selected="false" default="false"/&gt
        ///        &ltlistitem id="continiousptz" value="ContiniousPTZ" label="ContiniousPTZ" selected="false" default="false"/&gt
        ///        &lt/settingsediror&gt
        ///    &lt/standarddecoder&gt
        ///  &lt/ptz&gt
        /// равно true
        /// для ios клиента зависит от флажка "Непрерывное PTZ-управление" в опциях камеры
        /// </summary>
        /// <param name="pan"></param>
        /// <param name="tilt"></param>
        public void StartMove(int pan, int tilt)
        {
            // Without continuous directions a step command is sent. Otherwise a speed-based one is
            // sent. For example, pan 1 and tilt -1 with continuous support give
            // "&command=startmove&tiltspeed=-1&panspeed=1".
            var move = PtzCapabilities.SupportedContiniousMoveDirections == PanTiltDirection.None;

            var uri = _url + (move
                              ? "&command=move&tiltstep=" + tilt + "&panstep=" + pan
                              : "&command=startmove&tiltspeed=" + tilt + "&panspeed=" + pan);

            StartNewRequest(uri);
        }

        /// <summary>
        /// Применяется если в STNE 
        ///   &ltptz&gt
        ///     &ltstandarddecoder&gt
        ///        &lt!-- Control of zoom via TCP (command=startzoom) --&gt
        ///        &ltsettingsediror type="radiobuttonlist" showowncontrol="true"&gt
        ///        &ltlistitem id="dvrinternetylstarv2tcp" value="DVRINTERNETYLSTARv2TCP" label="Использование протокола ylstar-v2/TCP" selected="false" default="false"/&gt
        ///        &ltlistitem id="continiouszoom" value="ContiniouZoom" label="ContiniouZoom" selected="false" default="false"/&gt
        ///        &lt/settingsediror&gt
        ///    &lt/standarddecoder&gt
        ///  &lt/ptz&gt
        /// равно true
        /// </summary>
        /// <param name="speed">скорость зума</param>
        /// <param name="stopTimeOut">время через которое останавливаеться изменять зум</param>
        public void StartZoom(int speed, int stopTimeOut = 400)
        {
            // With continuous zoom, speed and stop timeout are sent; otherwise speed is sent as a
            // single zoom step. For example, speed 2 without continuous support gives
            // "&command=zoom&zoomstep=2".
            var uri = _url + (PtzCapabilities.ContiniousZoomSupports
                              ? "&command=startzoom&speed=" + speed + "&stoptimeout=" + stopTimeOut
                              : "&command=zoom&zoomstep=" + speed);
            StartNewRequest(uri);
        }


        /// <summary>
        /// Применяется если в STNE 
        ///   &ltptz&gt
        ///     &ltstandarddecoder&gt
        ///        &lt!-- Control of focus via TCP (command=startchangefocus) --&gt
        ///        &ltsettingsediror type="radiobuttonlist" showowncontrol="true"&gt
        ///        &ltlistitem id="dvrinternetylstarv2tcp" value="DVRINTERNETYLSTARv2TCP" label="Использование протокола ylstar-v2/TCP" selected="false" default="false"/&gt
        ///        &ltlistitem id="continiouszoom" value="ContiniouZoom" label="ContiniouZoom" selected="false" default="false"/&gt
        ///        &lt/settingsediror&gt
        ///    &lt/standarddecoder&gt
        ///  &lt/ptz&gt
        /// равно true
        /// </summary>
        /// <param name="speed">скорость изменения фокуса</param>
        /// <param name="stopTimeOut">время через которое останавливаеться изменять фокус</param>
        public void StartChangeFocus(int speed, int stopTimeOut)
        {
            // Unlike zoom, this always sends the continuous focus command, whatever the
            // capabilities say.
            var uri = _url + "&command=startchangefocus" + "&speed=" + speed + "&stoptimeout=" + stopTimeOut;
            StartNewRequest(uri);
        }

        public void Stop()
        {
            // Before any gated command _state is null. SendPtzCommandStop then throws inside its
            // try, and the call only logs an error.
            SendPtzCommandStop(_state);
        }

        public void SetAutoFocus()
        {
            var uri = _url + "&command=setautofocus";
            // Passing null as the async state makes OnGetResponse leave _state alone, so these
            // requests neither wait on nor reopen the gate.
            var req = WebRequest.Create(uri);
            req.BeginGetResponse(ar => OnGetResponse(req, ar), null);
        }

        public void GoHome()
        {
            var uri = _url + "&command=gohome";
            var req = WebRequest.Create(uri);
            req.BeginGetResponse(ar => OnGetResponse(req, ar), null);
        }

        public void GoToPreset(int presetIndex)
        {
            var uri = _url + "&command=gotopreset" + "&presetindex=" + presetIndex;
            var req = WebRequest.Create(uri);
            req.BeginGetResponse(ar => OnGetResponse(req, ar), null);
        }

        public void MoveTo(double pX, double pY)
        {
            if(!PtzCapabilities.MoveToSupports)
                return;

            // Multiplies by the frame size and truncates. For example, pX 0.5 and pY 0.25 with
            // 1920x1080 give x 960 and y 270. With no resolution known, x, y, width and height are
            // all 0.
            var x = (int) (pX *Width);
            var y = (int) (pY*Height);
                   
            var uri = _url + "&command=moveto" 
                           + "&x=" + x + "&y=" + y
                           + "&width=" + Width + "&height=" + Height;

            var req = WebRequest.Create(uri);
            req.BeginGetResponse(ar => OnGetResponse(req, ar), null);
        }

        /// <summary>
        /// Остановка запросов PTZ-возможностей и пресетов
        /// </summary>
        public void StopRequestPtzCapabilities()
        {
            // Presets are cancelled too, because a capabilities completion chains into a presets
            // request.
            _ptzCapabilitiesLoader.Cancel();
            _ptzPresetsLoader.Cancel();
        }


        #region Ptz Capabilities

        private void GetCaps()
        {
            // The random Guid makes every request URL distinct, so no cache can answer a repeat
            // request.
            var uri = _url + "&command=getcapabilities"
                      + "&random=" + Guid.NewGuid();
                      
            StopRequestPtzCapabilities();
            _ptzCapabilitiesLoader.DownloadString(uri);
        }

        private async void OnDownloadCapsStringCompleted(object sender, Core.Network.WebClient.DownloadStringCompletedEventArgs e)
        {
            try
            {
                // Returning here still runs the finally block. A cancelled download therefore also
                // raises GotPtzCaps and starts a presets request.
                if (e.Cancelled)
                    return;

                // An empty reply or one containing "timeout" in any case is retried after 2
                // seconds, with no limit. After the retry starts, the finally block also runs, so
                // each retry raises GotPtzCaps and requests presets.
                if (string.IsNullOrEmpty(e.Result) || e.Result.ToLower().Contains("timeout"))
                {
                    await System.Threading.Tasks.Task.Delay(2000);
                    GetCaps();
                    return;
                }


                // The root's default namespace becomes the serializer's default namespace, so
                // namespaced elements match. With no xmlns, the empty string is used.
                var xmlNamespase = ParseXmlNamespase(e.Result);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(CameraCapabilities), null, null, null, xmlNamespase);
                using (TextReader stringReader = new StringReader(e.Result))
                using (var xmlReader = XmlReader.Create(stringReader))
                {
                    // When the root element does not match CameraCapabilities, the previous
                    // capabilities are kept.
                    if (!xmlSerializer.CanDeserialize(xmlReader))
                        return;

                    var caps = xmlSerializer.Deserialize(xmlReader) as CameraCapabilities;
                    if (caps == null)
                        return;
                    
                    // Capabilities are stored even when Resolution is missing. Width and Height
                    // then keep their earlier values, which start at zero.
                    PtzCapabilities = caps.PtzCapabilities;

                    if (caps.Resolution == null)
                        return;

                    Width = caps.Resolution.Width;
                    Height = caps.Resolution.Height;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "85616138-d258-4a1c-b777-2b6b0fc41528", " DownloadCapsString");
            }
            finally
            {
                OnGotPtzCaps();
                GetPresets();
            }
        }

        private string ParseXmlNamespase(string configuration)
        {
            // Malformed XML throws here. The calling handler catches and logs it, and for
            // capabilities its finally block still runs.
            var xDocument = XDocument.Parse(configuration);
            if (xDocument.Root == null)
            {
                return string.Empty;
            }

            // LINQ to XML exposes the default namespace declaration as an attribute named "xmlns".
            // Its value is returned, or the empty string when there is none.
            return xDocument.Root.Attribute("xmlns")?.Value ?? string.Empty;
        }
        #endregion

        private void GetPresets()
        {
            // Any pending presets download is cancelled before the new one starts.
            _ptzPresetsLoader.Cancel();
            var uri = _url + "&command=getpresets"
                      + "&random=" + Guid.NewGuid();

            _ptzPresetsLoader.DownloadString(uri);
        }

        private async void OnDownloadPresetsStringCompleted(object sender, Core.Network.WebClient.DownloadStringCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                    return;

                // This uses the same endless 2-second retry as capabilities. Because the return
                // skips the event below, no GotPtzPresets is raised for the empty reply.
                if (string.IsNullOrEmpty(e.Result) || e.Result.ToLower().Contains("timeout"))
                {
                    await System.Threading.Tasks.Task.Delay(2000);
                    GetPresets();
                    return;
                }
                var xmlNamespase = ParseXmlNamespase(e.Result);


                // A string[] serializer expects the default ArrayOfString root with string
                // elements inside it.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(string[]), null, null, null,xmlNamespase);
                using (TextReader stringReader = new StringReader(e.Result))
                using (var xmlReader = XmlReader.Create(stringReader))
                {
                    if (!xmlSerializer.CanDeserialize(xmlReader))
                        return;

                    var presets = xmlSerializer.Deserialize(xmlReader);
                    Presets = presets as string[];
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "da2132d8-cfbd-42a2-af06-ec145dab916d", " DownloadPresetsString");
            }

            // This is reached only after a successful deserialization or a logged exception.
            // Returns for cancellation, retry or a non-matching root skip it.
            OnGotPtzPresets();
        }

        #region Sending ptz commands

        private void StartNewRequest(string uri)
        {
            // A new command goes out only when there is no earlier one or the earlier one is
            // marked complete. Otherwise it is dropped, not queued: a second StartMove sent before
            // the first reply is lost.
            var isComplete = true;

            if(_state != null)
                isComplete = _state.GotResponse;

            if(!isComplete)
                return;

            _state = new RequestState
                     { Uri = uri, StopUri = _url + "&command=stop" };
            // The request is created and started on a pool thread, not on the caller's thread.
            _threadPool.QueueUserWorkItem(PtzComand, _state);
        }

        private void PtzComand(object state)
        {
            var requestState = state as RequestState;
            if (requestState != null)
                SendPtzCommand(requestState);
        }

        private void SendPtzCommand(RequestState reqState)
        {
            try
            {
                var req = WebRequest.Create(reqState.Uri);

                reqState.GotResponse = false;
                // Passing reqState as the async state lets OnGetResponse mark this command
                // complete.
                req.BeginGetResponse(ar => OnGetResponse(req, ar), reqState);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "0c9f5524-e14f-41e3-bd6e-0888c1832d73", " SendPtzCommand");
            }
        }

        private void OnGetResponse(WebRequest request, IAsyncResult ar)
        {
            try
            {
              // Only the completion flag matters here. The response is ended and disposed so that
              // its connection is released; HTTP errors are not logged.
              var state = ar.AsyncState as RequestState;
              // The flag is set before EndGetResponse, so a command whose response fails still
              // reopens the gate.
              if (state != null)
                state.GotResponse = true;
              request.EndGetResponse(ar).Dispose();
            }
            catch (WebException e)
            {
                // The error response, if there is one, is disposed to free its connection.
                e.Response?.Dispose();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "2a294ef8-8a9f-44f4-9fce-8cce964e4260", " PtzOnGetResponse");
            }
        }

        private void OnGotPtzPresets()
        {
            GotPtzPresets?.Invoke(this, EventArgs.Empty);
        }

        private void OnGotPtzCaps()
        {
            GotPtzCaps?.Invoke(this, EventArgs.Empty);
        }

        private void SendPtzCommandStop(RequestState reqState)
        {
            try
            {
                var req = WebRequest.Create(reqState.StopUri);

                // The command is marked complete at once, so the next StartNewRequest is not
                // blocked waiting for the original response. The stop request carries no state, so
                // its own reply changes nothing.
                reqState.GotResponse = true;
                req.BeginGetResponse(ar => OnGetResponse(req, ar), null);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "af91cf6c-4a91-4f25-a4a2-3f80b9703b94", " SendPtzCommandStop");
            }
        }

        #endregion
    }
}
