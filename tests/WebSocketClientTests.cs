/*
 * Tests WebSocketClient in two ways. Against a SignalingRelay, clients relay join and call
 * messages, send heartbeats, lose the connection when the relay is disposed, and reconnect when a
 * relay returns on the same port, or give up after a set number of attempts. Against a bare TCP
 * listener that performs the handshake by hand, the client gets one binary frame and must hand
 * over exactly its payload bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using StandIns;
using WebRTCFramework.WebSocket;
using Xunit;

namespace Tests
{
    public class WebSocketClientTests
    {
        static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 150 && !condition(); i++) Thread.Sleep(100);
            Assert.True(condition());
        }

        static (WebSocketClient client, List<string> received) Open(string url)
        {
            // Heartbeats and reconnect attempts every 300 ms keep the heartbeat count and the
            // reconnection quick enough for 15 s waits.
            var client = new WebSocketClient(url) { HeartBeatInterval = TimeSpan.FromMilliseconds(300), ReconnectInterval = TimeSpan.FromMilliseconds(300) };
            var received = new List<string>();
            // Messages arrive on another thread, so the list is written and read under a lock.
            client.MessageReceived += (s, e) => { lock (received) received.Add(e.Data); };
            client.OpenAsync().Wait();
            Assert.Equal(WebSocketStatus.Open, client.Status);
            return (client, received);
        }

        [Fact]
        public void Clients_exchange_signalling_through_the_relay_send_heartbeats_and_reconnect()
        {
            int port;
            var relay = new SignalingRelay(0);
            port = relay.Port;
            var (a, fromRelayA) = Open(relay.Url);
            var (b, fromRelayB) = Open(relay.Url);
            var (limited, _) = Open(relay.Url);
            // After the relay goes away, this client must stop once it has made two attempts.
            limited.MaxReconnectAttempts = 2;
            limited.SendMessage("{\"Type\":\"Join\",\"Room\":{\"Identity\":\"room9\"},\"Client\":{\"Identity\":\"L\"}}");
            a.SendMessage("{\"Type\":\"Join\",\"Room\":{\"Identity\":\"room1\"},\"Client\":{\"Identity\":\"A\"}}");
            Thread.Sleep(200);
            var joinB = "{\"Type\":\"Join\",\"Room\":{\"Identity\":\"room1\"},\"Client\":{\"Identity\":\"B\"}}";
            b.SendMessage(joinB);
            WaitFor(() => { lock (fromRelayA) return fromRelayA.Contains(joinB); });
            // The 70000-character payload is over 65535 bytes, so it needs the WebSocket frame's
            // 64-bit extended length.
            var call = "{\"Type\":\"Call\",\"From\":{\"Identity\":\"A\"},\"To\":{\"Identity\":\"B\"},\"Data\":\"" + new string('x', 70000) + "\"}";
            a.SendMessage(call);
            WaitFor(() => { lock (fromRelayB) return fromRelayB.Contains(call); });
            // Three clients each send a heartbeat every 300 ms; none of them must reach A as a
            // message.
            WaitFor(() => relay.HeartbeatsReceived >= 4);
            lock (fromRelayA) Assert.DoesNotContain("HEARTBEAT", fromRelayA);

            // Subscribed only now, so the counters see just the drop and the reconnect that
            // follow.
            int closed = 0, opened = 0;
            a.Closed += (s, e) => closed++;
            a.Opened += (s, e) => opened++;
            relay.Dispose();
            WaitFor(() => closed == 1);
            // the limited client stops after its two failed attempts
            WaitFor(() => limited.ReconnectAttempts >= 2);
            Thread.Sleep(1000);
            Assert.Equal((2, WebSocketStatus.Closed), (limited.ReconnectAttempts, limited.Status));
            // With the connection down, sending throws instead of queueing the message.
            Assert.Throws<InvalidOperationException>(() => a.SendMessage("lost"));
            // A relay on the old port lets A's reconnect attempts succeed.
            using (var again = new SignalingRelay(port))
            {
                WaitFor(() => opened >= 1 && a.Status == WebSocketStatus.Open);
                a.SendMessage("{\"Type\":\"Join\",\"Room\":{\"Identity\":\"room2\"},\"Client\":{\"Identity\":\"A\"}}");
                a.CloseAsync().Wait();
                b.CloseAsync().Wait();
                Assert.Equal(WebSocketStatus.Closed, a.Status);
            }
        }

        [Fact]
        public void A_binary_message_carries_just_the_bytes_received()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                using (var tcp = listener.AcceptTcpClient())
                {
                    var stream = tcp.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string line, key = null;
                    // Reads handshake lines up to the blank line; "Sec-WebSocket-Key:" is 18
                    // characters, so Substring(18) leaves the key.
                    while ((line = reader.ReadLine()).Length > 0)
                        if (line.StartsWith("Sec-WebSocket-Key:")) key = line.Substring(18).Trim();
                    // The accept value is the Base64 of the SHA-1 of the key joined with the
                    // handshake's fixed GUID.
                    var accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                    var answer = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
                    stream.Write(answer, 0, answer.Length);
                    // 0x82 is a final frame with the binary opcode, and 3 is an unmasked payload
                    // length, followed by the payload bytes 1, 2 and 3.
                    stream.Write(new byte[] { 0x82, 3, 1, 2, 3 }, 0, 5);
                    // Holds the socket open so the client reads the frame before the connection
                    // closes.
                    Thread.Sleep(2000);
                }
            }) { IsBackground = true }.Start();
            var client = new WebSocketClient("ws://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
            byte[] received = null;
            client.MessageReceived += (s, e) => received = e.RawData;
            client.OpenAsync().Wait();
            WaitFor(() => received != null);
            // RawData must be exactly the three payload bytes, not a larger receive buffer.
            Assert.Equal(new byte[] { 1, 2, 3 }, received);
            client.CloseAsync().Wait();
            listener.Stop();
        }
    }
}
