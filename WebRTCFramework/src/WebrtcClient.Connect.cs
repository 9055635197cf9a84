/*
 * Starts outgoing peer connections to a remote client, either directly or within a room. Each
 * public connect call first closes any existing connection to that client, then sends an offer
 * from a new initiator connection, unless the connection limit is already reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using WebRTCFramework.Models;
using Microsoft.MixedReality.WebRTC;
using WebRTCFramework.Models.Message;
using Newtonsoft.Json.Linq;
using System.Net.WebSockets;

namespace WebRTCFramework
{
    public partial class WebrtcClient : IDisposable
    {
        async Task<List<VideoCaptureDevice>> GetSeviceConnectedDiviceAsync()
        {
            // Lists the video capture devices the platform currently reports.
            var deviceList = (await DeviceVideoTrackSource.GetCaptureDevicesAsync()).ToList();
            return deviceList;
        }

        public async Task ConnectAsync(ClientInfo client)
        {
            var pc = GetPeerConnection(null, client);
            if (pc != null)
            {
                pc.Close();
            }
            await SendOffer(null, client);
        }

        public async Task ConnectAsync(RoomInfo room, ClientInfo client)
        {
            // Connecting to the local client itself creates no connection; listeners are told at
            // once that the state is Open.
            if (client.Equals(ClientInfo))
            {
                ConnectStateChangeHandler connect = this.ConnectStateChanged;
                connect?.Invoke(this, new ConnectStateChangeEventArgs(null, room, client, ConnectState.Open));
                return;
            }
            var pc = GetPeerConnection(room, client);
            if (pc != null)
            {
                pc.Close();
            }
            await SendOffer(room, client);
        }

        async Task SendOffer(RoomInfo room, ClientInfo client) {
            // A MaxConnectionCount of zero or less means no limit; at the limit the call returns
            // silently and sends no offer.
            if (MaxConnectionCount > 0 && PeerConnections.Count >= MaxConnectionCount) { return; }
            var pc = await CreatePeerConnection(room, client, ClientType.Initiator);
            // If CreateOffer returns false, the new connection is closed again.
            if (!pc.PeerConnection.CreateOffer())
            {
                pc.Close();
            }
        }
    }
}
