/*
 * Runs the abstract Process method repeatedly on a background worker until the inherited State
 * leaves Running or Pausing, or the stored cancellation token fires. StartAsync stores the token,
 * creates a signaled ManualResetEvent and launches the Watch loop on either a dedicated STA thread
 * or a long-running task. StartAsync, StopAsync, PauseAsync and ContinueAsync each first ask their
 * OnBefore hook, then poll State every 10 ms until the expected state appears or their own token
 * is cancelled. Pausing resets the shared event so the loop blocks in WaitOne, and continuing or
 * stopping sets it again, so StartAsync must run before PauseAsync or ContinueAsync.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace WebRTCFramework.Foundation
{
    /* サービスで一般的に発生する処理を抽象化したベースクラス */
    public abstract class LoopService : ServiceBase, IDisposable
    {
        /// <summary>
        /// Used with _isProcessing so that only one throttled Process call runs at a time.
        /// </summary>
        private readonly object _lock = new object();
        //　_isProcessing
        //  true : 処理中
        //  false : 待機中 （デフォルト)
        private bool _isProcessing = false;

        //----------------------------
        // プロパティ
        //----------------------------

        // 処理の間隔を調整するか
        // true  : 調整する（デフォルト)
        // false : 調整しない
        protected bool Throttle { get; set; }

        // 処理を行うメソッドがSTAスレッドで行われるか
        protected bool IsSTAThread { get; set; }

        // CancellationTokenの参照を保持する（待機などに使用される）
        protected CancellationToken CancellationToken { get; set; }

        // ManualResetEventの参照を保持する（待機などに使用される）
        private ManualResetEvent ManualResetEvent { get; set; }

        // Processメソッドの実行を間隔を指定する
        public TimeSpan Interval { get; set; }

        //----------------------------
        // コンストラクタ
        //----------------------------
        public LoopService()
        {
            // 初期値
            Throttle = true;
            // Intervals up to one second are slept with Thread.Sleep in Watch; longer ones use a
            // cancellable Task.Delay.
            Interval = TimeSpan.FromMilliseconds(10.0);
        }

        // サービスのスレッドを開始する
        private async Task StartAsyncInner()
        {
            try
            {
                // On the STA path the thread is tied to CancellationToken, so cancelling tries to
                // abort the thread and cancels the awaited task.
                if (IsSTAThread)
                {
                    await StartSTATask<Object>(() =>
                    {
                        Watch();
                        return null;
                    }, CancellationToken);
                }
                else
                {
                    // The start is not tied to cancellation here; Watch checks CancellationToken
                    // on each pass instead.
                    await System.Threading.Tasks.Task.Factory.StartNew(
                        Watch,
                        System.Threading.CancellationToken.None,
                        System.Threading.Tasks.TaskCreationOptions.LongRunning,
                        System.Threading.Tasks.TaskScheduler.Default);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs whether Watch returned, threw or its STA task was cancelled; exceptions
                // still reach whoever awaits this task.
                OnAfterStop();
            }
        }

        // サービスのスレッドを開始する(awaitで使用する用)
        public async Task StartAsync(
            CancellationToken cancellationToken = default(CancellationToken))
        {
            //　OnBeforeStart でfalseを返すと開始はキャンセルされる
            if (OnBeforeStart())
            {
                CancellationToken = cancellationToken;
                // Created signaled so WaitOne in Watch passes until PauseAsync resets it.
                ManualResetEvent = new ManualResetEvent(true);
            }
            else
                return;

            try
            {
                // Not awaited directly: the worker keeps running after StartAsync returns, and its
                // exceptions and OnAfterStop are seen only through this task.
                var task = StartAsyncInner();

                // Returns once the worker has finished, State is Running or the caller cancels;
                // checks run every 10 ms, so a loop that becomes Running after 25 ms is seen at
                // the 30 ms check.
                await Task.Run(() => {
                    while (true) {
                        if (task.IsCompleted)
                            break;
                        if (State == RunState.Running)
                            break;
                        if (cancellationToken.IsCancellationRequested)
                            break;
                        System.Threading.Thread.Sleep(10);
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        // サービスのスレッドを停止する
        public async Task StopAsync(
            CancellationToken cancellationToken = default(CancellationToken))
        {
            //　OnBeforeStop でfalseを返すと停止はキャンセルされる => 継続
            if (OnBeforeStop())
            {
                // Wakes a loop blocked in WaitOne during a pause so it can see the new state; the
                // event is null if StartAsync never passed OnBeforeStart.
                if (this.ManualResetEvent != null) {
                    this.ManualResetEvent.Set();
                }
            }
            else
                return;

            // Cancelling the token ends only this wait; it does not undo the stop request.
            await Task.Run(() => {
                while (true) {
                    if (State == RunState.Stop)
                        break;
                    if (cancellationToken.IsCancellationRequested)
                        break;
                    System.Threading.Thread.Sleep(10);
                }
            });

        }

        // サービスのスレッドを一時停止する
        public async Task PauseAsync(
            CancellationToken cancellationToken = default(CancellationToken))
        {
            //　OnBeforePauseでfalseを返すと一時停止はキャンセルされる => 継続
            if (OnBeforePause())
            {
                // The loop blocks on the unsignaled event at its next pass that sees State
                // Pausing, after OnAfterPause.
                this.ManualResetEvent.Reset();
            }
            else
                return;

            await Task.Run(() =>
            {
                while (true)
                {
                    if (State == RunState.Pause)
                        break;
                    if (cancellationToken.IsCancellationRequested)
                        break;
                    System.Threading.Thread.Sleep(10);
                }
            });

        }

        // サービスのスレッドを再開する
        public async Task ContinueAsync(
            CancellationToken cancellationToken = default(CancellationToken))
        {
            //　OnBeforeContinueでfalseを返すと再開はキャンセルされる => 継続
            if (OnBeforeContinue())
            {
                // Releases the WaitOne in Watch; OnAfterContinue then runs and the loop carries on
                // to Process.
                this.ManualResetEvent.Set();
            }
            else
                return;

            await Task.Run(() =>
            {
                while (true)
                {
                    if (State == RunState.Running)
                        break;
                    if (cancellationToken.IsCancellationRequested)
                        break;
                    System.Threading.Thread.Sleep(10);
                }
            });
        }

        // Processメソッドの排他制御をする
        private void ProcessInner()
        {
            // The unlocked check returns at once while a call is in progress instead of blocking
            // on the lock; the check inside the lock repeats it because the flag can change
            // between the two.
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
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    // Cleared in finally so an exception from Process does not make every later
                    // call return early.
                    _isProcessing = false;
                }
            }
        }

        // 停止、一時停止、中断 を監視し処理が行われなくすることで
        // スレッドを停止、一時停止する
        private void Watch()
        {
            OnAfterStart();

            // State is checked once per pass, so a change takes effect only after the current
            // Process call and wait finish.
            while (State == RunState.Running || State == RunState.Pausing)
            {
                // Re-read each pass since StartAsync can replace the stored token.
                var cancellationToken = this.CancellationToken;

                // 強制的に全ての処理を終了する
                if (cancellationToken.IsCancellationRequested)
                    break;

                // 一時停止させる
                if (State == RunState.Pausing)
                {
                    OnAfterPause();
                    // Blocks the worker until ContinueAsync or StopAsync sets the event.
                    ManualResetEvent.WaitOne();
                    OnAfterContinue();
                }

                // 調整が必要なのであれば排他制御して処理する
                if (Throttle)
                {
                    ProcessInner();
                }
                else
                {
                    // No lock here, so another caller of the public Process can run at the same
                    // time as this call.
                    Process();
                }

                // 処理の間隔を空ける
                if (Interval > TimeSpan.FromSeconds(1.0))
                {
                    try
                    {
                        // Cancelling ends a long wait early; the exception is swallowed and the
                        // next loop check sees the cancellation. With Interval 5 s, cancelling 1 s
                        // into the wait stops the loop after about 1 s, not 5.
                        Task.Delay(Interval, CancellationToken).Wait();
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // Not cancellable: with the default 10 ms, shutdown waits at most one Interval
                    // after the current Process.
                    Thread.Sleep(Interval);
                }
            }
        }

        // STAスレッドを開始する
        private System.Threading.Tasks.Task<T> StartSTATask<T>(
            Func<T> func, 
            CancellationToken cancellationToken)
        {
            // Whichever of result, exception or cancellation is set first decides the task's
            // outcome; later TrySet calls do nothing.
            var tcs = new TaskCompletionSource<T>();
            var thread = new Thread(() => {
                try
                {
                    tcs.TrySetResult(func());
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                }
            });
            // Apartment state can only be set before thread.Start.
            thread.SetApartmentState(ApartmentState.STA);
            cancellationToken.Register(() => {
                try
                {
                    if (thread.IsAlive)
                    {
                        thread.Abort();
                    }
                }
                catch (Exception){}
                // Marks the task cancelled even if the abort failed, so awaiting callers are
                // released while the thread may still run.
                tcs.TrySetCanceled();
            });
            thread.Start();

            return tcs.Task;
        }


        //--------------------------------------
        // Public 
        //--------------------------------------
        public abstract void Process();

        public virtual void Dispose()
        {
            // The event exists only after StartAsync passed OnBeforeStart.
            ManualResetEvent?.Dispose();
        }
    }
}
