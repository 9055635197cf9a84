/*
 * Runs two WebRTC clients in one process against the relay URL given as the first argument. Each
 * WebRtcPeer passes its client's signalling through its own WebSocket, records connection and
 * channel events, keeps incoming texts and the latest video frame, and starts an RPC center once
 * its data channel opens. The WebRtc command joins A and then B to one room and waits for both
 * channels. A then sends a text and B sends an RPC request, and the command polls for the text and
 * a frame and prints what arrived. Finally A leaves, and the command reports whether B still holds
 * a connection to A.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using WebRTCFramework;
using WebRTCFramework.Server.Handler;
using WebRTCFramework.Server.Internal;
using WebRTCFramework.Transport;
using WebRTCFramework.WebSocket;
using MediaTrackSourceRequest = WebRTCFramework.MediaTrackSource.VideoFrameRequestHandler;

namespace Examples
{
    /// <summary>
    /// The host's part for one WebRTC client: its signalling goes through a 015 WebSocketClient to the relay, texts
    /// and frames that arrive are kept, and an RPC center runs on its data channel.
    /// </summary>
    public sealed class WebRtcPeer : IDisposable
    {
        public readonly ClientInfo Info;
        public readonly WebrtcClient Client;
        public readonly WebSocketClient Socket;
        /// <summary>
        /// Client callbacks add to Texts and Events under a lock on the list itself.
        /// </summary>
        public readonly List<string> Texts = new List<string>();
        public readonly List<string> Events = new List<string>();
        /// <summary>
        /// Null until the first VideoFrameReady; each frame replaces it with a new Bitmap built
        /// from the event's bitmap.
        /// </summary>
        public Bitmap LastFrame;
        /// <summary>
        /// Null until the data channel opens, so Request and Response packets that arrive earlier
        /// are dropped by the null-conditional calls below.
        /// </summary>
        public RequestCenter Rpc;
        /// <summary>
        /// Set only after Rpc is assigned and started, so a caller that waits on it can use Rpc.
        /// </summary>
        public readonly ManualResetEvent ChannelOpen = new ManualResetEvent(false);

        public WebRtcPeer(string identity, string relayUrl, WebrtcDataType types)
        {
            Info = new ClientInfo(identity) { WebrtcDataType = types };
            Client = new WebrtcClient(Info);
            Socket = new WebSocketClient(relayUrl);
            // Bridges signalling both ways: the client's outgoing messages go out on the socket,
            // and everything the socket receives is handed to the client.
            Client.SignalingSendMessage += (s, e) => Socket.SendMessage(e.Message);
            Socket.MessageReceived += (s, e) => Client.SignalingMessageReceived(e.Data);
            Client.ConnectStateChanged += (s, e) => { lock (Events) Events.Add("connection " + e.ConnectState); };
            Client.DataChannelStateChanged += (s, e) =>
            {
                lock (Events) Events.Add("channel " + e.DataChannelState);
                // Every Open report builds a fresh RequestCenter that replaces Rpc; other states
                // are only logged.
                if (e.DataChannelState != DataChannelState.Open) return;
                Rpc = new RequestCenter(e.RTCDataChannel);
                // Blocks the callback until the center has started, so ChannelOpen is never set
                // ahead of a usable Rpc.
                Rpc.StartAsync().Wait();
                ChannelOpen.Set();
            };
            Client.DataChannelBytesReceived += (s, e) =>
            {
                // Text packets are decoded as UTF-8. Request and Response packets go to Rpc tagged
                // with the matching DataType, and any other packet type is ignored.
                if (e.DatapackType == DatapackType.Text) lock (Texts) Texts.Add(Encoding.UTF8.GetString(e.Bytes));
                else if (e.DatapackType == DatapackType.Request) Rpc?.Run(new RequestCenterItem(DataType.Request, e.Bytes));
                else if (e.DatapackType == DatapackType.Response) Rpc?.Run(new RequestCenterItem(DataType.Response, e.Bytes));
            };
            Client.VideoFrameReady += (s, e) => LastFrame = new Bitmap(e.FrameBitmap);
            // Opened last so that every handler is attached before relay messages can arrive; the
            // constructor blocks until the socket is open.
            Socket.OpenAsync().Wait();
        }

        /// <summary>
        /// Returns the first data channel of this client's connection to other in room, or null
        /// when no such connection exists.
        /// </summary>
        public RTCDataChannel Channel(RoomInfo room, WebRtcPeer other) => Client.GetPeerConnection(room, other.Info)?.GetRTCDataChannels().FirstOrDefault();

        public void Dispose()
        {
            // The client is disposed before the socket closes, so signalling it sends while
            // shutting down can still go out.
            Client.Dispose();
            Socket.CloseAsync().Wait();
        }
    }

    public static partial class Program
    {
        /// <summary>webrtc &lt;relay url&gt;: A and B join one room through the relay; A sends B a text and its screen (a
        /// red picture), B asks A for /Video/ScreenRecordList over the data channel; prints what arrived.</summary>
        static int WebRtc(string[] args)
        {
            RequestCenter.RegisterController();
            // Gives the room the same Data and Screen types both peers ask for.
            var room = new RoomInfo("room1", true) { WebrtcDataType = WebrtcDataType.Data | WebrtcDataType.Screen };
            using (var a = new WebRtcPeer("A", args[0], WebrtcDataType.Data | WebrtcDataType.Screen))
            using (var b = new WebRtcPeer("B", args[0], WebrtcDataType.Data | WebrtcDataType.Screen))
            {
                // Both clients live in this process and share its one screen source, so both hand out the same picture.
                MediaTrackSourceRequest screen = (s, e) => { var bmp = new Bitmap(64, 48); using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Red); return bmp; };
                a.Client.VideoFrameRequest += screen;
                b.Client.VideoFrameRequest += screen;
                a.Client.Join(room);
                // A 300 ms gap so that A's join goes out before B's.
                Thread.Sleep(300);
                b.Client.Join(room);
                // Each wait lasts up to 15 s, so a failure can take up to 30 s. Returning 1 here
                // still disposes both peers through the using blocks.
                if (!a.ChannelOpen.WaitOne(15000) || !b.ChannelOpen.WaitOne(15000)) { Console.WriteLine("no data channel"); return 1; }
                a.Channel(room, b).Send("hello from A", DatapackType.Text);
                var answered = new ManualResetEvent(false);
                b.Rpc.SendRequest(new Request { Url = "/Video/ScreenRecordList", OnResponse = r => { Console.WriteLine("B got RPC answer: " + Newtonsoft.Json.JsonConvert.SerializeObject(r.Result)); answered.Set(); } });
                // The WaitOne result is ignored, so after 10 s without an answer the run goes on
                // anyway.
                answered.WaitOne(10000);
                // Polls every 100 ms for up to 50 rounds, about 5 s, until B has both a frame and
                // at least one text.
                for (int i = 0; i < 50 && (b.LastFrame == null || b.Texts.Count == 0); i++) Thread.Sleep(100);
                Console.WriteLine("B got text: " + string.Join(", ", b.Texts));
                Console.WriteLine(b.LastFrame == null ? "B got no frame" : $"B got a {b.LastFrame.Width}x{b.LastFrame.Height} frame, pixel {b.LastFrame.GetPixel(1, 1)}");
                Console.WriteLine("A events: " + string.Join(", ", a.Events));
                Console.WriteLine("B events: " + string.Join(", ", b.Events));
                a.Client.Leave(room);
                // Allows 500 ms for A's leave to reach B before B's connection to A is checked.
                Thread.Sleep(500);
                Console.WriteLine("after A left, B has " + (b.Client.GetPeerConnection(room, a.Info) == null ? "no connection" : "a connection") + " to A");
            }
            // Returns 0 even when the text, frame or RPC answer never arrived; only a missing data
            // channel gives 1.
            return 0;
        }
    }
}
