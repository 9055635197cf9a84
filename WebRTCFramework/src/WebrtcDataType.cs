/*
 * Bit flags that combine; for example, Screen | Audio gives 4 + 16 = 20.
 */
using System;

namespace WebRTCFramework
{
    [Flags]
    public enum WebrtcDataType
    {
        None = 1,
        Data = 2,
        Screen = 4,
        Camera = 8,
        Audio = 16,
    }
}
