using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IAppStoreSubscriptionApi
    {
        /// <summary>
        /// Gets list of subscriptions
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SubscriptionAppStoreProducts</returns>
        System.Threading.Tasks.Task<SubscriptionAppStoreProducts> GetProductsAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Verifies receipt and sets user subscription
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task VerifyReceiptAsync(AppStoreVerifyReceiptRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
