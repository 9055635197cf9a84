/*
 * A queue-driven worker service that runs items of type T while limiting how many run at once. Run
 * enqueues an item, and a long-running Watch loop dequeues it while RunningCount is below
 * MaxThreadCount. ProcessAsync then runs the abstract Process on the thread pool or on a dedicated
 * STA thread, raising BeginProcess and EndProcess around it. Two events, created in StartAsync,
 * coordinate the loop: ManualResetEvent holds it while pausing, and TaskResetEvent lets it sleep
 * on an empty queue. Each lifecycle method polls State every 10 ms until its target state is
 * reached or its token is cancelled.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace WebRTCFramework.Foundation
{
	public abstract class PipeLineService<T> : ServiceBase, IDisposable where T : PipeLineItemBase
	{
		#region Event

		/// <summary>
		/// BeginProcess is raised on the loop thread. EndProcess is raised from a task
		/// continuation, or on the loop thread for items that are cancelled before they start or
		/// drained at shutdown.
		/// </summary>
		public event EventHandler<T> BeginProcess;
		public event EventHandler<T> EndProcess;

		#endregion

		#region Properties

		/// <summary>
		/// 最大スレッド数
		/// </summary>
		public int MaxThreadCount { get; set; } = 3;

		/// <summary>
		/// キュー
		/// </summary>
		private ConcurrentQueue<T> Queue { get; set; } = new ConcurrentQueue<T>();

		/// <summary>
		/// キャンセルトークン
		/// </summary>
		protected CancellationToken CancellationToken { get; set; }

		/// <summary>
		/// コントールマネージイベントキュー
		/// </summary>
		private ManualResetEvent ManualResetEvent { get; set; }

		/// <summary>
		/// タスクリセットイベント
		/// </summary>
		private ManualResetEvent TaskResetEvent { get; set; }

		/// <summary>
		/// 現在のスレッド数
		/// </summary>
		public int RunningCount => _runningCount;
		/// <summary>
		/// Interlocked is needed because the loop increments this and task continuations decrement
		/// it on other threads.
		/// </summary>
		private int _runningCount = 0;

		/// <summary>
		/// キュー数
		/// </summary>
		public int QueueCount => Queue.Count;

		/// <summary>
		/// サービスの実行間隔
		/// </summary>
		public TimeSpan Interval { get; set; }

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PipeLineService()
		{
			Interval = TimeSpan.FromMilliseconds(10);
		}

		private async Task StartAsyncInner()
		{
			try
			{
				// Watch is async, so StartNew yields a Task<Task>. Unwrap makes the await cover
				// the whole loop, not just its first await.
				await Task.Factory.StartNew<Task>(Watch, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default).Unwrap();
			}
			catch (Exception exception)
			{
				throw exception;
			}
			finally
			{
				// Queued items that never started are marked cancelled. Handler exceptions are
				// swallowed so every item is reported and OnAfterStop still runs.
				T item;
				while (Queue.TryDequeue(out item))
				{
					try
					{
						item.Complete = true;
						item.Status = PipeLineItemStatus.Cancelled;
						item.ErrorMessage = "task canceled.";
						EndProcess?.Invoke(this, item);
					}
					catch
					{
					}
				}
				OnAfterStop();
			}
		}

		#region ServiceBase

		/// <summary>
		/// サーバ開始
		/// </summary>
		/// <returns></returns>
		public async Task StartAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			if (OnBeforeStart())
			{
				CancellationToken = cancellationToken;
				ManualResetEvent = new ManualResetEvent(true);
				TaskResetEvent = new ManualResetEvent(true);
				// Wakes a loop that waits on an empty queue, so it sees the cancellation and ends.
				cancellationToken.Register(() => TaskResetEvent.Set());
				try
				{
					var task = StartAsyncInner();
					// Returns once State is Running, the loop task has already ended, or the token
					// is cancelled.
					await Task.Run(() =>
					{
						while (true)
						{
							if (task.IsCompleted || State == RunState.Running || cancellationToken.IsCancellationRequested)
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
		/// サービス停止
		/// </summary>
		/// <returns></returns>
		public async Task StopAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			if (OnBeforeStop())
			{
				// Setting both events frees a loop blocked in a pause or in an idle wait, so it
				// rechecks State and can leave.
				ManualResetEvent?.Set();
				TaskResetEvent?.Set();
				await Task.Run(() =>
				{
					while (true)
					{
						if (State == RunState.Stop || cancellationToken.IsCancellationRequested)
						{
							break;
						}
						Thread.Sleep(10);
					}
				});
			}
		}

		/// <summary>
		/// サービス一時停止
		/// </summary>
		/// <returns></returns>
		public async Task PauseAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			if (OnBeforePause())
			{
				ManualResetEvent.Reset();
				// Wakes a loop that waits on an empty queue, so it reaches the pause.
				TaskResetEvent.Set();
				await Task.Run(() =>
				{
					while (true)
					{
						if (State == RunState.Pause || cancellationToken.IsCancellationRequested)
						{
							break;
						}
						Thread.Sleep(10);
					}
				});
			}
		}

		/// <summary>
		/// サービスを再開します。
		/// </summary>
		/// <returns></returns>
		public async Task ContinueAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			if (OnBeforeContinue())
			{
				ManualResetEvent.Set();
				TaskResetEvent.Set();
				await Task.Run(() =>
				{
					while (true)
					{
						if (State == RunState.Running || cancellationToken.IsCancellationRequested)
						{
							break;
						}
						Thread.Sleep(10);
					}
				});
			}
		}

		#endregion

		/// <summary>
		/// Items can only be queued while Running; setting the event wakes an idle loop.
		/// </summary>
		public void Run(T pipelineItem)
		{
			if (State != RunState.Running)
			{
				throw new InvalidOperationException(string.Format("{0} not running.", GetType()));
			}
			Queue.Enqueue(pipelineItem);

			TaskResetEvent.Set();
		}

		/// <summary>
		/// 非同期処理
		/// </summary>
		/// <param name="item"></param>
		private void ProcessAsync(T item)
		{
			// Counted before the task is scheduled, so the loop's next pass already sees this slot
			// as taken.
			Interlocked.Increment(ref _runningCount);

			BeginProcess?.Invoke(this, item);

			// The linked token cancels when either the service token or the item token cancels.
			// For Task.Run it only prevents a start; the STA path also aborts the thread.
			var ctoken = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken, item.CancellationToken);

			var task = item.IsSTAThread
				? StartSTATask(() =>
				{
					Process(item);
					return default(T);
				}, ctoken.Token)
				: Task.Run(() =>
				{
					Process(item);
				}, ctoken.Token);

			// A faulted task leaves ErrorMessage unchanged. The count is decremented before
			// EndProcess, so handlers see the freed slot.
			task.ContinueWith(m =>
			{
				item.Complete = true;
				if (m.IsCanceled)
				{
					item.Status = PipeLineItemStatus.Cancelled;
					item.ErrorMessage = "task canceled.";
				}
				else if (m.IsFaulted)
				{
					item.Status = PipeLineItemStatus.Failed;
				}
				else
				{
					item.Status = PipeLineItemStatus.Success;
				}

				Interlocked.Decrement(ref _runningCount);

				EndProcess?.Invoke(this, item);
			});
		}

		/// <summary>
		/// アイテムを処理します。
		/// </summary>
		/// <param name="pipeLineItem"></param>
		public abstract void Process(T pipeLineItem);

		/// <summary>
		/// サーバ実装
		/// </summary>
		private async Task Watch()
		{
			T item = default(T);

			OnAfterStart();
			while (State == RunState.Running || State == RunState.Pausing)
			{
				var cancellationToken = CancellationToken;
				if (cancellationToken.IsCancellationRequested)
				{
					break;
				}

				// Reports the pause, blocks until ContinueAsync or StopAsync sets the event, then
				// reports continuing.
				if (State == RunState.Pausing)
				{
					OnAfterPause();
					ManualResetEvent.WaitOne();
					OnAfterContinue();
				}

				item = default(T);
				// When all slots are busy, e.g. MaxThreadCount 3 with RunningCount 3 and two items
				// queued, nothing is dequeued and the event stays set. The loop then sleeps
				// Interval and retries until a slot frees.
				if (Queue.Count > 0 && RunningCount < MaxThreadCount)
				{
					Queue.TryDequeue(out item);
				}
				else if (Queue.Count == 0)
				{
					// The event is reset only when the queue is empty, so the WaitOne below blocks
					// until Run, StopAsync, PauseAsync, ContinueAsync or the service token sets it again.
					TaskResetEvent.Reset();
				}
				TaskResetEvent.WaitOne();

				if (item != null)
				{
					// An item whose own token is already cancelled is reported without calling
					// Process and without taking a slot.
					cancellationToken = item.CancellationToken;
					if (cancellationToken.IsCancellationRequested)
					{
						item.Complete = true;
						item.Status = PipeLineItemStatus.Cancelled;
						item.ErrorMessage = "task canceled.";
						EndProcess?.Invoke(this, item);
						continue;
					}

					ProcessAsync(item);
				}

				// Intervals over one second use a Task.Delay that the service token can cut short.
				// Shorter ones, like the 10 ms default, block with Sleep.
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
		/// STA (Single 等FaceApartment) スレッドを使って実行するタスクを作成
		/// </summary>
		private Task<T> StartSTATask(Func<T> func, CancellationToken cancellationToken)
		{
			var tcs = new TaskCompletionSource<T>();
			// The result of func completes the TaskCompletionSource, and an exception faults it.
			// The Try* calls let whichever of completion or cancellation comes first win.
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
			// On cancellation a live thread is aborted, with any error from Abort ignored, and the
			// task is marked cancelled.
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
				tcs.TrySetCanceled();
			});

			thread.Start();
			return tcs.Task;
		}

		/// <summary>
		/// Releases only the two events; the null checks cover a service that was never started.
		/// </summary>
		public void Dispose()
		{
			ManualResetEvent?.Dispose();
			TaskResetEvent?.Dispose();
		}
	}
}
