/*
 * Contract for a single bool-returning operation named Excute.
 */
namespace WebRTCFramework.Foundation
{
    public interface ITrigger
    {
        bool Excute();
    }
}
