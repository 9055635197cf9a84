/*
 * Lazily opens a local video capture device as a shared, reference-counted track source, and
 * defines an event argument that pairs a peer connection with a name. The source is created under
 * the base class's lock and released through the base Dispose once its use count returns to zero.
 */
using System;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using Microsoft.MixedReality.WebRTC;

namespace WebRTCFramework.MediaTrackSource
{
    public class VideoFrameRequestEventArgs : EventArgs
    {
        public VideoFrameRequestEventArgs(RTCPeerConnection peerConnection, string name)
        {
            this.RTCPeerConnection = peerConnection;
            this.Name = name;
        }
        RTCPeerConnection _RTCPeerConnection;
        public RTCPeerConnection RTCPeerConnection
        {
            set
            {
                this._RTCPeerConnection = value;
            }
            get
            {
                return this._RTCPeerConnection;
            }
        }


        string _Name;
        public string Name
        {
            set
            {
                this._Name = value;
            }
            get
            {
                return this._Name;
            }
        }
    }

    /// <summary>
    /// 相机Trakc资源
    /// </summary>
    public class MediaTrackSourceCamera : MediaTrackSourceBase<VideoTrackSource>
    {
        /// <summary>
        /// Creates the device source on the first call and returns that same instance afterwards,
        /// so fps only matters on the creating call: a later call with 15 still returns a source
        /// opened at 30. The use count is not changed here, so callers pair Use with Dispose
        /// themselves.
        /// </summary>
        public VideoTrackSource GetTrackSource(double? fps = null)
        {
            _semaphore.Wait();
            try
            {
                if (TrackSource == null) TrackSource = Create(fps).Result;
                return TrackSource;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        private async Task<VideoTrackSource> Create(double? fps)
        {
            VideoTrackSource trackSource;
            try
            {
                // A null framerate leaves the choice of rate to the device defaults.
                // Not resumed on the caller's context, which GetTrackSource blocks on Result.
                trackSource = await DeviceVideoTrackSource.CreateAsync(new LocalVideoDeviceInitConfig { framerate = fps }).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // A failed device open gives null instead of an exception, so GetTrackSource
                // returns null and its next call tries again.
                trackSource = null;
            }
            return trackSource;

        }
    }
}
