/*
 * Five kinds a transport data pack can have; Text is value zero.
 */
namespace WebRTCFramework.Transport
{
    public enum DatapackType
    {
        Text,
        Binary,
        Request,
        Response,
        HeartBeat
    }
}
