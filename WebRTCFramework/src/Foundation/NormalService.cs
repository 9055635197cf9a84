/*
 * Runs a subclass's Process work inside a start/stop lifecycle driven by hooks inherited from
 * ServiceBase. Start goes on only when OnBeforeStart returns true, then calls OnAfterStart. It
 * runs Process either guarded or directly, depending on Throttle, and ends with the stop hooks
 * unless ManualStop is set. With ManualStop set, Stop calls OnAfterStop instead.
 */
using System;
using System.Threading;

namespace WebRTCFramework.Foundation
{
    public abstract class NormalService : ServiceBase
    {
        /// <summary>
        /// Defaults to true, so Process runs through ProcessInner's single-runner guard unless a
        /// subclass turns it off.
        /// </summary>
        protected bool Throttle { get; set; } = true;
        protected CancellationToken CancellationToken { get; set; }
        public bool ManualStop { get; protected set; }

        private bool _isProcessing;
        private readonly object _lock = new object();

        public abstract void Process();

        public void SetCancellationToken(CancellationToken cancellationToken) => CancellationToken = cancellationToken;

        public void ThrowExceptionIfNoCancellationToken()
        {
            // An unset token property holds the default value, which equals
            // CancellationToken.None.
            if (CancellationToken == CancellationToken.None)
            {
                throw new InvalidOperationException("please call SetCancellationToken on BeforeStart");
            }
        }

        public void Start()
        {
            if (!OnBeforeStart())
            {
                return;
            }

            OnAfterStart();

            if (Throttle)
            {
                ProcessInner();
            }
            else
            {
                Process();
            }

            // With ManualStop set, Start returns right after Process and leaves the stop hooks to
            // Stop.
            if (ManualStop)
            {
                return;
            }

            OnBeforeStop();
            OnAfterStop();
        }

        public void Stop()
        {
            if (!OnBeforeStop())
            {
                return;
            }

            if (ManualStop)
            {
                OnAfterStop();
            }
        }

        private void ProcessInner()
        {
            // This unlocked check lets a caller return at once instead of waiting on the lock
            // while another run is in progress.
            if (_isProcessing)
            {
                return;
            }

            var lockTaken = false;
            try
            {
                Monitor.Enter(_lock, ref lockTaken);

                if (_isProcessing)
                {
                    return;
                }

                _isProcessing = true;

                try
                {
                    Process();
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    // Cleared in finally so that a Process that throws does not leave the flag set
                    // and skip every later run.
                    _isProcessing = false;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_lock);
                }
            }
        }
    }
}
