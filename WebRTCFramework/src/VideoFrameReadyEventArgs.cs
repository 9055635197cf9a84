/*
 * Carries one video frame as a System.Drawing.Bitmap, together with the RTC connection and the
 * media track the frame belongs to. IsLocal tells local frames from remote ones by the runtime
 * type of the track: only a LocalVideoTrack counts as local. All three values are stored by
 * reference as passed, so handlers see the same objects the raiser created.
 */
using Microsoft.MixedReality.WebRTC;
using System;

namespace WebRTCFramework
{
    /// <summary>
    /// 视频帧准备好事件参数
    /// </summary>
    public class VideoFrameReadyEventArgs : EventArgs
    {

        private RTCPeerConnection rtcPeerConnection;
        private MediaTrack videoTrack;
        /// <summary>
        /// A Bitmap holds GDI+ resources and implements IDisposable. Nothing in this class disposes
        /// it, so disposal is left to whoever creates or consumes the frame.
        /// </summary>
        private System.Drawing.Bitmap frameBitmap;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="rtcPeerConnection">RTC通信连接</param>
        /// <param name="videoTrack">媒体轨道</param>
        /// <param name="frameBitmap">视频帧图像</param>
        public VideoFrameReadyEventArgs(RTCPeerConnection rtcPeerConnection, MediaTrack videoTrack, System.Drawing.Bitmap frameBitmap)
        {
            this.RTCPeerConnection = rtcPeerConnection;
            this.VideoTrack = videoTrack;
            this.FrameBitmap = frameBitmap;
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
        /// 媒体轨道
        /// </summary>
        public MediaTrack VideoTrack
        {
            get
            {
                return videoTrack;
            }
            set
            {
                videoTrack = value;
            }
        }

        /// <summary>
        /// 视频帧图像
        /// </summary>
        public System.Drawing.Bitmap FrameBitmap
        {
            get
            {
                return frameBitmap;
            }
            set
            {
                frameBitmap = value;
            }
        }

        /// <summary>
        /// 判断是本地端还是远端
        /// </summary>
        /// <returns>返回true则为本地端，返回false则为远端</returns>
        public bool IsLocal()
        {
            // A track of any type other than LocalVideoTrack makes this return false, and so does
            // a null track. A frame whose track was never set is therefore reported as remote.
            if (this.VideoTrack == null)
            {
                //track为空，则不是本地
                return false;
            }
            else if (this.VideoTrack is LocalVideoTrack)
            {
                //track为本地，则是本地
                return true;
            }
            else
            {
                //都不满足，则是远端
                return false;
            }
        }
    }
}
