/*
 * Tests two WebRtcPeer clients in one process that join a shared room through a SignalingRelay on
 * a free loopback port. The tests cover the data channel, screen frames, calls and hang-ups, and
 * an RPC over the channel. Each test instance builds its own relay, two peers with unique
 * identities and a unique room, and disposes of them afterwards. A second class tests pieces that
 * need no connection: routing, the request timeout, the request pipeline's run states, the message
 * framing, the JSON message converter and the foundation helpers. SlowController supplies that
 * timeout test with an action that runs too long.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using Examples;
using Newtonsoft.Json;
using StandIns;
using WebRTCFramework;
using WebRTCFramework.Models.Json;
using WebRTCFramework.Models.Message;
using WebRTCFramework.Server.Handler;
using WebRTCFramework.Server.Internal;
using WebRTCFramework.Transport;
using Xunit;

namespace Tests
{
    /// <summary>Two clients in this process whose signalling goes through the relay over 015.</summary>
    [Collection("webrtc")]
    public class WebRtcTests : IDisposable
    {
        readonly SignalingRelay relay = new SignalingRelay(0);
        readonly WebRtcPeer a, b;
        /// <summary>
        /// The room asks for both a data channel and a screen track, the same flags the peers are
        /// built with.
        /// </summary>
        readonly RoomInfo room = new RoomInfo("room-" + Guid.NewGuid().ToString("N"), true) { WebrtcDataType = WebrtcDataType.Data | WebrtcDataType.Screen };

        static WebRtcTests()
        {
            RequestCenter.RegisterController(); // the routes are the process's, registered once
        }

        public WebRtcTests()
        {
            // The GUID suffixes keep identities unique, so they cannot collide across test
            // instances on the relay.
            a = new WebRtcPeer("A" + Guid.NewGuid().ToString("N"), relay.Url, WebrtcDataType.Data | WebrtcDataType.Screen);
            b = new WebRtcPeer("B" + Guid.NewGuid().ToString("N"), relay.Url, WebrtcDataType.Data | WebrtcDataType.Screen);
            // Each request gets a new solid red 40×30 bitmap, which the screen test checks by its
            // size and by one pixel.
            WebRTCFramework.MediaTrackSource.VideoFrameRequestHandler screen = (s, e) =>
            {
                var bmp = new Bitmap(40, 30);
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                return bmp;
            };
            a.Client.VideoFrameRequest += screen;
            b.Client.VideoFrameRequest += screen;
        }

        public void Dispose()
        {
            // The peers are disposed before the relay they signal through.
            a.Dispose();
            b.Dispose();
            relay.Dispose();
        }

        static void WaitFor(Func<bool> condition)
        {
            // Gives a condition up to 150 × 100 ms, which is 15 s, and then asserts it once more.
            for (int i = 0; i < 150 && !condition(); i++) Thread.Sleep(100);
            Assert.True(condition());
        }

        void JoinBoth()
        {
            a.Client.Join(room);
            // The pause lets a join the room before b arrives; the first test expects a to end up
            // as the Initiator.
            Thread.Sleep(200);
            b.Client.Join(room);
            // Because && short-circuits, b's event is not waited on if a's channel never opens.
            Assert.True(a.ChannelOpen.WaitOne(15000) && b.ChannelOpen.WaitOne(15000));
        }

        [Fact]
        public void Joining_a_room_connects_the_two_clients_through_the_relay_and_opens_the_data_channel()
        {
            JoinBoth();
            Assert.NotNull(a.Client.GetPeerConnection(room, b.Info));
            Assert.NotNull(b.Client.GetPeerConnection(room, a.Info));
            Assert.Equal(ClientType.Initiator, a.Client.GetPeerConnection(room, b.Info).ClientType);
            // Only the first two events are compared, and they are sorted because the channel and
            // the connection may report Open in either order.
            Assert.Equal(new[] { "channel Open", "connection Open" }, a.Events.Take(2).OrderBy(e => e));
            Assert.Equal(new[] { "channel Open", "connection Open" }, b.Events.Take(2).OrderBy(e => e));
        }

        [Fact]
        public void Bytes_and_text_go_both_ways_in_frames_and_chunks()
        {
            JoinBoth();
            // A 20003-character text; the trailing "end" makes a reassembly that drops or
            // misorders data fail the Contains check.
            var big = new string('x', 20000) + "end";
            a.Channel(room, b).Send(big, DatapackType.Text);
            b.Channel(room, a).SendAsync("from B", DatapackType.Text);
            // A heartbeat is sent between two texts; the text after it must still arrive, so the
            // heartbeat does not upset the framing.
            a.Channel(room, b).SendHeartBeat();
            a.Channel(room, b).Send("after the heartbeat", DatapackType.Text);
            // The received lists are read under a lock because they are filled asynchronously as
            // messages arrive.
            WaitFor(() => { lock (b.Texts) return b.Texts.Contains("after the heartbeat"); });
            WaitFor(() => { lock (b.Texts) return b.Texts.Contains(big); });
            WaitFor(() => { lock (a.Texts) return a.Texts.Contains("from B"); });

            // a handler that throws does not cost the next message its first byte
            b.Client.DataChannelBytesReceived += (s, e) => { if (Encoding.UTF8.GetString(e.Bytes) == "boom") throw new InvalidOperationException(); };
            a.Channel(room, b).Send("boom", DatapackType.Text);
            a.Channel(room, b).Send("after boom", DatapackType.Text);
            WaitFor(() => { lock (b.Texts) return b.Texts.Contains("after boom"); });
        }

        [Fact]
        public void A_message_sent_when_the_channel_reports_Open_arrives()
        {
            // Subscribed before JoinBoth, so B sends from inside its own Open notification; A
            // receiving the text shows that a send made during that callback is not lost.
            b.Client.DataChannelStateChanged += (s, e) =>
            {
                if (e.DataChannelState == DataChannelState.Open) e.RTCDataChannel.SendAsync("sent on open", DatapackType.Text);
            };
            JoinBoth();
            WaitFor(() => { lock (a.Texts) return a.Texts.Contains("sent on open"); });
        }

        [Fact]
        public void Rooms_calls_and_hang_ups()
        {
            JoinBoth();
            a.Client.Leave(room);
            // Leaving removes the room connection on both sides, not just on the side that left.
            WaitFor(() => b.Client.GetPeerConnection(room, a.Info) == null && a.Client.GetPeerConnection(room, b.Info) == null);
            WaitFor(() => b.Events.Contains("connection Closed"));
            b.Client.Leave(room);

            // Both events are still set from the join, so without a reset the waits below would
            // return at once.
            a.ChannelOpen.Reset();
            b.ChannelOpen.Reset();
            b.Client.Call(a.Info);
            Assert.True(a.ChannelOpen.WaitOne(15000) && b.ChannelOpen.WaitOne(15000));
            // A call is not tied to a room, so its connection is looked up with a null room.
            Assert.NotNull(b.Client.GetPeerConnection(null, a.Info));
            b.Client.HangUp(a.Info);
            WaitFor(() => b.Client.GetPeerConnection(null, a.Info) == null && a.Client.GetPeerConnection(null, b.Info) == null);

            // HangUpAll ends the calls; LeaveAll the rooms
            a.ChannelOpen.Reset();
            b.ChannelOpen.Reset();
            a.Client.Call(b.Info);
            Assert.True(a.ChannelOpen.WaitOne(15000) && b.ChannelOpen.WaitOne(15000));
            a.Client.HangUpAll();
            WaitFor(() => a.Client.GetPeerConnection(null, b.Info) == null && b.Client.GetPeerConnection(null, a.Info) == null);

            a.ChannelOpen.Reset();
            b.ChannelOpen.Reset();
            JoinBoth();
            // HangUpAll ends only calls; 500 ms later the room connection must still exist, and
            // only LeaveAll removes it.
            a.Client.HangUpAll();
            Thread.Sleep(500);
            Assert.NotNull(a.Client.GetPeerConnection(room, b.Info));
            a.Client.LeaveAll();
            WaitFor(() => a.Client.GetPeerConnection(room, b.Info) == null && b.Client.GetPeerConnection(room, a.Info) == null);
        }

        [Fact]
        public void Screen_frames_arrive_as_bitmaps_until_receiving_is_disabled()
        {
            JoinBoth();
            WaitFor(() => b.LastFrame != null);
            Assert.Equal(new Size(40, 30), b.LastFrame.Size);
            // Colours are compared as ARGB values because Color equality also compares names, so
            // Color.Red would not equal a pixel read back.
            Assert.Equal(Color.Red.ToArgb(), b.LastFrame.GetPixel(5, 5).ToArgb());
            var peer = b.Client.GetPeerConnection(room, a.Info);
            Assert.Contains(WebrtcDataType.Screen, peer.GetMediaTypes());

            // Frames already on the way get 500 ms to arrive, then LastFrame is cleared and must
            // stay null for a further second.
            b.Client.DisableDataTypeOther(WebrtcDataType.Screen);
            Thread.Sleep(500);
            b.LastFrame = null;
            Thread.Sleep(1000);
            Assert.Null(b.LastFrame);
            b.Client.EnableDataTypeOther(WebrtcDataType.Screen);
            WaitFor(() => b.LastFrame != null);
        }

        [Fact]
        public void An_rpc_over_the_data_channel_is_answered()
        {
            JoinBoth();
            Response answer = null;
            b.Rpc.SendRequest(new Request { Url = "/Video/ScreenRecordList", OnResponse = r => answer = r });
            WaitFor(() => answer != null);
            Assert.True(answer.Result.State);
            // Data is round-tripped through JSON into a list, so the emptiness check does not
            // depend on Data's runtime type.
            Assert.Empty((IEnumerable<object>)JsonConvert.DeserializeObject<List<object>>(JsonConvert.SerializeObject(answer.Result.Data)));
        }
    }

    /// <summary>
    /// Its action sleeps 3 s before it succeeds, well past the 300 ms timeout used in the rules
    /// test.
    /// </summary>
    public class SlowController : WebRTCFramework.Server.Internal.Controller
    {
        public SlowController(Context context) : base(context) { }

        public void Answer()
        {
            Thread.Sleep(3000);
            Response.Result = Result<object>.Success("late");
        }
    }

    public class WebRtcRulesTests
    {
        [Fact]
        public void Requests_go_to_the_route_of_their_whole_path_and_a_slow_action_is_answered_at_the_timeout()
        {
            var router = new WebRTCFramework.Server.Internal.Routing.Router();
            router.Add("/Video/ScreenRecordList", "Video", "ScreenRecordList", typeof(WebRTCFramework.Server.Controller.VideoController));
            router.Add("/Video/Screen", "Video", "Screen", typeof(WebRTCFramework.Server.Controller.VideoController));
            // A lower-case path with a query string still resolves to "/Video/Screen" rather than
            // to "/Video/ScreenRecordList", and "/" matches no route.
            Assert.Equal("Screen", router.Match("/video/screen?x=1").Action);
            Assert.Null(router.Match("/"));

            // The handler must answer within 2 s with a failed result, rather than waiting 3 s for
            // SlowController's "late" success.
            var handler = new WebRTCFramework.Server.RequestHandler(new Request { Url = "/Slow/Answer", Timeout = 300 });
            handler.Router.Add("/Slow/Answer", "Slow", "Answer", typeof(SlowController));
            var watch = System.Diagnostics.Stopwatch.StartNew();
            var response = handler.Excute().Result;
            Assert.True(watch.ElapsedMilliseconds < 2000, watch.ElapsedMilliseconds + " ms");
            Assert.False(response.Result.State);
        }

        [Fact]
        public void A_pipeline_waiting_on_an_empty_queue_pauses_and_stops_on_its_token()
        {
            var cancel = new CancellationTokenSource();
            var pipeline = new RequestCenter(null);
            // The 200 ms pause lets the loop reach its wait on the empty queue, so pausing and
            // continuing are tested from that state, each within 5 s.
            pipeline.StartAsync(cancel.Token).Wait();
            Thread.Sleep(200); // the loop now waits for work
            Assert.True(pipeline.PauseAsync().Wait(5000));
            Assert.Equal(WebRTCFramework.Foundation.RunState.Pause, pipeline.State);
            Assert.True(pipeline.ContinueAsync().Wait(5000));
            Thread.Sleep(200);
            cancel.Cancel();
            // Stop is reached asynchronously after cancellation, so the state is polled for up to
            // 5 s.
            for (int i = 0; i < 50 && pipeline.State != WebRTCFramework.Foundation.RunState.Stop; i++) Thread.Sleep(100);
            Assert.Equal(WebRTCFramework.Foundation.RunState.Stop, pipeline.State);
        }

        [Fact]
        public void Frames_carry_a_type_byte_and_a_base_255_length()
        {
            // "héllo" is 6 UTF-8 bytes, since é takes two. So byte 0 holds the type, bytes 1 to 4
            // decode to 6, and the payload starts at byte 5.
            var bytes = Message.BuildMessage("héllo", DatapackType.Text);
            Assert.Equal((byte)DatapackType.Text, bytes[0]);
            Assert.Equal(Encoding.UTF8.GetByteCount("héllo"), WebRTCFramework.Transport.Tools.BytesToInt(bytes.Skip(1).Take(4).ToArray()));
            Assert.Equal("héllo", Encoding.UTF8.GetString(bytes.Skip(5).ToArray()));
            // 70000 does not fit in two bytes, so the round trip through four bytes checks the
            // carry into higher bytes.
            Assert.Equal(70000, WebRTCFramework.Transport.Tools.BytesToInt(WebRTCFramework.Transport.Tools.IntToBytes(70000, 4)));
        }

        [Fact]
        public void Signalling_messages_round_trip_as_json()
        {
            var target = new MessageTarget(new RoomInfo("r", true), new ClientInfo("a"), new ClientInfo("b"), new { type = "offer", sdp = "x" }, WebRTCFramework.Models.Message.DataType.Offer);
            var json = JsonConvert.SerializeObject(target);
            // The "Type" field is what lets deserializing as MessageBase come back as the right
            // subclass, as the next checks expect.
            Assert.Contains("\"Type\":\"Target\"", json);
            var back = (MessageTarget)JsonConvert.DeserializeObject<MessageBase>(json, new MessageConverter());
            Assert.Equal(("a", "b", WebRTCFramework.Models.Message.DataType.Offer), (back.From.Identity, back.To.Identity, back.DataType));
            Assert.IsType<MessageJoin>(JsonConvert.DeserializeObject<MessageBase>(JsonConvert.SerializeObject(new MessageJoin(new RoomInfo("r", true), new ClientInfo("a"))), new MessageConverter()));
        }

        [Fact]
        public void Foundation_tools_and_snowflake_ids()
        {
            Assert.Equal("secret text", WebRTCFramework.Foundation.Tools.Decrypt(WebRTCFramework.Foundation.Tools.Encrypt("secret text")));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", WebRTCFramework.Foundation.Tools.MD5Encript32("abc").ToLowerInvariant());
            // Five thousand ids from the shared generator must all differ and already be in
            // ascending order.
            var ids = Enumerable.Range(0, 5000).Select(_ => WebRTCFramework.Foundation.SnowflakeId.Default().NextId()).ToList();
            Assert.Equal(ids.Count, ids.Distinct().Count());
            Assert.Equal(ids.OrderBy(i => i), ids);
        }
    }
}
