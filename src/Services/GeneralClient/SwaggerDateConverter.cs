using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// Class allows to convert date in format yyyy-MM-dd
    /// </summary>
    public class SwaggerDateConverter : IsoDateTimeConverter
    {
        /// <summary>
        /// Reads and writes date-only values, for example 2020-03-05, and drops the time part.
        /// </summary>
        public SwaggerDateConverter()
        {
            DateTimeFormat = "yyyy-MM-dd";
        }
    }
}
