using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Net.Http;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISubscriptionsApi
    {
        /// <summary>
        /// Return the price for 1 GB of the storage size
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>Subscription</returns>
        System.Threading.Tasks.Task<SubscriptionGetPricesResponse> GetSubscriptionPricesAsync(CancellationToken cancelToken = default(CancellationToken));
    }
}
