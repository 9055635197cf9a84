using System;

namespace WebRTCFramework.Foundation
{
    /// <summary>
    /// Unique, increasing 64-bit ids: milliseconds since 2020-01-01 (41 bits), a worker number (10 bits) and a
    /// sequence within the millisecond (12 bits).
    /// </summary>
    public class SnowflakeId
    {
        private static readonly DateTime Epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly SnowflakeId defaultInstance = new SnowflakeId(new Random().Next(1024));
        private readonly long workerId;
        private long lastTimestamp = -1;
        private long sequence;

        public SnowflakeId(long workerId)
        {
            // Keeps the low 10 bits, so 1025 becomes 1.
            this.workerId = workerId & 0x3ff;
        }

        public static SnowflakeId Default() => defaultInstance;

        public long NextId()
        {
            lock (this)
            {
                long timestamp = (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
                // When the clock goes back, the last timestamp is reused so that ids keep
                // increasing.
                if (timestamp < lastTimestamp) timestamp = lastTimestamp;
                if (timestamp == lastTimestamp)
                {
                    sequence = (sequence + 1) & 0xfff;
                    // After 4096 ids in one millisecond, the next millisecond is borrowed ahead of
                    // the clock.
                    if (sequence == 0) timestamp = ++lastTimestamp;
                }
                else sequence = 0;
                lastTimestamp = timestamp;
                // E.g. timestamp 1000, worker 5 and sequence 3 give 4194324483.
                return (timestamp << 22) | (workerId << 12) | sequence;
            }
        }
    }
}
