using System;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// A request that could not be exchanged with the server (no HTTP answer), wrapping the
    /// <see cref="HttpRequestException"/> that the client raised.
    /// </summary>
    public class HttpServiceException : Exception
    {
        public HttpServiceException(HttpRequestException innerException)
            : base(innerException?.Message, innerException)
        {
        }

        /// <summary>
        /// True when a WebException in the inner chain has one of the given statuses.
        /// </summary>
        public bool IsWebExceptionStatus(params WebExceptionStatus[] statuses)
        {
            for (var e = InnerException; e != null; e = e.InnerException)
            {
                if (e is WebException webException && statuses.Contains(webException.Status))
                    return true;
            }
            return false;
        }
    }
}
