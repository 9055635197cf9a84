/*
 * Base for the message classes, holding only the message type, which Newtonsoft.Json writes as the
 * enum member name rather than its number because of StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WebRTCFramework.Models.Message
{
    /// <summary>
    /// 消息基类
    /// </summary>
    public abstract class MessageBase
    {
        private MessageType type;

        /// <summary>
        /// 消息类型
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public MessageType Type
        {
            get => type;
            set => type = value;
        }
    }
}
