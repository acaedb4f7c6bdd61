/*
 * Event arguments reporting how a tree download ended: succeeded, cancelled or failed with an
 * exception.
 */
using System;

namespace Sync.JALTALOR.Services
{
    public class TreeVaultDownloadArgs : EventArgs
    {
        private Exception _exception;
        private bool _isCanceled;

        public TreeVaultDownloadArgs(bool isCanceled = false)
        {
            _isCanceled = isCanceled;
        }
        public TreeVaultDownloadArgs(Exception exception)
        {
            _exception = exception;
        }

        /// <summary>
        /// True only when no exception was given and the download was not cancelled.
        /// </summary>
        public bool IsSuccessfull { get { return _exception == null && !_isCanceled; } }
        public bool IsCanceled { get { return _isCanceled; } }
        public Exception Exception { get { return _exception; } }
    }
}
