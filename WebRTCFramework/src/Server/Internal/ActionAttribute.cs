using System;

namespace WebRTCFramework.Server.Internal
{
    /// <summary>
    /// 请求方法
    /// </summary>
    public class ActionAttribute : Attribute
    {
        string url;


        /// <summary>
        /// 请求Url
        /// </summary>

        public string Url { get => url; set => url = value; }

        /// <summary>
        /// 构造一个请求方法
        /// </summary>
        public ActionAttribute()
        {

        }

        /// <summary>
        /// 用Url构造一个请求方法
        /// </summary>
        /// <param name="url"></param>
        public ActionAttribute(string url)
        {
            // The url given here is stored as it is, with no checks.
            this.Url = url;
        }
    }
}
