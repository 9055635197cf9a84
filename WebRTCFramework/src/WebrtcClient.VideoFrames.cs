/*
 * Turns each received ARGB video frame into a Bitmap and raises the client's VideoFrameReady event
 * with it, together with the peer connection and track it came from. RecvFrame holds that track,
 * client and connection so ExcuteDataRecv can choose how to handle the frame by the track's m-line
 * index.
 */
using Microsoft.MixedReality.WebRTC;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Threading.Tasks;

namespace WebRTCFramework
{
    public partial class WebrtcClient : IDisposable
    {
        #region PeerConnection 생성

        private class RecvFrame
        {
            public RemoteVideoTrack track;
            public WebrtcClient webrtcClient;
            public RTCPeerConnection rtcPeerConnection;

            public void ExcuteDataRecv(Argb32VideoFrame frame)
            {
                Bitmap bitmap = null;

                // Index 0 is handled as screen sharing and 1 as camera; any other index leaves
                // bitmap null and drops the frame.
                switch (track.Transceiver.MlineIndex)
                {
                    case 0:
                        // A true result skips the frame before any Bitmap is built.
                        if (rtcPeerConnection.CheckDataTypeDisabledOther(WebrtcDataType.Screen))
                            return;

                        bitmap = new Bitmap((int)frame.width, (int)frame.height, frame.stride, PixelFormat.Format32bppArgb, frame.data);
                        break;

                    case 1:
                        if (rtcPeerConnection.CheckDataTypeDisabledOther(WebrtcDataType.Camera))
                            return;

                        bitmap = new Bitmap((int)frame.width, (int)frame.height, frame.stride, PixelFormat.Format32bppArgb, frame.data);
                        break;
                }

                if (bitmap == null)
                    return;

                try
                {

                    // Returning here still runs the finally block, so the bitmap is disposed even
                    // with no subscribers.
                    if (webrtcClient.VideoFrameReady == null)
                        return;
                    webrtcClient.VideoFrameReady(this.webrtcClient, new VideoFrameReadyEventArgs(this.rtcPeerConnection, track, bitmap));
                }
                finally
                {
                    // Disposal happens as soon as handlers return, so subscribers must copy the
                    // bitmap to use it later.
                    if (bitmap != null)
                        bitmap.Dispose();
                }
            }
        }

        #endregion PeerConnection 생성

    }
}
