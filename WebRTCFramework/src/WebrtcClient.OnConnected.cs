/*
 * Connects the events of a native WebRTC PeerConnection to a wrapper RTCPeerConnection and to the
 * client's own public events. ICE state changes raise an Open notification at most once per rise
 * into a connected state, and close the wrapper when checks fail or when a link that was up drops.
 * Data channels, transceivers and remote video tracks are hooked up as the native connection
 * reports them. Local SDP and ICE candidates are serialized into MessageTarget JSON and handed to
 * SignalingSendMessage. When the wrapper closes, its OnClosed handlers dispose the local tracks
 * and their sources, close the native connection, remove the wrapper from PeerConnections and
 * raise Closed.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using Microsoft.MixedReality.WebRTC;
using Newtonsoft.Json;
using WebRTCFramework.Models.Message;
using WebRTCFramework.Transport;

namespace WebRTCFramework
{
    public partial class WebrtcClient : IDisposable
    {
        /// <summary>
        /// The lambdas below capture these parameters, so an assignment such as transceiverScreen =
        /// transceiver changes the captured variable that every handler here shares, not the
        /// caller's variable.
        /// </summary>
        private void OnConnected(RTCPeerConnection rtcPeerConnection, RoomInfo room, ClientInfo client, LocalVideoTrack trackScreen, Transceiver transceiverScreen, LocalVideoTrack trackCamera, Transceiver transceiverCamera, Transceiver transceiverAudio, LocalAudioTrack trackAudio, PeerConnection peerConnection)
        {
            peerConnection.IceStateChanged += m =>
            {
                bool wasConnected = rtcPeerConnection.PeerConnectionState == IceConnectionState.Connected || rtcPeerConnection.PeerConnectionState == IceConnectionState.Completed;
                rtcPeerConnection.PeerConnectionState = m;
                switch (m)
                {
                    case IceConnectionState.Connected:
                    case IceConnectionState.Completed:
                        if (wasConnected)
                        {
                            return;
                        }

                        ConnectStateChanged?.Invoke(this, new ConnectStateChangeEventArgs(rtcPeerConnection, room, client, ConnectState.Open));
                        break;
                    case IceConnectionState.Disconnected:
                    case IceConnectionState.Failed:
                        // A Disconnected before the link was ever up is ignored here; a link that had
                        // been open, or one whose checks failed, is closed.
                        if (!wasConnected && m == IceConnectionState.Disconnected)
                        {
                            return;
                        }
                        rtcPeerConnection.Close();
                        break;
                    case IceConnectionState.Checking:
                        break;
                    case IceConnectionState.New:
                        break;
                    case IceConnectionState.Closed:
                        break;
                }
            };
            // Each channel gets its own wrapper, and received bytes are forwarded with that
            // wrapper as the source. Every channel adds one more OnClosed subscription, which
            // disposes the wrapper when the connection closes.
            peerConnection.DataChannelAdded += dataChannel =>
            {
                var rtcDataChannel = new RTCDataChannel(rtcPeerConnection, dataChannel);
                rtcDataChannel.OnMessageReceived += (sender, bytes, datapackType) =>
                {
                    DataChannelBytesReceived?.Invoke(this, new DataChannelBytesEventArgs(rtcDataChannel, datapackType, bytes));
                };
                rtcPeerConnection.OnClosed += m =>
                {
                    rtcDataChannel.Dispose();
                };
            };
            rtcPeerConnection.OnDataChannelStateChange += rtcDataChannel =>
            {
                // Only the Open and Closed states are forwarded; any other channel state raises
                // nothing.
                switch (rtcDataChannel.DataChannel.State)
                {
                    case DataChannel.ChannelState.Open:
                        DataChannelStateChanged?.Invoke(this, new DataChannelStateChangeEventArgs(rtcDataChannel, DataChannelState.Open));
                        break;
                    case DataChannel.ChannelState.Closed:
                        DataChannelStateChanged?.Invoke(this, new DataChannelStateChangeEventArgs(rtcDataChannel, DataChannelState.Closed));
                        break;
                }
            };

            peerConnection.TransceiverAdded += transceiver =>
            {
                switch (transceiver.MediaKind)
                {
                    case MediaKind.Video:
                    {
                        transceiver.DesiredDirection = Transceiver.Direction.SendReceive;
                        // The first video transceiver takes the screen track when there is one,
                        // and the next takes the camera track. With no screen track, the first
                        // takes the camera. Any further video transceiver is set to SendReceive
                        // but gets no local track.
                        if (transceiverScreen == null && trackScreen != null)
                        {
                            transceiverScreen = transceiver;
                            transceiver.LocalVideoTrack = trackScreen;
                        }
                        else if (transceiverCamera == null && trackCamera != null)
                        {
                            transceiverCamera = transceiver;
                            transceiver.LocalVideoTrack = trackCamera;
                        }
                        break;
                    }
                    case MediaKind.Audio:
                    {
                        transceiver.DesiredDirection = Transceiver.Direction.SendReceive;
                        // Each audio transceiver overwrites transceiverAudio and is given the same
                        // trackAudio.
                        transceiverAudio = transceiver;
                        transceiver.LocalAudioTrack = trackAudio;
                        break;
                    }
                }
            };

            peerConnection.RenegotiationNeeded += () =>
            {
                // Renegotiation requests before the connection is up are dropped. Once it is up, a
                // new offer is created, and it leaves through LocalSdpReadytoSend below.
                if (!peerConnection.IsConnected)
                {
                    return;
                }

                peerConnection.CreateOffer();
            };

            peerConnection.VideoTrackAdded += track =>
            {
                // Each remote video track gets one RecvFrame, which holds the track, this client
                // and the wrapper. Every ARGB32 frame from that track goes to it.
                var recvFrame = new RecvFrame { track = track, webrtcClient = this, rtcPeerConnection = rtcPeerConnection };
                track.Argb32VideoFrameReady += (in Argb32VideoFrame frame) =>
                {
                    recvFrame.ExcuteDataRecv(frame);
                };
            };

            peerConnection.LocalSdpReadytoSend += sdpMessage =>
            {
                // Offers map to DataType value 0 and every other SDP type maps to 1. The type name
                // is lowercased, so Offer is sent as "offer".
                var dataType = (DataType)(sdpMessage.Type == SdpMessageType.Offer ? 0 : 1);
                var m = new { type = sdpMessage.Type.ToString().ToLower(), sdp = sdpMessage.Content };
                var target = new MessageTarget(rtcPeerConnection.Room, rtcPeerConnection.From, rtcPeerConnection.To, m, dataType);
                SignalingSendMessage(this, new SignalingSendMessageEventArgs(JsonConvert.SerializeObject(target)));
            };

            peerConnection.IceCandidateReadytoSend += iceCandidate =>
            {
                // The field names follow the JSON shape browsers use for ICE candidate init
                // objects.
                var m = new { candidate = iceCandidate.Content, sdpMid = iceCandidate.SdpMid, sdpMLineIndex = iceCandidate.SdpMlineIndex };
                var target = new MessageTarget(rtcPeerConnection.Room, rtcPeerConnection.From, rtcPeerConnection.To, m, DataType.Candidate);
                SignalingSendMessage(this, new SignalingSendMessageEventArgs(JsonConvert.SerializeObject(target)));
            };
            rtcPeerConnection.OnClosed += m =>
            {
                Action close = () =>
                {
                    peerConnection.Close();
                };
                // Each track is set to null after disposal, so a second close skips it. The
                // matching shared source in MediaTrackSourceCenter is also disposed, which ties
                // that source's lifetime to this connection.
                if (trackScreen != null)
                {
                    trackScreen.Dispose();
                    trackScreen = null;
                    MediaTrackSourceCenter.MediaTrackSourceScreen.Dispose();
                }

                if (trackCamera != null)
                {
                    trackCamera.Dispose();
                    trackCamera = null;
                    MediaTrackSourceCenter.MediaTrackSourceCamera.Dispose();
                }

                if (trackAudio != null)
                {
                    trackAudio.Dispose();
                    trackAudio = null;
                    MediaTrackSourceCenter.MediaTrackSourceAudio.Dispose();
                }
                // Any tracks still attached to the connection are disposed one by one. Each
                // exception is caught, so one failing track does not stop the rest.
                foreach (var track in peerConnection.LocalAudioTracks)
                {
                    try
                    {
                        track.Dispose();
                    }
                    catch (Exception e)
                    {
                    }
                }
                foreach (LocalVideoTrack track in peerConnection.LocalVideoTracks)
                {
                    try
                    {
                        track.Dispose();
                    }
                    catch (Exception e)
                    {
                    }
                }
                // The native close runs on a thread-pool task rather than on the thread that
                // raised OnClosed.
                Task.Run(close);
            };
            rtcPeerConnection.OnClosed += m =>
            {
                {
                    // Removal locks the list's SyncRoot, so other code that changes
                    // PeerConnections has to lock the same object.
                    lock (((ICollection)PeerConnections).SyncRoot)
                    {
                        PeerConnections.Remove(rtcPeerConnection);
                    }
                }
                // Closed is raised after the removal, so its handlers see PeerConnections without
                // this connection.
                ConnectStateChanged?.Invoke(this, new ConnectStateChangeEventArgs(rtcPeerConnection, room, client, ConnectState.Closed));
            };
        }
    }
}
