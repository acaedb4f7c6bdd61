// Stand-in for MQTTnet.Extensions.ManagedClient (MQTTnet 4), which MQTTnet 5 no longer ships: the managed
// client, written over MQTTnet 5's IMqttClient.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Packets;

namespace MQTTnet.Extensions.ManagedClient
{
    public sealed class ManagedMqttClient : IManagedMqttClient
    {
        /// <summary>How often a started client that is connected checks that it still is.</summary>
        private static readonly TimeSpan ConnectionCheckInterval = TimeSpan.FromSeconds(1);

        private readonly IMqttClient _client;
        /// <summary>The topics subscribed so far, sent again after each connect.</summary>
        private readonly Dictionary<string, MqttTopicFilter> _subscriptions = new Dictionary<string, MqttTopicFilter>();
        private CancellationTokenSource _stop;
        private Task _maintaining;

        public event Func<MqttClientConnectedEventArgs, Task> ConnectedAsync;
        public event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync;
        public event Func<ConnectingFailedEventArgs, Task> ConnectingFailedAsync;
        public event Func<ManagedProcessFailedEventArgs, Task> SynchronizingSubscriptionsFailedAsync;
        public event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;

        public ManagedMqttClient(IMqttClient client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
            _client.ConnectedAsync += e => RaiseAsync(ConnectedAsync, e);
            _client.DisconnectedAsync += e => RaiseAsync(DisconnectedAsync, e);
            _client.ApplicationMessageReceivedAsync += e => RaiseAsync(ApplicationMessageReceivedAsync, e);
        }

        public bool IsConnected => _client.IsConnected;

        public bool IsStarted => _stop != null;

        public ManagedMqttClientOptions Options { get; private set; }

        public Task StartAsync(ManagedMqttClientOptions options)
        {
            if (options?.ClientOptions == null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            var stop = new CancellationTokenSource();
            if (Interlocked.CompareExchange(ref _stop, stop, null) != null)
            {
                throw new InvalidOperationException("The managed MQTT client is already started.");
            }
            Options = options;
            _maintaining = Task.Run(() => MaintainConnectionAsync(stop.Token));
            return Task.CompletedTask;
        }

        public async Task StopAsync()
        {
            var stop = Interlocked.Exchange(ref _stop, null);
            if (stop == null)
            {
                return;
            }
            stop.Cancel();
            await (_maintaining ?? Task.CompletedTask);
            stop.Dispose();
            if (_client.IsConnected)
            {
                await _client.DisconnectAsync(new MqttClientDisconnectOptions());
            }
        }

        /// <summary>
        /// While connected, the change is sent at once and awaited here. MQTTnet 4's managed client
        /// only queued it for its background loop and returned.
        /// </summary>
        public Task SubscribeAsync(IEnumerable<MqttTopicFilter> topicFilters)
        {
            var added = topicFilters.ToList();
            lock (_subscriptions)
            {
                foreach (var filter in added)
                {
                    _subscriptions[filter.Topic] = filter;
                }
            }
            return SendSubscriptionsAsync(added, new List<string>());
        }

        /// <summary>
        /// Like SubscribeAsync, this sends at once while connected. MQTTnet 4 only queued the
        /// removal.
        /// </summary>
        public Task UnsubscribeAsync(IEnumerable<string> topics)
        {
            var removed = topics.ToList();
            lock (_subscriptions)
            {
                foreach (var topic in removed)
                {
                    _subscriptions.Remove(topic);
                }
            }
            return SendSubscriptionsAsync(new List<MqttTopicFilter>(), removed);
        }

        public void Dispose()
        {
            Interlocked.Exchange(ref _stop, null)?.Cancel();
            _client.Dispose();
        }

        /// <summary>
        /// Connects whenever the client is not connected; a failed attempt is reported and tried again after the
        /// reconnect delay.
        /// </summary>
        private async Task MaintainConnectionAsync(CancellationToken stop)
        {
            while (!stop.IsCancellationRequested)
            {
                var wait = ConnectionCheckInterval;
                if (!_client.IsConnected && !await TryConnectAsync(stop))
                {
                    wait = Options.AutoReconnectDelay;
                }
                try
                {
                    await Task.Delay(wait, stop);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
            }
        }

        private async Task<bool> TryConnectAsync(CancellationToken stop)
        {
            MqttClientConnectResult result = null;
            Exception exception = null;
            try
            {
                result = await _client.ConnectAsync(Options.ClientOptions, stop);
            }
            catch (OperationCanceledException) when (stop.IsCancellationRequested)
            {
                return false;
            }
            catch (Exception e)
            {
                exception = e;
            }

            if (exception == null && result?.ResultCode == MqttClientConnectResultCode.Success)
            {
                List<MqttTopicFilter> subscribed;
                lock (_subscriptions)
                {
                    subscribed = _subscriptions.Values.ToList();
                }
                await SendSubscriptionsAsync(subscribed, new List<string>());
                return true;
            }
            try
            {
                await RaiseAsync(ConnectingFailedAsync, new ConnectingFailedEventArgs(result, exception));
            }
            catch (Exception)
            {
                // A failing handler does not stop the reconnecting.
            }
            return false;
        }

        /// <summary>
        /// Sends subscription changes while connected. Offline nothing is sent: the next connect subscribes the
        /// topics kept.
        /// </summary>
        private async Task SendSubscriptionsAsync(List<MqttTopicFilter> added, List<string> removed)
        {
            if (!_client.IsConnected)
            {
                return;
            }
            try
            {
                if (removed.Count > 0)
                {
                    var unsubscribe = new MqttClientUnsubscribeOptionsBuilder();
                    removed.ForEach(topic => unsubscribe.WithTopicFilter(topic));
                    await _client.UnsubscribeAsync(unsubscribe.Build());
                }
                if (added.Count > 0)
                {
                    var subscribe = new MqttClientSubscribeOptionsBuilder();
                    added.ForEach(filter => subscribe.WithTopicFilter(filter));
                    await _client.SubscribeAsync(subscribe.Build());
                }
            }
            catch (Exception e)
            {
                await RaiseAsync(SynchronizingSubscriptionsFailedAsync,
                    new ManagedProcessFailedEventArgs(e, added.Select(filter => filter.Topic).ToList(), removed));
            }
        }

        private static async Task RaiseAsync<T>(Func<T, Task> handlers, T args)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Func<T, Task> handler in handlers.GetInvocationList())
            {
                await handler(args);
            }
        }
    }
}
