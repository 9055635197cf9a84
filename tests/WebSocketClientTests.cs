using System;
using System.Collections.Generic;
using System.Linq;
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
            var client = new WebSocketClient(url) { HeartBeatInterval = TimeSpan.FromMilliseconds(300), ReconnectInterval = TimeSpan.FromMilliseconds(300) };
            var received = new List<string>();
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
            a.SendMessage("{\"Type\":\"Join\",\"Room\":{\"Identity\":\"room1\"},\"Client\":{\"Identity\":\"A\"}}");
            Thread.Sleep(200);
            var joinB = "{\"Type\":\"Join\",\"Room\":{\"Identity\":\"room1\"},\"Client\":{\"Identity\":\"B\"}}";
            b.SendMessage(joinB);
            WaitFor(() => { lock (fromRelayA) return fromRelayA.Contains(joinB); });
            var call = "{\"Type\":\"Call\",\"From\":{\"Identity\":\"A\"},\"To\":{\"Identity\":\"B\"},\"Data\":\"" + new string('x', 70000) + "\"}";
            a.SendMessage(call);
            WaitFor(() => { lock (fromRelayB) return fromRelayB.Contains(call); });
            WaitFor(() => relay.HeartbeatsReceived >= 4);
            lock (fromRelayA) Assert.DoesNotContain("HEARTBEAT", fromRelayA);

            int closed = 0, opened = 0;
            a.Closed += (s, e) => closed++;
            a.Opened += (s, e) => opened++;
            relay.Dispose();
            WaitFor(() => closed == 1);
            Assert.Throws<InvalidOperationException>(() => a.SendMessage("lost"));
            using (var again = new SignalingRelay(port))
            {
                WaitFor(() => opened >= 1 && a.Status == WebSocketStatus.Open);
                a.SendMessage("{\"Type\":\"Join\",\"Room\":{\"Identity\":\"room2\"},\"Client\":{\"Identity\":\"A\"}}");
                a.CloseAsync().Wait();
                b.CloseAsync().Wait();
                Assert.Equal(WebSocketStatus.Closed, a.Status);
            }
        }
    }
}
