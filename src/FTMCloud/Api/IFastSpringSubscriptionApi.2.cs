using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IFastSpringSubscriptionApi
    {
        /// <summary>
        /// Checks out order by storefront
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SubscriptionFastSpringCheckoutResponse</returns>
        System.Threading.Tasks.Task<SubscriptionFastSpringCheckoutResponse> CheckoutAsync(SubscriptionFastSpringCheckoutRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Gets list of subscriptions
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SubscriptionFastspringProducts</returns>
        System.Threading.Tasks.Task<SubscriptionFastspringProducts> GetProductsFSAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Sets user subscription
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserSubscriptionResponse</returns>
        System.Threading.Tasks.Task<UserSubscriptionResponse> SetUserSubscriptionAsync(FastSpringUserSubscriptionRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
