using System;
using System.Threading;
using Microsoft.MixedReality.WebRTC;

namespace WebRTCFramework.MediaTrackSource
{
    /// <summary>
    /// Each subclass keeps its own use count, but the semaphore is static per closed generic type,
    /// so every source built on the same T shares one lock.
    /// </summary>
    public abstract class MediaTrackSourceBase<T> where T : IDisposable
    {
        /// <summary>
        /// 避免Using的时候产生的多线程问题
        /// </summary>
        protected static SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// 数量计数，当位0时，会被释放
        /// </summary>
        protected int _useCount;

        /// <summary>
        /// VideoTrackSource资源
        /// </summary>
        private T _trackSource;
        /// <summary>
        /// 获取Track
        /// </summary>
        public T TrackSource
        {
            get { return _trackSource; }
            protected set { _trackSource = value; }
        }


        /// <summary>
        /// 引用一次
        /// </summary>
        public void Use()
        {
            // Only the count changes here; a source is created lazily by its subclass, not by Use.
            Interlocked.Increment(ref _useCount);
        }


        /// <summary>
        /// 释放一次引用
        /// </summary>
        void Free()
        {
            Interlocked.Decrement(ref _useCount);
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        {
            Free();
            // The count is read again after the decrement, so two callers releasing at once can
            // both see zero; the null check under the lock keeps the source from being disposed
            // twice, and the count is read once more there, so a Use that came in meanwhile keeps it.
            switch (_useCount)
            {
                case 0:
                    //当没有其他对象引用时，把资源释放
                    _semaphore.Wait();
                    try
                    {
                        if (_useCount == 0 && TrackSource != null)
                        {
                            TrackSource.Dispose();
                            // Clearing the field lets the next request open a fresh source instead
                            // of handing out a disposed one.
                            TrackSource = default(T);
                        }
                        return;
                    }
                    finally
                    {
                        _semaphore.Release();
                    }
                case int i when (i > 0):
                    //当有其他对象引用时，正常退出
                    return;
                // Reaching below zero means Dispose ran more times than Use; the count stays
                // negative afterwards.
                case int i when (i < 0):
                    //当引用数小于0时，抛出异常
                    throw new ArgumentOutOfRangeException("MediaTrackSourceBase计数异常");
            }
        }
    }
}
