/*
 * Bundles a connection request's room, client and client type into one EventArgs payload. The
 * constructor fills each value through its public setter. Every property stays writable
 * afterwards, so a handler can replace a value on the very instance it was given.
 */
using System;

namespace WebRTCFramework
{
    /// <summary>
    /// 连接请求事件参数
    /// </summary>
    public class ConnectRequestEventArgs : EventArgs
    {
        /// <summary>
        /// These backing fields are read and written only through the matching properties below,
        /// and nothing here checks them for null.
        /// </summary>
        private RoomInfo roomInfo;
        private ClientInfo clientInfo;
        private ClientType clientType;

        public ConnectRequestEventArgs(RoomInfo roomInfo, ClientInfo clientInfo, ClientType clientType)
        {
            RoomInfo = roomInfo;
            ClientInfo = clientInfo;
            ClientType = clientType;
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
        /// 客户端类型
        /// </summary>
        public ClientType ClientType
        {
            get
            {
                return clientType;
            }
            set
            {
                clientType = value;
            }
        }
    }
}
