using System;

namespace WebRTCFramework.Models.Message
{
    /// <summary>
    /// 包装消息
    /// </summary>
    public class MessageAny : MessageBase
    {
        private object data;

        /// <summary>
        /// 数据
        /// </summary>
        public object Data
        {
            get => data;
            set => data = value;
        }

        /// <summary>
        /// 包装消息
        /// </summary>
        public MessageAny()
        {
            this.Type = MessageType.Any;
        }

        /// <summary>
        /// 包装消息
        /// </summary>
        /// <param name="data">数据</param>
        public MessageAny(object data)
            : this()
        {
            // Chaining to this() sets Type to Any first; data is stored as given, and null is
            // accepted.
            this.data = data;
        }
    }
}
