/*
 * Join message carrying the room and the client, where both constructors set Type to Join.
 */
using System;

namespace WebRTCFramework.Models.Message
{
    public class MessageJoin : MessageBase
    {
        public MessageJoin()
        {
            Type = MessageType.Join;
        }
        /// <summary>
        /// Chains to this() so Type is set before Room and Client.
        /// </summary>
        public MessageJoin(RoomInfo room, ClientInfo client):this()
        {
            Room = room;
            Client = client;
        }
        public RoomInfo Room { get; set; }
        public ClientInfo Client { get; set; }
    }
}
