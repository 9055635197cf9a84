/*
 * Leave message carrying the room and the client, where both constructors set Type to Leave.
 */
using System;

namespace WebRTCFramework.Models.Message
{
    public class MessageLeave : MessageBase
    {
        public MessageLeave()
        {
            Type = MessageType.Leave;
        }
        /// <summary>
        /// Chains to this() so Type is set before Room and Client.
        /// </summary>
        public MessageLeave(RoomInfo room, ClientInfo client) : this()
        {
            Room = room;
            Client = client;
        }
        public RoomInfo Room { get; set; }
        public ClientInfo Client { get; set; }
    }
}
