// Stand-in for Microsoft.MixedReality.WebRTC (a native Windows library no registry serves), with the members
// WebRTCFramework calls: an in-process loopback. Two peers in one process find each other through the SDP text
// that travels over the project's own signalling ("id:<peer>" plus one line per transceiver and data channel); once
// the answer is applied, data-channel bytes and video frames are handed across in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.MixedReality.WebRTC
{
    public class PeerConnectionConfiguration { }

    public enum IceConnectionState { New, Checking, Connected, Completed, Failed, Disconnected, Closed }

    public enum SdpMessageType { Offer, Answer }

    public class SdpMessage
    {
        public SdpMessageType Type { get; set; }
        public string Content { get; set; }
    }

    public class IceCandidate
    {
        public string SdpMid { get; set; }
        public int SdpMlineIndex { get; set; }
        public string Content { get; set; }
    }

    public sealed class DataChannel
    {
        public enum ChannelState { Connecting, Open, Closing, Closed }

        public delegate void BufferingChangedDelegate(ulong previous, ulong current, ulong limit);

        internal DataChannel(string label) { Label = label; }

        public string Label { get; }
        public ChannelState State { get; private set; } = ChannelState.Connecting;
        internal DataChannel Peer;
        private readonly object order = new object();

        public event Action StateChanged;
        public event BufferingChangedDelegate BufferingChanged;
        public event Action<byte[]> MessageReceived;

        internal void SetState(ChannelState state)
        {
            if (State == state) return;
            State = state;
            StateChanged?.Invoke();
        }

        /// <summary>Hands a copy of the bytes to the peer's channel, in order.</summary>
        public void SendMessage(byte[] message)
        {
            var peer = Peer;
            if (State != ChannelState.Open || peer == null) throw new InvalidOperationException("The data channel is not open");
            // These figures are fixed, where the library reports how much data is actually
            // buffered.
            BufferingChanged?.Invoke(0, 0, 16384);
            lock (order) peer.MessageReceived?.Invoke((byte[])message.Clone());
        }
    }

    public delegate void IceStateChangedDelegate(IceConnectionState newState);
    public delegate void LocalSdpReadyToSendDelegate(SdpMessage message);
    public delegate void IceCandidateReadytoSendDelegate(IceCandidate candidate);
    public delegate void DataChannelAddedDelegate(DataChannel channel);
    public delegate void TransceiverAddedDelegate(Transceiver transceiver);
    public delegate void VideoTrackAddedDelegate(RemoteVideoTrack track);
    public delegate void AudioTrackAddedDelegate(RemoteAudioTrack track);
    public delegate void VideoTrackRemovedDelegate(Transceiver transceiver, RemoteVideoTrack track);
    public delegate void AudioTrackRemovedDelegate(Transceiver transceiver, RemoteAudioTrack track);

    public class PeerConnection : IDisposable
    {
        private static readonly Dictionary<string, PeerConnection> registry = new Dictionary<string, PeerConnection>();
        private readonly string id = Guid.NewGuid().ToString("N");
        private readonly List<Transceiver> transceivers = new List<Transceiver>();
        private readonly List<DataChannel> channels = new List<DataChannel>();
        private readonly List<RemoteAudioTrack> remoteAudioTracks = new List<RemoteAudioTrack>();
        private PeerConnection peer;
        private Timer videoPump;

        public event IceStateChangedDelegate IceStateChanged;
        public event LocalSdpReadyToSendDelegate LocalSdpReadytoSend;
        public event IceCandidateReadytoSendDelegate IceCandidateReadytoSend;
        public event DataChannelAddedDelegate DataChannelAdded;
        public event TransceiverAddedDelegate TransceiverAdded;
        public event Action RenegotiationNeeded;
        public event VideoTrackAddedDelegate VideoTrackAdded;
        public event AudioTrackAddedDelegate AudioTrackAdded;
        public event VideoTrackRemovedDelegate VideoTrackRemoved;
        public event AudioTrackRemovedDelegate AudioTrackRemoved;

        public bool IsConnected { get; private set; }

        public IReadOnlyList<Transceiver> Transceivers { get { lock (transceivers) return transceivers.ToList(); } }
        public IEnumerable<LocalVideoTrack> LocalVideoTracks => Transceivers.Select(t => t.LocalVideoTrack).Where(t => t != null);
        public IEnumerable<LocalAudioTrack> LocalAudioTracks => Transceivers.Select(t => t.LocalAudioTrack).Where(t => t != null);
        public IEnumerable<RemoteAudioTrack> RemoteAudioTracks { get { lock (remoteAudioTracks) return remoteAudioTracks.ToList(); } }

        public Task InitializeAsync(PeerConnectionConfiguration config = null)
        {
            // The configuration is ignored. Registering the id is all that lets another peer's SDP
            // find this one, whereas the library sets up ICE from the configuration.
            lock (registry) registry[id] = this;
            return Task.CompletedTask;
        }

        public Task<DataChannel> AddDataChannelAsync(string label, bool ordered, bool reliable)
        {
            // ordered and reliable are ignored. Every message arrives, in order, because it is
            // handed over in memory.
            var channel = new DataChannel(label);
            lock (channels) channels.Add(channel);
            return Task.FromResult(channel);
        }

        public Transceiver AddTransceiver(MediaKind mediaKind, TransceiverInitSettings settings = null)
        {
            lock (transceivers)
            {
                var transceiver = new Transceiver(mediaKind, transceivers.Count, settings?.Name) { DesiredDirection = settings?.InitialDesiredDirection ?? Transceiver.Direction.SendReceive };
                transceivers.Add(transceiver);
                return transceiver;
            }
        }

        private string Describe()
        {
            var lines = new List<string> { "id:" + id };
            lines.AddRange(Transceivers.Select(t => "m:" + t.MediaKind + ":" + t.Name));
            lock (channels) lines.AddRange(channels.Select(c => "dc:" + c.Label));
            return string.Join("\n", lines);
        }

        /// <summary>Raises LocalSdpReadytoSend and one candidate on another thread, as the native library does.</summary>
        private bool Announce(SdpMessageType type)
        {
            var sdp = new SdpMessage { Type = type, Content = Describe() };
            Task.Run(() =>
            {
                LocalSdpReadytoSend?.Invoke(sdp);
                IceCandidateReadytoSend?.Invoke(new IceCandidate { SdpMid = "0", SdpMlineIndex = 0, Content = "candidate:1 1 udp 1 127.0.0.1 9 typ host loopback " + id });
            });
            return true;
        }

        public bool CreateOffer() => Announce(SdpMessageType.Offer);

        public bool CreateAnswer() => Announce(SdpMessageType.Answer);

        /// <summary>
        /// Candidates are dropped because peers meet through the SDP id alone. The library passes
        /// them to ICE.
        /// </summary>
        public void AddIceCandidate(IceCandidate candidate) { }

        public Task SetRemoteDescriptionAsync(SdpMessage message)
        {
            var lines = message.Content.Split('\n');
            PeerConnection remote;
            lock (registry) registry.TryGetValue(lines[0].Substring(3), out remote);
            if (remote == null) throw new InvalidOperationException("Unknown peer in the SDP");
            peer = remote;
            if (message.Type == SdpMessageType.Offer)
            {
                var media = lines.Where(l => l.StartsWith("m:")).Select(l => l.Split(':')).ToList();
                for (int i = 0; i < media.Count; i++)
                {
                    Transceiver transceiver;
                    lock (transceivers)
                    {
                        if (i < transceivers.Count) continue;
                        transceiver = new Transceiver((MediaKind)Enum.Parse(typeof(MediaKind), media[i][1]), i, media[i][2]);
                        transceivers.Add(transceiver);
                    }
                    TransceiverAdded?.Invoke(transceiver);
                }
                foreach (var label in lines.Where(l => l.StartsWith("dc:")).Select(l => l.Substring(3)))
                {
                    var channel = new DataChannel(label);
                    lock (channels) channels.Add(channel);
                    DataChannelAdded?.Invoke(channel);
                }
            }
            else
            {
                remote.peer = this;
                // Both sides reach Connected here, as soon as the answer is applied, with no
                // candidate exchange as in the library.
                Connect(remote);
            }
            return Task.CompletedTask;
        }

        /// <summary>The offerer (this) and the answerer meet: channels paired by label and opened, tracks announced,
        /// frames pumped five times a second.</summary>
        private void Connect(PeerConnection answerer)
        {
            foreach (var side in new[] { this, answerer })
            {
                side.IsConnected = true;
                side.IceStateChanged?.Invoke(IceConnectionState.Checking);
                side.IceStateChanged?.Invoke(IceConnectionState.Connected);
            }
            List<DataChannel> mine, theirs;
            lock (channels) mine = channels.ToList();
            lock (answerer.channels) theirs = answerer.channels.ToList();
            foreach (var channel in mine)
            {
                var other = theirs.FirstOrDefault(c => c.Label == channel.Label);
                if (other == null) continue;
                channel.Peer = other;
                other.Peer = channel;
            }
            foreach (var channel in mine.Concat(theirs).Where(c => c.Peer != null)) channel.SetState(DataChannel.ChannelState.Open);
            AnnounceTracks(this, answerer);
            AnnounceTracks(answerer, this);
            videoPump = new Timer(_ => { Pump(this, answerer); Pump(answerer, this); }, null, 200, 200);
        }

        private static void AnnounceTracks(PeerConnection sender, PeerConnection receiver)
        {
            foreach (var local in sender.Transceivers)
            {
                var target = receiver.Transceivers.FirstOrDefault(t => t.MlineIndex == local.MlineIndex);
                if (target == null) continue;
                if (local.LocalVideoTrack != null && !(target.RemoteTrack is RemoteVideoTrack))
                {
                    var track = new RemoteVideoTrack { Name = local.LocalVideoTrack.Name, Transceiver = target };
                    target.RemoteTrack = track;
                    receiver.VideoTrackAdded?.Invoke(track);
                }
                if (local.LocalAudioTrack != null && !(target.RemoteTrack is RemoteAudioTrack))
                {
                    var track = new RemoteAudioTrack { Name = local.LocalAudioTrack.Name, Transceiver = target };
                    target.RemoteTrack = track;
                    lock (receiver.remoteAudioTracks) receiver.remoteAudioTracks.Add(track);
                    receiver.AudioTrackAdded?.Invoke(track);
                }
            }
        }

        private static void Pump(PeerConnection sender, PeerConnection receiver)
        {
            if (!sender.IsConnected || !receiver.IsConnected) return;
            foreach (var local in sender.Transceivers.Where(t => t.LocalVideoTrack != null && t.LocalVideoTrack.Enabled))
            {
                var remote = receiver.Transceivers.FirstOrDefault(t => t.MlineIndex == local.MlineIndex)?.RemoteTrack as RemoteVideoTrack;
                if (remote == null) continue;
                try { local.LocalVideoTrack.Source?.RequestFrame(remote.Deliver); }
                catch (Exception) { }
            }
        }

        public void Close()
        {
            if (!IsConnected && peer == null) return;
            IsConnected = false;
            videoPump?.Dispose();
            List<DataChannel> mine;
            lock (channels) mine = channels.ToList();
            foreach (var channel in mine)
            {
                channel.SetState(DataChannel.ChannelState.Closed);
                channel.Peer?.SetState(DataChannel.ChannelState.Closed);
            }
            IceStateChanged?.Invoke(IceConnectionState.Closed);
            var other = peer;
            peer = null;
            lock (registry) registry.Remove(id);
            if (other != null && other.IsConnected)
            {
                other.IsConnected = false;
                other.videoPump?.Dispose();
                other.IceStateChanged?.Invoke(IceConnectionState.Disconnected);
            }
        }

        public void Dispose() => Close();
    }
}
