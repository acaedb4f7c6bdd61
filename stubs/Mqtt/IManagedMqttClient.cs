// Stand-in for MQTTnet.Extensions.ManagedClient (MQTTnet 4), which MQTTnet 5 no longer ships: the managed
// client's interface, options and event arguments, with the members src/ calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MQTTnet.Adapter;
using MQTTnet.Packets;

namespace MQTTnet.Extensions.ManagedClient
{
    /// <summary>
    /// A client that, once started, keeps its connection: it connects, reconnects at the given delay after a
    /// failure, and subscribes again after each connect to the topics subscribed so far.
    /// </summary>
    public interface IManagedMqttClient : IDisposable
    {
        event Func<MqttClientConnectedEventArgs, Task> ConnectedAsync;
        event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync;
        event Func<ConnectingFailedEventArgs, Task> ConnectingFailedAsync;
        event Func<ManagedProcessFailedEventArgs, Task> SynchronizingSubscriptionsFailedAsync;
        event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;

        bool IsConnected { get; }
        bool IsStarted { get; }
        ManagedMqttClientOptions Options { get; }

        Task StartAsync(ManagedMqttClientOptions options);
        Task StopAsync();
        Task SubscribeAsync(IEnumerable<MqttTopicFilter> topicFilters);
        Task UnsubscribeAsync(IEnumerable<string> topics);
    }

    public sealed class ManagedMqttClientOptions
    {
        public MqttClientOptions ClientOptions { get; set; }
        public TimeSpan AutoReconnectDelay { get; set; } = TimeSpan.FromSeconds(5);
    }

    public class ManagedMqttClientOptionsBuilder
    {
        private readonly ManagedMqttClientOptions _options = new ManagedMqttClientOptions();

        public ManagedMqttClientOptionsBuilder WithAutoReconnectDelay(TimeSpan value)
        {
            _options.AutoReconnectDelay = value;
            return this;
        }

        public ManagedMqttClientOptionsBuilder WithClientOptions(MqttClientOptions value)
        {
            _options.ClientOptions = value;
            return this;
        }

        public ManagedMqttClientOptions Build()
        {
            if (_options.ClientOptions == null)
            {
                throw new InvalidOperationException("The client options are not set.");
            }
            return _options;
        }
    }

    /// <summary>A connect attempt that failed: the broker's answer if there was one, or the exception.</summary>
    public sealed class ConnectingFailedEventArgs : EventArgs
    {
        public ConnectingFailedEventArgs(MqttClientConnectResult connectResult, Exception exception)
        {
            ConnectResult = connectResult;
            Exception = exception;
        }

        public MqttClientConnectResult ConnectResult { get; }
        public Exception Exception { get; }
    }

    /// <summary>Topics whose subscribing or unsubscribing could not be sent to the broker.</summary>
    public sealed class ManagedProcessFailedEventArgs : EventArgs
    {
        public ManagedProcessFailedEventArgs(Exception exception, List<string> addedSubscriptions, List<string> removedSubscriptions)
        {
            Exception = exception;
            AddedSubscriptions = addedSubscriptions;
            RemovedSubscriptions = removedSubscriptions;
        }

        public Exception Exception { get; }
        public List<string> AddedSubscriptions { get; }
        public List<string> RemovedSubscriptions { get; }
    }

    public static class ManagedMqttClientExtensions
    {
        public static IManagedMqttClient CreateManagedMqttClient(this MqttClientFactory factory)
        {
            return new ManagedMqttClient(factory.CreateMqttClient());
        }

        extension(MqttConnectingFailedException exception)
        {
            /// <summary>
            /// MQTTnet 4's exception carried the broker's connect result; MQTTnet 5 returns a refused connect as a
            /// result instead of throwing, so a thrown one has no result, which MQTTnet 4 reported as unspecified.
            /// </summary>
            public MqttClientConnectResultCode ResultCode => MqttClientConnectResultCode.UnspecifiedError;
        }
    }
}
