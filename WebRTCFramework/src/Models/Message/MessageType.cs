/*
 * Five message kinds; Any has value zero, so it is the default.
 */
namespace WebRTCFramework.Models.Message
{
    public enum MessageType
    {
        Any,
        Join,
        Leave,
        Call,
        Target
    }
}
