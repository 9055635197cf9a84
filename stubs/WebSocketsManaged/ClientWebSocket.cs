// Stand-in for the System.Net.WebSockets.Client.Managed package (not served): its ClientWebSocket hands every call
// on to the framework's own System.Net.WebSockets.ClientWebSocket. Also the package's one message string that
// WebRTCFrameworkWebSocket names.
using System.Threading;
using System.Threading.Tasks;

namespace System.Net.WebSockets.Managed
{
    public sealed class ClientWebSocket : WebSocket
    {
        /// <summary>
        /// Every call here goes to the framework's own ClientWebSocket, and this stub has no
        /// Options property. The package's client does expose Options, so headers, a proxy or
        /// subprotocols can be set there before ConnectAsync.
        /// </summary>
        private readonly System.Net.WebSockets.ClientWebSocket inner = new System.Net.WebSockets.ClientWebSocket();

        public Task ConnectAsync(Uri uri, CancellationToken cancellationToken) => inner.ConnectAsync(uri, cancellationToken);

        public override WebSocketCloseStatus? CloseStatus => inner.CloseStatus;
        public override string CloseStatusDescription => inner.CloseStatusDescription;
        public override WebSocketState State => inner.State;
        public override string SubProtocol => inner.SubProtocol;

        public override void Abort() => inner.Abort();

        public override Task CloseAsync(WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken) =>
            inner.CloseAsync(closeStatus, statusDescription, cancellationToken);

        public override Task CloseOutputAsync(WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken) =>
            inner.CloseOutputAsync(closeStatus, statusDescription, cancellationToken);

        public override void Dispose() => inner.Dispose();

        public override Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken) =>
            inner.ReceiveAsync(buffer, cancellationToken);

        public override Task SendAsync(ArraySegment<byte> buffer, WebSocketMessageType messageType, bool endOfMessage, CancellationToken cancellationToken) =>
            inner.SendAsync(buffer, messageType, endOfMessage, cancellationToken);
    }
}

namespace System
{
    public static class SR
    {
        public const string net_WebSockets_NotConnected = "The WebSocket is not connected.";
    }
}
