/*
 * Queued message bytes are sent over one data channel; the constructor sets the inherited
 * MaxThreadCount to 1 and Interval to 10 ms, and Process hands each item's Bytes to that channel.
 */
using System;
using WebRTCFramework.Foundation;

namespace WebRTCFramework.Transport
{
    class MessageQueue : PipeLineService<MessageQueueItem>
    {
        private RTCDataChannel RTCDataChannel { get; set; }

        public MessageQueue(RTCDataChannel dataChannel):base()
        {
            MaxThreadCount = 1;
            Interval = TimeSpan.FromMilliseconds(10);

            RTCDataChannel = dataChannel;
        }

        /// <summary>
        /// Sends the item's Bytes as they are, through the channel passed to the constructor.
        /// </summary>
        public override void Process(MessageQueueItem pipeLineItem)
        {
            try
            {
                // 持ちメッセージ送信.
                RTCDataChannel.Send(pipeLineItem.Bytes);
            }
            catch (Exception e)
            {
            }
        }
    }
}
