/*
 * Wraps one WebRTC peer connection between two clients in a room, keeping a locked list of its
 * data channels and managing which media flows are on. Local media uses the Screen, Camera and
 * Audio flags in From.WebrtcDataType: each kept flag's position in GetMediaTypes, in that fixed
 * order, is taken as the m-line index of its transceiver and track. CreateTrack and RemoveTrack
 * attach or dispose local tracks at those indices, with sources from MediaTrackSourceCenter.
 * Enable and Disable calls record bit flags for the local and remote side and mute or unmute
 * existing tracks. Close raises OnClosing, clears the channel list, then raises OnClosed once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.MixedReality.WebRTC;
using WebRTCFramework.MediaTrackSource;

namespace WebRTCFramework
{
    public class RTCPeerConnection
    {
        private RoomInfo _room;
        private ClientInfo _from;
        private ClientInfo _to;
        /// <summary>
        /// Stored and exposed only; no logic in this class reads it.
        /// </summary>
        private ClientType _clientType;
        /// <summary>
        /// Set from outside; IsConnected reads the wrapped PeerConnection, not this field.
        /// </summary>
        private IceConnectionState _peerConnectionState;
        private PeerConnection _peerConnection;
        /// <summary>
        /// Shared with the data-channel methods below; every read or write goes through a lock on
        /// this list's SyncRoot.
        /// </summary>
        private List<RTCDataChannel> _rtcDataChannels;
        /// <summary>
        /// Bit flags for local media types the user has turned off; a bit stays set even when no
        /// track exists to mute.
        /// </summary>
        private WebrtcDataType _disabledDataType;
        /// <summary>
        /// Bit flags for the remote side's media; only the Audio bit changes playback, in
        /// SwitchDataTypeEnableOther.
        /// </summary>
        private WebrtcDataType _disabledDataTypeOther;
        /// <summary>
        /// Frame rate given to the screen track source when CreateTrack builds a screen track.
        /// </summary>
        private int _screenFPS;
        /// <summary>
        /// Makes Close run its body only once; later calls return at once.
        /// </summary>
        private bool _isClosed;

        public RoomInfo Room
        {
            get => _room;
            set => _room = value;
        }

        public ClientInfo From
        {
            get => _from;
            set => _from = value;
        }

        public ClientInfo To
        {
            get => _to;
            set => _to = value;
        }

        public ClientType ClientType
        {
            get => _clientType;
            set => _clientType = value;
        }

        public IceConnectionState PeerConnectionState
        {
            get => _peerConnectionState;
            set => _peerConnectionState = value;
        }

        public bool IsConnected => _peerConnection.IsConnected;

        public PeerConnection PeerConnection
        {
            get => _peerConnection;
            set => _peerConnection = value;
        }

        private List<RTCDataChannel> RTCDataChannels
        {
            get => _rtcDataChannels;
            set => _rtcDataChannels = value;
        }

        public WebrtcDataType DisabledDataType
        {
            get => _disabledDataType;
            set => _disabledDataType = value;
        }

        public WebrtcDataType DisabledDataTypeOther
        {
            get => _disabledDataTypeOther;
            set => _disabledDataTypeOther = value;
        }

        public int ScreenFPS
        {
            get => _screenFPS;
            set => _screenFPS = value;
        }

        private bool IsClosed
        {
            get => _isClosed;
            set => _isClosed = value;
        }

        public event ClosingEventHandler OnClosing;

        public event ClosedEventHandler OnClosed;

        public event DataChannelStateChangeHandler OnDataChannelStateChange;

        public RTCPeerConnection(PeerConnection peerConnection, RoomInfo room, ClientInfo from, ClientInfo to,
            ClientType clientType)
        {
            this.PeerConnection = peerConnection;
            this.Room = room;
            this.From = from;
            this.To = to;
            this.ClientType = clientType;
            this.RTCDataChannels = new List<RTCDataChannel>();
        }


        /// <summary>
        /// Adds under the list lock. The change event is raised after the lock is released, so
        /// handlers do not run while the lock is held.
        /// </summary>
        internal void AddDataChannel(RTCDataChannel dataChannel)
        {
            lock (((ICollection) RTCDataChannels).SyncRoot)
            {
                RTCDataChannels.Add(dataChannel);
            }

            OnDataChannelStateChange?.Invoke(dataChannel);
        }

        /// <summary>
        /// Removing a channel that is not listed changes nothing, but the change event is still
        /// raised with it.
        /// </summary>
        internal void RemoveDataChannel(RTCDataChannel dataChannel)
        {
            lock (((ICollection) RTCDataChannels).SyncRoot)
            {
                RTCDataChannels.Remove(dataChannel);
            }

            OnDataChannelStateChange?.Invoke(dataChannel);
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while channels are
        /// added or removed elsewhere.
        /// </summary>
        public List<RTCDataChannel> GetRTCDataChannels()
        {
            lock (((ICollection) RTCDataChannels).SyncRoot)
            {
                return RTCDataChannels.ToList();
            }
        }

        /// <summary>
        /// Two nulls, or the same object, match. A null Room never matches a non-null room.
        /// Otherwise the result is Room.Equals(room).
        /// </summary>
        public bool CheckRoom(RoomInfo room)
        {
            if (ReferenceEquals(Room, room))
            {
                return true;
            }

            if (Room == null)
            {
                return false;
            }

            return Room.Equals(room);
        }


        /// <summary>
        /// Not locked, so two threads calling at once could both pass the IsClosed check. The event
        /// handlers are dropped after OnClosed so they run at most once, but
        /// OnDataChannelStateChange subscribers are kept.
        /// </summary>
        public void Close()
        {
            if (IsClosed) return;

            IsClosed = true;

            // Closing handlers run while the data channels are still listed, and Closed handlers
            // run after the list is cleared.
            OnClosing?.Invoke(this);

            lock (((ICollection) RTCDataChannels).SyncRoot)
            {
                RTCDataChannels.Clear();
            }

            OnClosed?.Invoke(this);

            OnClosing = null;
            OnClosed = null;
        }

        /// <summary>
        /// True when every bit of the argument is in the disabled set. For Camera|Audio with only
        /// Camera disabled, (Camera|Audio) &amp; Camera gives Camera, which is not equal to the
        /// argument, so false. A zero argument always gives true.
        /// </summary>
        public bool CheckDataTypeDisabled(WebrtcDataType webrtcDataType)
        {
            return (webrtcDataType & DisabledDataType) == webrtcDataType;
        }


        /// <summary>
        /// The flag is cleared even if the connection is down or the type was not negotiated;
        /// SwitchDataTypeEnable then does nothing, and the track is not unmuted later by this
        /// class.
        /// </summary>
        public void EnableDataType(WebrtcDataType webrtcDataType)
        {
            DisabledDataType &= ~webrtcDataType;
            SwitchDataTypeEnable(webrtcDataType, false);
        }

        public void DisableDataType(WebrtcDataType webrtcDataType)
        {
            DisabledDataType |= webrtcDataType;
            SwitchDataTypeEnable(webrtcDataType, true);
        }


        /// <summary>
        /// Expects a single flag: a combined value matches no case and nothing happens. It sets
        /// Enabled on at most one local track, the first whose transceiver's m-line index equals
        /// the type's position in GetMediaTypes; the break ends the loop after it.
        /// </summary>
        private void SwitchDataTypeEnable(WebrtcDataType webrtcDataType, bool disable)
        {
            if (!PeerConnection.IsConnected)
            {
                return;
            }

            var mediaTypes = GetMediaTypes();

            if (!mediaTypes.Contains(webrtcDataType))
            {
                return;
            }

            switch (webrtcDataType)
            {
                case WebrtcDataType.Screen:
                {
                    // ToList takes a snapshot before filtering. The index of the type is
                    // recomputed for every track checked.
                    foreach (var videoTrack in PeerConnection.LocalVideoTracks.ToList().Where(m =>
                        m.Transceiver != null && m.Transceiver.MlineIndex == mediaTypes.IndexOf(webrtcDataType)))
                    {
                        videoTrack.Enabled = !disable;
                        break;
                    }

                    break;
                }
                case WebrtcDataType.Camera:
                {
                    foreach (var videoTrack in PeerConnection.LocalVideoTracks.ToList().Where(
                        m =>
                            m.Transceiver != null && m.Transceiver.MlineIndex == mediaTypes.IndexOf(webrtcDataType)))
                    {
                        videoTrack.Enabled = !disable;
                        break;
                    }

                    break;
                }
                case WebrtcDataType.Audio:
                    foreach (var audioTrack in PeerConnection.LocalAudioTracks.ToList().Where(m =>
                        m.Transceiver != null && m.Transceiver.MlineIndex == mediaTypes.IndexOf(webrtcDataType)))
                    {
                        audioTrack.Enabled = !disable;
                        break;
                    }

                    break;
            }
        }


        /// <summary>
        /// Unlike Switch, this adds or disposes the track itself instead of muting it. Both paths
        /// repeat their own connection and type checks.
        /// </summary>
        private void ToggleDataType(WebrtcDataType webrtcDataType, bool disable)
        {
            if (!PeerConnection.IsConnected)
            {
                return;
            }

            if (disable)
            {
                RemoveTrack(webrtcDataType);
                return;
            }

            CreateTrack(webrtcDataType);
        }


        /// <summary>
        /// Does nothing unless connected, the type is in From's flags, and no local track of that
        /// type already sits on the matching m-line. This keeps a second call from replacing a live
        /// track.
        /// </summary>
        public void CreateTrack(WebrtcDataType webrtcDataType)
        {
            if (!PeerConnection.IsConnected)
            {
                return;
            }

            var mediaTypes = GetMediaTypes();

            if (!mediaTypes.Contains(webrtcDataType))
            {
                return;
            }

            // The center's camera, screen and audio sources are shared. Each branch asks for the
            // source and calls Use() before building the track, and RemoveTrack disposes the same
            // source.
            var mediaTrackSourceCenter = MediaTrackSourceCenter.GetInstance();

            if (webrtcDataType == WebrtcDataType.Camera && PeerConnection.LocalVideoTracks.Where(m =>
                m.Transceiver != null && m.Transceiver.MlineIndex == mediaTypes.IndexOf(webrtcDataType)).Any())
            {
                return;
            }

            if (webrtcDataType == WebrtcDataType.Screen && PeerConnection.LocalVideoTracks.Where(m =>
                m.Transceiver != null && m.Transceiver.MlineIndex == mediaTypes.IndexOf(webrtcDataType)).Any())
            {
                return;
            }

            if (webrtcDataType == WebrtcDataType.Audio && PeerConnection.LocalAudioTracks.Where(m =>
                m.Transceiver != null && m.Transceiver.MlineIndex == mediaTypes.IndexOf(webrtcDataType)).Any())
            {
                return;
            }


            if (webrtcDataType == WebrtcDataType.Camera)
            {
                // Picks the video transceiver at the m-line index for Camera. With From set to
                // Camera|Audio, the list is [Camera, Audio], so Camera uses index 0 and Audio uses
                // index 1. If no transceiver matches, no track is made.
                var transceiver = PeerConnection.Transceivers.Where(m =>
                    m.MediaKind == MediaKind.Video && m.MlineIndex == mediaTypes.IndexOf(webrtcDataType)).FirstOrDefault();


                if (transceiver != null)
                {
                    try
                    {
                        var cameraTrackSource = mediaTrackSourceCenter.MediaTrackSourceCamera.GetTrackSource();
                        mediaTrackSourceCenter.MediaTrackSourceCamera.Use();
                        var localVideoTrackInitConfig = new LocalVideoTrackInitConfig {
                            trackName = "camera_track"
                        };
                        var localVideoTrack =
                            LocalVideoTrack.CreateFromSource(cameraTrackSource, localVideoTrackInitConfig);

                        transceiver.LocalVideoTrack = localVideoTrack;
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            else if (webrtcDataType == WebrtcDataType.Screen)
            {
                var transceiver = PeerConnection.Transceivers.Where(m =>
                    m.MediaKind == MediaKind.Video && m.MlineIndex == mediaTypes.IndexOf(webrtcDataType)).FirstOrDefault();

                if (transceiver != null)
                {
                    // The screen source gets this connection and ScreenFPS. This branch has no
                    // try/catch, so errors here reach the caller.
                    var inputTexture2DTrackSource =
                        mediaTrackSourceCenter.MediaTrackSourceScreen.GetTrackSource(this, ScreenFPS);
                    mediaTrackSourceCenter.MediaTrackSourceScreen.Use();

                    var localVideoTrackInitConfig = new LocalVideoTrackInitConfig {
                        trackName = "screen_track"
                    };

                    var localVideoTrack =
                        LocalVideoTrack.CreateFromSource(inputTexture2DTrackSource, localVideoTrackInitConfig);

                    transceiver.LocalVideoTrack = localVideoTrack;
                }
            }
            else if (webrtcDataType == WebrtcDataType.Audio)
            {
                var transceiver = PeerConnection.Transceivers.Where(m =>
                    m.MediaKind == MediaKind.Audio && m.MlineIndex == mediaTypes.IndexOf(webrtcDataType)).FirstOrDefault();


                if (transceiver != null)
                {
                    try
                    {
                        var audioTrackSource =
                            mediaTrackSourceCenter.MediaTrackSourceAudio.GetTrackSource();
                        mediaTrackSourceCenter.MediaTrackSourceAudio.Use();
                        var localAudioTrackInitConfig = new LocalAudioTrackInitConfig {
                            trackName = "microphone_track"
                        };
                        var localAudioTrack = LocalAudioTrack.CreateFromSource(audioTrackSource, localAudioTrackInitConfig);
                        // As with the camera, a failure here leaves no microphone track and raises
                        // no error.
                        transceiver.LocalAudioTrack = localAudioTrack;
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the first local track at the type's m-line index, then disposes the matching
        /// source in the shared center. If no such track exists, the source is left alone.
        /// </summary>
        public void RemoveTrack(WebrtcDataType webrtcDataType)
        {
            if (!PeerConnection.IsConnected)
            {
                return;
            }


            var mediaTypes = GetMediaTypes();

            if (!mediaTypes.Contains(webrtcDataType))
            {
                return;
            }

            var mediaTrackSourceCenter = MediaTrackSourceCenter.GetInstance();

            if (webrtcDataType == WebrtcDataType.Camera)
            {
                var localVideoTrack = PeerConnection.LocalVideoTracks.Where(m =>
                        m.Transceiver != null && m.Transceiver.MlineIndex == mediaTypes.IndexOf(webrtcDataType))
                    .FirstOrDefault();


                if (localVideoTrack != null)
                {
                    localVideoTrack.Dispose();
                    // The center's camera source is disposed right after its track. A later
                    // CreateTrack gets a source from the center again before using it.
                    mediaTrackSourceCenter.MediaTrackSourceCamera.Dispose();
                }
            }
            else if (webrtcDataType == WebrtcDataType.Screen)
            {
                var localVideoTrack = PeerConnection.LocalVideoTracks.Where(m =>
                        m.Transceiver != null && m.Transceiver.MlineIndex == mediaTypes.IndexOf(webrtcDataType))
                    .FirstOrDefault();


                if (localVideoTrack != null)
                {
                    localVideoTrack.Dispose();

                    mediaTrackSourceCenter.MediaTrackSourceScreen.Dispose();
                }
            }
            else if (webrtcDataType == WebrtcDataType.Audio)
            {
                var localAudioTrack = PeerConnection.LocalAudioTracks.Where(m =>
                        m.Transceiver != null && m.Transceiver.MlineIndex == mediaTypes.IndexOf(webrtcDataType))
                    .FirstOrDefault();


                if (localAudioTrack != null)
                {
                    localAudioTrack.Dispose();
                    mediaTrackSourceCenter.MediaTrackSourceAudio.Dispose();
                }
            }
        }


        /// <summary>
        /// Same subset test as CheckDataTypeDisabled, but against the remote-side flags.
        /// </summary>
        public bool CheckDataTypeDisabledOther(WebrtcDataType webrtcDataType)
        {
            return (webrtcDataType & DisabledDataTypeOther) == webrtcDataType;
        }


        /// <summary>
        /// The flag changes first; only the Audio case then acts, and only while connected.
        /// </summary>
        public void EnableDataTypeOther(WebrtcDataType webrtcDataType)
        {
            DisabledDataTypeOther &= ~webrtcDataType;
            SwitchDataTypeEnableOther(webrtcDataType, false);
        }

        public void DisableDataTypeOther(WebrtcDataType webrtcDataType)
        {
            DisabledDataTypeOther |= webrtcDataType;
            SwitchDataTypeEnableOther(webrtcDataType, true);
        }


        /// <summary>
        /// Only Audio has a case: it turns device output for the first remote audio track on or off
        /// and leaves the track itself in place. Other types only change the stored flag.
        /// </summary>
        private void SwitchDataTypeEnableOther(WebrtcDataType webrtcDataType, bool disable)
        {
            switch (webrtcDataType)
            {
                case WebrtcDataType.Audio:
                    if (PeerConnection.IsConnected && PeerConnection.RemoteAudioTracks.Count() > 0)
                    {
                        PeerConnection.RemoteAudioTracks.ElementAt(0).OutputToDevice(!disable);
                    }

                    break;
            }
        }


        /// <summary>
        /// Builds a new list on each call, in the fixed order Screen, Camera, Audio, keeping those
        /// whose bits are all set in From.WebrtcDataType. A type's index in this list is its m-line
        /// index everywhere in this class. From being Screen|Audio gives [Screen, Audio], so Audio
        /// is index 1.
        /// </summary>
        public List<WebrtcDataType> GetMediaTypes()
        {
            var result = new List<WebrtcDataType>();

            foreach (WebrtcDataType webrtcDataType in new[]
                {WebrtcDataType.Screen, WebrtcDataType.Camera, WebrtcDataType.Audio})
            {
                if ((From.WebrtcDataType & webrtcDataType) != webrtcDataType)
                {
                    continue;
                }

                result.Add(webrtcDataType);
            }

            return result;
        }

        /// <summary>
        /// Raised by Close before the channel list is cleared, so handlers can still read the
        /// channels.
        /// </summary>
        public delegate void ClosingEventHandler(RTCPeerConnection sender);

        /// <summary>
        /// Raised by Close after the channel list is cleared.
        /// </summary>
        public delegate void ClosedEventHandler(RTCPeerConnection sender);

        /// <summary>
        /// Raised after a channel is added or removed, with that channel.
        /// </summary>
        public delegate void DataChannelStateChangeHandler(RTCDataChannel sender);
    }
}
