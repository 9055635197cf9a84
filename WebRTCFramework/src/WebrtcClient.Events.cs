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

        private ClientInfo clientInfo;
        private WebrtcDataType webrtcDataType;
        private int screenFPS;
        private int maxConnectionCount;
        private int dataChannelCount;

        private System.Collections.Generic.List<RTCPeerConnection> PeerConnections { get; set; }

        private MediaTrackSource.MediaTrackSourceCenter MediaTrackSourceCenter { get; set; }

        /// <summary>A signalling message (JSON) for the host to send to the other client through its server.</summary>
        public event SignalingSendMessageHandler SignalingSendMessage;

        public event ConnectStateChangeHandler ConnectStateChanged;

        public event DataChannelBytesHandler DataChannelBytesReceived;

        public event DataChannelStateChangeHandler DataChannelStateChanged;

        /// <summary>Answers, for each new connection, which data types it carries.</summary>
        public event ConnectRequestHandler ConnectRequest;

        /// <summary>Lets the host fill in each new connection's configuration (ICE servers).</summary>
        public event PeerConnectionConfigurationHandler PeerConnectionConfiguration;

        /// <summary>A video frame received from the other side.</summary>
        public event VideoFrameReadyHandler VideoFrameReady;

        /// <summary>Asked for the Bitmap of each screen frame to send.</summary>
        public event MediaTrackSource.VideoFrameRequestHandler VideoFrameRequest;

        public event Action Disposed;
    }
}
