/*
 * Holds a client's identity and the data types it accepts, with the enum serialized to JSON as
 * names.
 */
using Newtonsoft.Json;

namespace WebRTCFramework
{
    public class ClientInfo
    {
        public ClientInfo(string identity)
        {
            Identity = identity;
            WebrtcDataType = WebrtcDataType.Data | WebrtcDataType.Screen;
        }

        private string identity;
        public string Identity { get => identity; set => identity = value; }

        private WebrtcDataType webrtcDataType;
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public WebrtcDataType WebrtcDataType { get => webrtcDataType; set => webrtcDataType = value; }

        /// <summary>
        /// Overloads rather than overrides object.Equals, so == and hash-based collections still
        /// compare references.
        /// </summary>
        public bool Equals(ClientInfo other)
        {
            if (other == null)
                return false;
            return this.Identity == other.Identity;
        }
    }
}
