// Stand-in for the cloud servers: the /sso/ endpoints.
using Microsoft.AspNetCore.Routing;

namespace CloudStandIn
{
    public static class SsoEndpoints
    {
        public static void Map(RouteGroupBuilder group, CloudState state)
        {
        }
    }
}
