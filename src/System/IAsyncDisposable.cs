/*
 * Declares an asynchronous disposal contract in the System namespace that returns a Task.
 */
using System.Threading.Tasks;

namespace System
{
    public interface IAsyncDisposable
    {
        Task DisposeAsync();
    }
}
