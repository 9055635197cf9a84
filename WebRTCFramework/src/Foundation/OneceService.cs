/*
 * Runs one Process call for a service on its own thread, and lets callers await start and stop by
 * polling State every 10 ms. The thread is an STA thread or a long-running pool task. StartAsync
 * calls OnBeforeStart, stores the token and launches StartAsyncInner without awaiting it.
 * StartAsyncInner runs Watch, which calls OnAfterStart and then Process, optionally through a
 * lock-guarded gate, and OnAfterStop runs when the inner work ends. StopAsync polls until State is
 * Stop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WebRTCFramework.Foundation
{
    public abstract class OneceService : ServiceBase
    {
        private readonly object _lock = new object();
        /// <summary>
        /// Read outside the lock for a fast return and checked again inside it, so a call that
        /// finds a Process already running returns without starting another.
        /// </summary>
        private bool _isProcessing;

        public abstract void Process();

        /// <summary>
        /// Set to true by the constructor; when false, Watch calls Process directly and skips the
        /// gate.
        /// </summary>
        protected bool Throttle { get; set; }

        protected bool IsSTAThread { get; set; }

        protected CancellationToken CancellationToken { get; set; }

        /// <summary>
        /// When true, the inner task stays alive after Process returns until State leaves Running
        /// and Pausing or the token is cancelled, so OnAfterStop is delayed until then.
        /// </summary>
        public bool ManualStop { get; protected set; }

        public OneceService()
        {
            Throttle = true;
        }

        private async Task StartAsyncInner()
        {
            try
            {
                if (IsSTAThread)
                {
                    await StartSTATask<object>(() =>
                    {
                        Watch();
                        return null;
                    }, CancellationToken);
                }
                else
                {
                    // CancellationToken.None is passed here, so cancellation does not stop Watch
                    // from starting on this branch, while the STA branch registers the token.
                    await Task.Factory.StartNew(() =>
                    {
                        Watch();
                    }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
                }

                if (ManualStop)
                {
                    await Task.Run(() =>
                    {
                        while (State == RunState.Running || State == RunState.Pausing)
                        {
                            CancellationToken cancellationToken = CancellationToken;
                            if (cancellationToken.IsCancellationRequested)
                            {
                                break;
                            }
                            Thread.Sleep(10);
                        }
                    }, CancellationToken);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                OnAfterStop();
            }
        }

        /// <summary>
        /// 啟動服務
        /// </summary>
        public async Task StartAsync(CancellationToken cancellationToken = default)
        {
            if (OnBeforeStart())
            {
                CancellationToken = cancellationToken;
                try
                {
                    // Returns once State reaches Running, so Process may still be executing;
                    // checking task.IsCompleted ends the wait when Watch finishes or throws before
                    // State ever becomes Running.
                    Task task = StartAsyncInner();
                    await Task.Run(() =>
                    {
                        while (State != RunState.Running)
                        {
                            if (cancellationToken.IsCancellationRequested || task.IsCompleted)
                            {
                                break;
                            }
                            Thread.Sleep(10);
                        }
                    });
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 停止服務
        /// </summary>
        public async Task StopAsync(CancellationToken cancellationToken = default)
        {
            if (OnBeforeStop())
            {
                // Only waits: it returns when State becomes Stop or when the token given to this
                // method is cancelled.
                await Task.Run(() =>
                {
                    while (State != RunState.Stop)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            break;
                        }
                        Thread.Sleep(10);
                    }
                });
            }
        }

        private void ProcessInner()
        {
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
                    _isProcessing = false;
                }
            }
        }

        private void Watch()
        {
            OnAfterStart();

            if (Throttle)
            {
                ProcessInner();
            }
            else
            {
                Process();
            }
        }

        private Task<T> StartSTATask<T>(Func<T> func, CancellationToken cancellationToken)
        {
            TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();
            Thread thread = new Thread(() =>
            {
                try
                {
                    tcs.TrySetResult(func.Invoke());
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                }
            });
            // The apartment state has to be set before Start is called on the thread.
            thread.SetApartmentState(ApartmentState.STA);
            // On cancellation, Abort is called on a thread that is still alive and the task is
            // marked cancelled; TrySet calls mean that whichever result, exception or cancellation
            // comes first decides the task's outcome.
            cancellationToken.Register(() =>
            {
                try
                {
                    if (thread.IsAlive)
                    {
                        thread.Abort();
                    }
                }
                catch (Exception) { }
                finally
                {
                    tcs.TrySetCanceled();
                }
            });
            thread.Start();
            return tcs.Task;
        }
    }
}
