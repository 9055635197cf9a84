/*
 * A pipeline item that carries a byte-array payload, which the constructor sets and Bytes can
 * replace.
 */
using WebRTCFramework.Foundation;

namespace WebRTCFramework.Transport
{
    internal class MessageQueueItem : PipeLineItemBase
    {
        private byte[] _bytes;

        public MessageQueueItem(byte[] bytes) {
            Bytes = bytes;
        }
        public byte[] Bytes { get => _bytes; set => _bytes = value; }
    }
}
