/*
 * Immutable result for one fact: the lookup status plus the service's message text, which is null
 * for failures produced locally.
 */
using MyFamily.Shared.HistoricalWeather;
using MyFamily.Shared.Interfaces;

namespace Sync.JALTALOR.CloudServices
{
    public class HistoricalWeatherResponse : IHistoricalWeatherResponse
    {
        public HistoricalWeatherResponse(FactID factId, HistoricalWeatherStatus status, string historicalWeather)
        {
            FactId = factId;
            Status = status;
            HistoricalWeather = historicalWeather;
        }

        public FactID FactId { get; }
        public HistoricalWeatherStatus Status { get; }
        public string HistoricalWeather { get; }
    }
}
