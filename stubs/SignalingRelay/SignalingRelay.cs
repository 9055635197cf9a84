// Stand-in for the maker's signalling server (missing) that WebRTCFramework's clients talk to through
// WebRTCFrameworkWebSocket: a WebSocket relay on 127.0.0.1 (handshake and frames done on a TcpListener, since
// Mono's HttpListener cannot accept WebSockets). A connection is known by the Identity in its first message (From or
// Client); Join and Leave go to the room's other members, Call and Target to the To client; "HEARTBEAT" is dropped.
// Start: mono SignalingRelay.exe <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed class SignalingRelay : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Dictionary<string, Connection> members = new Dictionary<string, Connection>();
        private readonly Dictionary<string, HashSet<string>> rooms = new Dictionary<string, HashSet<string>>();

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;
        /// <summary>How many "HEARTBEAT" texts came in.</summary>
        public int HeartbeatsReceived;
        public string Url => "ws://127.0.0.1:" + Port + "/";

        public SignalingRelay(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch { return; }
                    new Thread(() => new Connection(this, client).Run()) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
            lock (members) foreach (var c in members.Values.ToList()) c.Close();
        }

        private void Relay(Connection from, string text)
        {
            if (text == "HEARTBEAT") { Interlocked.Increment(ref HeartbeatsReceived); return; }
            JObject message;
            try { message = JObject.Parse(text); }
            catch { return; }
            string Identity(string field) => (string)(message[field] as JObject)?["Identity"];
            string sender = Identity("From") ?? Identity("Client");
            var targets = new List<string>();
            lock (members)
            {
                if (sender != null) members[sender] = from;
                string room = Identity("Room");
                switch ((string)message["Type"])
                {
                    case "Join":
                        if (!rooms.TryGetValue(room ?? "", out var joined)) rooms[room ?? ""] = joined = new HashSet<string>();
                        targets.AddRange(joined.Where(m => m != sender));
                        joined.Add(sender);
                        break;
                    case "Leave":
                        if (rooms.TryGetValue(room ?? "", out var left) && left.Remove(sender)) targets.AddRange(left);
                        break;
                    case "Call":
                    case "Target":
                        if (Identity("To") != null) targets.Add(Identity("To"));
                        break;
                }
                foreach (var target in targets)
                    if (members.TryGetValue(target, out var connection)) connection.Send(text);
            }
        }

        private void Forget(Connection connection)
        {
            lock (members)
                foreach (var key in members.Where(m => m.Value == connection).Select(m => m.Key).ToList())
                {
                    members.Remove(key);
                    foreach (var room in rooms.Values) room.Remove(key);
                }
        }

        private sealed class Connection
        {
            private readonly SignalingRelay relay;
            private readonly TcpClient client;
            private readonly Stream stream;

            public Connection(SignalingRelay relay, TcpClient client)
            {
                this.relay = relay;
                this.client = client;
                stream = client.GetStream();
            }

            public void Run()
            {
                try
                {
                    if (!Handshake()) return;
                    var message = new MemoryStream();
                    while (true)
                    {
                        int first = stream.ReadByte(), second = stream.ReadByte();
                        if (first < 0 || second < 0) break;
                        int opcode = first & 0x0f;
                        long length = second & 0x7f;
                        if (length == 126) { var two = Read(2); length = (two[0] << 8) | two[1]; }
                        else if (length == 127) length = BitConverter.ToInt64(Read(8).Reverse().ToArray(), 0);
                        byte[] mask = (second & 0x80) != 0 ? Read(4) : new byte[4];
                        byte[] payload = Read((int)length);
                        for (int i = 0; i < payload.Length; i++) payload[i] ^= mask[i % 4];
                        if (opcode == 8) { SendFrame(8, payload); break; }
                        if (opcode == 9) { SendFrame(10, payload); continue; }
                        if (opcode == 10) continue;
                        message.Write(payload, 0, payload.Length);
                        if ((first & 0x80) == 0) continue;
                        relay.Relay(this, Encoding.UTF8.GetString(message.ToArray()));
                        message.SetLength(0);
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                relay.Forget(this);
                Close();
            }

            private byte[] Read(int count)
            {
                var data = new byte[count];
                for (int read = 0; read < count;)
                {
                    int n = stream.Read(data, read, count - read);
                    if (n <= 0) throw new IOException("closed");
                    read += n;
                }
                return data;
            }

            private bool Handshake()
            {
                string key = null, line;
                while ((line = ReadLine()).Length > 0)
                    if (line.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase)) key = line.Substring(18).Trim();
                if (key == null) return false;
                string accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                var answer = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
                stream.Write(answer, 0, answer.Length);
                return true;
            }

            private string ReadLine()
            {
                var bytes = new List<byte>();
                int b;
                while ((b = stream.ReadByte()) >= 0 && b != '\n') if (b != '\r') bytes.Add((byte)b);
                return Encoding.ASCII.GetString(bytes.ToArray());
            }

            public void Send(string text) => SendFrame(1, Encoding.UTF8.GetBytes(text));

            private void SendFrame(int opcode, byte[] payload)
            {
                var header = new List<byte> { (byte)(0x80 | opcode) };
                if (payload.Length < 126) header.Add((byte)payload.Length);
                else if (payload.Length <= ushort.MaxValue) header.AddRange(new byte[] { 126, (byte)(payload.Length >> 8), (byte)payload.Length });
                else { header.Add(127); header.AddRange(BitConverter.GetBytes((long)payload.Length).Reverse()); }
                lock (this)
                {
                    try
                    {
                        stream.Write(header.ToArray(), 0, header.Count);
                        stream.Write(payload, 0, payload.Length);
                    }
                    catch (IOException) { }
                    catch (ObjectDisposedException) { }
                }
            }

            public void Close() => client.Close();
        }

        public static void Main(string[] args)
        {
            using (var relay = new SignalingRelay(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine("signalling relay on " + relay.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
