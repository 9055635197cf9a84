// Part of the Microsoft.MixedReality.WebRTC stand-in (a native Windows library no registry serves; see
// PeerConnection.cs): the media types. Video frames are ARGB32 copies handed from a local source to the peer's
// remote track in memory; the camera is a plain stand-in that yields grey frames and the microphone yields nothing.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Microsoft.MixedReality.WebRTC
{
    public enum MediaKind { Audio, Video }

    public struct Argb32VideoFrame
    {
        public uint width;
        public uint height;
        public int stride;
        public IntPtr data;
    }

    public delegate void Argb32VideoFrameDelegate(in Argb32VideoFrame frame);

    /// <summary>A frame asked of an external source; the source answers with CompleteRequest.</summary>
    public struct FrameRequest
    {
        internal Action<byte[], int, int, int> Sink;

        public void CompleteRequest(in Argb32VideoFrame frame)
        {
            var copy = new byte[frame.stride * (int)frame.height];
            Marshal.Copy(frame.data, copy, 0, copy.Length);
            Sink?.Invoke(copy, (int)frame.width, (int)frame.height, frame.stride);
        }
    }

    public delegate void Argb32VideoFrameRequestDelegate(in FrameRequest request);

    public abstract class VideoTrackSource : IDisposable
    {
        /// <summary>Asks the source for one frame: (ARGB32 bytes, width, height, stride), or nothing.</summary>
        internal abstract void RequestFrame(Action<byte[], int, int, int> sink);
        /// <summary>
        /// The body is empty in this stub, while the library's sources release their native
        /// resources, and a device source its camera, on Dispose.
        /// </summary>
        public virtual void Dispose() { }
    }

    public abstract class AudioTrackSource : IDisposable
    {
        public virtual void Dispose() { }
    }

    public sealed class ExternalVideoTrackSource : VideoTrackSource
    {
        private readonly Argb32VideoFrameRequestDelegate callback;
        private ExternalVideoTrackSource(Argb32VideoFrameRequestDelegate callback) { this.callback = callback; }

        public static ExternalVideoTrackSource CreateFromArgb32Callback(Argb32VideoFrameRequestDelegate callback) => new ExternalVideoTrackSource(callback);

        internal override void RequestFrame(Action<byte[], int, int, int> sink)
        {
            var request = new FrameRequest { Sink = sink };
            callback(in request);
        }
    }

    public class VideoCaptureDevice
    {
        public string id;
        public string name;
    }

    public class LocalVideoDeviceInitConfig
    {
        public double? framerate;
    }

    /// <summary>The camera stand-in: one "Loopback Camera" that yields 16×16 grey frames.</summary>
    public sealed class DeviceVideoTrackSource : VideoTrackSource
    {
        public static Task<IReadOnlyList<VideoCaptureDevice>> GetCaptureDevicesAsync() =>
            Task.FromResult<IReadOnlyList<VideoCaptureDevice>>(new[] { new VideoCaptureDevice { id = "loopback", name = "Loopback Camera" } });

        /// <summary>
        /// In this stub the config is ignored and no device is opened, while the library opens the
        /// capture device with the config's settings, such as its framerate.
        /// </summary>
        public static Task<DeviceVideoTrackSource> CreateAsync(LocalVideoDeviceInitConfig config = null) => Task.FromResult(new DeviceVideoTrackSource());

        internal override void RequestFrame(Action<byte[], int, int, int> sink)
        {
            var grey = new byte[16 * 16 * 4];
            for (int i = 0; i < grey.Length; i++) grey[i] = (i % 4 == 3) ? (byte)255 : (byte)128;
            sink(grey, 16, 16, 64);
        }
    }

    /// <summary>The microphone stand-in: a source with no sound.</summary>
    public sealed class DeviceAudioTrackSource : AudioTrackSource
    {
        public static Task<DeviceAudioTrackSource> CreateAsync() => Task.FromResult(new DeviceAudioTrackSource());
    }

    public abstract class MediaTrack
    {
        public string Name { get; internal set; }
        public Transceiver Transceiver { get; internal set; }
    }

    public abstract class LocalMediaTrack : MediaTrack, IDisposable
    {
        public bool Enabled { get; set; } = true;
        public virtual void Dispose() { }
    }

    public class LocalVideoTrackInitConfig { public string trackName; }

    public class LocalAudioTrackInitConfig { public string trackName; }

    public sealed class LocalVideoTrack : LocalMediaTrack
    {
        internal VideoTrackSource Source;

        public static LocalVideoTrack CreateFromSource(VideoTrackSource source, LocalVideoTrackInitConfig config) =>
            new LocalVideoTrack { Source = source, Name = config?.trackName };
    }

    public sealed class LocalAudioTrack : LocalMediaTrack
    {
        /// <summary>
        /// The source is dropped in this stub, so the track carries no sound, while the library's
        /// audio track carries its source's audio.
        /// </summary>
        public static LocalAudioTrack CreateFromSource(AudioTrackSource source, LocalAudioTrackInitConfig config) =>
            new LocalAudioTrack { Name = config?.trackName };
    }

    public sealed class RemoteVideoTrack : MediaTrack
    {
        public event Argb32VideoFrameDelegate Argb32VideoFrameReady;

        internal void Deliver(byte[] argb, int width, int height, int stride)
        {
            var handle = GCHandle.Alloc(argb, GCHandleType.Pinned);
            try
            {
                var frame = new Argb32VideoFrame { width = (uint)width, height = (uint)height, stride = stride, data = handle.AddrOfPinnedObject() };
                Argb32VideoFrameReady?.Invoke(in frame);
            }
            finally { handle.Free(); }
        }
    }

    public sealed class RemoteAudioTrack : MediaTrack
    {
        public bool IsOutputToDevice { get; private set; }
        /// <summary>
        /// In this stub this only records the flag, while in the library it turns playing the
        /// remote audio on the local audio device on or off.
        /// </summary>
        public void OutputToDevice(bool output) => IsOutputToDevice = output;
    }

    public class TransceiverInitSettings
    {
        public string Name { get; set; }
        public Transceiver.Direction InitialDesiredDirection { get; set; }
        public List<string> StreamIDs { get; set; }
    }

    public sealed class Transceiver
    {
        public enum Direction { SendReceive, SendOnly, ReceiveOnly, Inactive }

        internal Transceiver(MediaKind kind, int index, string name) { MediaKind = kind; MlineIndex = index; Name = name; }

        public MediaKind MediaKind { get; }
        public int MlineIndex { get; }
        public string Name { get; }
        public Direction DesiredDirection { get; set; }
        public MediaTrack RemoteTrack { get; internal set; }

        private LocalVideoTrack localVideoTrack;
        public LocalVideoTrack LocalVideoTrack
        {
            get => localVideoTrack;
            set { localVideoTrack = value; if (value != null) value.Transceiver = this; }
        }

        private LocalAudioTrack localAudioTrack;
        public LocalAudioTrack LocalAudioTrack
        {
            get => localAudioTrack;
            set { localAudioTrack = value; if (value != null) value.Transceiver = this; }
        }
    }
}
