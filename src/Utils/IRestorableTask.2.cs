/*
 * Wraps a task with a restorable-later flag and a change event carrying the new value. The generic
 * form uses new to narrow Task to Task<T>.
 */
using System;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Utils
{
    public interface IRestorableTask
    {
        Task Task { get; }

        bool CanBeRestoredLater { get; }

        event EventHandler<bool> CanBeRestoredChanged;
    }

    public interface IRestorableTask<T> : IRestorableTask
    {
        new Task<T> Task { get; }
    }
}
