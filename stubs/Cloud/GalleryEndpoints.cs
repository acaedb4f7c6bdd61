// Stand-in for the cloud servers: the /gallery/ endpoints.
using Microsoft.AspNetCore.Routing;

namespace CloudStandIn
{
    public static class GalleryEndpoints
    {
        public static void Map(RouteGroupBuilder group, CloudState state)
        {
        }
    }
}
