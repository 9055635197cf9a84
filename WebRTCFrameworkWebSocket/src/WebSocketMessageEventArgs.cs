/*
 * Argument types for WebSocketClient's MessageReceived, ConnectError and Closed events, each
 * holding the values passed to its constructor.
 */
using System;
using System.Net.WebSockets;

namespace WebRTCFramework.WebSocket
{
	/// <summary>
	/// 接收消息事件参数
	/// </summary>
	public class WebSocketMessageEventArgs:EventArgs
	{
		/// <summary>
		/// For text, Data is the decoded message and EndOfMessage is true. For binary, Data is
		/// empty, RawData holds just that chunk's bytes, and EndOfMessage marks the final chunk.
		/// </summary>
		public WebSocketMessageEventArgs(WebSocketMessageType messageType,string data, byte[] rawData,bool endOfMessage) {
			MessageType = messageType;
			Data = data;
			RawData = rawData;
			EndOfMessage = endOfMessage;
		}

		/// <summary>
		/// 消息类型
		/// </summary>
		public WebSocketMessageType MessageType { get; set; }
		/// <summary>
		/// 文本消息内容
		/// </summary>
		public string Data { get; set; }

		/// <summary>
		/// 数据消息内容
		/// </summary>
		public byte[] RawData { get; set; }

		/// <summary>
		/// 是否为结束
		/// </summary>
		public bool EndOfMessage { get; set; }
	}

	/// <summary>
	/// 异常事件参数
	/// </summary>
	public class WebSocketExceptionEventArgs:EventArgs
	{
		public WebSocketExceptionEventArgs(Exception exception) {
			Exception = exception;
		}

		/// <summary>
		/// 异常
		/// </summary>
		public Exception Exception { get; set; }
	}

	/// <summary>
	/// 关闭连接事件参数
	/// </summary>
	public class WebSocketCloseEventArgs : EventArgs
	{
		public WebSocketCloseEventArgs (WebSocketCloseStatus closeStatus, string statusDescription)
		{
			CloseStatus = closeStatus;
			StatusDescription = statusDescription;
		}

		public WebSocketCloseStatus CloseStatus { get; set; }
		public string StatusDescription { get; set; }
	}
}
