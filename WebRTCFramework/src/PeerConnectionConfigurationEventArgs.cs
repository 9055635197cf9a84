/*
 * Hands a PeerConnectionConfiguration from the Microsoft.MixedReality.WebRTC library to event
 * handlers, together with the room and client it belongs to. The configuration property has a
 * public setter. A handler can therefore put a different configuration object on the same
 * instance, and whoever reads the property afterwards gets that replacement.
 */
using Microsoft.MixedReality.WebRTC;
using System;

namespace WebRTCFramework
{
    /// <summary>
    /// PeerConnectionConfiguration 修改事件参数
    /// </summary>
    public class PeerConnectionConfigurationEventArgs : EventArgs
    {
        private RoomInfo roomInfo;
        private ClientInfo clientInfo;
        /// <summary>
        /// Stores the configuration reference as passed. Edits a handler makes to the members of
        /// that object, such as its server list, act on the caller's object as well.
        /// </summary>
        private PeerConnectionConfiguration peerConnectionConfiguration;

        public PeerConnectionConfigurationEventArgs(RoomInfo roomInfo, ClientInfo clientInfo, PeerConnectionConfiguration peerConnectionConfiguration)
        {
            this.RoomInfo = roomInfo;
            this.ClientInfo = clientInfo;
            this.PeerConnectionConfiguration = peerConnectionConfiguration;
        }

        /// <summary>
        /// 房间信息
        /// </summary>
        public RoomInfo RoomInfo
        {
            get
            {
                return roomInfo;
            }
            set
            {
                roomInfo = value;
            }
        }

        /// <summary>
        /// 客户端信息
        /// </summary>
        public ClientInfo ClientInfo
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

        public PeerConnectionConfiguration PeerConnectionConfiguration
        {
            get
            {
                return peerConnectionConfiguration;
            }
            set
            {
                peerConnectionConfiguration = value;
            }
        }
    }
}
