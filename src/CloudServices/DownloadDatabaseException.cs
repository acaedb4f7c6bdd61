/*
 * Exception recording which job's database download failed, keeping the message and underlying
 * cause.
 */
namespace Sync.JALTALOR.CloudServices
{
    using System;

    public class DownloadDatabaseException : Exception
    {
        public DownloadDatabaseException(string jobId, string message, Exception innerException) : base(message, innerException)
        {
            JobId = jobId;
        }

        /// <summary>
        /// Set only by the constructor, which does not check it for null.
        /// </summary>
        public string JobId { get; }
    }
}
