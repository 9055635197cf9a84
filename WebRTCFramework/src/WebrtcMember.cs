/*
 * Pairs a client with the room it belongs to, as a plain holder whose constructor assigns both
 * through their settable properties without checking either for null.
 */
namespace WebRTCFramework
{
    public class WebrtcMember
    {
        private RoomInfo mRoom;
        private ClientInfo mClient;

        public WebrtcMember(RoomInfo room, ClientInfo client) {
            Room = room;
            Client = client;
        }

        #region Property
        // 用于获取该Client映射到的Room
        public RoomInfo Room
        {
            get { return mRoom; }
            set { mRoom = value; }
        }

        // 用于获取该Client
        public ClientInfo Client
        {
            get { return mClient; }
            set { mClient = value; }
        }
        #endregion
    }
}
