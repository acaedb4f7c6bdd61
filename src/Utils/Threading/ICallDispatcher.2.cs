/*
 * Runs callbacks synchronously or asynchronously, and HasToBeDispatched tells whether dispatching
 * is needed.
 */
using System;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Utils.Threading
{
    public interface ICallDispatcher
    {
        bool HasToBeDispatched { get; }

        void Invoke(Action callback);

        Task InvokeAsync(Action callback);
    }
}
