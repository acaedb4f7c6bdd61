using System.Threading.Tasks;
namespace Sync.JALTALOR.Utils
{
    /// <summary> <c> IRestorableTask</c> Represents a task to restore.</summary>
    public interface IRestorableTask
    {
        Task Task { get; }
        bool CanBeRestoredLater { get; }
        event System.EventHandler<bool> CanBeRestoredChanged;
    }
    /// <summary> Represents a task to restore with result.</summary>
    public interface IRestorableTask<T> : IRestorableTask
    {
        /// <summary>
        /// new hides the base Task property, so through an IRestorableTask reference callers get
        /// the untyped Task.
        /// </summary>
        new Task<T> Task { get; }
    }
}
