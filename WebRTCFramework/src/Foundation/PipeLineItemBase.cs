/*
 * Holds per-item pipeline state: a cancellation token and an STA-thread flag that callers set,
 * plus completion, status and error results.
 */
using System.Threading;

namespace WebRTCFramework.Foundation
{
    public abstract class PipeLineItemBase
    {
        private CancellationToken _cancellationToken;
        private bool _complete;
        private PipeLineItemStatus _status;
        private string _errorMessage;
        private bool _isSTAThread;

        public CancellationToken CancellationToken { get => _cancellationToken; set => _cancellationToken = value; }
        /// <summary>
        /// Complete, Status and ErrorMessage can only be set from inside this assembly, so outside
        /// callers can only read them.
        /// </summary>
        public bool Complete { get => _complete; internal set => _complete = value; }
        public PipeLineItemStatus Status { get => _status; internal set => _status = value; }
        public string ErrorMessage { get => _errorMessage; internal set => _errorMessage = value; }
        public bool IsSTAThread { get => _isSTAThread; set => _isSTAThread = value; }
    }
}
