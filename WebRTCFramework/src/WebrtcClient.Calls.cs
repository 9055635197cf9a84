/*
 * Manages this client's peer connections: it turns data types on and off, asks the signaling layer
 * to start calls, and closes connections one by one or all at teardown. Methods that touch every
 * connection first copy PeerConnections while holding its SyncRoot lock, then work on that copy
 * outside the lock. Data-type changes update the bit flags in ClientInfo.WebrtcDataType before
 * passing the change to each connection. Dispose detaches the screen source, closes and removes
 * all connections, raises Disposed, and then clears the client's events.
 */
using Microsoft.MixedReality.WebRTC;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using WebRTCFramework.MediaTrackSource;
using WebRTCFramework.Models.Message;

namespace WebRTCFramework
{
    public partial class WebrtcClient : IDisposable
    {
        #region 差分情報
        /// <summary>
        /// Clearing ANDs with the complement, so only the given bits drop: 0b0111 &amp; ~0b0010
        /// gives 0b0101, and clearing a bit that is already clear changes nothing.
        /// </summary>
        public void DisableDataType(WebrtcDataType webrtcDataType)
        {
            ClientInfo.WebrtcDataType &= ~webrtcDataType;

            List<RTCPeerConnection> list = new List<RTCPeerConnection>();
            // With the snapshot, each connection's call runs without holding the lock, and a
            // connection added or removed in the meantime cannot break the loop.
            lock (((ICollection)PeerConnections).SyncRoot)
            {
                list = PeerConnections.ToList();
            }

            foreach (RTCPeerConnection rtcPeerConnection in list)
            {
                rtcPeerConnection.DisableDataType(webrtcDataType);
            }
        }
        public void EnableDataType(RTCPeerConnection rtcPeerConnection, WebrtcDataType webrtcDataType)
        {
            rtcPeerConnection.EnableDataType(webrtcDataType);
        }
        public void DisableDataType(RTCPeerConnection rtcPeerConnection, WebrtcDataType webrtcDataType)
        {
            rtcPeerConnection.DisableDataType(webrtcDataType);
        }
        /// <summary>
        /// Sets the bits with OR, so enabling a type that is already on leaves the flags unchanged.
        /// </summary>
        public void EnableDataTypeOther(WebrtcDataType webrtcDataType)
        {
            ClientInfo.WebrtcDataType |= webrtcDataType;

            List<RTCPeerConnection> list = new List<RTCPeerConnection>();
            lock (((ICollection)PeerConnections).SyncRoot)
            {
                list = PeerConnections.ToList();
            }

            foreach (RTCPeerConnection rtcPeerConnection in list)
            {
                rtcPeerConnection.EnableDataTypeOther(webrtcDataType);
            }
        }
        /// <summary>
        /// Clears the same ClientInfo bits as DisableDataType; only the call made on each
        /// connection differs.
        /// </summary>
        public void DisableDataTypeOther(WebrtcDataType webrtcDataType)
        {
            ClientInfo.WebrtcDataType &= ~webrtcDataType;

            List<RTCPeerConnection> list = new List<RTCPeerConnection>();
            lock (((ICollection)PeerConnections).SyncRoot)
            {
                list = PeerConnections.ToList();
            }

            foreach (RTCPeerConnection rtcPeerConnection in list)
            {
                rtcPeerConnection.DisableDataTypeOther(webrtcDataType);
            }
        }
        public void EnableDataTypeOther(RTCPeerConnection rtcPeerConnection, WebrtcDataType webrtcDataType)
        {
            rtcPeerConnection.EnableDataTypeOther(webrtcDataType);
        }
        public void DisableDataTypeOther(RTCPeerConnection rtcPeerConnection, WebrtcDataType webrtcDataType)
        {
            rtcPeerConnection.DisableDataTypeOther(webrtcDataType);
        }
        #endregion

        #region 通信情報
        /// <summary>
        /// Only sends a JSON signaling message naming this client and the target; no connection is
        /// created here.
        /// </summary>
        public void Call(ClientInfo client)
        {
            MessageCall messageCall = new MessageCall(ClientInfo, client);
            SignalingSendMessage(this, new SignalingSendMessageEventArgs(JsonConvert.SerializeObject(messageCall)));
        }
        public void HangUp(ClientInfo client)
        {
            RTCPeerConnection[] tempPeerConnections;

            lock (((ICollection)PeerConnections).SyncRoot)
            {
                // Matches on To alone, so both room and non-room connections to this client are
                // closed.
                tempPeerConnections = PeerConnections.Where(m => m.To.Equals(client)).ToArray();
            }
        
            foreach (RTCPeerConnection rtcPeerConnection in tempPeerConnections)
            {
                rtcPeerConnection.Close();
            }
        }
        public void HangUpAll()
        {
            RTCPeerConnection[] tempPeerConnections;

            lock (((ICollection)PeerConnections).SyncRoot)
            {
                // Only connections with no Room are selected, so room connections stay open.
                tempPeerConnections = PeerConnections.Where(m => (m.Room == null)).ToArray();
            }

            foreach (RTCPeerConnection rtcPeerConnection in tempPeerConnections)
            {
                // Closes just this connection, so a room connection to the same client stays open.
                rtcPeerConnection.Close();
            }
        }
        #endregion

        #region 内部参照
        private void Close()
        {
            var s = ((ICollection)PeerConnections).SyncRoot;
            lock (s)
            {
                // Removing index i shifts the rest down, and i-- cancels the loop's increment, so
                // index 0 is taken each time until the list is empty; with three connections the
                // body runs three times. The lock is held throughout.
                for (int i = 0; i < PeerConnections.Count; i++)
                {
                    RTCPeerConnection rtcPeerConnection = PeerConnections[i];
                    rtcPeerConnection.Close();
                    PeerConnections.Remove(rtcPeerConnection);
                    i--;
                }
            }
        }
        #endregion

        public void Dispose()
        {
            // Unsubscribing first keeps screen frame requests from reaching a client whose
            // connections are being closed.
            MediaTrackSourceCenter.MediaTrackSourceScreen.OnVideoFrameRequest -= MediaTrackSourceScreen_OnVideoFrameRequest;
            Close();
            // Disposed is raised before the handlers are cleared, so its subscribers still get the
            // notice; clearing afterwards drops this client's references to all subscribers.
            Disposed?.Invoke();

            Disposed = null;
            SignalingSendMessage = null;
            ConnectStateChanged = null;
            DataChannelBytesReceived = null;
            DataChannelStateChanged = null;
            VideoFrameReady = null;
            VideoFrameRequest = null;
        }
    }
}
