using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Net.Http;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IAppStoreSubscriptionApi
    {
        /// <summary>
        /// Return subscription products from Apple AppStore.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>SubscriptionAppStoreProducts</returns>
        System.Threading.Tasks.Task<SubscriptionAppStoreProducts> GetProductsAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Make subscription for Apple AppStore.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task VerifyReceiptAsync(AppStoreVerifyReceiptRequest body, CancellationToken cancelToken = default(CancellationToken));
    }
}
