/*
 * Tracks a service's lifecycle as a RunState and moves it through start, pause, continue and stop
 * in two phases. Each OnBefore method checks CanTransition, raises a cancellable Before event,
 * and, unless a handler cancels, enters an intermediate state and returns true. The matching
 * OnAfter method then sets the settled state and raises the After event. A subclass should do its
 * work only when OnBefore returns true, and then call the matching OnAfter.
 */
using System;

namespace WebRTCFramework.Foundation {
    public enum RunState {
        Stop,

        Starting,
        Running,
        Stopping,

        Pause,
        Pausing,
        Continue
    }

    public abstract class ServiceBase {
        private readonly object _lock = new object();
        /// <summary>
        /// Starts as Stop, the enum's first member; volatile so State, IsRunning and IsStarted read
        /// it without the lock and still see the latest write.
        /// </summary>
        private volatile RunState _state;
        public  RunState State => _state;

        protected ServiceBase() {
        }

        /// <summary>
        /// All handlers of one event share this instance, so a later handler can clear a
        /// cancellation set by an earlier one; the final value decides.
        /// </summary>
        public class CancellableEventArgs : EventArgs {
            public CancellableEventArgs() { }
            private bool _isCancelled;
            public bool IsCancelled { get => _isCancelled; set => _isCancelled = value; }
        }



        public event EventHandler<CancellableEventArgs> BeforeStart;
        public event EventHandler                       AfterStart;
        public event EventHandler<CancellableEventArgs> BeforePause;
        public event EventHandler                       AfterPause;
        public event EventHandler<CancellableEventArgs> BeforeContinue;
        public event EventHandler                       AfterContinue;
        public event EventHandler<CancellableEventArgs> BeforeStop;
        public event EventHandler                       AfterStop;

        public bool IsRunning => _state == RunState.Running;
        /// <summary>
        /// True in every state but Stop, so Starting, Stopping, Pausing and Pause all count as
        /// started.
        /// </summary>
        public bool IsStarted => _state != RunState.Stop;

        /// <summary>
        /// Returns false without raising BeforeStart unless the state is Stop; only a true result
        /// means the state is now Starting.
        /// </summary>
        protected bool OnBeforeStart() {
            var ret = false;

            var e = default(CancellableEventArgs);
            // Handlers run while the lock is held, so other threads calling any On method wait
            // until they return.
            lock (_lock) {
                if (CanTransition(RunState.Starting)) {
                    e = new CancellableEventArgs();
                    BeforeStart?.Invoke(this, e); // 内部でstate更新を抑制したりしない
                    if (e.IsCancelled) {
                        ret = false;
                    } else {
                        Transition(RunState.Starting);
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Sets Running without consulting CanTransition, so it relies on OnBeforeStart having
        /// returned true first.
        /// </summary>
        protected void OnAfterStart() {
            lock (_lock) {
                Transition(RunState.Running);
                AfterStart?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Allowed only from Running; the state then stays Pausing, which CanTransition lets go
        /// nowhere, until OnAfterPause sets Pause.
        /// </summary>
        protected bool OnBeforePause() {
            var ret = false;

            var e = default(CancellableEventArgs);
            lock (_lock) {
                if (CanTransition(RunState.Pausing)) {
                    e = new CancellableEventArgs();
                    BeforePause?.Invoke(this, e); // 内部でstate更新を抑制したりしない
                    if (e.IsCancelled) {
                        ret = false;
                    } else {
                        Transition(RunState.Pausing);
                        ret = true;
                    }
                }
            }
            return ret;
        }

        protected void OnAfterPause() {
            lock (_lock) {
                Transition(RunState.Pause);
                AfterPause?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// CanTransition(Running) is true only from Pause, so on a running or stopped service this
        /// returns false without raising BeforeContinue.
        /// </summary>
        protected bool OnBeforeContinue() {
            var ret = false;

            var e = default(CancellableEventArgs);
            lock (_lock) {
                if (CanTransition(RunState.Running)) {
                    e = new CancellableEventArgs();
                    BeforeContinue?.Invoke(this, e); // 内部でstate更新を抑制したりしない
                    if (e.IsCancelled) {
                        ret = false;
                    } else {
                        Transition(RunState.Starting);
                        ret = true;
                    }
                }
            }
            return ret;
        }

        protected void OnAfterContinue() {
            lock (_lock) {
                Transition(RunState.Running);
                AfterContinue?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Allowed only from Running, so a paused service must return to Running before it can be
        /// stopped.
        /// </summary>
        protected bool OnBeforeStop() {
            var ret = false;

            var e = default(CancellableEventArgs);
            lock (_lock) {
                if (CanTransition(RunState.Stopping)) {
                    e = new CancellableEventArgs();
                    BeforeStop?.Invoke(this, e); // 内部でstate更新を抑制したりしない
                    if (e.IsCancelled) {
                        ret = false;
                    } else {
                        Transition(RunState.Stopping);
                        ret = true;
                    }
                }
            }
            return ret;
        }

        protected void OnAfterStop() {
            lock (_lock) {
                Transition(RunState.Stop);
                AfterStop?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// From Running, CanTransition(Starting) hits the Running case and returns false; Starting,
        /// Stopping, Pausing and Continue accept no move, so OnBefore calls fail while a step is in
        /// progress.
        /// </summary>
        private bool CanTransition(RunState nextState) {
            switch (_state) {
                case RunState.Stop:     return nextState == RunState.Starting;
                case RunState.Starting: break;
                case RunState.Running:  return nextState == RunState.Pausing || nextState == RunState.Stopping;
                case RunState.Stopping: break;

                case RunState.Pause:    return nextState == RunState.Running;
                case RunState.Continue:
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Assigns without validation; callers check CanTransition first or, in the OnAfter
        /// methods, trust the earlier OnBefore.
        /// </summary>
        private void Transition(RunState nextState) {
            if (_state != nextState) {
                _state = nextState;
            }
        }
    }
}
