/*
 * Holds one request and its response for the lifetime of a single call. The constructor links the
 * request back to this context and builds the response from both. Complete sets a one-way flag
 * that callers read to tell whether the request has finished. Disposal passes on to the request
 * and then the response.
 */
using System;

namespace WebRTCFramework.Server.Internal
{
    /// <summary>
    /// 请求的上下文
    /// </summary>
    public class Context : IDisposable
    {
        readonly Request request;
        /// <summary>
        /// 请求
        /// </summary>
        public Request Request { get => this.request; }

        readonly Response response;
        /// <summary>
        /// 响应
        /// </summary>
        public Response Response { get => this.response; }

        bool isCompleted;
        /// <summary>
        /// 是否已经完成
        /// </summary>
        public bool IsCompleted { get => this.isCompleted; private set => this.isCompleted = value; }

        /// <summary>
        /// 构造上下文
        /// </summary>
        /// <param name="request"></param>
        internal Context(Request request)
        {
            this.request = request;
            // The request gets a reference to the context that owns it before the response is
            // built.
            this.Request.Context = this;
            this.response = new Response(this, this.Request);
        }

        /// <summary>
        /// 完成上下文
        /// </summary>
        public void Complete()
        {
            // The flag is only ever set to true here; nothing resets it.
            this.IsCompleted = true;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            this.Request.Dispose();
            this.Response.Dispose();
        }
    }



}
