/*
 * Message sent from one client to another within a room, carrying a payload whose kind DataType
 * labels.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Linq;
using WebRTCFramework.Models.Json;

namespace WebRTCFramework.Models.Message
{
    public class MessageTarget : MessageBase
    {
        public MessageTarget()
        {
            Type = MessageType.Target;
        }
        /// <summary>
        /// DataType defaults to Text when omitted, and this() sets Type first.
        /// </summary>
        public MessageTarget(RoomInfo room, ClientInfo from, ClientInfo to, object data, DataType dataType = DataType.Text):this()
        {
            Room = room;
            From = from;
            To = to;
            Data = data;
            DataType = dataType;
        }
        public RoomInfo Room { get; set; }
        public ClientInfo From { get; set; }
        public ClientInfo To { get; set; }
        public object Data { get; set; }
        /// <summary>
        /// DataType is written and read as its member name rather than a number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public DataType DataType { get; set; }
    }
}
