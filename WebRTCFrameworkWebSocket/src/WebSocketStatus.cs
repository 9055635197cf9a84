/*
 * Connection states WebSocketClient tracks; Reconncting marks a retry under way.
 */
namespace WebRTCFramework.WebSocket
{
	public enum WebSocketStatus
	{
		Closed,
		Connecting,
		Open,
		Reconncting
	}
}
