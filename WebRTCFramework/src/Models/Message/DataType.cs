/*
 * Tags message data; separate from the Request/Response DataType in Server.Handler.
 */
namespace WebRTCFramework.Models.Message
{
    public enum DataType
    {
        Offer,
        Answer,
        Candidate,
        Text
    }
}
