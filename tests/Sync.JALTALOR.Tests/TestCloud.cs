using System;
using System.IO;
using CloudStandIn;

namespace Sync.JALTALOR.Tests
{
    /// <summary>
    /// The server stand-in, started once in this process on a free loopback port and shared by the tests.
    /// The host stand-in keeps its files in a folder of this test run, and its MQTT setting points at the
    /// stand-in's broker.
    /// </summary>
    public static class TestCloud
    {
        private static readonly Lazy<CloudServer> _server = new Lazy<CloudServer>(() =>
        {
            FTM.Shared.FileUtils.DataFolder = Path.Combine(Path.GetTempPath(), "Sync.JALTALOR.Tests", Guid.NewGuid().ToString("N"));
            var server = CloudServer.StartAsync(0).GetAwaiter().GetResult();
            FTM.Shared.Settings.Default.CloudWssPath = server.MqttPath;
            return server;
        });

        public static CloudServer Server => _server.Value;
    }
}
