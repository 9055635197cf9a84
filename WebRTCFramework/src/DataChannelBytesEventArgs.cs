/*
 * Delivers a block of bytes received on an RTC data channel. The bytes come with that channel and
 * the DatapackType they were labelled with, so a handler can tell which channel a payload arrived
 * on. The constructor assigns all three values through the public setters.
 */
using System;
using WebRTCFramework.Transport;

namespace WebRTCFramework
{
    /// <summary>
    /// 数据通道消息事件参数
    /// </summary>
    public class DataChannelBytesEventArgs : EventArgs
    {
        private RTCDataChannel rtcDataChannel;
        private DatapackType datapackType;
        /// <summary>
        /// Holds the array reference handed to the constructor or setter without copying it. A
        /// change to the caller's array shows up here, and the other way round.
        /// </summary>
        private byte[] bytes;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DataChannelBytesEventArgs(RTCDataChannel rtcDataChannel,
                                        DatapackType datapackType,
                                        byte[] bytes)
        {
            this.RTCDataChannel = rtcDataChannel;
            this.DatapackType = datapackType;
            this.Bytes = bytes;
        }

        /// <summary>
        /// RTC数据通道
        /// </summary>
        public RTCDataChannel RTCDataChannel
        {
            get
            {
                return rtcDataChannel;
            }
            set
            {
                rtcDataChannel = value;
            }
        }

        public DatapackType DatapackType
        {
            get
            {
                return datapackType;
            }
            set
            {
                datapackType = value;
            }
        }

        public byte[] Bytes
        {
            get
            {
                return bytes;
            }
            set
            {
                bytes = value;
            }
        }
    }
}
