using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMWeather.Client;
using Sync.JALTALOR.FTMWeather.Model;

namespace Sync.JALTALOR.FTMWeather.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISmartStoriesApi {
        /// <summary>
        /// Gets smart stories archive url
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMWeather.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>Task of GetSmartStoriesResponse</returns>
        System.Threading.Tasks.Task<GetSmartStoriesResponse> SmartStoriesAsync (GetSmartStoriesRequest body, CancellationToken cancelToken = default(CancellationToken));
    }
}
