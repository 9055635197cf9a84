/*
 * Builds a WebRTC peer connection to one remote client, optionally within a room, and wraps it in
 * an RTCPeerConnection. It first settles which media and data to exchange by combining the local
 * client's types, an optional ConnectRequest answer, the room's flags and the remote client's
 * flags. Only an initiator adds data channels and transceivers, while local screen, camera and
 * microphone tracks come from shared sources in MediaTrackSourceCenter and are attached to a
 * transceiver when one exists. OnConnected then wires further handlers, and the wrapper is added
 * to PeerConnections under a lock before it is returned.
 */
#pragma warning disable

using Microsoft.MixedReality.WebRTC;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WebRTCFramework
{
    public partial class WebrtcClient : IDisposable
    {
        public async Task<RTCPeerConnection> CreatePeerConnection(RoomInfo room, ClientInfo client, ClientType clientType)
        {
            // The local client's types are the default, and a ConnectRequest handler can replace
            // them; with several subscribers, only the last handler's return value is kept.
            var webrtcDataType = this.ClientInfo.WebrtcDataType;
            if (this.ConnectRequest != null)
            {
                webrtcDataType = this.ConnectRequest(this, new ConnectRequestEventArgs(room, client, clientType));
            }

            var isCreateDataChannel = false;
            var isAddingScreen = false;
            var isAddingCamera = false;
            var isAddingAudio = false;

            // This runs after ConnectRequest, so a room with ForceDataType overrides both the
            // local default and the handler's answer.
            if (room != null && room.ForceDataType)
            {
                webrtcDataType = room.WebrtcDataType;
            }

            // A data channel needs all four conditions: no room or a room that allows Data, the
            // local types, the remote client's types, and this side initiating. For example, room
            // Data|Camera, local Data and remote Camera give no channel, because the remote lacks
            // Data.
            if ((room == null || room.WebrtcDataType.HasFlag(WebrtcDataType.Data))
                && webrtcDataType.HasFlag(WebrtcDataType.Data)
                && client.WebrtcDataType.HasFlag(WebrtcDataType.Data)
                && clientType == ClientType.Initiator)
            {
                isCreateDataChannel = true;
            }

            // Unlike data, either the local or the remote flag is enough here. With no room, local
            // Camera and remote Screen, an initiator adds this transceiver, but the screen track
            // below needs the local flag, so no local track is attached to it.
            if ((room == null || room.WebrtcDataType.HasFlag(WebrtcDataType.Screen))
                && (webrtcDataType.HasFlag(WebrtcDataType.Screen) || client.WebrtcDataType.HasFlag(WebrtcDataType.Screen))
                && clientType == ClientType.Initiator)
            {
                isAddingScreen = true;
            }

            if ((room == null || room.WebrtcDataType.HasFlag(WebrtcDataType.Camera))
                && (webrtcDataType.HasFlag(WebrtcDataType.Camera) || client.WebrtcDataType.HasFlag(WebrtcDataType.Camera))
                && clientType == ClientType.Initiator)
            {
                isAddingCamera = true;
            }

            if ((room == null || room.WebrtcDataType.HasFlag(WebrtcDataType.Audio))
                && (webrtcDataType.HasFlag(WebrtcDataType.Audio) || client.WebrtcDataType.HasFlag(WebrtcDataType.Audio))
                && clientType == ClientType.Initiator)
            {
                isAddingAudio = true;
            }

            // Subscribers receive this configuration and may change it before it is passed to
            // InitializeAsync.
            var peer_config = new Microsoft.MixedReality.WebRTC.PeerConnectionConfiguration();

            this.PeerConnectionConfiguration?.Invoke(this, new PeerConnectionConfigurationEventArgs(room, client, peer_config));

            var peerConnection = new PeerConnection();
            // The connection is initialized here, before the data channels and transceivers below
            // are added to it.
            await peerConnection.InitializeAsync(peer_config);

            var clientInfo = this.ClientInfo;

            var rtcPeerConnection = new RTCPeerConnection(peerConnection, room, clientInfo, client, clientType);
            rtcPeerConnection.ScreenFPS = this.ScreenFPS;

            if (isCreateDataChannel)
            {
                // The loop runs from 1 to DataChannelCount inclusive, so a count of 3 gives
                // data_channel_1, data_channel_2 and data_channel_3, and a count of 0 or less
                // creates none.
                for (var negotiatedDataChannelCount = 1; negotiatedDataChannelCount <= this.DataChannelCount; negotiatedDataChannelCount++)
                {
                    var rtcWebrtcDataChannelLocal = await peerConnection.AddDataChannelAsync($"data_channel_{negotiatedDataChannelCount}", ordered: true, reliable: true);
                    var rtcDataChannel = new RTCDataChannel(rtcPeerConnection, rtcWebrtcDataChannelLocal);
                    // Each channel's messages are raised as DataChannelBytesReceived, with the
                    // RTCDataChannel wrapper as their source.
                    rtcDataChannel.OnMessageReceived += (sender, bytes, datapackType) =>
                    {
                        DataChannelBytesReceived?.Invoke(this, new DataChannelBytesEventArgs(rtcDataChannel, datapackType, bytes));
                    };
                    // One close handler is added per channel, so closing the wrapper disposes
                    // every channel made in this loop.
                    rtcPeerConnection.OnClosed += m =>
                    {
                        rtcDataChannel.Dispose();
                    };
                }
            }

            // When DataChannelAdded is triggered (as a result of the creation of a remote counterpart object), it
            // provides a ref to the created remote object
            peerConnection.DataChannelAdded += (DataChannel dataChannel) =>
            {
            };

            // These stay null when no transceiver was added, and the track setup below checks for
            // that before attaching.
            Transceiver transceiverScreen = null;
            Transceiver transceiverCamera = null;
            Transceiver transceiverAudio = null;

            if (isAddingScreen)
            {
                // Transceivers are added in the order screen, camera, audio, and that order sets
                // the order of the media sections in the session description.
                var trv_init_config = new TransceiverInitSettings
                {
                    Name = "screen_track",
                    InitialDesiredDirection = Microsoft.MixedReality.WebRTC.Transceiver.Direction.SendReceive,
                    StreamIDs = new List<string> { "screen" } // May be required after recent Unity changes
                };
                var trv = peerConnection.AddTransceiver(MediaKind.Video, trv_init_config);
                transceiverScreen = trv;
            }

            if (isAddingCamera)
            {
                var trv_init_config = new TransceiverInitSettings
                {
                    Name = "camera_track",
                    InitialDesiredDirection = Microsoft.MixedReality.WebRTC.Transceiver.Direction.SendReceive,
                    StreamIDs = new List<string> { "camera" }
                };
                var trv = peerConnection.AddTransceiver(MediaKind.Video, trv_init_config);
                transceiverCamera = trv;
            }

            if (isAddingAudio)
            {
                var trv_init_config = new TransceiverInitSettings
                {
                    Name = "microphone_track",
                    InitialDesiredDirection = Microsoft.MixedReality.WebRTC.Transceiver.Direction.SendReceive,
                    StreamIDs = new List<string> { "microphone" } // May be required after recent Unity changes
                };
                var trv = peerConnection.AddTransceiver(MediaKind.Audio, trv_init_config);
                transceiverAudio = trv;
            }

            LocalVideoTrack trackScreen = null;
            LocalVideoTrack trackCamera = null;
            LocalAudioTrack trackAudio = null;

            // Setup screen capture track
            if ((room == null || room.WebrtcDataType.HasFlag(WebrtcDataType.Screen)) && webrtcDataType.HasFlag(WebrtcDataType.Screen))
            {
                // Screen tracks depend only on the room and local flags, not on clientType, so a
                // non-initiator still creates a track that has no transceiver here. This source is
                // tied to the wrapper and the screen frame rate, and unlike camera and audio its
                // errors are not caught.
                var screenSource = this.MediaTrackSourceCenter.MediaTrackSourceScreen.GetTrackSource(rtcPeerConnection, this.ScreenFPS);
                this.MediaTrackSourceCenter.MediaTrackSourceScreen.Use();
                var screenTrackConfig = new LocalVideoTrackInitConfig
                {
                    trackName = "screen_track"
                };
                trackScreen = LocalVideoTrack.CreateFromSource(screenSource, screenTrackConfig);
                if (transceiverScreen != null)
                {
                    transceiverScreen.LocalVideoTrack = trackScreen;
                }
            }

            // Setup main camera track
            if ((room == null || room.WebrtcDataType.HasFlag(WebrtcDataType.Camera)) && webrtcDataType.HasFlag(WebrtcDataType.Camera))
            {
                // A camera failure is swallowed, leaving trackCamera null, so the connection is
                // still built without it.
                try
                {
                    var source = this.MediaTrackSourceCenter.MediaTrackSourceCamera.GetTrackSource();
                    this.MediaTrackSourceCenter.MediaTrackSourceCamera.Use();
                    var config = new LocalVideoTrackInitConfig
                    {
                        trackName = "camera_track"
                    };
                    trackCamera = LocalVideoTrack.CreateFromSource(source, config);
                    if (transceiverCamera != null)
                    {
                        transceiverCamera.LocalVideoTrack = trackCamera;
                    }
                }
                catch (Exception)
                {
                }
            }

            // Setup microphone track
            if ((room == null || room.WebrtcDataType.HasFlag(WebrtcDataType.Audio)) && webrtcDataType.HasFlag(WebrtcDataType.Audio))
            {
                // Microphone failures are handled the same way as the camera's, leaving trackAudio
                // null.
                try
                {
                    var track = this.MediaTrackSourceCenter.MediaTrackSourceAudio.GetTrackSource();
                    this.MediaTrackSourceCenter.MediaTrackSourceAudio.Use();
                    var audio_track_config = new LocalAudioTrackInitConfig
                    {
                        trackName = "microphone_track"
                    };

                    trackAudio = LocalAudioTrack.CreateFromSource(track, audio_track_config);
                    if (transceiverAudio != null)
                    {
                        transceiverAudio.LocalAudioTrack = trackAudio;
                    }
                }
                catch (Exception)
                {
                }
            }

            peerConnection.TransceiverAdded += (Transceiver transceiver) =>
            {
            };

            peerConnection.VideoTrackAdded += (RemoteVideoTrack track) =>
            {
            };

            // Every incoming remote audio track is played on the output device as soon as it
            // arrives.
            peerConnection.AudioTrackAdded += (track) =>
            {
                // For simple local looping, generally output audio to the device,
                // otherwise use the received track otherwise using track.CreateAudioStream().
                // Only one output per destination device is possible at a time.
                track.OutputToDevice(true);
            };

            peerConnection.VideoTrackRemoved += (transceiver, track) =>
            {
            };

            peerConnection.AudioTrackRemoved += (transceiver, track) =>
            {
            };

            // The RenegotiationNeeded handler is subscribed only on the initiating side.
            if (clientType == ClientType.Initiator)
            {
                peerConnection.RenegotiationNeeded += () =>
                {
                };
            }

            // The signalling, data-channel, track and close handlers are wired in OnConnected.
            OnConnected(rtcPeerConnection, room, client, trackScreen, transceiverScreen, trackCamera, transceiverCamera, transceiverAudio, trackAudio, peerConnection);

            // Adds are serialized through the collection's SyncRoot, so other code that locks the
            // same root sees a consistent list.
            lock (((System.Collections.ICollection)this.PeerConnections).SyncRoot)
            {
                this.PeerConnections.Add(rtcPeerConnection);
            }

            // The wrapper is returned only after it has been registered in PeerConnections.
            return rtcPeerConnection;
        }
    }
}
