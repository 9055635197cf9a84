using System;

namespace WebRTCFramework.Server.Internal.Routing
{
    /// <summary>
    /// 라우팅 정보
    /// </summary>
    public class Route
    {
        /// <summary>
        /// 라우팅 이름
        /// </summary>
        private string name;

        /// <summary>
        /// 라우팅 URL
        /// </summary>
        private string url;

        /// <summary>
        /// 라우팅 URL 중 컨트롤러 명
        /// </summary>
        private string controller;

        /// <summary>
        /// 라우팅 URL 중 실행 명
        /// </summary>
        private string action;

        /// <summary>
        /// 컨트롤러 종류
        /// </summary>
        private Type controllerType;

        /// <summary>
        /// 라우팅 정보
        /// </summary>
        /// <param name="name"></param>
        /// <param name="url"></param>
        /// <param name="controller"></param>
        /// <param name="action"></param>
        /// <param name="controllerType"></param>
        public Route(string name, string url, string controller, string action, Type controllerType)
        {
            // Values are stored as given with no validation, so any of them, including
            // ControllerType, may be null or empty.
            Name = name;
            Url = url;
            // Controller and Action hold the controller and action names taken from the URL, kept
            // next to the URL rather than derived from it here, so they must be kept consistent by
            // whoever builds the route.
            Controller = controller;
            Action = action;
            // ControllerType is the handler type for this route; nothing here checks that it
            // matches the Controller name.
            ControllerType = controllerType;
        }

        /// <summary>
        /// 라우팅 이름
        /// </summary>
        public string Name { set { name = value; } get { return name; } }

        /// <summary>
        /// 라우팅 URL
        /// </summary>
        public string Url { set { url = value; } get { return url; } }

        /// <summary>
        /// 라우팅 URL 중 컨트롤러 명
        /// </summary>
        public string Controller { set { controller = value; } get { return controller; } }

        /// <summary>
        /// 라우팅 URL 중 실행 명
        /// </summary>
        public string Action { set { action = value; } get { return action; } }

        /// <summary>
        /// 컨트롤러 종류
        /// </summary>
        public Type ControllerType { set { controllerType = value; } get { return controllerType; } }
    }
}
