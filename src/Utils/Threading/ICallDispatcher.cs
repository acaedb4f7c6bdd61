/*
 * Runs callbacks synchronously or asynchronously, with a flag saying whether dispatching is
 * needed.
 */
using System.Threading.Tasks;
namespace Sync.JALTALOR.Utils.Threading
{
    public interface ICallDispatcher
    {
        bool HasToBeDispatched { get; }
        void Invoke(System.Action callback);
        Task InvokeAsync(System.Action callback);
    }
}
