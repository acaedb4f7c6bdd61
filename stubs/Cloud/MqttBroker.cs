// Stand-in for the cloud's notification broker: MQTT over WebSocket at /mqtt on the same loopback port. It
// lets in user "oauth" with a current access token as password, sends on what the servers publish
// (CloudState.Publish) to the clients subscribed to the topic, and has the test hooks for maintenance and
// for dropping a user's connections.
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using MQTTnet;
using MQTTnet.AspNetCore;
using MQTTnet.Protocol;
using MQTTnet.Server;

namespace CloudStandIn
{
    public sealed class MqttBroker
    {
        public const string Path = "/mqtt";
        private const string UserKey = "user";

        private readonly MqttServer _server;
        private readonly CloudState _state;

        private MqttBroker(MqttServer server, CloudState state)
        {
            _server = server;
            _state = state;
            _server.ValidatingConnectionAsync += e =>
            {
                var user = e.UserName == "oauth" ? _state.UserOfAccessToken(e.Password) : null;
                if (user == null)
                {
                    e.ReasonCode = MqttConnectReasonCode.NotAuthorized;
                }
                else
                {
                    e.SessionItems[UserKey] = user;
                }
                return Task.CompletedTask;
            };
            _state.Published += (topic, json) => _server.InjectApplicationMessage(
                new InjectedMqttApplicationMessage(new MqttApplicationMessageBuilder().WithTopic(topic).WithPayload(json).Build())
                {
                    SenderClientId = "cloud"
                }).GetAwaiter().GetResult();
        }

        public static void AddServices(IServiceCollection services)
        {
            services.AddHostedMqttServer(options => options.WithoutDefaultEndpoint());
            services.AddMqttConnectionHandler();
            services.AddConnections();
        }

        public static MqttBroker Map(WebApplication app, CloudState state)
        {
            app.MapMqtt(Path);
            return new MqttBroker(app.Services.GetRequiredService<MqttServer>(), state);
        }

        /// <summary>A notification in the form the clients read: {"t":"svc:feature:event","p":payload}.</summary>
        public static string Message(string type, object payload) => JsonSerializer.Serialize(new { t = type, p = payload });

        /// <summary>Test-only: maintenance starts or ends, for one user or (without one) for everybody.</summary>
        public void SetMaintenance(bool on, string userId = null)
        {
            _state.Publish($"tv/{userId ?? "public"}/maintenance", Message(on ? "tv:maintenance:started" : "tv:maintenance:finished", new { }));
        }

        /// <summary>Test-only: the broker drops every connection of the user, as when the cloud restarts.</summary>
        public async Task DropConnectionsAsync(string userId)
        {
            foreach (var client in await _server.GetClientsAsync())
            {
                if ((client.Session.Items[UserKey] as CloudUser)?.Id == userId)
                {
                    await client.DisconnectAsync(new MqttServerClientDisconnectOptions { ReasonCode = MqttDisconnectReasonCode.AdministrativeAction });
                }
            }
        }
    }
}
