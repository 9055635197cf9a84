/*
 * Four outcome states for a pipeline item; None is the zero default.
 */
namespace WebRTCFramework.Foundation
{
    public enum PipeLineItemStatus
    {
        None,
        Success,
        Failed,
        Cancelled
    }
}
