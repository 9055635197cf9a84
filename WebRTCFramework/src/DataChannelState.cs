/*
 * Data channel state with two values; Closed, being zero, is the default.
 */
namespace WebRTCFramework
{
    public enum DataChannelState
    {
        Closed,
        Open
    }
}
