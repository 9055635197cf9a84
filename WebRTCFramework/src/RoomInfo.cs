/*
 * Describes a room: its identity, whether it is in multi mode, which data types it carries,
 * whether those types are forced, and its owning client, whose identity decides ownership checks.
 */
using Newtonsoft.Json;
using System;

namespace WebRTCFramework
{
    public class RoomInfo
    {
        public RoomInfo(string identity, bool multiMode)
        {
            Identity = identity;
            MultiMode = multiMode;
            WebrtcDataType = WebrtcDataType.Data | WebrtcDataType.Screen;
        }

        private string identity;
        public string Identity { get => identity; set => identity = value; }
        private bool multiMode;
        public bool MultiMode { get => multiMode; set => multiMode = value; }
        private bool forceDataType;
        public bool ForceDataType { get => forceDataType; set => forceDataType = value; }
        private WebrtcDataType webrtcDataType;

        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public WebrtcDataType WebrtcDataType { get => webrtcDataType; set => webrtcDataType = value; }
        private ClientInfo owner;
        /// <summary>
        /// JsonIgnore keeps the owner out of serialized output, so a deserialized room has a null
        /// Owner and IsOwner returns false until it is set again.
        /// </summary>
        [JsonIgnore]
        public ClientInfo Owner { get => owner; set => owner = value; }

        /// <summary>
        /// Ownership goes through ClientInfo.Equals, so any client object carrying the owner's
        /// identity passes.
        /// </summary>
        public bool IsOwner(ClientInfo clientInfo)
        {
            if (clientInfo == null)
                return false;
            if (Owner == null)
                return false;
            else
                return Owner.Equals(clientInfo);
        }

        public bool Equals(RoomInfo other)
        {
            if (other == null)
                return false;
            return this.Identity == other.Identity;
        }
    }
}
