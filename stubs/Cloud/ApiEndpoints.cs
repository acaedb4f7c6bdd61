// Stand-in for the cloud servers: the /api/ endpoints (the tree cloud).
using Microsoft.AspNetCore.Routing;

namespace CloudStandIn
{
    public static class ApiEndpoints
    {
        public static void Map(RouteGroupBuilder group, CloudState state)
        {
        }
    }
}
