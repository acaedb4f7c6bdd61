using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Net.Http;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IFastSpringSubscriptionApi
    {
        /// <summary>
        /// Checkouts for FastSpring subscription.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>CheckoutResponse</returns>
        System.Threading.Tasks.Task<SubscriptionFastSpringCheckoutResponse> CheckoutAsync(SubscriptionFastSpringCheckoutRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Return subscription products from FastSpring server.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>SubscriptionFastspringProducts</returns>
        System.Threading.Tasks.Task<SubscriptionFastspringProducts> GetProductsFSAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Sets the current user subscription.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserSubscriptionResponse> SetUserSubscriptionAsync(FastSpringUserSubscriptionRequest body, CancellationToken cancelToken = default(CancellationToken));
    }
}
