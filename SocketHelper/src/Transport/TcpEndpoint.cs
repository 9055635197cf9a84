using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace SocketHelper
{
    /// <summary>
    /// What the client and the server transports share: the two send queues and their sender thread, the receive
    /// loop of one socket, and the packet counters.
    /// </summary>
    public abstract class TcpEndpoint
    {
        /// <summary>
        /// One pending send. Client and Id go to Target and AcSendFileRecord; Data is written to
        /// the socket as it is.
        /// </summary>
        protected class QueueItem
        {
            public IClient Client;
            public string Id;
            public DatapackType Type;
            public byte[] Data;
        }

        protected readonly Queue<QueueItem> CommandQueue = new Queue<QueueItem>();
        protected readonly Queue<QueueItem> FileQueue = new Queue<QueueItem>();
        private readonly AutoResetEvent queued = new AutoResetEvent(false);
        private Thread senderThread;
        protected volatile bool Running;

        public Action<string> LogMessageEvent;
        /// <summary>Called with each chunk received; the IClient is null on the client side.</summary>
        public Func<IClient, byte[], bool> FuncAddRecieveData;
        /// <summary>(task id, type, length) after a file block was written to the socket.</summary>
        public Action<string, DatapackType, int> AcSendFileRecord;

        public int SentCount, ReceivedCount, HeartSentCount, HeartReceivedCount;

        public void PutDataToCommandQueue(IClient client, string id, DatapackType type, byte[] data) => Put(CommandQueue, client, id, type, data);

        public void PutDataToFileQueue(IClient client, string id, DatapackType type, byte[] data) => Put(FileQueue, client, id, type, data);

        private void Put(Queue<QueueItem> queue, IClient client, string id, DatapackType type, byte[] data)
        {
            // The array is stored, not copied, so the caller must leave it unchanged until it has
            // been sent. Set comes after the enqueue so the woken sender finds the item.
            lock (queue) queue.Enqueue(new QueueItem { Client = client, Id = id, Type = type, Data = data });
            queued.Set();
        }

        public void ReceivedCountIncreased(DatapackType type, int length)
        {
            if (type == DatapackType.HeartCheck || type == DatapackType.HeartCheck_RP) Interlocked.Increment(ref HeartReceivedCount);
            else Interlocked.Increment(ref ReceivedCount);
        }

        /// <summary>The socket an item goes to, or null when it is to be dropped.</summary>
        protected abstract Socket Target(QueueItem item, bool fromFileQueue);

        protected void StartSender()
        {
            // Only one sender thread runs at a time. Running must already be true, or the loop
            // ends at once.
            if (senderThread != null) return;
            senderThread = new Thread(SendLoop) { IsBackground = true };
            senderThread.Start();
        }

        private void SendLoop()
        {
            while (Running)
            {
                QueueItem item = null;
                bool fromFileQueue = false;
                // Commands always go first: a file block is taken only when the command queue is
                // empty.
                lock (CommandQueue) if (CommandQueue.Count > 0) item = CommandQueue.Dequeue();
                if (item == null)
                    lock (FileQueue) if (FileQueue.Count > 0) { item = FileQueue.Dequeue(); fromFileQueue = true; }
                if (item == null)
                {
                    // The timeout lets the loop see Running turn false within about 100 ms, even
                    // when nothing is put.
                    queued.WaitOne(100);
                    continue;
                }
                Socket socket = Target(item, fromFileQueue);
                // A dropped item is not counted and raises no file record.
                if (socket == null) continue;
                try
                {
                    // A failed send is logged and the item is lost; the loop goes on with the next
                    // one.
                    lock (socket) socket.Send(item.Data);
                    if (item.Type == DatapackType.HeartCheck || item.Type == DatapackType.HeartCheck_RP) Interlocked.Increment(ref HeartSentCount);
                    else Interlocked.Increment(ref SentCount);
                    // Raised only after Send returned, with the block's length in bytes.
                    if (item.Type == DatapackType.File || item.Type == DatapackType.File_End) AcSendFileRecord?.Invoke(item.Id, item.Type, item.Data.Length);
                }
                catch (Exception ex)
                {
                    LogMessageEvent?.Invoke("发送数据失败：" + ex.Message);
                }
            }
            // Lets StartSender start a fresh thread after the loop has stopped.
            senderThread = null;
        }

        /// <summary>Hands every chunk read from the socket on until it closes; then calls closed.</summary>
        protected void ReceiveLoop(Socket socket, IClient client, Action closed)
        {
            var buffer = new byte[64 * 1024];
            try
            {
                int read;
                // Zero means the peer closed. Exceptions such as a reset or a disposed socket also
                // end the loop, and closed runs once either way.
                while ((read = socket.Receive(buffer)) > 0)
                {
                    // The next Receive overwrites the buffer, so each handler gets its own copy.
                    // Chunks follow TCP reads, not packets: one may hold part of a packet or
                    // several packets.
                    var chunk = new byte[read];
                    Buffer.BlockCopy(buffer, 0, chunk, 0, read);
                    FuncAddRecieveData?.Invoke(client, chunk);
                }
            }
            catch (Exception) { }
            closed();
        }

        protected void Log(string message) => LogMessageEvent?.Invoke(message);

        protected void ClearQueues()
        {
            // Items the sender has already taken are still sent.
            lock (CommandQueue) CommandQueue.Clear();
            lock (FileQueue) FileQueue.Clear();
        }
    }
}
