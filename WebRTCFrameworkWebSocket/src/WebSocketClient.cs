/*
 * Wraps a managed ClientWebSocket with events, a periodic text heartbeat and timed reconnection.
 * OpenAsync connects, then starts the heartbeat loop and a background receive loop. The receive
 * loop joins text fragments into one UTF-8 string and passes binary chunks straight through. When
 * the receive loop ends it calls Close, which sends a close frame if the socket is still open,
 * raises Closed and may schedule Reconnect. CompleteClose is the flag shared across these paths
 * that stops the reconnect cycle, and CloseAsync, a server close or the attempt limit can each set
 * it.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;

namespace WebRTCFramework.WebSocket
{
	/// <summary>
	/// WebSocket客户端
	/// </summary>
	public class WebSocketClient
	{
		#region 自定义事件
		public delegate void CloseEventHandler (object sender, WebSocketCloseEventArgs args);
		public delegate void ConnectErrorEventHandler (object sender, WebSocketExceptionEventArgs args);
		public delegate void MessageEventHandler (object sender, WebSocketMessageEventArgs args);
		#endregion

		#region 事件
		/// <summary>
		/// 连接建立成功
		/// </summary>
		public event EventHandler Opened;

		/// <summary>
		/// 关闭
		/// </summary>
		public event CloseEventHandler Closed;

		/// <summary>
		/// 连接错误
		/// </summary>
		public event ConnectErrorEventHandler ConnectError;

		/// <summary>
		/// 收到消息
		/// </summary>
		public event MessageEventHandler MessageReceived;
		#endregion

		#region 定义
		/// <summary>
		/// Text payload the heartbeat loop sends and the receive loop drops, so an exact match
		/// never reaches MessageReceived.
		/// </summary>
		private const string HEARTBEAT = "HEARTBEAT";
		#endregion

		#region 属性
		/// <summary>
		/// Exit token
		/// </summary>
		private CancellationTokenSource CtsExit { get; set; }

		/// <summary>
		/// Heartbeat token
		/// </summary>
		private CancellationTokenSource CtsHeartBeat { get; set; }

		/// <summary>
		/// 是否启用发送心跳
		/// </summary>
		private bool EnableHeartBeat { get; set; }

		/// <summary>
		/// 心跳发送间隔
		/// </summary>
		public TimeSpan HeartBeatInterval { get; set; }

		/// <summary>
		/// 是否已完全释放
		/// </summary>
		private bool CompleteClose { get; set; }

		/// <summary>
		/// 是否自动重连
		/// </summary>
		public bool AutoReconnect { get; private set; }
		/// <summary>
		/// 重连间隔
		/// </summary>
		public TimeSpan ReconnectInterval { get; set; }

		/// <summary>
		/// 最大重连次数
		/// </summary>
		public int MaxReconnectAttempts { get; set; }

		/// <summary>
		/// 当前重连次数
		/// </summary>
		public int ReconnectAttempts { get; private set; }

		/// <summary>
		/// True once MaxReconnectAttempts attempts have been counted; never with a limit of 0 or less.
		/// </summary>
		private bool ReconnectLimitReached => MaxReconnectAttempts > 0 && ReconnectAttempts >= MaxReconnectAttempts;

		/// <summary>
		/// 是否正在连接
		/// </summary>
		public bool IsConnecting { get; private set; }

        /// <summary>
        /// 是否第一次连接成功
        /// </summary>
        public bool IsFirstConnectSuccess { get; private set; }

		/// <summary>
		/// 连接路径
		/// </summary>
		public string ServerPath { get; private set; }

		/// <summary>
		/// WebSocket连接对象
		/// </summary>
		private System.Net.WebSockets.Managed.ClientWebSocket WebSocket { get; set; }

		/// <summary>
		/// WebSocket连接状态
		/// </summary>
		public WebSocketStatus Status { get; private set; }

		/// <summary>
		/// TextMessage流
		/// </summary>
		private MemoryStream TextStream { get; set; }
		#endregion

		#region 字段
		/// <summary>
		/// lockerConnect guards only the IsConnecting check-and-set in OpenAsync; lockerSend keeps
		/// heartbeat and caller sends from overlapping on the socket.
		/// </summary>
		private readonly object lockerConnect = new object ();
		private readonly object lockerSend = new object ();
		#endregion

		#region 构造
		/// <summary>
		/// Defaults are auto-reconnect on, a heartbeat every 10 s and a retry after 5 s.
		/// MaxReconnectAttempts stays 0, which ReconnectLimitReached treats as unlimited.
		/// </summary>
		public WebSocketClient (string serverPath)
        {
			ServerPath = serverPath;
			AutoReconnect = true;
            IsFirstConnectSuccess = false;
			EnableHeartBeat = true;
			HeartBeatInterval = TimeSpan.FromSeconds (10);
			ReconnectInterval = TimeSpan.FromSeconds (5);
		}
		#endregion

		#region 打开
		/// <summary>
		/// 打开通道
		/// </summary>
		public async Task OpenAsync (CancellationToken cancellationToken = default (CancellationToken))
		{
			//防止线程上下文并发
			lock (lockerConnect) {
				// A second concurrent call returns at once and does not wait for the first connect
				// to finish.
				if (IsConnecting) {
					return;
				}
				IsConnecting = true;
			}
			// Only calls made from Reconnect see Reconncting, so only retries are counted. For
			// example, with a limit of 3, the third failed retry makes the count 3, and Reconnect
			// then stops.
			if (Status == WebSocketStatus.Reconncting) {
				++ReconnectAttempts;
			}
			// Fresh sources for each attempt: CtsExit cancels a pending reconnect delay, and
			// CtsHeartBeat stops the heartbeat loop.
			CtsExit = new CancellationTokenSource ();
			if (EnableHeartBeat) {
				CtsHeartBeat = new CancellationTokenSource ();
			}
			// Cleared so that a later connection drop can schedule a reconnect again.
			CompleteClose = false;
			WebSocket = new System.Net.WebSockets.Managed.ClientWebSocket ();            
			// On failure ConnectError is raised and Status is left unchanged, which lets Reconnect
			// detect the failure. The finally block clears IsConnecting on both paths.
			try {
				await WebSocket.ConnectAsync (new Uri (ServerPath), cancellationToken);
			} catch (Exception ex) {
				ConnectError?.Invoke (this, new WebSocketExceptionEventArgs (ex));
				return;
			} finally {
				IsConnecting = false;
			}
			Status = WebSocketStatus.Open;
            IsFirstConnectSuccess = true;
			ReconnectAttempts = 0;
			if (EnableHeartBeat) {
				StartHeartBeat ();
			}
			Opened?.Invoke (this, EventArgs.Empty);
			// Starts the receive loop in the background; OpenAsync returns without waiting for any
			// message.
			Receive ();
		}

		/// <summary>
		/// 初始化回复是文本消息时的流，之后全部由流管理
		/// </summary>
		private void InitTextStream ()
		{
			// Created by the first fragment of a text message and kept across fragments until
			// EndOfMessage.
			if (TextStream == null) {
				TextStream = new MemoryStream ();
			}
		}

		private void CloseTextStream ()
		{
			if (TextStream != null) {
				TextStream.Dispose ();
				TextStream = null;
			}
		}

		/// <summary>
		/// 接收消息
		/// </summary>
		private void Receive ()
		{
			// Runs on the thread pool until a frame carries a close status or ReceiveAsync throws;
			// in both cases the finally block calls Close.
			Task.Run (async () => {
				try {
					byte[] buffer = new byte [1024 * 32];
					var receiveMsg = await WebSocket.ReceiveAsync (new ArraySegment<byte> (buffer), CancellationToken.None);
					while (!receiveMsg.CloseStatus.HasValue) {
						if (receiveMsg.MessageType == WebSocketMessageType.Text) {
							InitTextStream ();
							// Fragments are appended. For example, a 40 000-byte message may
							// arrive as 32 768 bytes plus 7 232 bytes and is decoded only after
							// the last part.
							TextStream.Write (buffer, 0, receiveMsg.Count);
							if (receiveMsg.EndOfMessage) {
								var textMsg = Encoding.UTF8.GetString (TextStream.ToArray ());
								if (textMsg != HEARTBEAT) {
									var args = new WebSocketMessageEventArgs (WebSocketMessageType.Text, textMsg, buffer, true);
									MessageReceived?.Invoke (WebSocket, args);
								}
								// Disposed after each complete message so that the next message
								// starts from an empty stream.
								CloseTextStream ();
							}
						} else if (receiveMsg.MessageType == WebSocketMessageType.Binary) {
							// RawData holds just the receiveMsg.Count bytes received, and each chunk
							// is raised separately with its own EndOfMessage.
							Array.Resize (ref buffer, receiveMsg.Count);
							var args = new WebSocketMessageEventArgs(WebSocketMessageType.Binary,string.Empty, buffer, receiveMsg.EndOfMessage);
							MessageReceived?.Invoke(WebSocket, args);
						} 
						// A new array is used each time because the previous one may still be held
						// by event handlers through RawData.
						buffer = new byte [1024 * 32];
						receiveMsg = await WebSocket.ReceiveAsync (new ArraySegment<byte> (buffer), CancellationToken.None);
					}
					// Completes a close the server started and sets CompleteClose, so this path
					// does not reconnect. Only an exception leaves the flag false and leads to a
					// retry.
					await WebSocket.CloseAsync (receiveMsg.CloseStatus.Value, receiveMsg.CloseStatusDescription, CancellationToken.None);
					CompleteClose = true;
				} finally {
					// Also runs when ReceiveAsync throws; Empty is used when the socket recorded
					// no close status.
					var closeStatus = WebSocketCloseStatus.Empty;
					if (WebSocket.CloseStatus.HasValue) {
						closeStatus = WebSocket.CloseStatus.Value;                       
					}
					await Close (closeStatus, WebSocket.CloseStatusDescription);
					CloseTextStream ();                       
				}
			});
		}

		/// <summary>
		/// Returns a copy without trailing zero bytes. For example, {1,0,2,0,0} becomes {1,0,2},
		/// and an all-zero array becomes empty.
		/// </summary>
		private byte[] BytesTrimEnd (byte[] bytes)
		{
			var bytesList = bytes.ToList ();
			for (int i = bytes.Length - 1; i >= 0; i--) {
				if (bytes [i] != 0) {
					break;
				}
				bytesList.RemoveAt(i);
			}
			return bytesList.ToArray ();
		}

		/// <summary>
		/// 关闭
		/// </summary>
		private async Task Close (WebSocketCloseStatus closeStatus, string statusDescription)
		{
			// Errors from sending the close frame are swallowed so that the status update and
			// reconnect logic still run.
			try {
				if (WebSocket != null && WebSocket.State == WebSocketState.Open) {
					await WebSocket.CloseOutputAsync (closeStatus, statusDescription, CancellationToken.None);
				}
			} catch (Exception) {
			}

			// Closed fires only on a move away from Open, so a failed retry or a repeated close
			// does not raise it again.
			if (Status == WebSocketStatus.Open) {
				Status = WebSocketStatus.Closed;
				Closed?.Invoke (WebSocket, new WebSocketCloseEventArgs (closeStatus, statusDescription));
			} else {
				Status = WebSocketStatus.Closed;
			}
			CtsHeartBeat?.Cancel ();
			IsConnecting = false;
			// Once the limit is reached, CompleteClose ends the cycle even when AutoReconnect is
			// on.
			if (AutoReconnect) {
				if (ReconnectLimitReached) {
					CompleteClose = true;
				}
				if (!CompleteClose) {
					Reconnect ();
				}
			} else {
				CompleteClose = true;
			}
		}

		/// <summary>
		/// 关闭
		/// </summary>
		public async Task CloseAsync ()
		{
			// Set first so that neither this Close nor the receive loop's later Close reconnects.
			// Cancelling CtsExit makes a pending Reconnect delay end as cancelled.
			CompleteClose = true;
			CtsExit?.Cancel ();
			if (WebSocket != null) {
				try {
					// The current socket state name is sent as the close description.
					await Close (WebSocketCloseStatus.NormalClosure, WebSocket.State.ToString ());
				} catch (Exception) {
				}
			}
		}
		#endregion

		#region 发送
		/// <summary>
		/// 发送消息
		/// </summary>
		public void SendMessage (string message)
		{
			if (WebSocket == null) {
				throw new NullReferenceException ("WebSocket对象为空");
			}
			if (WebSocket.State != WebSocketState.Open) {
				throw new InvalidOperationException (System.SR.net_WebSockets_NotConnected);
		    }
		    var messageBuffer = Encoding.UTF8.GetBytes (message);
			try {
				// Blocks the caller until the frame is sent; the lock stops the heartbeat loop and
				// callers from sending at the same moment.
				lock (lockerSend) {
					WebSocket.SendAsync(new ArraySegment<byte>(messageBuffer), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
				}
			}catch(Exception ex) {
				throw ex;
			}			
		}
		#endregion	
	
		#region 心跳
		private void StartHeartBeat () 
		{
			// Sends a heartbeat, then waits HeartBeatInterval. The loop exits on cancellation,
			// when the socket is not open, or when a send throws. A cancelled delay is swallowed,
			// and the loop condition then ends the loop.
			Task.Run (async () => {
				while (!CtsHeartBeat.IsCancellationRequested) {
				    try {
						if (WebSocket.State == WebSocketState.Open) {
							SendMessage (HEARTBEAT);
						} else {
							break;
						}
				    } catch (Exception) {
						break;
				    }
				    try {
						await Task.Delay (HeartBeatInterval, CtsHeartBeat.Token);
				    } catch (Exception) {
				    }
				}
			});
		}
		#endregion

		#region 重连
		private void Reconnect ()
		{
			// ContinueWith runs even when the delay is cancelled, hence the RanToCompletion check.
			// Retries also require a first successful connect and no CompleteClose.
			Task.Delay (ReconnectInterval, CtsExit.Token).ContinueWith (async m => {
				if (m.Status == TaskStatus.RanToCompletion && Status == WebSocketStatus.Closed && AutoReconnect && !CompleteClose && IsFirstConnectSuccess) {
					Status = WebSocketStatus.Reconncting;
					// Because Status is Reconncting, OpenAsync counts this attempt.
					await OpenAsync ();
					// A failed attempt leaves Status unchanged, so another attempt is scheduled
					// after ReconnectInterval, until MaxReconnectAttempts have been counted.
					if (Status != WebSocketStatus.Open) {
						Status = WebSocketStatus.Closed;
						if (ReconnectLimitReached) {
							CompleteClose = true;
						} else {
							Reconnect ();
						}
					}
				}
			});
		}
		#endregion
	}
}
