/*
 * Packages a state change of an RTC connection for event handlers. The connection object, its
 * room, its client and the new ConnectState travel together in one EventArgs instance. All four
 * properties are read-write with no checks. A handler that reassigns one therefore changes what
 * any later reader of the same instance sees. The constructor assigns the values in a different
 * order than its parameters arrive, but each value lands in its own field, so the order has no
 * effect.
 */
using System;

namespace WebRTCFramework
{
    /// <summary>
    /// 连接状态改变事件参数
    /// </summary>
    public class ConnectStateChangeEventArgs : EventArgs
    {
        /// <summary>
        /// RTC通信连接
        /// </summary>
        private RTCPeerConnection rtcPeerConnection;
        /// <summary>
        /// 房间信息
        /// </summary>
        private RoomInfo roomInfo;
        /// <summary>
        /// 客户端信息
        /// </summary>
        private ClientInfo clientInfo;
        /// <summary>
        /// 当前连接状态
        /// </summary>
        private ConnectState connectState;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="rtcPeerConnection">RTC通信连接</param>
        /// <param name="roomInfo">房间信息</param>
        /// <param name="clientInfo">客户端信息</param>
        /// <param name="connectState">当前连接状态</param>
        public ConnectStateChangeEventArgs(RTCPeerConnection rtcPeerConnection,
                                            RoomInfo roomInfo,
                                            ClientInfo clientInfo,
                                            ConnectState connectState)
        {
            // Values go through the properties rather than straight into the fields. Each setter
            // touches only its own field, so the constructor's result is the same as assigning the
            // fields directly.
            this.RoomInfo = roomInfo;
            this.ClientInfo = clientInfo;
            this.RTCPeerConnection = rtcPeerConnection;
            this.ConnectState = connectState;
        }

        /// <summary>
        /// RTC通信连接
        /// </summary>
        public RTCPeerConnection RTCPeerConnection
        {
            get
            {
                return rtcPeerConnection;
            }
            set
            {
                rtcPeerConnection = value;
            }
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

        /// <summary>
        /// 当前连接状态
        /// </summary>
        public ConnectState ConnectState
        {
            get
            {
                return connectState;
            }
            set
            {
                connectState = value;
            }
        }
    }
}
