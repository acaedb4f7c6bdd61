using System;
using CloudStandIn;

namespace Sync.JALTALOR.Tests
{
    /// <summary>
    /// The server stand-in, started once in this process on a free loopback port and shared by the tests.
    /// </summary>
    public static class TestCloud
    {
        private static readonly Lazy<CloudServer> _server = new Lazy<CloudServer>(() => CloudServer.StartAsync(0).GetAwaiter().GetResult());

        public static CloudServer Server => _server.Value;
    }
}
