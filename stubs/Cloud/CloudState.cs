// Stand-in for the cloud servers: the state they share, kept in memory.
namespace CloudStandIn
{
    public class CloudState
    {
    }
}
