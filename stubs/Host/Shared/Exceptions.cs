// Stand-in for the host program (FTM.Shared, FTM.Shared.Exceptions): the host's exceptions and the
// reasons an operation is cancelled for.
using System;

namespace FTM.Shared
{
    public enum CancellationReason
    {
        None,
        UserCanceled
    }
}

namespace FTM.Shared.Exceptions
{
    public class InvalidFileNameException : Exception
    {
        public InvalidFileNameException(string message, string fileName) : base(message)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }

    public class ConnectionLostException : Exception
    {
        public ConnectionLostException() : base("The connection was lost.")
        {
        }
    }

    public class OperationCanceledWithReasonException : OperationCanceledException
    {
        public OperationCanceledWithReasonException(OperationCanceledException inner, CancellationReason reason)
            : base(inner?.Message, inner, inner?.CancellationToken ?? default)
        {
            Reason = reason;
        }

        public CancellationReason Reason { get; }
    }
}
