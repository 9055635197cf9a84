/*
 * Keeps one outgoing TCP connection to ServerIp:ServerPort on a background thread. ConnectLoop
 * connects whenever the socket is null, starts a receive thread for each connection, and queues
 * heartbeats. Drop is the only place the socket is cleared. The base class routes outgoing data
 * through Target, which returns the current socket, or null for file data of stopped tasks. Unless
 * GetHeartCheckRP is called as replies arrive, the heartbeat check drops the link after three
 * intervals.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using SocketHelper.Model;

namespace SocketHelper
{
    /// <summary>
    /// The controller's connection to one agent over System.Net.Sockets: connects and reconnects, sends a
    /// heartbeat every CheckTime ms and drops the link when three go unanswered, and filters the file queue for
    /// stopped tasks.
    /// </summary>
    public class ITcpClient : TcpEndpoint
    {
        public bool IsReconnection { get; set; }
        /// <summary>Milliseconds between connection attempts.</summary>
        public int ReConnectionTime { get; set; } = 3000;
        public bool IsHeartCheck { get; set; }
        /// <summary>Milliseconds between heartbeats.</summary>
        public int CheckTime { get; set; } = 2000;
        public string ServerIp { get; set; }
        public int ServerPort { get; set; }

        /// <summary>
        /// Invoked from ConnectLoop's background thread and from Drop, so a UI handler runs off the
        /// UI thread.
        /// </summary>
        public Action<SocketState, string> ClientStateChanged;

        /// <summary>True from StartConnect to StopConnect.</summary>
        public bool IsStart { get; private set; }

        /// <summary>
        /// Tasks whose file-queue items Target refuses. Null is stored as "", so null and "" name
        /// the same task.
        /// </summary>
        private readonly HashSet<string> stoppedTasks = new HashSet<string>();
        private readonly object socketLock = new object();
        private Socket socket;
        private DateTime lastHeartReply;
        /// <summary>
        /// -1 means no stop request is pending.
        /// </summary>
        private int isStopRunTask = -1;

        /// <summary>0: queued file data of the stopped tasks is dropped; 1: all queued file data is dropped, once.</summary>
        public int IsStopRunTask
        {
            get { return isStopRunTask; }
            set
            {
                // Setting 1 clears FileQueue under its lock and resets the field to -1, so reading
                // it back afterwards gives -1. Any other value is stored as is.
                isStopRunTask = value;
                if (value != 1) return;
                lock (FileQueue) FileQueue.Clear();
                isStopRunTask = -1;
            }
        }

        public void AddStopedTask(string identification)
        {
            lock (stoppedTasks) stoppedTasks.Add(identification ?? "");
        }

        public void RemoveStoppedTask(string identification)
        {
            lock (stoppedTasks) stoppedTasks.Remove(identification ?? "");
        }

        public void GetHeartCheckRP()
        {
            // The time the heartbeat check measures against.
            lastHeartReply = DateTime.Now;
        }

        public void StartConnect()
        {
            // A second call while running is ignored, so only one connect thread exists.
            if (IsStart) return;
            IsStart = Running = true;
            StartSender();
            new Thread(ConnectLoop) { IsBackground = true }.Start();
        }

        public void StopConnect(bool isStop)
        {
            // Clearing IsStart ends ConnectLoop at its next check. Drop reports nothing if no
            // socket is connected.
            IsStart = Running = false;
            Drop(socket, "已断开与服务器的连接");
            ClearQueues();
        }

        private void ConnectLoop()
        {
            DateTime lastHeart = DateTime.MinValue;
            while (IsStart)
            {
                // The socket is null at first and after each Drop, and either case triggers a new
                // connection attempt.
                if (socket == null)
                {
                    var s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    try
                    {
                        s.Connect(ServerIp, ServerPort);
                    }
                    catch (Exception ex)
                    {
                        s.Close();
                        ClientStateChanged?.Invoke(SocketState.Disconnected, "连接服务器失败：" + ex.Message);
                        // With reconnection off, the first failure ends the loop and clears
                        // IsStart, so StartConnect can be called again.
                        if (!IsReconnection) { IsStart = Running = false; break; }
                        Thread.Sleep(ReConnectionTime);
                        continue;
                    }
                    // Resetting this keeps the new connection from timing out at once on the age
                    // of the previous connection's last reply.
                    lastHeartReply = DateTime.Now;
                    lock (socketLock) socket = s;
                    // The receive thread's disconnect callback drops only this socket s, so a late
                    // callback from an old connection cannot clear a newer one.
                    new Thread(() => ReceiveLoop(s, null, () => Drop(s, "与服务器的连接已断开"))) { IsBackground = true }.Start();
                    ClientStateChanged?.Invoke(SocketState.Connected, "连接服务器成功：" + ServerIp + ":" + ServerPort);
                }
                // Example: with CheckTime 2000 and the loop ticking every 100 ms, a heartbeat goes
                // out every 2000 ms or a little more, and the link drops after more than 6000 ms
                // without a reply. lastHeart starts at MinValue, so the first heartbeat is sent
                // immediately.
                if (IsHeartCheck && (DateTime.Now - lastHeart).TotalMilliseconds >= CheckTime)
                {
                    if ((DateTime.Now - lastHeartReply).TotalMilliseconds > CheckTime * 3)
                    {
                        Drop(socket, "心跳超时，连接已断开");
                        continue;
                    }
                    // Queued with no client, since there is only one server, and with an empty
                    // task id.
                    PutDataToCommandQueue(null, "", DatapackType.HeartCheck, SendDataParser.BuildFrame(DatapackType.HeartCheck, new byte[0]));
                    lastHeart = DateTime.Now;
                }
                Thread.Sleep(100);
            }
        }

        private void Drop(Socket s, string log)
        {
            lock (socketLock)
            {
                // Only the current socket is dropped. A stale or null argument is ignored, so each
                // connection's loss is reported once.
                if (s == null || socket != s) return;
                socket = null;
            }
            // Close errors are ignored because the socket is already treated as gone.
            try { s.Close(); } catch { }
            ClientStateChanged?.Invoke(SocketState.Disconnected, log);
        }

        protected override Socket Target(QueueItem item, bool fromFileQueue)
        {
            if (fromFileQueue)
                lock (stoppedTasks) if (stoppedTasks.Contains(item.Id ?? "")) return null;
            return socket;
        }
    }
}
