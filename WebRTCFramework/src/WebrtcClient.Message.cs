/*
 * Takes a raw signalling string, deserializes it with MessageConverter into a typed message and
 * dispatches on its Type. Join, leave and call messages go to their handlers, while target
 * messages carry an SDP offer, an SDP answer or an ICE candidate for the peer found by room and
 * sender. Input that cannot be parsed, or that parses to null, is dropped without notice. An offer
 * closes any existing peer for that sender and creates a new one before it applies the remote
 * description and creates an answer. Answers and candidates are ignored when no peer exists for
 * the sender.
 */
using System;
using Microsoft.MixedReality;
using WebRTCFramework.Models.Message;
using WebRTCFramework.Models.Json;
using Newtonsoft.Json;
using Microsoft.MixedReality.WebRTC;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace WebRTCFramework
{
    public partial class WebrtcClient
    {
        /// <summary>
        /// The join, call, offer and answer paths are awaited, so the returned task completes only
        /// after them, while leave and candidate handling run synchronously.
        /// </summary>
        private async Task OnSignalingSendMessage(string data)
        {
            MessageBase processMessage = null;
            try
            {
                // Any deserialization exception ends processing without rethrowing, so malformed
                // text from the server reaches no handler.
                processMessage = JsonConvert.DeserializeObject<MessageBase>(data, new MessageConverter());
            }
            catch (Exception)
            {
                return;
            }
            if (processMessage == null)
            {
                return;
            }
            if (processMessage.Type == MessageType.Join)
            {
                MessageJoin m = processMessage as MessageJoin;
                // A join is acted on only when both Room and Client are present; otherwise it is
                // dropped.
                if (m != null && m.Room != null)
                {
                    if (m.Client != null)
                    {
                        await HandleJoin(m.Room, m.Client);
                    }
                }
                return;
            }
            if (processMessage.Type == MessageType.Leave)
            {
                MessageLeave m = processMessage as MessageLeave;
                if (m != null && m.Room != null && m.Client != null)
                {
                    HandleLeave(m.Room, m.Client);
                }
                return;
            }

            if (processMessage.Type == MessageType.Call)
            {
                MessageCall m = processMessage as MessageCall;
                // To must be non-null, but only From is passed on, so HandleCall receives the
                // calling client.
                if (m != null && m.From != null && m.To != null)
                {
                    await HandleCall(m.From);
                }
                return;
            }


            if (processMessage.Type == MessageType.Target)
            {
                MessageTarget m = processMessage as MessageTarget;

                switch (m.DataType)
                {
                    // Text payloads are accepted but cause no action here.
                    case DataType.Text:
                        break;
                    case DataType.Offer:
                        {
                            JObject datas = JObject.FromObject(m.Data);
                            var peer = GetPeerConnection(m.Room, m.From);
                            // A repeated offer from the same room and sender closes the previous
                            // connection before a replacement is created.
                            if (peer != null)
                            {
                                peer.Close();
                            }

                            // The peer is created as the Target side because this client received
                            // the offer.
                            peer = await CreatePeerConnection(m.Room, m.From, ClientType.Target);

                            var sdpOffer = new SdpMessage
                            {
                                Type = SdpMessageType.Offer,
                                Content = datas["sdp"].ToString()
                            };

                            try
                            {
                                // The offer must be set as the remote description before
                                // CreateAnswer, since the answer is generated to match it; if
                                // either step throws, the new peer is closed.
                                await peer.PeerConnection.SetRemoteDescriptionAsync(sdpOffer);
                                peer.PeerConnection.CreateAnswer();
                            }
                            catch
                            {
                                peer.Close();
                            }

                        }
                        break;
                    case DataType.Answer:
                        {
                            JObject datas = JObject.FromObject(m.Data);
                            var peer = GetPeerConnection(m.Room, m.From);
                            // An answer with no matching peer is discarded.
                            if (peer == null)
                            {
                                break;
                            }
                            var sdpAnswer = new SdpMessage
                            {
                                Type = SdpMessageType.Answer,
                                Content = datas["sdp"].ToString()
                            };
                            
                            // A failure to apply the answer is swallowed, and the peer is left in
                            // whatever state it reached.
                            try
                            {
                                await peer.PeerConnection.SetRemoteDescriptionAsync(sdpAnswer);
                            }
                            catch
                            {
                            }
                        }
                        break;
                    case DataType.Candidate: {
                            JObject datas = JObject.FromObject(m.Data);
                            var peer = GetPeerConnection(m.Room, m.From);
                            if (peer == null)
                            {
                                break;
                            }
                            // The fields are read from the JSON keys sdpMid, sdpMLineIndex and
                            // candidate; the index is converted to int, so 0 refers to the first
                            // media section of the SDP.
                            var iceCandidate = new IceCandidate
                            {
                                SdpMid = datas["sdpMid"].ToString(),
                                SdpMlineIndex = datas["sdpMLineIndex"].Value<int>(),
                                Content = datas["candidate"].ToString()
                            };

                            peer.PeerConnection.AddIceCandidate(iceCandidate);
                        }
                        break;
                }
            }


        }
    }
}
