using Microsoft.MixedReality.WebRTC;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WebRTCFramework.Models.Message;

namespace WebRTCFramework
{
    public partial class WebrtcClient : IDisposable
    {
        private ClientInfo ClientInfo
        {
            get
            {
                return ed;
            }
            set
            {
                ed = value;
            }
        }

        public WebrtcDataType WebrtcDataType
        {
            get
            {
                return ee;
            }
            set
            {
                ee = value;
            }
        }

        public int ScreenFPS
        {
            get
            {
                return ef;
            }
            set
            {
                ef = value;
            }
        }

        public int MaxConnectionCount
        {
            get
            {
                return eg;
            }
            set
            {
                eg = value;
            }
        }

        public int DataChannelCount
        {
            get
            {
                return eh;
            }
            set
            {
                eh = value;
            }
        }

        public WebrtcClient(ClientInfo clientInfo)
        {
            ClientInfo = clientInfo;

            WebrtcDataType = clientInfo.WebrtcDataType;

            PeerConnections = new List<RTCPeerConnection>();

            MediaTrackSourceCenter = MediaTrackSource.MediaTrackSourceCenter.GetInstance();
            MediaTrackSourceCenter.MediaTrackSourceScreen.OnVideoFrameRequest += MediaTrackSourceScreen_OnVideoFrameRequest;

            ScreenFPS = 15;

            DataChannelCount = 1;
        }

        private Bitmap MediaTrackSourceScreen_OnVideoFrameRequest(object sender, MediaTrackSource.VideoFrameRequestEventArgs args)
        {
            return dy?.Invoke(sender, args);
        }

        public async Task<List<VideoCaptureDevice>> GetDevices()
        {
            var devices = await DeviceVideoTrackSource.GetCaptureDevicesAsync();
            return devices.ToList();
        }

        public Task SignalingMessageReceived(string data)
        {
            return Task.Run(async () =>
            {
                RTCPeerConnection peerConnection;
                MessageSignal message;

                // The parse and the lookup share the list lock, so a peer connection added
                // concurrently by CreatePeerConnection is either fully visible or not yet in the
                // list.
                lock (((System.Collections.ICollection)PeerConnections).SyncRoot)
                {
                    message = JsonConvert.DeserializeObject<MessageSignal>(data);
                    peerConnection = GetPeerConnection(message.Room, message.Client);
                }

                // With no existing connection only Join and Call are acted on; ICE, Offer and
                // Answer for an unknown room and client pair are dropped.
                if (peerConnection == null)
                {
                    switch (message.MessageType)
                    {
                        case EMessageType.Join:
                            var messageJoin = JsonConvert.DeserializeObject<MessageJoin>(data);
                            await HandleJoin(messageJoin.Room, messageJoin.Client);
                            break;

                        case EMessageType.Call:
                            var messageCall = JsonConvert.DeserializeObject<MessageCall>(data);
                            await HandleCall(messageCall.Client);
                            break;
                    }
                }
                else
                {
                    BundlePolicy eBundlePolicy;
                    // Zero selects MaxCompat, which keeps each media type on its own transport;
                    // any other value, negative included, bundles everything onto one transport.
                    switch (MaxConnectionCount)
                    {
                        case 0:
                            eBundlePolicy = BundlePolicy.MaxCompat;
                            break;
                        default:
                            eBundlePolicy = BundlePolicy.MaxBundle;
                            break;
                    }

                    var config = new PeerConnectionConfiguration
                    {
                        IceServers = new List<Microsoft.MixedReality.WebRTC.IceServer>
                        {
                            new Microsoft.MixedReality.WebRTC.IceServer{ Urls = { Global.StunServerURL } },
                        },
                        SdpSemantic = SdpSemantic.UnifiedPlan,
                        BundlePolicy = eBundlePolicy,
                    };

                    // The configuration is reapplied on every message to an existing connection;
                    // if it fails, the message is discarded without being handled.
                    var isSuccess = peerConnection.SetConfiguration(config);
                    if (!isSuccess)
                    {
                        return;
                    }

                    var messageType = message.MessageType;
                    switch (messageType)
                    {
                        case EMessageType.ICE:
                            var messageICE = JsonConvert.DeserializeObject<MessageICE>(data);

                            peerConnection.AddIceCandidate(new IceCandidate
                            {
                                DisplayUrl = messageICE.DisplayUrl,
                                SdpMid = messageICE.SdpMid,
                                SdpMlineIndex = messageICE.SdpMlineIndex,
                                Content = messageICE.Content,
                            });
                            break;

                        case EMessageType.Offer:
                            var messageOffer = JsonConvert.DeserializeObject<MessageOffer>(data);

                            // The remote description call is not awaited, so CreateAnswer can run
                            // before the offer is applied.
                            peerConnection.SetRemoteDescriptionAsync(new SdpMessage
                            {
                                Type = SdpMessage.StringToType(messageOffer.Type),
                                Content = messageOffer.Content
                            });

                            peerConnection.CreateAnswer();
                            break;

                        case EMessageType.Answer:
                            var messageAnwser = JsonConvert.DeserializeObject<MessageAnswer>(data);

                            peerConnection.SetRemoteDescriptionAsync(new SdpMessage
                            {
                                Type = SdpMessage.StringToType(messageAnwser.Type),
                                Content = messageAnwser.Content
                            });
                            break;
                    }
                }
            });
        }

