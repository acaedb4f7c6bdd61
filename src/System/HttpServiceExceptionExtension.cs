/*
 * Decides whether an exception means the server could not be reached. It walks the InnerException
 * chain and checks for DNS failures, connect failures and refused sockets.
 */
using System.Linq;
using System.Net.Sockets;

namespace System
{
    public static class HttpServiceExceptionExtension
    {
        public static bool IsCantConnectToServerError(this Exception exception)
        {
            while (exception != null)
            {
                // The first matching type decides the result. A SocketException returns whether
                // the connection was refused without looking further. An AggregateException checks
                // each of its inner exceptions recursively. A WebException with any other status
                // falls through to its inner exception.
                switch (exception)
                {
                    case System.Net.WebException webException when IsDnsError(webException) || webException.Status == System.Net.WebExceptionStatus.ConnectFailure:
                        return true;
                    case SocketException socketException:
                        return socketException.SocketErrorCode == SocketError.ConnectionRefused;
                    case AggregateException aggregateException:
                        return aggregateException.InnerExceptions.Any(x => x.IsCantConnectToServerError());
                }
                exception = exception.InnerException;
            }

            return false;
        }

        public static bool IsDnsError(System.Net.WebException webException)
        {
            // Both direct and proxy name-resolution failures count as DNS errors.
            return webException.Status == System.Net.WebExceptionStatus.NameResolutionFailure ||
                   webException.Status == System.Net.WebExceptionStatus.ProxyNameResolutionFailure;
        }


    }
}
