/*
 * A call message carrying the calling and the called client; both constructors set Type to Call,
 * so subclasses of MessageBase are told apart by that value when serialized.
 */
namespace WebRTCFramework.Models.Message
{
    /// <summary>
    /// 呼叫信息
    /// </summary>
    public class MessageCall : MessageBase
    {
        private ClientInfo from;

        private ClientInfo to;

        public MessageCall()
        {
            this.Type = MessageType.Call;
        }

        /// <summary>
        /// this() runs first, so Type is Call before From and To are assigned.
        /// </summary>
        public MessageCall(ClientInfo from, ClientInfo to) : this()
        {
            this.From = from;
            this.To = to;
        }

        /// <summary>
        /// 呼叫方
        /// </summary>
        public ClientInfo From
        {
            get => from;
            set => from = value;
        }

        /// <summary>
        /// 接收方
        /// </summary>
        public ClientInfo To
        {
            get => to;
            set => to = value;
        }
    }
}