        private Task HandleCall(ClientInfo client)
        {
            return Task.Run(() =>
            {
                // Result blocks this pool thread until creation finishes. For a Calling client no
                // duplicate check is made, so a repeated Call adds a second connection for the
                // same pair.
                var peerConnection = CreatePeerConnection(client.Room, client, client.ClientType).Result;
                // For a Server client, CreatePeerConnection returns null when the pair already
                // exists or initialisation fails, and this call then throws inside the task.
                peerConnection.SetLocalDescriptionAsync();
            });
        }

        private Task HandleJoin(RoomInfo room, ClientInfo client)
        {
            return Task.Run(() =>
            {
                var peerConnection = CreatePeerConnection(room, client, ClientType.Server).Result;
                peerConnection.SetLocalDescriptionAsync();
                // Gives the local description time to be set before SendOffer starts polling for
                // it; SendOffer is not awaited, so HandleJoin completes before the offer is sent.
                Thread.Sleep(1000);

                SendOffer(room, client);
            });
        }

        private void HandleLeave(RoomInfo room, ClientInfo client)
        {
            // With no connection for the pair, Closed is reported at once, since no connection
            // exists to raise it through its own state change.
            if (GetPeerConnection(room, client) == null)
            {
                dv?.Invoke(this, new ConnectStateChangeEventArgs(null, room, client, ConnectState.Closed));
            }

            List<RTCPeerConnection> peerConnections;

            lock (((System.Collections.ICollection)PeerConnections).SyncRoot)
            {
                peerConnections = PeerConnections.Where(m => m.Room == room && m.Client == client).ToList();
            }

            foreach (var v in peerConnections)
            {
                v.Close();
            }
        }

        public void Join(RoomInfo room)
        {
            var message = new MessageJoin(room, ClientInfo);
            // The delegate is invoked directly, so it throws if no handler is subscribed.
            SignalingSendMessage.Invoke(this, new SignalingSendMessageEventArgs(JsonConvert.SerializeObject(message)));
        }

        public void Leave(RoomInfo room)
        {
            List<RTCPeerConnection> peerConnections;

            // The matches are copied under the lock and closed outside it, so Close handlers that
            // touch PeerConnections do not run while the lock is held.
            lock (((System.Collections.ICollection)PeerConnections).SyncRoot)
            {
                peerConnections = PeerConnections.Where(m => m.Room == room).ToList();
            }

            foreach (var v in peerConnections)
            {
                v.Close();
            }

            var message = new MessageLeave(room, ClientInfo);
            SignalingSendMessage.Invoke(this, new SignalingSendMessageEventArgs(JsonConvert.SerializeObject(message)));
        }

        public void LeaveAll()
        {
            List<RTCPeerConnection> peerConnections;

            lock (((System.Collections.ICollection)PeerConnections).SyncRoot)
            {
                // A room joined with several peers appears once per connection, so Leave runs, and
                // a leave message is sent, once for each of them.
                peerConnections = PeerConnections.Where(m => m.Room != null).ToList();
            }

            foreach (var v in peerConnections)
            {
                Leave(v.Room);
            }
        }

