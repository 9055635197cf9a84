using System;
using System.Net.Sockets;

namespace SocketHelper
{
    /// <summary>The type of a frame; sent as an int32 in the frame header.</summary>
    public enum DatapackType
    {
        HeartCheck = 1,
        HeartCheck_RP,
        Text,
        Text_End,
        File,
        File_End,
        Cmd_TaskIdentification,
        Cmd_ReceiveText_Result,
        Cmd_SendFile_Request,
        Cmd_SendFile_Response,
        Cmd_ReceiveFile_Result,
        Cmd_StartToRunTask,
        Cmd_ReturnTaskResult,
        Cmd_StopTask,
        Cmd_OtherOperate_Request,
        Cmd_OtherOperate_Response
    }

    /// <summary>A received Text or File frame waiting for its _End frame.</summary>
    public class DatapackItem
    {
        public IClient Client { get; set; }
        public DatapackType DatapackType { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>One peer connection on the server side (null on the client side, which has one server).</summary>
    public class IClient
    {
        private readonly string endPoint;

        internal IClient(Socket socket)
        {
            Socket = socket;
            endPoint = socket.RemoteEndPoint?.ToString() ?? "";
        }

        internal Socket Socket { get; }

        public override string ToString() => endPoint;
    }

    /// <summary>Timing and size of one file transfer.</summary>
    public class FileTransferStatistics
    {
        public string FileName { get; set; }
        public DateTime Dt_Start { get; set; }
        public DateTime Dt_End { get; set; }
        public long TransferLength { get; set; }

        static string Speed(double bytes, TimeSpan time) => (bytes / 1024 / Math.Max(time.TotalSeconds, 0.001)).ToString("f2") + "KB/s";

        /// <summary>The rate so far, from the start to now.</summary>
        public string GetTransferSpeed(int bytesSoFar) => Speed(bytesSoFar, DateTime.Now - Dt_Start);

        public string GetUseTime() => (Dt_End - Dt_Start).TotalSeconds.ToString("f2") + "秒";

        public string GetTransferSpeedTotal() => Speed(TransferLength, Dt_End - Dt_Start);
    }
}
