/*
 * A pipeline item carrying raw bytes tagged Request or Response; both values are set only in the
 * constructor. The DataType enum here differs from the message DataType enum.
 */
using WebRTCFramework.Server.Handler;
using WebRTCFramework.Foundation;

namespace WebRTCFramework.Server.Handler
{
    public enum DataType
    { Request, Response }

    public class RequestCenterItem : PipeLineItemBase
    {
        /// <summary>
        /// The array reference is stored as given, so later changes to it show through.
        /// </summary>
        public RequestCenterItem(DataType dataType, byte[] bytes)
        {
            DataType = dataType;
            Bytes = bytes;
        }


        public DataType DataType { get; private set; }
        public byte[] Bytes { get; private set; }
    }
}