        private Task SendOffer(RoomInfo room, ClientInfo client)
        {
            return Task.Run(async () =>
            {
                // Polls once a second with no limit; if the connection is missing,
                // GetPeerConnection returns null and the loop throws.
                do
                {
                    await Task.Delay(1000);
                }
                while (GetPeerConnection(room, client).LocalDescription == null);

                // The connection is looked up again by client.Room rather than room, so it only
                // matches when the two refer to the same room.
                var peerConnection = GetPeerConnection(client.Room, client);
                var message = new MessageOffer(room, ClientInfo, peerConnection.LocalDescription.Type.ToString(), peerConnection.LocalDescription.Content);
                SignalingSendMessage.Invoke(this, new SignalingSendMessageEventArgs(JsonConvert.SerializeObject(message)));
            });
        }

        private Task<RTCPeerConnection> CreatePeerConnection(RoomInfo room, ClientInfo client, ClientType clientType)
        {
            return Task.Run(() =>
            {
                switch (clientType)
                {
                    case ClientType.Server:
                        // Only Server connections are checked for an existing entry for the pair.
                        // The check and the later Add are in separate lock blocks, so two
                        // concurrent joins can both pass.
                        lock (((System.Collections.ICollection)PeerConnections).SyncRoot)
                        {
                            if (GetPeerConnection(room, client) != null)
                            {
                                return null;
                            }
                        }
                        break;

                    default:
                        break;
                }

                var config = new PeerConnectionConfiguration
                {
                    IceServers = new List<Microsoft.MixedReality.WebRTC.IceServer>
                    {
                        new Microsoft.MixedReality.WebRTC.IceServer{ Urls = { Global.StunServerURL } },
                    },
                    SdpSemantic = SdpSemantic.UnifiedPlan,
                };

                var newPeerConnection = new RTCPeerConnection(room, client, clientType);
                // Blocks on initialisation; on failure the connection is not added to the list.
                var isInitSuccess = newPeerConnection.InitializeAsync(config).Result;

                if (!isInitSuccess)
                {
                    return null;
                }

                switch (clientType)
                {
                    case ClientType.Calling:
                        // The screen track is added only for Calling connections, and only when
                        // the Screen flag is set and the track exists.
                        if (WebrtcDataType.HasFlag(WebrtcDataType.Screen) && ClientInfo.ScreenTrack != null)
                        {
                            newPeerConnection.AddTransceiverForVideoMediaTrack(ClientInfo.ScreenTrack);
                        }
                        break;

                    case ClientType.Server:
                        // Data channels are named by index, "0" up to DataChannelCount - 1; with
                        // zero or a negative count none are created. The add is not awaited.
                        for (var i = 0; i < DataChannelCount; i++)
                        {
                            newPeerConnection.AddDataChannelAsync(i.ToString(), true, false);
                        }
                        break;
                }

                // Handlers are attached after the transceiver and channels are added, so events
                // raised during that setup are not forwarded.
                newPeerConnection.LocalSdpReadytoSend += NewPeerConnection_LocalSdpReadytoSend;
                newPeerConnection.IceCandidateReadytoSend += NewPeerConnection_IceCandidateReadytoSend;
                newPeerConnection.DataChannelAdded += NewPeerConnection_DataChannelAdded;
                newPeerConnection.TrackAdded += NewPeerConnection_TrackAdded;
                newPeerConnection.ConnectStateChange += NewPeerConnection_ConnectStateChange;

                lock (((System.Collections.ICollection)PeerConnections).SyncRoot)
                {
                    PeerConnections.Add(newPeerConnection);
                }

                return newPeerConnection;
            });
        }

        public RTCPeerConnection GetPeerConnection(RoomInfo room, ClientInfo client)
        {
            RTCPeerConnection peerConnection = null;

            lock (((System.Collections.ICollection)PeerConnections).SyncRoot)
            {
                // Matching uses ==, which is reference equality unless RoomInfo and ClientInfo
                // overload it.
                peerConnection = PeerConnections.Where(m => m.Room == room && m.Client == client).FirstOrDefault();
            }

            return peerConnection;
        }

        public void EnableDataType(WebrtcDataType webrtcDataType)
        {
            // The flag is added to ClientInfo first, so connections created afterwards also see it
            // through WebrtcDataType.
            ClientInfo.WebrtcDataType |= webrtcDataType;

            var peerConnections = new List<RTCPeerConnection>();

            lock (((System.Collections.ICollection)PeerConnections).SyncRoot)
            {
                // A snapshot is taken so each connection is updated outside the lock.
                peerConnections = PeerConnections.ToList();
            }

            foreach (var peerConnection in peerConnections)
            {
                peerConnection.EnableDataType(webrtcDataType);
            }
        }
    }
}
