/*
 * Declares one cancellable asynchronous wait-and-handle step that returns a Task.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.CloudServices
{
    public interface IServerCommitResultHandler
    {
        Task WaitAndHandleResult(CancellationToken cancelToken);
    }
}
