/*
 * Builds an ISO date converter whose output format the caller supplies.
 */
using Newtonsoft.Json.Converters;

namespace WebRTCFramework.Models.Json
{
    public class DateTimeConverter : IsoDateTimeConverter
    {
        public DateTimeConverter(string format)
        {
            DateTimeFormat = format;
        }
    }
}
