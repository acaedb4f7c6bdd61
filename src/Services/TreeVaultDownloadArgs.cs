/*
 * Carries the outcome of a tree vault download to event handlers as success, cancellation or the
 * failing exception.
 */
using System;

namespace Sync.JALTALOR.Services
{
    public class TreeVaultDownloadArgs : EventArgs
    {
        Exception _exception;
        private readonly bool _isCanceled;

        public TreeVaultDownloadArgs(bool isCanceled = false)
        {
            this._isCanceled = isCanceled;
        }

        public TreeVaultDownloadArgs(Exception exception)
        {
            _exception = exception;
        }

        public bool IsSuccessfull
        {
            get
            {
                // Success needs both no exception and no cancel; the exception constructor leaves
                // the cancel flag false.
                return _exception == null && !_isCanceled;
            }
        }

        public bool IsCanceled
        {
            get
            {
                return _isCanceled;
            }
        }

        public Exception Exception
        {
            get
            {
                return _exception;
            }
        }
    }
}
