/*
 * Connection state with two values; Closed, being zero, is the default.
 */
namespace WebRTCFramework
{
    public enum ConnectState
    {
        Closed,
        Open
    }
}
