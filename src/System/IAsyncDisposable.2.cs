/*
 * Declares an IAsyncDisposable in the System namespace whose DisposeAsync returns a plain Task.
 */
using System.Threading.Tasks;

namespace System
{
    public interface IAsyncDisposable
    {
        Task DisposeAsync();
    }
}
