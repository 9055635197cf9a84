/*
 * Json.NET writes these values by name, such as "Json", not by number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WebRTCFramework.Server.Internal
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ContentType
    {
        Text,
        Json,
    }
}
