/*
 * Receives pipeline items from a data channel and splits them into incoming requests and replies
 * to requests this side sent. Incoming request bytes are decoded as UTF-8 JSON and run by a
 * RequestHandler loaded with the shared static Router's routes. The serialized Response goes back
 * as a Response packet, and any execution failure produces a failure Response instead. Outgoing
 * requests from SendRequest wait in a locked pending list until a reply with the same RequestId
 * arrives or their timeout removes them. Routes come only from RegisterController, and the Router
 * is static, so every instance routes the same controllers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using WebRTCFramework.Foundation;
using WebRTCFramework.Server.Internal;
using WebRTCFramework.Server.Internal.Routing;
using WebRTCFramework.Transport;
using Newtonsoft.Json;

namespace WebRTCFramework.Server.Handler
{
    public class RequestCenter : PipeLineService<RequestCenterItem>
    {
        #region Event
        public event Action<Request> BeginRequest;
        public event Action<Request,Response> EndRequest;
        public event Action<Request, Response> BeginResponse;
        public event Action<Request, Response> EndResponse;
        #endregion

        #region 属性
        /// <summary>
        /// Shared by all instances; filled by MapController and copied into a new RequestHandler
        /// for each incoming request.
        /// </summary>
        public static Router Router { get; private set; }
        public bool DebugMode { get; set; } = false;
        public RTCDataChannel RTCDataChannel { get; private set; }
        /// <summary>
        /// Pending outgoing requests, keyed by RequestId; every access locks the list's
        /// ICollection.SyncRoot.
        /// </summary>
        private List<Request> Requests { get; set; }

        #endregion

        #region 构造方法
        static RequestCenter()
        {
            Router = new Router();
        }

        public RequestCenter(RTCDataChannel rtcDataChannel):base()
        {
            RTCDataChannel = rtcDataChannel;
            Requests = new List<Request>();
        }

        #endregion
        public override void Process(RequestCenterItem  pipeLineItem)
        {
            if (pipeLineItem.DataType == DataType.Request)
            {
                // The task is not awaited, so Process returns at once and several incoming
                // requests may be executing at the same time.
                HandleRequest(pipeLineItem).ConfigureAwait(false);
                return;
            }
            HandleReponse(pipeLineItem);
        }

        private async Task HandleRequest(RequestCenterItem pipeLineItem)
        {
            string msg = Encoding.UTF8.GetString(pipeLineItem.Bytes);
            Request request = null;
            try
            {
                 request = ParseRequest(msg);
            }
            catch (Exception ex)
            {
                // A parse failure has no request to answer, so plain text is sent rather than a
                // serialized Response.
                byte[] bytes = Encoding.UTF8.GetBytes($"解析请求失败.\r\n请求内容：{msg}\r\n错误信息：{ex.Message}");
                RTCDataChannel.SendAsync(bytes, DatapackType.Response);
                return;
            }
            BeginRequest?.Invoke(request);
            Response response = null;
            try
            {
                response = await Excute(request);
                EndRequest?.Invoke(request, response);
                string responseStr = JsonConvert.SerializeObject(response);
                byte[] responseBytes = Encoding.UTF8.GetBytes(responseStr);
                RTCDataChannel.SendAsync(responseBytes, DatapackType.Response);
            }
            catch (Exception ex)
            {
                // Without DebugMode the caller only sees this generic message.
                string msgOutput = "执行请求失败";
                if (DebugMode)
                {
                    msgOutput = $"{msgOutput}\r\n{Foundation.Tools.FormatException(ex)}\r\n请求内容：{msg}";
                }
                Response fairResponse = new Response(request);
                fairResponse.Result = Result<object>.Failure(msgOutput);
                // EndRequest fires on the failure path too, with the failure response, so
                // listeners see every executed request end.
                EndRequest?.Invoke(request, fairResponse);
                string fairResponseStr = JsonConvert.SerializeObject(fairResponse);
                byte[] fairResponseBytes = Encoding.UTF8.GetBytes(fairResponseStr);
                RTCDataChannel.SendAsync(fairResponseBytes, DatapackType.Response);
            }

        }

        private void HandleReponse(RequestCenterItem  pipeLineItem)
        {
            Response response;
            try
            {
                string msg = Encoding.UTF8.GetString(pipeLineItem.Bytes);
                response = ParseResponse(msg);
            }
            catch (Exception)
            {
                // Replies that cannot be parsed are dropped without notifying anyone.
                return;
            }
            Request request = null;
            object obj = ((System.Collections.ICollection)Requests).SyncRoot;
            lock (obj)
            {
                // Lookup and removal happen under one lock, so a reply is delivered at most once;
                // a duplicate or late reply finds nothing and is ignored below.
                request = Requests.Where(m => m.RequestId == response.RequestId).FirstOrDefault();
                if (request != null)
                {
                    Requests.Remove(request);
                }
            }
            if (request == null)
            {
                return;
            }
            BeginResponse?.Invoke(request, response);
            // The timeout is stopped before OnResponse runs, so the timeout path does not remove
            // the request after it has been answered.
            request.StopCalcTimeout();
            request.OnResponse?.Invoke(response);
            EndResponse?.Invoke(request, response);
        }
        internal void AddRequest(Request request)
        {
            object obj = ((System.Collections.ICollection)Requests).SyncRoot;
            lock (obj)
            {
                Requests.Add(request);
            }
        }
        internal void RemoveRequest(string requestId)
        {
            Request request = null;
            object obj = ((System.Collections.ICollection)Requests).SyncRoot;
            lock (obj)
            {
                request = Requests.Where(m => m.RequestId == requestId).FirstOrDefault();
                if (request != null)
                {
                    Requests.Remove(request);
                }
            }
        }

        /// <summary>
        /// 发送异步请求
        /// </summary>
        /// <param name="request"></param>
        public void SendRequest(Request request)
        {
            // Registered before sending so that a fast reply can already find it.
            AddRequest(request);
            // A timeout only drops the request from the pending list; OnResponse is never called
            // for it, and a reply arriving later is ignored.
            request.OnTimeout = (msg) =>
            {
                RemoveRequest(request.RequestId);
            };
            request.StartCalcTimeout();
            string data = JsonConvert.SerializeObject(request);
            RTCDataChannel.Send(Encoding.UTF8.GetBytes(data), DatapackType.Request);
        }
        #region 控制器实现
        public static void RegisterController()
        {
            // GetExecutingAssembly is the assembly holding RequestCenter, not the caller's, so
            // application controllers need the overload taking an assembly.
            RegisterController(Assembly.GetExecutingAssembly());
        }

        public static void RegisterController(Assembly assembly)
        {
            MapAssembly(assembly);
        }
        private async Task<Response> Excute(Request request)
        {
            using RequestHandler reqHandler = new RequestHandler(request);
            // Each request gets a fresh handler holding every route, and the using declaration
            // disposes it when Excute returns.
            reqHandler.DebugMode = DebugMode;
            foreach (Route route in Router.Routes)
            {
                reqHandler.Router.Add(route);
            }
            return await reqHandler.Excute();
        }

        #endregion

        #region 序列和反序列的实现
        private Request ParseRequest(string data)
        {
           return  JsonConvert.DeserializeObject<Request>(data);
        }

        private Response ParseResponse(string data)
        {
        return JsonConvert.DeserializeObject<Response>(data);
        }
        #endregion

    
        #region 控制器映射
        private static void MapController(Type type)
        {
            if (!typeof(Internal.Controller).IsAssignableFrom(type))
            {
                return;
            }
            MethodInfo[] methodInfos = type.GetMethods(BindingFlags.Public | BindingFlags.Instance);
            for (int i = 0; i < methodInfos.Length; i++)
            {
                MethodInfo methodInfo = methodInfos[i];
                // The inherit flag also finds ActionAttribute declared on an overridden base
                // method.
                var attr = methodInfo.GetCustomAttribute(typeof(ActionAttribute), true) as ActionAttribute;
                if (attr == null)
                {
                    continue;
                }
                string url = attr.Url;
                // Replace strips every occurrence, e.g. "UserController" becomes "User" and
                // "ControllerAdminController" becomes "Admin".
                string controllerName = type.Name.Replace("Controller", "");
                string actionName = methodInfo.Name;
                // An empty Url yields "/Controller/Action", e.g. "/User/GetList"; otherwise a
                // missing leading slash is added, so "api/list" becomes "/api/list" and
                // "/api/list" stays as is.
                if (string.IsNullOrEmpty(url))
                {
                    url = "/" + controllerName + "/" + actionName;
                    Router.Add(url, controllerName, actionName, type);
                    continue;
                }
                if (url.StartsWith("/"))
                {
                    Router.Add(url, controllerName, actionName, type);
                    continue;
                }
                url = "/" + url;
                Router.Add(url, controllerName, actionName, type);
            }
        }
        private static void MapAssembly(Assembly assembly)
        {
            // Only public types are scanned; non-controller types are skipped here, and
            // MapController checks the base type again.
            Type[] types = assembly.GetExportedTypes();
            var baseType = typeof(Internal.Controller);
            for (int i = 0; i < types.Length; i++)
            {
                Type type = types[i];
                if (!baseType.IsAssignableFrom(type))
                {
                    continue;
                }
                MapController(type);
            }
        }
        #endregion

    }
}
