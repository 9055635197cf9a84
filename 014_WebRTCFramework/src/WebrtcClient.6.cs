using System;
using Microsoft.MixedReality.WebRTC;
using WebRTCFramework.Models.Message;
using WebRTCFramework.Models.Json;
using Newtonsoft.Json;

namespace WebRTCFramework
{
    public partial class WebrtcClient : IDisposable
    {
        /// <summary>
        /// Delegate types for the client's events; a connect request handler returns a
        /// WebrtcDataType to the caller.
        /// </summary>
        public delegate WebrtcDataType ConnectRequestHandler(object sender, ConnectRequestEventArgs args);
        public delegate void DataChannelBytesHandler(object sender, DataChannelBytesEventArgs args);
        public delegate void VideoFrameReadyHandler(object sender, VideoFrameReadyEventArgs args);
        public delegate void ConnectStateChangeHandler(object sender, ConnectStateChangeEventArgs args);
        public delegate void DataChannelStateChangeHandler(object sender, DataChannelStateChangeEventArgs args);
        public delegate void PeerConnectionConfigurationHandler(object sender, PeerConnectionConfigurationEventArgs args);
        public delegate void SignalingSendMessageHandler(object sender, SignalingSendMessageEventArgs args);
    }
}
