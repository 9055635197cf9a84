/*
 * Runs a polling loop that, while the service is running, asks the registered triggers whether to
 * fire and calls the subclass's Process when one does. StartAsync creates a ManualResetEvent and
 * launches Watch, either on a dedicated STA thread or as a long-running task. PauseAsync,
 * ContinueAsync and StopAsync steer that loop by resetting or setting the event, then poll State
 * every 10 ms. State and the OnBefore/OnAfter hooks come from ServiceBase; they gate each call and
 * decide when the loop ends. With Throttle on, Process goes through a lock so only one run
 * executes at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WebRTCFramework.Foundation
{
    /// <summary>Trigger service using C# Task. A trigger based service that use task to trigger registered delegate. </summary>
    public abstract class TriggerService : ServiceBase, IDisposable
    {
        /// <summary>Whether to throttle the thread.</summary>
        protected bool Throttle { get; set; }

        /// <summary>Trigger list.</summary>
        public List<ITrigger> Triggers { get; set; }

        /// <summary>Is thread dedicated to STA thread.</summary>
        protected bool IsSTAThread { get; set; }

        /// <summary>[Internal]</summary>
        protected CancellationToken CancellationToken { get; set; }

        /// <summary>[Internal]</summary>
        private ManualResetEvent ManualResetEvent { get; set; }

        /// <summary>Run Interval</summary>
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// Guards ProcessInner; _isProcessing is true only while Process runs inside this lock.
        /// </summary>
        private readonly object _lock = new object();
        private bool _isProcessing;

        /// <summary>
        /// Process executed when a trigger fires
        /// </summary>
        public abstract void Process();

        /// <summary>
        /// Constructor
        /// </summary>
        public TriggerService()
        {
            // On by default, so a Process call that overlaps a running one is skipped rather than
            // run concurrently.
            Throttle = true;

            Triggers = new List<ITrigger>();
            // Ten milliseconds is under the one-second threshold in Watch, so the default wait
            // between passes uses Thread.Sleep.
            Interval = TimeSpan.FromMilliseconds(10);
        }

        private async Task StartAsyncInner()
        {
            try
            {
                if (IsSTAThread)
                {
                    // The STA path passes the caller's token so that cancellation can abort the
                    // dedicated thread.
                    await StartSTATask<object>(RunWatch, CancellationToken);
                }
                else
                {
                    // This path passes CancellationToken.None and relies on Watch checking the
                    // token itself. StartNew with an async delegate returns a task of a task, and
                    // Unwrap gives a task that completes only when the Watch loop ends.
                    await Task.Factory.StartNew(Watch, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default).Unwrap();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs whether Watch ends normally, by cancellation or by exception.
                OnAfterStop();
            }
        }

        /// <summary>
        /// Start process(Async)
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token / Task.WhenAny()</param>
        public async Task StartAsync(CancellationToken cancellationToken = default)
        {
            if (!OnBeforeStart()) return;

            CancellationToken = cancellationToken;
            // Created signaled, so Watch does not block until PauseAsync resets it. PauseAsync and
            // ContinueAsync use the event without a null check, so StartAsync must run first.
            ManualResetEvent = new ManualResetEvent(true);

            try
            {
                var task = StartAsyncInner();
                // The inner task is not awaited directly. This poll returns once State leaves
                // Running, the loop task completes or the token is cancelled, checking every 10
                // ms.
                var arrangement = Task.Run(() =>
                {
                    while (true)
                    {
                        if (State != RunState.Running) break;
                        if (task.IsCompleted) break;
                        if (cancellationToken.IsCancellationRequested) break;
                        System.Threading.Thread.Sleep(10);
                    }
                });

                await arrangement;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stop process(Async)
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token / Task.WhenAny()</param>
        public async Task StopAsync(CancellationToken cancellationToken = default)
        {
            if (!OnBeforeStop()) return;

            // Setting the event releases a Watch loop blocked in WaitOne while paused, so it can
            // re-check State.
            ManualResetEvent?.Set();

            var arrangement = Task.Run(() =>
            {
                while (true)
                {
                    if (State != RunState.Stop) break;
                    if (cancellationToken.IsCancellationRequested) break;
                    System.Threading.Thread.Sleep(10);
                }
            });

            await arrangement;
        }

        /// <summary>
        /// Pause Thread(Async)
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token / Task.WhenAny()</param>
        public async Task PauseAsync(CancellationToken cancellationToken = default)
        {
            if (!OnBeforePause()) return;

            // Once Watch sees Pausing, it blocks on this event until ContinueAsync or StopAsync
            // sets it.
            ManualResetEvent.Reset();

            var arrangement = Task.Run(() =>
            {
                while (true)
                {
                    if (State != RunState.Pause) break;
                    if (cancellationToken.IsCancellationRequested) break;
                    System.Threading.Thread.Sleep(10);
                }
            });

            await arrangement;
        }

        /// <summary>
        /// Continue Thread(Async)
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token / Task.WhenAny()</param>
        public async Task ContinueAsync(CancellationToken cancellationToken = default)
        {
            if (!OnBeforeContinue()) return;

            ManualResetEvent.Set();

            var arrangement = Task.Run(() =>
            {
                while (true)
                {
                    if (State != RunState.Running) break;
                    if (cancellationToken.IsCancellationRequested) break;
                    System.Threading.Thread.Sleep(10);
                }
            });

            await arrangement;
        }

        /// <summary>
        /// Process internal
        /// </summary>
        private void ProcessInner()
        {
            // The unlocked check lets a second caller return at once instead of queueing on the
            // lock. The check inside the lock catches callers that passed this one at the same
            // moment.
            if (_isProcessing)
            {
                return;
            }

            lock (_lock)
            {
                if (_isProcessing)
                {
                    return;
                }

                _isProcessing = true;

                try
                {
                    Process();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Cleared in finally, so an exception from Process does not leave every later
                    // pass skipped.
                    _isProcessing = false;
                }
            }
        }

        /// <summary>
        /// Watch loop  internal
        /// </summary>
        private async Task Watch()
        {
            OnAfterStart();

            while ((State == RunState.Running || State == RunState.Pausing) && !CancellationToken.IsCancellationRequested)
            {
                if (State == RunState.Pausing)
                {
                    OnAfterPause();
                    // Blocks the loop thread until the event is set; cancelling the token alone
                    // does not release it.
                    ManualResetEvent.WaitOne();
                    OnAfterContinue();
                }

                // Any stops at the first trigger whose Excute returns true. With triggers A and B,
                // if A fires, B is not evaluated in that pass.
                if (Triggers.Any(m => m.Excute()))
                {
                    if (Throttle)
                    {
                        ProcessInner();
                    }
                    else
                    {
                        Process();
                    }
                }

                // Only intervals above one second use the cancellable Task.Delay. For example, a
                // 5-second delay ends early on cancellation, and the ignored exception lets the
                // loop condition see the token and exit. A 10 ms wait sleeps without being
                // interruptible.
                if (Interval > TimeSpan.FromSeconds(1))
                {
                    try
                    {
                        await Task.Delay(Interval, CancellationToken);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    Thread.Sleep(Interval);
                }
            }
        }

        /// <summary>
        /// [Internal]
        /// </summary>
        private Task<T> StartSTATask<T>(Func<T> func, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<T>();
            var thread = new Thread(() =>
            {
                try
                {
                    tcs.TrySetResult(func());
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                }
            });

            thread.SetApartmentState(ApartmentState.STA);
            // On cancellation, the thread is aborted if it is still alive and any exception from
            // Abort is ignored. The task is then marked canceled; TrySetCanceled does nothing if
            // the thread already completed it.
            cancellationToken.Register(() =>
            {
                try
                {
                    if (thread.IsAlive)
                    {
                        thread.Abort();
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    tcs.TrySetCanceled();
                }
            });

            thread.Start();

            return tcs.Task;
        }

        /// <summary>
        /// Dispose Resource
        /// </summary>
        public virtual void Dispose()
        {
            // The event is null until StartAsync runs, hence the null-conditional call.
            ManualResetEvent?.Dispose();
        }

        /// <summary>
        /// [Internal]
        /// </summary>
        private object RunWatch()
        {
            // Blocks the STA thread until Watch finishes. A raw thread has no synchronization
            // context, so after an await in Watch the rest of the loop continues on a pool thread
            // while this thread waits.
            Watch().Wait();

            return null;
        }
    }
}
