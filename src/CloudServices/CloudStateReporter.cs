/*
 * Keeps a managed MQTT connection to a cloud broker over secure WebSocket and turns the JSON
 * messages it receives into .NET events about the user, profile, subscription, sticky notes,
 * maintenance and document sharing. ConnectAsync records the observed user and document ids and
 * starts the managed client. Each time the client connects, OnConnectHandler subscribes the topics
 * built from those ids, and later id changes unsubscribe the old topic set before subscribing the
 * new one. A NotAuthorized result sets a flag so the next password request asks for fresh tokens,
 * then RestartAsync stops and starts the client. A timer raises polling events while started but
 * offline.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Extensions.ManagedClient;
using Newtonsoft.Json;
using FTM.Shared;
using FTM.Sync.Shared;
using Sync.JALTALOR.Utils.Threading;
using FTM.Shared.Controls;

namespace Sync.JALTALOR.CloudServices
{
    internal class CloudStateReporter : ICloudStateReporter, IDisposable
    {
        #region cloud constant params
        /// <summary>
        /// Fixed user name sent with the password from the provider; GetClientOptionsAsync pairs
        /// them on each start.
        /// </summary>
        private const string cUser = "oauth";
        #endregion

        #region State properties
        private bool _isDisposed;
        /// <summary>
        /// Holds the WebSocket URI and TLS setting; GetClientOptionsAsync adds credentials to this
        /// same builder on each start and builds options from it.
        /// </summary>
        private MqttClientOptionsBuilder _optionsTemplate;
        private IManagedMqttClient _mqttClient;
        /// <summary>
        /// Called with true when tokens must be refreshed; returns the password used for the broker
        /// login.
        /// </summary>
        private Func<bool, Task<string>> _pwdProviderFunc;
        private ICallDispatcher _eventDispatcher;
        /// <summary>
        /// Topic names are built from this id and the document id below; OnConnectHandler and
        /// RestartAsync read both, so they must hold the current values even while offline.
        /// </summary>
        private string _observedUserId;
        private string _observedDocumentId;
        /// <summary>
        /// Null reads as false through GetValueOrDefault. Set true on any NotAuthorized result,
        /// reset once a password is fetched and on each successful connect.
        /// </summary>
        private bool? _needUpdateAuthTokens;
        /// <summary>
        /// True from a ConnectAsync call with a non-empty user id until DisconnectAsync; gates the
        /// timer events and makes DisconnectAsync a no-op when false.
        /// </summary>
        private bool _isStarted;
        #endregion

        #region Logging, Topic Const
        private bool _useLogging;
        #endregion

        /// <summary>
        /// Fallback polling timer: first tick 100 ms after construction, then every 30 s, for the
        /// object's whole life.
        /// </summary>
        private Timer _manualUpdateTimer;
        private const double PAUSEBEFORESTART_IN_MS = 100.0;
        private const double PERIOD_IN_SECONDS = 30.0;
        /// <summary>
        /// Delay the managed client waits between its own reconnect attempts.
        /// </summary>
        private const int MQTT_AUTORECONNECT_PERIOD_SECONDS = 7;
        /// <summary>
        /// Cancels the pending delay of the previous sharing-info debounce in
        /// OnDocumentSharingInfoUpdated.
        /// </summary>
        private CancellationTokenSource _sharedInfoCts;

        public event EventHandler ConnectedToServer;
        public event EventHandler DisconnectedFromServer;
        public event EventHandler<bool> SubscriptionChanged;
        public event EventHandler<bool> ProfileChanged;
        public event EventHandler UserChanged;
        /// <summary>
        /// The flag is true only for DELETED messages; the array holds the notes list from the
        /// message payload.
        /// </summary>
        public event EventHandler<(bool deleted, string[] notes)> StickyNoteChanged;  
        public event EventHandler StickyNoteUpdateByTimer;  
        public event EventHandler InMaintenanceChanged;  
        public event EventHandler DocumentSharingInfoUpdated;
        public event EventHandler DocumentSharingInfoUpdatedByTimer;

        /// <summary>
        /// Builds the client and starts the timer, but no connection is made until ConnectAsync.
        /// Without a dispatcher, events go through a new TaskCallDispatcher.
        /// </summary>
        public CloudStateReporter(Func<bool, Task<string>> pwdProviderFunc, ICallDispatcher eventDispatcher = null)
        {
            _eventDispatcher = eventDispatcher ?? new TaskCallDispatcher();
            _pwdProviderFunc = pwdProviderFunc;
            _optionsTemplate = new MqttClientOptionsBuilder()
                .WithWebSocketServer( builder => {builder.WithUri(GetWssPath());})
                                .WithTlsOptions(new MqttClientTlsOptions { UseTls = true });
            _mqttClient = new MqttClientFactory().CreateManagedMqttClient();
            _mqttClient.ConnectedAsync += OnConnectHandler;
            _mqttClient.ApplicationMessageReceivedAsync += OnSubscriberMessageReceived;
            _mqttClient.DisconnectedAsync += OnDisconnectHandler;
            _mqttClient.ConnectingFailedAsync += OnConnectingFailedAsync;
            _mqttClient.SynchronizingSubscriptionsFailedAsync += SynchronizingSubscriptionsFailedAsync;
            // The timer runs from here on, but OnManualUpdateTimer does nothing until _isStarted
            // is set.
            _manualUpdateTimer = new Timer(OnManualUpdateTimer, null, TimeSpan.FromMilliseconds(PAUSEBEFORESTART_IN_MS), TimeSpan.FromSeconds(PERIOD_IN_SECONDS));
            // Read once; later setting changes do not switch logging on or off for this instance.
            _useLogging = FTM.Shared.Utils.IsMQQTLogsEnabled();
            if (_useLogging)
            {
                SyncMQTTLog.CreateSyncLog(DateTime.Now);
            }
        }

        /// <summary>
        /// Three paths: already connected, started but reconnecting, or stopped. An empty or null
        /// user id returns without touching any state or setting _isStarted.
        /// </summary>
        public async Task ConnectAsync(string usedId, string documentId = null)
        {
            if (string.IsNullOrEmpty(usedId))
            { 
                return; 
            }
            _isStarted = true;
            // Without a document id the observed one stays: the open tree's sticky-note sync subscribed it.
            documentId = documentId ?? _observedDocumentId;
            // Connected: the update methods swap the stored ids and move subscriptions from the
            // old topics to the new ones right away.
            if (_mqttClient?.IsConnected ?? false)
            {
                await UpdateSubscribeOnUserDataAsync(usedId);
                await UpdateSubscribeOnDocumentDataAsync(documentId);
                Log("MQTT:CONNECT already connected");
            }
            else if (_mqttClient?.IsStarted ?? false)
            {
                // Started but reconnecting: store the new ids so OnConnectHandler subscribes them.
                _observedUserId = usedId;
                _observedDocumentId = documentId;
            }
            else if (!(_mqttClient?.IsStarted ?? false))
            {
                _observedUserId = usedId;
                _observedDocumentId = documentId;
                var connectResultCode = MqttClientConnectResultCode.ServerUnavailable;
                try
                {
                    var clienOptions = await GetClientOptionsAsync();
                    var manageOptions = new ManagedMqttClientOptionsBuilder()
                        .WithAutoReconnectDelay(TimeSpan.FromSeconds(MQTT_AUTORECONNECT_PERIOD_SECONDS))
                        .WithClientOptions(clienOptions)
                        .Build();
                    await _mqttClient.StartAsync(manageOptions);

                    Log("MQTT: CONNECT Started");
                }
                catch (MQTTnet.Adapter.MqttConnectingFailedException e)
                {
                    if (e.ResultCode == MqttClientConnectResultCode.NotAuthorized)
                    {
                        _needUpdateAuthTokens = true;
                        RestartAsync();
                    }
                    connectResultCode = e.ResultCode;
                    Log($"MQTT:CONNECT Result:{connectResultCode}");
                }
            }
        }

        /// <summary>
        /// Returns at once unless ConnectAsync had started a session. Clearing _isStarted stops the
        /// timer's polling events.
        /// </summary>
        public async Task DisconnectAsync()
        {
            if (!_isStarted)
            {
                return;
            }
            if (_mqttClient.IsConnected || _mqttClient.IsStarted)
            {
                await _mqttClient.StopAsync();
            }
            else
            {
                Log("MQTT:DISCONNECT already disconnected");
            }
            _isStarted = false;
        }

        /// <summary>
        /// The stored id changes first, so when offline the new id is still subscribed by
        /// OnConnectHandler on the next connect.
        /// </summary>
        public async Task UpdateSubscribeOnUserDataAsync(string userId)
        {
            var oldId = _observedUserId;
            _observedUserId = userId;
            await UpdateSubscribeOnUserDataProcessAsync(userId, oldId);
        }


        public async Task UpdateSubscribeOnDocumentDataAsync(string documentId)
        {
            var oldId = _observedDocumentId;
            _observedDocumentId = documentId;
            await UpdateSubscribeOnDocumentDataProcessAsync(documentId, oldId);
        }

        #region Mqtt event handlers
        /// <summary>
        /// Runs on every connect, including automatic reconnects. The subscriptions run on a
        /// separate task that the handler does not wait for. No previous id is passed, so nothing
        /// is unsubscribed first.
        /// </summary>
        private Task OnConnectHandler(MqttClientConnectedEventArgs arg)
        {
            _needUpdateAuthTokens = false;
            Log($"MQTT:EVENT:CONNECTED Connect Result:{arg.ConnectResult?.ResultCode}");
            Task.Run(() =>
            {
                Task.WaitAll(UpdateSubscribeOnUserDataProcessAsync(_observedUserId),
                             UpdateSubscribeOnDocumentDataProcessAsync(_observedDocumentId));
            });
            ConnectedToServer?.InvokeAsync(this, null, _eventDispatcher);
            return Task.CompletedTask;
        }

        /// <summary>
        /// ClientWasConnected separates the loss of a live connection from a failed attempt;
        /// DisconnectedFromServer is raised only for the former. Reconnection itself is left to the
        /// managed client.
        /// </summary>
        private Task OnDisconnectHandler(MqttClientDisconnectedEventArgs args)
        {
            Log($"MQTT:EVENT:DISCONNECTED Auth Reason:{args.Reason}");

            if (args.ClientWasConnected)
            {
                Log("MQTT:EVENT:DISCONNECTED Invoke DisconnectedFromServer event");
                DisconnectedFromServer?.InvokeAsync(this, null, _eventDispatcher);
                if (args.ConnectResult?.ResultCode == MqttClientConnectResultCode.NotAuthorized)
                {
                    _needUpdateAuthTokens = true;
                    RestartAsync();
                }
            }

            if (_isStarted)
            {
                Log($"MQTT:EVENT:DISCONNECTED Try to reconnect NeedUpdateAuthTokens:{_needUpdateAuthTokens}");
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// A NotAuthorized failure restarts the client so it logs in with a refreshed password;
        /// other failures are only logged.
        /// </summary>
        private Task OnConnectingFailedAsync(ConnectingFailedEventArgs arg)
        {
            Log($"MQTT:EVENT:CONNECTING FAILED ConnectResult.ResultCode:{arg.ConnectResult?.ResultCode}; Exception: {arg.Exception?.ToString()}");

            if (arg.ConnectResult?.ResultCode == MqttClientConnectResultCode.NotAuthorized)
            {
                _needUpdateAuthTokens = true;
                RestartAsync();
            }
            return Task.CompletedTask;
        }

        #region Message:Content deserialize classes
        /// <summary>
        /// The "t" field is upper-cased and split on colons into three parts; for example
        /// "tv:sticky_note:created" gives Service "TV", FeatureNamespace "STICKY_NOTE", EventType
        /// "CREATED". Fewer than three parts, or an empty value, gives three empty strings; parts
        /// past the third are ignored.
        /// </summary>
        class Content
        {
            private string _type;
            [JsonProperty("t")]
            public string Type
            {
                get => _type;
                set
                {
                    _type = value;
                    if (!string.IsNullOrEmpty(_type))
                    {
                        var split = _type.ToUpper().Split(':');
                        if (split != null && split.Length >= 3)
                        {
                            Service = split[0];
                            FeatureNamespace = split[1];
                            EventType = split[2];
                        }
                        else
                        {
                            Service = string.Empty;
                            FeatureNamespace = string.Empty;
                            EventType = string.Empty;
                        }
                    }
                    else
                    {
                        Service = string.Empty;
                        FeatureNamespace = string.Empty;
                        EventType = string.Empty;
                    }
                }
            }

            /// <summary>
            /// Kept as an untyped object; its ToString gives the JSON text that the sticky-note
            /// case deserializes a second time.
            /// </summary>
            [JsonProperty("p")]
            public object Payload { get; set; }

            [JsonIgnore]
            public string Service { get; private set; }
            [JsonIgnore]
            public string FeatureNamespace { get; private set; }
            [JsonIgnore]
            public string EventType { get; private set; }
        }

        /// <summary>
        /// Shape of the sticky-note payload: only the "notes" array is read.
        /// </summary>
        class StickyNotePayload
        {
            [JsonProperty("notes")]
            public string[] Notes { get; set; }
        }
        #endregion

        /// <summary>
        /// Routes a message by Service, FeatureNamespace and EventType to one event. Messages whose
        /// client id differs from the configured client id are dropped without logging.
        /// </summary>
        private Task OnSubscriberMessageReceived(MqttApplicationMessageReceivedEventArgs mqe)
        {
            if (mqe?.ClientId != _mqttClient.Options.ClientOptions?.ClientId)
            {
                return Task.CompletedTask;
            }
            Log($"MQTT:EVENT:RECEIVED Timestamp:{DateTime.Now} | Topic:{mqe.ApplicationMessage.Topic} | Payload:{mqe.ApplicationMessage.ConvertPayloadToString()} | QoS:{mqe.ApplicationMessage.QualityOfServiceLevel}");

            // TypeNameHandling.None keeps any type hints in the payload from choosing which .NET
            // types get created.
            var jsonObject = JsonConvert.DeserializeObject<Content>(mqe.ApplicationMessage.ConvertPayloadToString(),
                                        new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });

            //Content: handling 'sso' service : PROFILE
            if (jsonObject.Service == "SSO" && jsonObject.FeatureNamespace == "PROFILE")
            {
                // UPDATED raises ProfileChanged with false and DELETED with true; any other event
                // type reaches the unknown-type log at the end.
                switch (jsonObject.EventType)
                {
                    case "UPDATED":
                        ProfileChanged?.InvokeAsync(this, false, _eventDispatcher);
                        return Task.CompletedTask;
                    case "DELETED":
                        ProfileChanged?.InvokeAsync(this, true, _eventDispatcher);
                        return Task.CompletedTask;
                    default:
                        break;
                }
            }

            //Content: handling 'tv' service
            if (jsonObject.Service == "TV")
            {
                // USER and MAINTENANCE raise their events for any event type; SUBSCRIPTION maps
                // UPDATED to false and CANCELED to true.
                switch (jsonObject.FeatureNamespace)
                {
                    case "USER":
                        UserChanged?.InvokeAsync(this, null, _eventDispatcher);
                        return Task.CompletedTask;

                    case "SUBSCRIPTION":
                        if (jsonObject.EventType == "UPDATED")
                        {
                            SubscriptionChanged?.InvokeAsync(this, false, _eventDispatcher);
                            return Task.CompletedTask;
                        }
                        if (jsonObject.EventType == "CANCELED")
                        {
                            SubscriptionChanged?.InvokeAsync(this, true, _eventDispatcher);
                            return Task.CompletedTask;
                        }
                        break;

                    case "STICKY_NOTE":
                        // The payload is parsed before the event type is checked, so it is parsed
                        // even for event types that raise nothing.
                        var payload = JsonConvert.DeserializeObject<StickyNotePayload>(jsonObject.Payload.ToString());
                        switch (jsonObject.EventType)
                        {
                            case "CREATED":
                            case "UPDATED":
                                    StickyNoteChanged?.InvokeAsync(this, (false, payload.Notes), _eventDispatcher);
                                    return Task.CompletedTask;
                            case "DELETED":
                                    StickyNoteChanged?.InvokeAsync(this, (true, payload.Notes), _eventDispatcher);
                                    return Task.CompletedTask;
                        }
                        break;

                    case "MAINTENANCE":
                        InMaintenanceChanged?.InvokeAsync(this, null, _eventDispatcher);
                        return Task.CompletedTask;

                    // UPDATED raises the sharing event at once, while SHARING_INFO_UPDATED goes
                    // through the one-second debounce. Any DOCUMENT message returns here and is
                    // never logged as unknown.
                    case "DOCUMENT":
                        switch (jsonObject.EventType)
                        {
                            case "UPDATED":
                                DocumentSharingInfoUpdated?.InvokeAsync(this, null, _eventDispatcher);
                                break;
                            case "SHARING_INFO_UPDATED":
                                OnDocumentSharingInfoUpdated();
                                break;
                        }
                        return Task.CompletedTask;
                }
            }
            // Reached by every message not handled above, including known namespaces with
            // unmatched event types.
            LogFail("Unknown type " + mqe.ApplicationMessage.ContentType);
            Log($"MQTT:EVENT:RECEIVED Unknow type " + mqe.ApplicationMessage.ContentType);
            return Task.CompletedTask;
        }

        /// <summary>
        /// True only while the client is connected, not merely started.
        /// </summary>
        public bool IsOnline
        {
            get => _mqttClient?.IsConnected ?? false;
        }

        private Task SynchronizingSubscriptionsFailedAsync(ManagedProcessFailedEventArgs arg)
        {
            Log($"MQTT:EVENT:Subscribing FAILED AddedSubscriptions:{string.Join(",", arg.AddedSubscriptions)}; RemovedSubscriptions:{string.Join(",", arg.RemovedSubscriptions)}; Exception: {arg.Exception?.ToString()}");
            return Task.CompletedTask;
        }

        private readonly TimeSpan _sharedInfoUpdateDelay = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Debounces sharing updates: each call cancels the previous pending delay, so a burst
        /// raises DocumentSharingInfoUpdated once, one second after the last message. Messages at
        /// 0, 0.4 and 0.9 s give one event at about 1.9 s. As async void the caller does not wait,
        /// and all exceptions end here.
        /// </summary>
        private async void OnDocumentSharingInfoUpdated()
        {
            try
            {
                if (_isDisposed)
                {
                    return;
                }
                // With no subscriber the delay is skipped and no token source is created.
                if (DocumentSharingInfoUpdated == null)
                {
                    return;
                }
                _sharedInfoCts?.Cancel();
                _sharedInfoCts = new CancellationTokenSource();
                var token = _sharedInfoCts.Token;
                await Task.Delay(_sharedInfoUpdateDelay, token);
                DocumentSharingInfoUpdated?.InvokeAsync(this, null, _eventDispatcher);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fallback polling: while a session is wanted but the broker is unreachable, the
        /// sticky-note and sharing timer events let listeners refresh by other means. A null client
        /// raises nothing, since null does not equal false.
        /// </summary>
        private void OnManualUpdateTimer(object state)
        {
            if (_isDisposed)
            {
                return;
            }
            if (_isStarted)
            {
                if (_mqttClient?.IsConnected == false)
                {
                    Log("Manual update timer send update Event");
                    StickyNoteUpdateByTimer?.InvokeAsync(this, EventArgs.Empty, _eventDispatcher);
                    DocumentSharingInfoUpdatedByTimer?.InvokeAsync(this, null, _eventDispatcher);

                }
            }
        }

        #endregion Mqtt event handlers 


        /// <summary>
        /// Stops the client, then starts it again with the stored ids on a background task.
        /// DisconnectAsync clears _isStarted and ConnectAsync sets it again. If either step throws,
        /// the task waits a random 4–8 s and schedules another restart, so repeated failures keep
        /// retrying with jitter.
        /// </summary>
        private Task RestartAsync()
        {
            Log("MQTT: RestartAsync Starting");
            return Task.Run(async () =>
            {
                Log("MQTT: RestartAsync Starting");
                try
                {
                    await DisconnectAsync();
                    await ConnectAsync(_observedUserId, _observedDocumentId);
                }
                catch
                {
                    await Task.Delay(new Random().Next(4000, 8000));
                    RestartAsync();
                }
            });
        }

        /// <summary>
        /// Each user id gives four per-user topics plus the shared public maintenance topic; for
        /// "u1" the first is "tv/u1/user". A null or empty id yields no topics, so nothing is
        /// unsubscribed or subscribed for it.
        /// </summary>
        private async Task UpdateSubscribeOnUserDataProcessAsync(string userId, string prevUserId = null)
        {
            await SubscriptionProcessAsync(userId, prevUserId, (x) =>
            {
                if (string.IsNullOrEmpty(x))
                {
                    return null;
                }
                return new[]
                {
                    $"tv/{x}/user",
                    $"sso/{x}/profile",
                    $"tv/{x}/subscription",
                    $"tv/{x}/maintenance",
                    $"tv/public/maintenance",
                };
            });
        }

        /// <summary>
        /// Each document id gives a sticky-note topic and a document topic, matching the
        /// STICKY_NOTE and DOCUMENT handling in OnSubscriberMessageReceived.
        /// </summary>
        private async Task UpdateSubscribeOnDocumentDataProcessAsync(string documentId, string prevDocumentId = null)
        {
            await SubscriptionProcessAsync(documentId, prevDocumentId, (x) =>
            {
                if (string.IsNullOrEmpty(x))
                {
                    return null;
                }
                return new[]
                {
                    $"tv/sticky_note/{x}",
                    $"tv/document/{x}",
                };
            });
        }

        /// <summary>
        /// Acts only while connected; otherwise the stored ids wait for OnConnectHandler. Old
        /// topics are removed before new ones are added. An unsubscribe failure is ignored, but a
        /// subscribe failure restarts the client. On a user change the public maintenance topic is
        /// removed and then added back.
        /// </summary>
        private async Task SubscriptionProcessAsync(string newKey, string oldKey, Func<string, string[]> createTopics)
        {
            if (_mqttClient.IsConnected)
            {
                var oldTopics = createTopics(oldKey);
                if (oldTopics != null)
                {
                    await UnsubscribeTopicsAsync(oldTopics);
                }

                var newTopics = createTopics(newKey);
                if (newTopics != null)
                {
                    if (!await SubscribeTopicsAsync(newTopics))
                    {
                        RestartAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Logs failures instead of throwing and reports them as false. One builder is reused; each
        /// WithTopic sets the topic before Build, so every filter carries its own topic.
        /// </summary>
        private async Task<bool> SubscribeTopicsAsync(string[] topicFilters)
        {
            var result = false;
            var builder = new MqttTopicFilterBuilder();
            var topics = topicFilters.Select((x) => builder.WithTopic(x).Build()).ToArray();

            try
            {
                await _mqttClient.SubscribeAsync(topics);
                result = true;
            }
            catch (MQTTnet.Adapter.MqttConnectingFailedException e)
            {
                Log($"MQTT:SUBSCRIBE FAIL Result:{e.ResultCode}, Message:{e.Message}");
            }
            catch (Exception e)
            {
                Log($"MQTT:SUBSCRIBED FAIL Message: {e.Message}");
            }
            return result;
        }

        /// <summary>
        /// Same pattern as SubscribeTopicsAsync; SubscriptionProcessAsync does not look at the
        /// result.
        /// </summary>
        private async Task<bool> UnsubscribeTopicsAsync(string[] topicsFilters)
        {
            var result = false;
            try
            {
                await _mqttClient.UnsubscribeAsync(topicsFilters);
                result = true;
            }
            catch (MQTTnet.Adapter.MqttConnectingFailedException e)
            {
                Log($"MQTT:UNSUBSCRIBE FAIL Result:{e.ResultCode}, Message:{e.Message}");
            }
            catch (Exception e)
            {
                Log($"MQTT:UNSUBSCRIBED FAIL Message: {e.Message}");
            }
            return result;
        }

        /// <summary>
        /// Consumes the refresh flag: the provider gets true once after a NotAuthorized result,
        /// then the flag is cleared before the options are built.
        /// </summary>
        private async Task<MqttClientOptions> GetClientOptionsAsync()
        {
            var options = _optionsTemplate;
            var pwd = await _pwdProviderFunc.Invoke(_needUpdateAuthTokens.GetValueOrDefault());
            _needUpdateAuthTokens = false;
            return
                options
                    .WithCredentials(cUser, pwd)
                    .Build();
        }

        /// <summary>
        /// Unless the host's setting is set, picks the endpoint from the cloud service id; an
        /// unrecognised id falls back to the production endpoint.
        /// </summary>
        private string GetWssPath()
        {
            // The host's setting, when set, points at another broker (ws://127.0.0.1:PORT/mqtt).
            if (!string.IsNullOrEmpty(FTM.Shared.Settings.Default.CloudWssPath))
            {
                return FTM.Shared.Settings.Default.CloudWssPath;
            }
            const string TEST_WSSPATH = "wss://wss-stage.stage.service.example/";
            const string DEV_WSSPATH = "wss://wss-dev.stage.service.example/";
            const string STAGE_WSSPATH = "wss://wss.stage.service.example/";
            const string PROD_WSSPATH = "wss://wss.service.example/";
            switch (FTM.Shared.Utils.GetFtmCloudServiceId())
            {
                case FTM.Shared.Utils.FtmCloudServiceId.Test:
                    return TEST_WSSPATH;
                case FTM.Shared.Utils.FtmCloudServiceId.Stage:
                    return STAGE_WSSPATH;
                case FTM.Shared.Utils.FtmCloudServiceId.Dev:
                    return DEV_WSSPATH;
                case FTM.Shared.Utils.FtmCloudServiceId.Prod:
                    return PROD_WSSPATH;
                default:
                    return PROD_WSSPATH;
            }
        }

        #region IDisposable
        /// <summary>
        /// The timer is disposed first so no tick runs during teardown. The rest runs on a
        /// background task: stop the client, detach every handler, dispose the client, close the
        /// log. _isDisposed is set at once, so a repeated call and the timer and debounce paths
        /// return early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }
            if (disposing)
            {
                _manualUpdateTimer?.Dispose();
                _manualUpdateTimer = null;
                Task.Run(async () => 
                {
                    await DisconnectAsync();
                    _mqttClient.ConnectedAsync -= OnConnectHandler;
                    _mqttClient.ApplicationMessageReceivedAsync -= OnSubscriberMessageReceived;
                    _mqttClient.DisconnectedAsync -= OnDisconnectHandler;
                    _mqttClient.ConnectingFailedAsync -= OnConnectingFailedAsync;
                    _mqttClient.SynchronizingSubscriptionsFailedAsync -= SynchronizingSubscriptionsFailedAsync;
                    _mqttClient.Dispose();
                  if(_useLogging)
                    {
                        SyncMQTTLog.Close();
                    }
                });
            }
            _isDisposed = true;
        }

        public void Dispose()
        {
            // Not change this. Put cleanup code in Dispose(bool disposing)
            Dispose(disposing: true);
        }
        #endregion IDisposable

        #region Logging
        /// <summary>
        /// Writes only when MQTT logging was enabled at construction.
        /// </summary>
        private void Log(string message)
        {
            if (_useLogging)
            {
                SyncMQTTLog.AddLogEntry(message, null);
            }
        } // Log()

        /// <summary>
        /// Same output as Log; failure entries are written the same way as other messages.
        /// </summary>
        private void LogFail(string message)
        {
            if (_useLogging)
            {
                SyncMQTTLog.AddLogEntry(message, null);
            }
        } // LogFail()
        #endregion Logging
    }
}
