/*
 * Keeps one peer connection per room and remote client, and passes JSON signalling messages to and
 * from the host. Join and Leave serialize a message and raise SignalingSendMessage for the host to
 * deliver; incoming text enters through SignalingMessageReceived. Every read of PeerConnections
 * happens under the SyncRoot lock of that list. Matches are copied into a new list inside the
 * lock, and Close or Leave is then called on them outside it. The constructor hooks the shared
 * screen source so that its frame requests reach VideoFrameRequest.
 */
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
        /// <summary>
        /// Describes the local client. Join and Leave send it in their messages, and EnableDataType
        /// changes its data type.
        /// </summary>
        private ClientInfo ClientInfo
        {
            get
            {
                return clientInfo;
            }
            set
            {
                clientInfo = value;
            }
        }

        /// <summary>
        /// Copied from the ClientInfo in the constructor. EnableDataType later changes
        /// ClientInfo.WebrtcDataType, not this property.
        /// </summary>
        public WebrtcDataType WebrtcDataType
        {
            get
            {
                return webrtcDataType;
            }
            set
            {
                webrtcDataType = value;
            }
        }

        public int ScreenFPS
        {
            get
            {
                return screenFPS;
            }
            set
            {
                screenFPS = value;
            }
        }

        public int MaxConnectionCount
        {
            get
            {
                return maxConnectionCount;
            }
            set
            {
                maxConnectionCount = value;
            }
        }

        public int DataChannelCount
        {
            get
            {
                return dataChannelCount;
            }
            set
            {
                dataChannelCount = value;
            }
        }

        /// <summary>
        /// clientInfo must not be null, because its WebrtcDataType is read straight away.
        /// </summary>
        public WebrtcClient(ClientInfo clientInfo)
        {
            ClientInfo = clientInfo;

            WebrtcDataType = clientInfo.WebrtcDataType;

            PeerConnections = new List<RTCPeerConnection>();

            MediaTrackSourceCenter = MediaTrackSource.MediaTrackSourceCenter.GetInstance();
            // The screen source is a shared instance from GetInstance, so this handler stays
            // attached to it for as long as that instance keeps it.
            MediaTrackSourceCenter.MediaTrackSourceScreen.OnVideoFrameRequest += MediaTrackSourceScreen_OnVideoFrameRequest;

            // The screen frame rate defaults to 15, and the data channel count defaults to 1.
            ScreenFPS = 15;

            DataChannelCount = 1;
        }

        private Bitmap MediaTrackSourceScreen_OnVideoFrameRequest(object sender, MediaTrackSource.VideoFrameRequestEventArgs args)
        {
            // Returns null when no VideoFrameRequest handler is attached.
            return VideoFrameRequest?.Invoke(sender, args);
        }

        public async Task<List<VideoCaptureDevice>> GetDevices()
        {
            // Asks the library for the video capture devices and copies the result into a list.
            var devices = await DeviceVideoTrackSource.GetCaptureDevicesAsync();
            return devices.ToList();
        }

        /// <summary>
        /// Handles one signalling message (the JSON of Models/Message/*) that the host received for this client.
        /// </summary>
        public Task SignalingMessageReceived(string data)
        {
            return OnSignalingSendMessage(data);
        }

        /// <summary>
        /// A client that calls is dialled back.
        /// </summary>
        private Task HandleCall(ClientInfo client)
        {
            return ConnectAsync(client);
        }

        /// <summary>
        /// A client that joins a room this client is in is dialled.
        /// </summary>
        private Task HandleJoin(RoomInfo room, ClientInfo client)
        {
            return ConnectAsync(room, client);
        }

        private void HandleLeave(RoomInfo room, ClientInfo client)
        {
            // With no matching connection, Closed is still raised with a null connection, so
            // listeners learn that the peer left. The matching loop below then finds nothing to
            // close.
            if (GetPeerConnection(room, client) == null)
            {
                ConnectStateChanged?.Invoke(this, new ConnectStateChangeEventArgs(null, room, client, ConnectState.Closed));
            }

            List<RTCPeerConnection> peerConnections;

            // Closes every connection for this room and client, not just the first one, and calls
            // Close without holding the lock.
            lock (((System.Collections.ICollection)PeerConnections).SyncRoot)
            {
                peerConnections = PeerConnections.Where(m => m.CheckRoom(room) && m.To.Equals(client)).ToList();
            }

            foreach (var v in peerConnections)
            {
                v.Close();
            }
        }

        /// <summary>
        /// Only sends the join message. Connections are made when other clients answer it.
        /// </summary>
        public void Join(RoomInfo room)
        {
            var message = new MessageJoin(room, ClientInfo);
            SignalingSendMessage.Invoke(this, new SignalingSendMessageEventArgs(JsonConvert.SerializeObject(message)));
        }

        public void Leave(RoomInfo room)
        {
            List<RTCPeerConnection> peerConnections;

            // Local connections in the room are closed first, and the leave message is sent
            // afterwards.
            lock (((System.Collections.ICollection)PeerConnections).SyncRoot)
            {
                peerConnections = PeerConnections.Where(m => m.CheckRoom(room)).ToList();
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
                // Leave runs once per connection, not once per room. A room with two connections
                // gets a leave message for each, and the second call finds nothing left to close.
                peerConnections = PeerConnections.Where(m => m.Room != null).ToList();
            }

            foreach (var v in peerConnections)
            {
                Leave(v.Room);
            }
        }

        /// <summary>
        /// Returns the first connection that matches both the room and the remote client, or null
        /// if none does.
        /// </summary>
        public RTCPeerConnection GetPeerConnection(RoomInfo room, ClientInfo client)
        {
            RTCPeerConnection peerConnection = null;

            lock (((System.Collections.ICollection)PeerConnections).SyncRoot)
            {
                // Messages bring new RoomInfo and ClientInfo objects, so the pair is matched by value.
                peerConnection = PeerConnections.Where(m => m.CheckRoom(room) && m.To.Equals(client)).FirstOrDefault();
            }

            return peerConnection;
        }

        public void EnableDataType(WebrtcDataType webrtcDataType)
        {
            // The flags are ORed in, so types already enabled stay enabled. Each existing
            // connection, taken as a snapshot, then enables the added type.
            ClientInfo.WebrtcDataType |= webrtcDataType;

            var peerConnections = new List<RTCPeerConnection>();

            lock (((System.Collections.ICollection)PeerConnections).SyncRoot)
            {
                peerConnections = PeerConnections.ToList();
            }

            foreach (var peerConnection in peerConnections)
            {
                peerConnection.EnableDataType(webrtcDataType);
            }
        }
    }
}
