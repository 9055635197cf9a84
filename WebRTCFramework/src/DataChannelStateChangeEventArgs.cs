/*
 * Reports that an RTC data channel moved to a new DataChannelState, pairing the channel with that
 * state in one EventArgs object. The constructor assigns both values through their public setters.
 */
using System;

namespace WebRTCFramework
{
    /// <summary>
    /// 数据通道状态改变事件参数
    /// </summary>
    public class DataChannelStateChangeEventArgs : EventArgs
    {
        private RTCDataChannel rtcDataChannel;
        /// <summary>
        /// Holds the state exactly as passed in and is never re-read from the channel. If the
        /// channel changes again before a handler runs, this value and the channel's own state can
        /// disagree.
        /// </summary>
        private DataChannelState dataChannelState;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="rtcDataChannel">RTC数据通道</param>
        /// <param name="dataChannelState">当前数据通道状态</param>
        public DataChannelStateChangeEventArgs(RTCDataChannel rtcDataChannel,
                                            DataChannelState dataChannelState)
        {
            this.RTCDataChannel = rtcDataChannel;
            this.DataChannelState = dataChannelState;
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

        /// <summary>
        /// 当前数据通道状态
        /// </summary>
        public DataChannelState DataChannelState
        {
            get
            {
                return dataChannelState;
            }
            set
            {
                dataChannelState = value;
            }
        }
    }
}
