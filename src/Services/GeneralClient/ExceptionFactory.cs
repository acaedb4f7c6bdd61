/*
 * A delegate that asynchronously turns an HTTP response into an exception.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public delegate Task<System.Exception> HttpExceptionFactory(HttpResponseMessage response);
}
