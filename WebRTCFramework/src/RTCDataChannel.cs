/*
 * Wraps a WebRTC data channel so that whole typed messages can be sent and received over it.
 * Incoming bytes are scanned for a five-byte header (one type byte and four length bytes), then
 * collected into a Message until it is complete, and at that point OnMessageReceived fires.
 * Outgoing messages built by Message.BuildMessage are written in chunks of at most 5120 bytes, and
 * sending pauses while the channel's buffered amount would reach its limit. The Open state starts
 * the MessageQueue used by SendAsync and registers the channel with the peer connection. The
 * Closed state unregisters it, drops the handlers and stops the queue.
 */
using Microsoft.MixedReality.WebRTC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using WebRTCFramework.Transport;

namespace WebRTCFramework
{
    public class RTCDataChannel : IDisposable
    {
        public delegate void MessageReceivedEventHandler(RTCDataChannel sender, byte[] bytes, DatapackType datapackType);

        public event MessageReceivedEventHandler OnMessageReceived;

        public delegate void MessageSendEventHandler(RTCDataChannel sender, byte[] bytes);

        public event MessageSendEventHandler OnSendMessage;

        public DataChannel DataChannel { get; private set; }

        public RTCPeerConnection RTCPeerConnection { get; private set; }

        /// <summary>
        /// Updated from BufferingChanged and read by Send's flow-control wait together with
        /// DataLimitLength.
        /// </summary>
        public double CurrentDataLength { get; set; }

        /// <summary>
        /// Holds 16384 until the first BufferingChanged event reports the channel's real limit.
        /// </summary>
        public double DataLimitLength { get; set; }

        private MessageQueue MessageQueue { get; set; }

        /// <summary>
        /// The message whose payload is being collected. It is null while header bytes are being
        /// read.
        /// </summary>
        private Message Message { get; set; }

        /// <summary>
        /// A sliding window of the last bytes seen, up to five, that may form a header.
        /// </summary>
        private Queue<byte> MessageHeader { get; set; }

        private CancellationTokenSource CancellationTokenSource { get; set; }

        private readonly object _lock = new object();

        public RTCDataChannel(RTCPeerConnection peerConnection, DataChannel dataChannel)
        {
            RTCPeerConnection = peerConnection;
            DataChannel = dataChannel;
            DataLimitLength = 16384d;

            MessageHeader = new Queue<byte>();

            MessageQueue = new MessageQueue(this);

            DataChannel.StateChanged += () =>
            {
                switch (DataChannel.State)
                {
                    case DataChannel.ChannelState.Connecting:
                        // 正在连接中
                        break;
                    case DataChannel.ChannelState.Open:
                        // 连接成功
                        Open();

                        RTCPeerConnection.AddDataChannel(this);

                        break;
                    case DataChannel.ChannelState.Closing:
                        // 正在关闭中
                        break;
                    case DataChannel.ChannelState.Closed:
                        // 已经关闭
                        RTCPeerConnection.RemoveDataChannel(this);

                        Close();

                        break;
                }
            };

            DataChannel.BufferingChanged += (previous, current, limit) =>
            {
                CurrentDataLength = current;
                DataLimitLength = limit;
            };

            // Exceptions from parsing are swallowed, so a bad chunk is dropped while any partly
            // read header or message stays in place for the next chunk.
            DataChannel.MessageReceived += bytes =>
            {
                try
                {
                    SaveMessage(bytes);
                }
                catch (Exception) { }
            };
        }

        private void Open()
        {
            // 重新开启数据传输任务管道
            CancellationTokenSource = new CancellationTokenSource();
            // Wait blocks the StateChanged callback until the queue has started, and only then is
            // the channel added to the peer connection.
            MessageQueue.StartAsync(CancellationTokenSource.Token).Wait();
        }

