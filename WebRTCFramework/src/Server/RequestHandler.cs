/*
 * Runs one request from start to finish. The constructor wraps the request in a Context and
 * creates a Router. Excute runs QueryResponse on a thread-pool task and, when a timeout is set,
 * races it against a timer. QueryResponse matches the URL to a route, creates the controller by
 * reflection with the context as its constructor argument, and runs OnActionExecuting, the action
 * method and OnActionExecuted. Any exception becomes a failure result. Both QueryResponse and the
 * timeout callback write Context.Response.Result; HandleTimeout leaves the result alone once
 * QueryResponse has marked the context complete.
 */
using Newtonsoft.Json;
using System;
using System.Threading;
using System.Threading.Tasks;
using WebRTCFramework.Foundation;
using WebRTCFramework.Server.Internal;
using WebRTCFramework.Server.Internal.Routing;

namespace WebRTCFramework.Server
{
    /// <summary>
    /// 请求处理器
    /// </summary>
    public class RequestHandler : IDisposable
    {
        CancellationToken cancellationToken;
        /// <summary>
        /// 获取或设置请求令牌
        /// </summary>
        private CancellationToken CancellationToken { get => cancellationToken; set => cancellationToken = value; }

        bool debugMode;
        /// <summary>
        /// 是否调试模式
        /// </summary>
        public bool DebugMode { get => debugMode; set => debugMode = value; }

        private readonly Internal.Context context;
        /// <summary>
        /// 请求的上下文
        /// </summary>
        public Internal.Context Context => this.context;

        private readonly Internal.Routing.Router router;
        /// <summary>
        /// 路由表
        /// </summary>
        public Internal.Routing.Router Router => this.router;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="request">网络请求</param>
        /// <param name="cancellationToken">请求令牌</param>
        public RequestHandler(Internal.Request request, CancellationToken cancellationToken = default)
        {
            // The Context links the request to itself and builds the Response that Excute later
            // returns.
            this.context = new Context(request);
            this.CancellationToken = cancellationToken;
            this.router = new Router();
        }
        /// <summary>
        /// 执行请求，获得输出
        /// </summary>
        /// <returns></returns>
        public async Task<Internal.Response> Excute()
        {
            // The sources are linked, so cancelling the caller's token also fires the timeout
            // callback registered below, when one is registered, and writes the same timeout
            // failure.
            var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(this.CancellationToken);
            var timedOut = new TaskCompletionSource<bool>();
            // CancelAfter reads the timeout as milliseconds; for example, 3000 cancels after three
            // seconds. A value of zero or less sets no timer, so the call waits until the action
            // returns.
            if (this.Context.Request.Timeout > 0)
            {
                //当请求超时之后，返回超时的消息
                cancellationTokenSource.Token.Register(() => { HandleTimeout(); timedOut.TrySetResult(true); });

                //设置超时
                cancellationTokenSource.CancelAfter(this.Context.Request.Timeout);
            }

            //启动一个线程，在线程中执行路由
            var task = Task.Run(QueryResponse, cancellationTokenSource.Token);

            // Cancelling the token does not stop QueryResponse once it has started, so the wait
            // also ends once HandleTimeout has written its failure result, and the action finishes
            // on its own.
            await Task.WhenAny(task, timedOut.Task);
            // QueryResponse catches its own exceptions, so this await only throws when the token
            // was cancelled before Task.Run started the task. After a timeout the unfinished task
            // is not awaited.
            if (task.IsCompleted) await task;

            // Disposing the source also stops a CancelAfter timer that has not fired yet, so no
            // timeout callback runs after Excute returns.
            cancellationTokenSource.Dispose();
            // After a timeout this returns while the action may still be running, so the result
            // can still change afterwards.
            return Context.Response;
        }

        Internal.Routing.Route route;

        /// <summary>
        /// 正在执行请求的上下文
        /// </summary>
        public Internal.Routing.Route Route { get => this.route; private set => this.route = value; }

        Internal.Controller controller;
        /// <summary>
        /// 响应请求的控制器
        /// </summary>
        public Internal.Controller Controller { get => this.controller; private set => this.controller = value; }

        /// <summary>
        /// 匹配到动作执行的路由
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private Internal.Routing.Route MatchRoute(string url)
        {
            var route = Router.Match(url);
            // A missing route becomes an exception, which QueryResponse turns into the general
            // failure result.
            if (route == null)
            {
                throw new ArgumentException(nameof(url));
            }
            return route;
        }

        /// <summary>
        /// 实例化执行路由的控制器
        /// </summary>
        /// <param name="controller">控制器的类型</param>
        /// <param name="context"></param>
        /// <returns></returns>
        private Internal.Controller GetController(Type controller, Context context)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            try
            {
                // CreateInstance needs a public constructor that takes a Context; if that
                // constructor is missing or throws, the catch below runs. A type not derived from
                // Controller gives null here, and the next call on it fails inside QueryResponse.
                return Activator.CreateInstance(controller, context) as Internal.Controller;
            }
            catch (Exception)
            {
                throw new ArgumentException(nameof(controller));
            }
        }

        /// <summary>
        /// 执行控制器中指定的操作
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="action"></param>
        private void InvokeAction(Internal.Controller controller, string action)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            // GetMethod looks for a public method by name only, so an overloaded name throws.
            // Invoke passes no arguments, so the action must take no parameters.
            var method = controller.GetType().GetMethod(action);
            if (method == null) throw new ArgumentNullException(nameof(action));
            method.Invoke(controller, new object[0]);
        }

        /// <summary>
        /// 处理请求超时的调用
        /// </summary>
        private void HandleTimeout()
        {
            var text = "执行请求超时";
            // Runs on the cancelling thread; a request that has already completed keeps its result.
            if (Context.IsCompleted) return;
            Context.Response.Result = Internal.Result<object>.Failure(text);
        }

        /// <summary>
        /// 处理请求
        /// </summary>
        private void QueryResponse()
        {
            try
            {
                Route = MatchRoute(Context.Request.Url);
                var controllerType = Route.ControllerType;
                Controller = GetController(controllerType, Context);
                // OnActionExecuting may complete the controller, which skips both the action and
                // OnActionExecuted. The second check lets the action itself skip OnActionExecuted.
                Controller.OnActionExecuting();

                if (!Controller.IsCompleted)
                {
                    InvokeAction(Controller, Route.Action);
                }

                if (!Controller.IsCompleted)
                {
                    Controller.OnActionExecuted();
                }
            }
            catch (Exception ex)
            {
                var text = "执行请求失败";
                if (DebugMode)
                {
                    // In debug mode the text adds the formatted exception and the request
                    // serialized as JSON.
                    text += "\r\n" + Tools.FormatException(ex, "") + "\r\n请求内容：" + JsonConvert.SerializeObject(Context.Request);
                }
                Context.Response.Result = Internal.Result<object>.Failure(text);

            }
            finally
            {
                // Completion is set in finally on both success and failure, so from then on a late
                // HandleTimeout keeps the existing result.
                Context.Complete();
            }
        }


        /// <summary>
        /// 释放上下文对象
        /// </summary>
        public void Dispose()
        {
            Context?.Dispose();
        }

    }
}
