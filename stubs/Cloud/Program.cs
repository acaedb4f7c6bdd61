// Stand-in for the cloud servers: starts them on 127.0.0.1 (port from the first argument, 0 for a free one).
using System;
using System.Threading.Tasks;

namespace CloudStandIn
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 0;
            await using (var server = await CloudServer.StartAsync(port))
            {
                Console.WriteLine("Cloud stand-in listening on " + server.BaseAddress);
                Console.WriteLine("Press Ctrl+C to stop.");
                var stop = new TaskCompletionSource();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.TrySetResult(); };
                await stop.Task;
            }
        }
    }
}
