using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// Factory for some concrete strategy to make repetetive network request by single excepiton.
    /// </summary>
    public interface IRepeatRequestOnNetErrorStrategyFactory
    {
        /// <summary>
        /// Creates stategy object by factory.
        /// If strategy can't be created becouse supplied exception lookes like really common
        /// then <see langword="null" /> value will be returned as result.
        /// </summary>
        IRepeatRequestOnNetErrorStrategy Create(HttpRequestException except, Func<Task> prepareBeforeRetry);
    }
}
