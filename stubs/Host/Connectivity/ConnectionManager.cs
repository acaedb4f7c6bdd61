// Stand-in for the host program (FTM.Connectivity): the program's online/offline state.
namespace FTM.Connectivity
{
    public enum ConnectionState
    {
        Offline,
        Online
    }

    public interface IConnectionManager
    {
        ConnectionState ConnectionState { get; }
    }
}
