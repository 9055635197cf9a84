using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SocketHelper
{
    /// <summary>
    /// The counterpart of ReceiveDataParser: builds frames ([int32 length][int32 type][uint16 CRC-16 of the content]
    /// [content]) and queues them, each unit preceded by a Cmd_TaskIdentification frame in the same queued block.
    /// Commands and texts go to the command queue, file chunks to the file queue (which the transport may drop for a stopped task).
    /// </summary>
    public class SendDataParser
    {
        /// <summary>The largest content of one frame.</summary>
        public const int MaxContentLength = PublicTools._packetmaxlength - PublicTools._packetfixedlength;

        public Action<IClient, string, DatapackType, byte[]> AcPutDataToCommandQueue;
        public Action<IClient, string, DatapackType, byte[]> AcPutDataToFileQueue;
        /// <summary>(task id, length, time, status text) after file data went out.</summary>
        public Action<string, int, DateTime, string> AcSendFileStatus;

        private readonly Dictionary<string, FileTransferStatistics> sendStatistics = new Dictionary<string, FileTransferStatistics>();

        public static byte[] BuildFrame(DatapackType type, byte[] content)
        {
            var frame = new byte[PublicTools._packetfixedlength + content.Length];
            BitConverter.GetBytes(content.Length).CopyTo(frame, 0);
            BitConverter.GetBytes((int)type).CopyTo(frame, 4);
            BitConverter.GetBytes(EncryptTools.Get_CRC16(content)).CopyTo(frame, 8);
            content.CopyTo(frame, PublicTools._packetfixedlength);
            return frame;
        }

        private static byte[] Unit(string id, params byte[][] frames)
        {
            return BuildFrame(DatapackType.Cmd_TaskIdentification, Encoding.UTF8.GetBytes(id ?? "")).Concat(frames.SelectMany(f => f)).ToArray();
        }

        public void SendCommand(string id, DatapackType type, IClient client, string text)
        {
            AcPutDataToCommandQueue?.Invoke(client, id, type, Unit(id, BuildFrame(type, Encoding.UTF8.GetBytes(text ?? ""))));
        }

        /// <summary>Text chunks and Text_End as one queued block, so no file data can come in between.</summary>
        public void SendText(string id, string text, IClient client)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
            var frames = new List<byte[]>();
            for (int offset = 0; offset < bytes.Length; offset += MaxContentLength)
                frames.Add(BuildFrame(DatapackType.Text, bytes.Skip(offset).Take(MaxContentLength).ToArray()));
            frames.Add(BuildFrame(DatapackType.Text_End, new byte[0]));
            AcPutDataToCommandQueue?.Invoke(client, id, DatapackType.Text, Unit(id, frames.ToArray()));
        }

        /// <summary>The file from lastSentLength on, one File frame per queued block, then File_End.</summary>
        public void SendFile(string id, string path, long lastSentLength, IClient client)
        {
            lock (sendStatistics)
                sendStatistics[id ?? ""] = new FileTransferStatistics { FileName = Path.GetFileName(path), Dt_Start = DateTime.Now, Dt_End = DateTime.Now };
            using (var file = File.OpenRead(path))
            {
                file.Position = Math.Max(0, lastSentLength);
                var buffer = new byte[MaxContentLength];
                int read;
                while ((read = file.Read(buffer, 0, buffer.Length)) > 0)
                    AcPutDataToFileQueue?.Invoke(client, id, DatapackType.File, Unit(id, BuildFrame(DatapackType.File, buffer.Take(read).ToArray())));
            }
            AcPutDataToFileQueue?.Invoke(client, id, DatapackType.File_End, Unit(id, BuildFrame(DatapackType.File_End, new byte[0])));
        }

        /// <summary>Called by the transport after it wrote a file block; reports the progress.</summary>
        public void AddSendStatistics(string id, DatapackType type, int length)
        {
            FileTransferStatistics statistics;
            lock (sendStatistics)
                if (!sendStatistics.TryGetValue(id ?? "", out statistics)) return;
            statistics.Dt_End = DateTime.Now;
            if (type == DatapackType.File)
            {
                statistics.TransferLength += length;
                AcSendFileStatus?.Invoke(id, length, DateTime.Now, string.Format("文件已发送 {0}KB，传输速率为 {1}",
                    (statistics.TransferLength / 1024.0).ToString("f2"), statistics.GetTransferSpeedTotal()));
            }
            else if (type == DatapackType.File_End)
            {
                AcSendFileStatus?.Invoke(id, 0, DateTime.Now, string.Format("文件发送完成，总共用时 {0}，传输速率为 {1}",
                    statistics.GetUseTime(), statistics.GetTransferSpeedTotal()));
            }
        }
    }
}
