/*
 * Immutable input for one historical weather lookup, built from a checked fact and read by
 * GetResponse when it forms the service request.
 */
using System;
using MyFamily.Shared.Interfaces;

namespace Sync.JALTALOR.CloudServices
{
    public class HistoricalWeatherRequest
    {
        public HistoricalWeatherRequest(
            FactID factId,
            DateTime date,
            FactTypeID factTypeId,
            string placeName,
            float? latitude,
            float? longitude)
        {
            FactId = factId;
            Date = date;
            FactTypeId = factTypeId;
            PlaceName = placeName;
            Latitude = latitude;
            Longitude = longitude;
        }

        public FactID FactId { get; }
        public DateTime Date { get; }
        public FactTypeID FactTypeId { get; }
        public string PlaceName { get; }
        /// <summary>
        /// GetResponse treats both coordinates as radians and converts them to degrees. Null means
        /// the coordinate is not known.
        /// </summary>
        public float? Latitude { get; }
        public float? Longitude { get; }
    }
}
