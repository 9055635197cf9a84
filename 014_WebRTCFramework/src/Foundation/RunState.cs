namespace WebRTCFramework.Foundation
{
    /// <summary>
    /// The numbers are set explicitly, so reordering members keeps each one's value; changing a
    /// number changes what any stored value means.
    /// </summary>
    public enum RunState
    {
        Stop = 0,
        Pause = 1,
        Starting = 2,
        Running = 3,
        Stopping = 4,
        Pausing = 5
    }
}
