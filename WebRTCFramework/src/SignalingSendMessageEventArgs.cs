/*
 * Carries one outgoing signalling message string, usually JSON, to the handler of the send event;
 * the constructor stores it through the settable Message property.
 */
using System;

namespace WebRTCFramework
{
    // 当Message需要返回时，它就会发生
    public class SignalingSendMessageEventArgs : EventArgs
    {
        private string mMessage;

        public SignalingSendMessageEventArgs(string message)
        {
            Message = message;
        }

        #region Property
        // 用于获取Message的字符串值，它需要被返回，通常它是被JSON序列化的字符串
        public string Message
        {
            get { return mMessage; }
            set { mMessage = value; }
        }
        #endregion


    }
}
