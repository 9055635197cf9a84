/*
 * Lists the two roles a client can take: Initiator or Target.
 */
namespace WebRTCFramework
{
    public enum ClientType
    {
        Initiator,
        Target,
    }
}
