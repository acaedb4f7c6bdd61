// Stand-in for the cloud servers: one ASP.NET Core host on 127.0.0.1 serving the sign-in service
// under /sso/, the tree cloud under /api/, the album gallery under /gallery/ and the weather
// service under /weather/, with their state kept in memory, and the notification broker at /mqtt.
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace CloudStandIn
{
    public sealed class CloudServer : IAsyncDisposable
    {
        private readonly WebApplication _app;

        public CloudState State { get; }

        /// <summary>The notification broker, with its test hooks.</summary>
        public MqttBroker Mqtt { get; }

        /// <summary>http://127.0.0.1:PORT/</summary>
        public string BaseAddress { get; }

        public string SsoPath => BaseAddress + "sso/";
        public string ApiPath => BaseAddress + "api/";
        public string GalleryPath => BaseAddress + "gallery/";
        public string WeatherPath => BaseAddress + "weather/";
        /// <summary>ws://127.0.0.1:PORT/mqtt</summary>
        public string MqttPath => "ws://" + new Uri(BaseAddress).Authority + MqttBroker.Path;

        private CloudServer(WebApplication app, CloudState state, MqttBroker mqtt, string baseAddress)
        {
            _app = app;
            State = state;
            Mqtt = mqtt;
            BaseAddress = baseAddress;
        }

        public static async Task<CloudServer> StartAsync(int port = 0)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            var state = new CloudState();
            builder.Services.AddSingleton(state);
            MqttBroker.AddServices(builder.Services);

            var app = builder.Build();
            SsoEndpoints.Map(app.MapGroup("/sso"), state);
            ApiEndpoints.Map(app.MapGroup("/api"), state);
            GalleryEndpoints.Map(app.MapGroup("/gallery"), state);
            WeatherEndpoints.Map(app.MapGroup("/weather"), state);
            var mqtt = MqttBroker.Map(app, state);

            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new CloudServer(app, state, mqtt, address.TrimEnd('/') + "/");
        }

        public async ValueTask DisposeAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }
    }
}
