using System;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Utils.Threading
{
    /// <summary>
    /// The dispatcher used when no UI dispatcher is given: a call runs on the thread pool.
    /// </summary>
    public class TaskCallDispatcher : ICallDispatcher
    {
        public bool HasToBeDispatched => false;

        public void Invoke(Action callback) => callback();

        public Task InvokeAsync(Action callback) => Task.Run(callback);
    }
}
