using Microsoft.MixedReality.WebRTC;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Threading.Tasks;

namespace WebRTCFramework
{
    public partial class WebrtcClient : IDisposable
    {
        #region PeerConnection 생성

        private class RecvFrame
        {
            public RemoteVideoTrack track;
            public WebrtcClient webrtcClient;
            public RTCPeerConnection rtcPeerConnection;

            public void ExcuteDataRecv(Argb32VideoFrame frame)
            {
                Bitmap bitmap = null;

                // The transceiver's m-line index selects the stream: 0 is handled as screen and 1
                // as camera. Any other index leaves bitmap null and the frame is dropped.
                switch (track.Transceiver.MlineIndex)
                {
                    case 0:
                        if (!rtcPeerConnection.CheckDataTypeDisabledOther(WebrtcDataType.Screen))
                            return;

                        // The screen bitmap is created blank at the frame size, without the
                        // frame's pixel data, unlike the camera case below.
                        bitmap = new Bitmap((int)frame.width, (int)frame.height);
                        break;

                    case 1:
                        if (!rtcPeerConnection.CheckDataTypeDisabledOther(WebrtcDataType.Camera))
                            return;

                        // This Bitmap constructor wraps frame.data without copying it, so the
                        // bitmap is valid only while the frame buffer is, which is for the
                        // duration of this callback.
                        bitmap = new Bitmap((int)frame.width, (int)frame.height, frame.stride, PixelFormat.Format32bppArgb, frame.data);
                        break;
                }

                if (bitmap == null)
                    return;

                try
                {

                    if (webrtcClient.progressHandler2 == null)
                        return;
                    // Subscribers receive a bitmap that is disposed as soon as this call returns;
                    // a handler that needs the image later must copy it first.
                    webrtcClient.progressHandler2(this.webrtcClient, new VideoFrameReadyEventArgs(this.rtcPeerConnection, track, bitmap));
                }
                finally
                {
                    // Runs also on the early return when no handler is attached, so the bitmap is
                    // disposed on every path once it has been created.
                    if (bitmap != null)
                        bitmap.Dispose();
                }
            }
        }