        private void SaveMessage(byte[] bytes)
        {
            // If either check reports the Data type disabled, the whole chunk is discarded without
            // touching the parse state.
            if (RTCPeerConnection.CheckDataTypeDisabled(WebrtcDataType.Data))
            {
                return;
            }

            if (RTCPeerConnection.CheckDataTypeDisabledOther(WebrtcDataType.Data))
            {
                return;
            }

            // 循环读取消息字节
            for (int i = 0; i < bytes.Length; i++)
            {
                var @byte = bytes[i];

                // Payload bytes go to the current message. Completion is checked after each add,
                // so the byte that fills it raises the event on the same pass.
                if (Message != null)
                {
                    if (!Message.IsComplete)
                    {
                        Message.Add(@byte);
                    }

                    if (Message.IsComplete)
                    {
                        try
                        {
                            OnMessageReceived?.Invoke(this, Message.GetBytes(), Message.DatapackType);
                        }
                        finally
                        {
                            // Even when a handler throws, the next byte starts a new message.
                            Message.Dispose();
                            Message = null;
                        }
                    }

                    continue;
                }
                else if (MessageHeader.Count != 5)
                {
                    MessageHeader.Enqueue(@byte);
                }
                else
                {
                    MessageHeader.Dequeue();
                    MessageHeader.Enqueue(@byte);
                }

                if (MessageHeader.Count != 5)
                {
                    continue;
                }

                // 读取消息头一(消息标识)
                // 读取消息头二(数据大小)
                try
                {
                    using (var stream = new MemoryStream(MessageHeader.ToArray()))
                    {
                        int read = stream.ReadByte();

                        // An undefined type byte leaves the window full, and the next byte shifts
                        // it by one.
                        if (Enum.IsDefined(typeof(DatapackType), read))
                        {
                            DatapackType datapackType = (DatapackType)read;

                            byte[] temp = new byte[4];
                            stream.Read(temp, 0, temp.Length);
                            int length = Tools.BytesToInt(temp);

                            // 如果长度是0表示非法数据
                            if (length > 0)
                            {
                                // A length of zero or less consumes the header without creating a
                                // message, so no event fires for it.
                                Message = new Message(length, datapackType);
                            }

                            MessageHeader.Clear();
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        internal void Send(byte[] bytes)
        {
            if (RTCPeerConnection.CheckDataTypeDisabled(WebrtcDataType.Data))
            {
                return;
            }

            if (RTCPeerConnection.CheckDataTypeDisabledOther(WebrtcDataType.Data))
            {
                return;
            }

            // The lock serialises senders so that chunks of different messages cannot interleave
            // on the channel.
            lock (_lock)
            {
                byte[] @out = new byte[bytes.Length];

                // If the channel is missing or not open, nothing is sent and no error is raised.
                if (DataChannel == null || DataChannel.State != DataChannel.ChannelState.Open)
                {
                    return;
                }

                int index = 0;
                int size = 5120;

                while (index < bytes.Length)
                {
                    // This waits in 10 ms steps while the buffered amount plus one full chunk
                    // would reach the limit. For example, with a limit of 16384 and 11264 bytes
                    // buffered, 11264 + 5120 = 16384, so it waits. If the channel leaves the Open
                    // state meanwhile, the method returns with only the earlier chunks sent.
                    while (DataLimitLength <= CurrentDataLength + size)
                    {
                        if (DataChannel == null || DataChannel.State != DataChannel.ChannelState.Open)
                        {
                            return;
                        }

                        System.Threading.Thread.Sleep(10);
                    }

                    // A 12000-byte message goes out as chunks of 5120, 5120 and 1760 bytes.
                    int length = bytes.Length - index;

                    if (length > size)
                    {
                        length = size;
                    }

                    byte[] temp = new byte[length];

                    // 分段发送数据流
                    Array.Copy(bytes, index, temp, 0, length);
                    Array.Copy(temp, 0, @out, index, temp.Length);
                    index += length;

                    DataChannel.SendMessage(temp);

                    // Subscribers see each chunk separately, not the whole framed message.
                    OnSendMessage?.Invoke(this, temp);
                }
            }
        }

        /// <summary>
        /// Runs on the caller's thread and can block there during flow-control waits.
        /// </summary>
        public void Send(byte[] bytes, DatapackType datapackType)
        {
            // 构建消息实体
            var @byte = Message.BuildMessage(bytes, datapackType);
            Send(@byte);
        }

        public void Send(string message, DatapackType datapackType)
        {
            // 构建消息实体
            var @byte = Message.BuildMessage(message, datapackType);
            Send(@byte);
        }

        /// <summary>
        /// Hands the framed bytes to MessageQueue instead of sending inline. Errors from framing or
        /// queueing are swallowed.
        /// </summary>
        public void SendAsync(byte[] bytes, DatapackType datapackType)
        {
            try
            {
                // 构建消息实体
                var @byte = Message.BuildMessage(bytes, datapackType);

                MessageQueue.Run(new MessageQueueItem(@byte));
            }
            catch (Exception) { }
        }

        public void SendAsync(string message, DatapackType datapackType)
        {
            try
            {
                // 构建消息实体
                var @byte = Message.BuildMessage(message, datapackType);

                MessageQueue.Run(new MessageQueueItem(@byte));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns false only when an exception escapes. It still returns true when Send returned
        /// early because the type is disabled or the channel is closed.
        /// </summary>
        public bool SendHeartBeat()
        {
            try
            {
                Send("", DatapackType.HeartBeat);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Close()
        {
            // Handlers are cleared, so subscribers must attach again after the channel reopens.
            // Open creates a fresh CancellationTokenSource for the queue.
            OnMessageReceived = null;
            OnSendMessage = null;

            MessageHeader.Clear();

            // 处理WebRTC的数据通道关闭事件
            CancellationTokenSource?.Cancel();

            // The returned task is not awaited, so Close returns before the queue has finished
            // stopping.
            MessageQueue.StopAsync(default(CancellationToken));
        }

        /// <summary>
        /// Runs the same teardown as the Closed state but does not call RemoveDataChannel.
        /// </summary>
        public void Dispose()
        {
            Close();
        }
    }
}
