// Stand-in for the cloud servers: the /weather/ endpoints.
using Microsoft.AspNetCore.Routing;

namespace CloudStandIn
{
    public static class WeatherEndpoints
    {
        public static void Map(RouteGroupBuilder group, CloudState state)
        {
        }
    }
}
