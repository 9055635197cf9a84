/*
 * Listens on ServerIp:ServerPort, accepts connections on a background thread and starts a receive
 * thread for each, keeping the connected clients in a locked list. Outgoing data goes through the
 * base class's queues, and Target turns an item's IClient into its socket only while that client
 * is still listed. Stop closes the listener and every client socket and clears the queues.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SocketHelper.Model;

namespace SocketHelper
{
    /// <summary>
    /// The agent's listener over System.Net.Sockets: an accept thread, a receive thread per connection, one sender
    /// thread, and the heartbeat answer. ServerIp "" listens on every address.
    /// </summary>
    public class ITcpServer : TcpEndpoint
    {
        public string ServerIp { get; set; }
        public int ServerPort { get; set; }

        public Action<SocketState, string> ServerStateChanged;

        public bool IsStartListening { get; private set; }

        private TcpListener listener;
        private readonly List<IClient> clients = new List<IClient>();

        public void Start()
        {
            try
            {
                // A null or empty IP binds every address. Malformed text makes IPAddress.Parse
                // throw, which is reported as StartListeningError just like a failure to bind.
                listener = new TcpListener(string.IsNullOrEmpty(ServerIp) ? IPAddress.Any : IPAddress.Parse(ServerIp), ServerPort);
                listener.Start();
            }
            catch (Exception ex)
            {
                // Running and the sender stay off on failure, so Start can be retried.
                ServerStateChanged?.Invoke(SocketState.StartListeningError, "监听端口失败：" + ex.Message);
                return;
            }
            IsStartListening = Running = true;
            StartSender();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            ServerStateChanged?.Invoke(SocketState.StartListening, "开始监听端口：" + ServerPort);
        }

        public void Stop()
        {
            // AcceptSocket throws once the listener stops, and its catch ends AcceptLoop.
            IsStartListening = Running = false;
            listener?.Stop();
            lock (clients)
            {
                // Each receive thread's disconnect callback later finds nothing to remove, since
                // the list is cleared here.
                foreach (var client in clients) try { client.Socket.Close(); } catch { }
                clients.Clear();
            }
            ClearQueues();
            ServerStateChanged?.Invoke(SocketState.StopListening, "停止监听端口：" + ServerPort);
        }

        /// <summary>Whether the client's connection is still open.</summary>
        public bool IsConnected(IClient client)
        {
            // Compares IClient instances. A peer that reconnects gets a new IClient, so an old
            // reference reports false.
            lock (clients) return clients.Contains(client);
        }

        /// <summary>Answers a client's heartbeat.</summary>
        public void GetHeartCheck(IClient client)
        {
            PutDataToCommandQueue(client, "", DatapackType.HeartCheck_RP, SendDataParser.BuildFrame(DatapackType.HeartCheck_RP, new byte[0]));
        }

        private void AcceptLoop()
        {
            while (IsStartListening)
            {
                Socket socket;
                try { socket = listener.AcceptSocket(); }
                catch { break; }
                var client = new IClient(socket);
                // The client is listed before its receive thread starts, so replies queued for it
                // can be delivered right away.
                lock (clients) clients.Add(client);
                Log("客户端已连接：" + client);
                new Thread(() => ReceiveLoop(socket, client, () =>
                {
                    // The client is removed before its socket closes, so Target stops handing out
                    // that socket first.
                    lock (clients) clients.Remove(client);
                    try { socket.Close(); } catch { }
                    Log("客户端已断开：" + client);
                })) { IsBackground = true }.Start();
            }
        }

        protected override Socket Target(QueueItem item, bool fromFileQueue)
        {
            // Items for a null or disconnected client get no target.
            return item.Client != null && IsConnected(item.Client) ? item.Client.Socket : null;
        }
    }
}