        private ManualResetEvent mreStateChange = new ManualResetEvent(false);
        private bool isCreatedPeerConnection = false;
        public async Task<RTCPeerConnection> CreatePeerConnection(RoomInfo room, ClientInfo client, ClientType clientType)
        {
            // Reuses the connection already stored for this client, so a repeated call for the
            // same client reinitialises that connection rather than adding a second one.
            if (rtcPeerConnectionList.TryGetValue(client, out RTCPeerConnection pc) == false)
            {
                pc = new RTCPeerConnection();
                rtcPeerConnectionList.Add(client, pc);
            }
            rtcPeerConnection = pc;
            // Dictionary.Add throws if this ConnectionID is already mapped, so calling again on
            // the same connection fails here.
            p2pClientInfos.Add(rtcPeerConnection.ConnectionID, client);

            rtcPeerConnection.Initialize(webrtc.rtcConfiguration);
            rtcPeerConnection.Room = room;
            rtcPeerConnection.From = JJDataConnector.client;

            switch (clientType)
            {

                case ClientType.Observer:
                    break;

                case ClientType.Receiver:

                case ClientType.Both:
                    if (!rtcPeerConnection.CheckDataTypeDisabledMine(WebrtcDataType.Text))
                    {
                        rtcPeerConnection.dataChannel = await rtcPeerConnection.AddDataChannelAsync(DataChannelsInit[0]);
                    }
                    if (!rtcPeerConnection.CheckDataTypeDisabledMine(WebrtcDataType.Camera) && CreateVideoTrack(WebrtcDataType.Camera))
                    {
                        rtcPeerConnection.Transceivers.Add(cameraTransceiver);
                    }
                    // This check uses the remote side's settings, so a receive-only camera
                    // transceiver is still added when local camera sending is disabled.
                    if (!rtcPeerConnection.CheckDataTypeDisabledOther(WebrtcDataType.Camera) && CreateVideoTrack(WebrtcDataType.Camera))
                    {
                        rtcPeerConnection.Transceivers.Add(cameraTransceiver);
                        ((RemoteVideoTrack)cameraTransceiver.RemoteTrack).Argb32VideoFrameReady += (frame) =>
                        {
                                RecvFrame rf = new RecvFrame();
                                rf.track = ((RemoteVideoTrack)cameraTransceiver.RemoteTrack);
                                rf.webrtcClient = this;
                                rf.rtcPeerConnection = pc;
                            rf.ExcuteDataRecv(frame);
                        };
                    }
                    if (!rtcPeerConnection.CheckDataTypeDisabledOther(WebrtcDataType.Screen) && CreateVideoTrack(WebrtcDataType.Screen))
                    {
                        rtcPeerConnection.Transceivers.Add(screenTransceiver);
                        ((RemoteVideoTrack)screenTransceiver.RemoteTrack).Argb32VideoFrameReady += (frame) =>
                        {
                            // Screen frames are serialised on mreWebrtcRecv; camera frames are not
                            // locked.
                            lock (mreWebrtcRecv)
                            {
                                RecvFrame rf = new RecvFrame();
                                rf.track = ((RemoteVideoTrack)screenTransceiver.RemoteTrack);
                                rf.webrtcClient = this;
                                rf.rtcPeerConnection = pc;
                                rf.ExcuteDataRecv(frame);
                            }
                        };
                    }
                    break;
            }

            rtcPeerConnection.onClose = OnClose;
            rtcPeerConnection.onMakeOffer = OnMakeOffer;
            rtcPeerConnection.onMakeAnswer = OnMakeAnswer;
            rtcPeerConnection.onAddTrack = OnAddTrack;
            rtcPeerConnection.onRemoveTrack = OnRemoveTrack;
            rtcPeerConnection.onDataChannel = OnDataChannel;
            switch (clientType)
            {
                case ClientType.Observer:
                    // Blocks until the connection's tcs completes, then reads dataChannel; nothing
                    // in this method creates that channel for observers.
                    var f = await rtcPeerConnection.tcs.Task;
                    if ((int)rtcPeerConnection.dataChannel.State < (int)DataChannel.ChannelState.Open)
                    {
                        if (handshakeReceiveTask == null)
                            handshakeReceiveTask = Task.Run(() => { rtcPeerConnection.dataChannel.MessageReceived += HandshakeListenning; });

                        // An observer whose channel is not yet open blocks this call until
                        // mreWebrtcEnd is set, then returns null without sending an offer.
                        mreWebrtcEnd.WaitOne(System.Threading.Timeout.Infinite);

                        return null;
                    }
                    break;

                case ClientType.Receiver:
                    break;

                case ClientType.Both:
                    break;
            }

            mreStateChange.Reset();
            isCreatedPeerConnection = false;
            {
                {
                    var req = await rtcPeerConnection.GetOffer(OfferAnswerOptions.DefaultPublishOptions);
                    // An empty offer, "{}", or one containing "Disable" means nothing is sent;
                    // isCreatedPeerConnection stays false.
                    if (string.IsNullOrEmpty(req) || req == "{}")
                        return null;
                    if (req.Contains("Disable"))
                        return null;

                    isCreatedPeerConnection = true;

                    JObject req_json = WebrtcExtend.DeserializeObject(req);
                    // The "Method" field names the request; Add throws if the offer JSON already
                    // has that key.
                    req_json.Add("Method", "CreatePeerConnection");

                    {
                        SignallingSend(req_json);
                        // Blocks with no timeout until mreStateChange is set, which was reset
                        // above so an earlier signal cannot release this wait.
                        mreStateChange.WaitOne(System.Threading.Timeout.Infinite);
                    }
                }
            }

            switch (clientType)
            {
                case ClientType.Observer:
                    // Observers stay blocked until the session ends, so for them this method
                    // returns only after mreWebrtcEnd is set.
                    mreWebrtcEnd.WaitOne(System.Threading.Timeout.Infinite);
                    break;

                case ClientType.Receiver:
                    break;

                case ClientType.Both:
                    break;
            }
            return rtcPeerConnection;
        }

        #endregion PeerConnection 생성

    }
}
