/*
 * Reassembles framed packets from a byte stream and dispatches each one to the Ac* callbacks. Each
 * frame is a 10-byte header, read as a 4-byte content length, a 4-byte DatapackType and a 2-byte
 * CRC16 of the content, followed by the content itself. AddRecieveData appends incoming bytes to a
 * DynamicBufferManager and, on the first thread to find no parse running, peels off complete
 * frames. Text and File contents are queued until a Text_End or File_End frame, which GetText or a
 * background file thread drains. ProcessReceiveData updates counters and per-transfer state such
 * as the file named by Cmd_SendFile_Request and the id from Cmd_TaskIdentification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace SocketHelper
{
    public class ReceiveDataParser
    {
        /// <summary>
        /// 动态大小数据缓冲管理器
        /// </summary>
        private DynamicBufferManager dynamicBufferManager;
        /// <summary>
        /// 用于存储收到的数据包数据的队列（主要针对文件数据包）
        /// </summary>
        Queue<DatapackItem> RecievedDataPackageQU;
        /// <summary>
        /// 临时文件夹路徑
        /// </summary>
        string TempFolderPath=string.Empty;
        /// <summary>
        /// Read and written only under the lock on dynamicBufferManager. While one AddRecieveData
        /// call runs the parse loop it stays true, so concurrent calls only append their bytes and
        /// return, leaving the parsing to that call.
        /// </summary>
        private bool IsProcessData = false;//标记是否响应的线程在处理数据
        /// <summary>
        /// 发送文本操作结果委托
        /// </summary>
        public Action<string> AcWriteTestLog;
        /// <summary>
        /// 收到客户端传过来的数据后，更改和显示服务端的已接收统计数据
        /// </summary>
        public Action<DatapackType, int> AcReceivedCountIncreased;
        /// <summary>
        /// 收到发送方请求验证的委托
        /// </summary>
        public Action<IClient> AcGetHeartCheck;
        /// <summary>
        /// 收到客户端对我的验证请求的回复时的委托
        /// </summary>
        public Action AcGetHeartCheckRP;
        /// <summary>
        /// 收到对方发来的文本时的委托
        /// </summary>
        public Action<IClient, string, bool, string, string> AcReceiveTextResult;        
        /// <summary>
        /// 发送完文本返回的操作结果的委托
        /// </summary>
        public Action<IClient, string, string> AcSendTextResult;
        /// <summary>
        /// 收到对方回复的文件已存在的大小时的委托
        /// </summary>
        public Action<IClient, string, long> AcGetLastSentLengthOfFile;
        /// <summary>
        /// 收到对方请求发文件时，回复文件已存在的大小的委托
        /// </summary>
        public Action<IClient,string,long,string> AcReturnLastSentLengthOfFile;
        /// <summary>
        /// 收到对方发送的文件数据时的委托
        /// </summary>
        public Action<IClient,string,int,DateTime, string> AcReceiveFileStatus;
        /// <summary>
        /// 收到对方发送的文件时的委托
        /// </summary>
        public Action<IClient, string, int, string, string> AcReceiveFileResult;
        /// <summary>
        /// 发送文件操作结果的委托
        /// </summary>
        public Action<IClient, string, string> AcSendFileResult;
        /// <summary>
        /// 收到执行任务命令时的委托
        /// </summary>
        public Action<IClient, string> AcExecuteTask;
        /// <summary>
        /// 收到对方要中止执行任务的命令时的委托
        /// </summary>
        public Action<string> AcStopTask;
        /// <summary>
        /// 收到对方传来的执行的任务的结果时的委托
        /// </summary>
        public Action<string, int, string> AcExecuteTaskResult;
        /// <summary>
        /// 收到其它请求文件操作的委托
        /// </summary>
        public Action<IClient, string, string> AcDoOtherOperate;
        /// <summary>
        /// 收到其它文件操作结果的委托
        /// </summary>
        public Action<string, string> AcDoOtherOperateResult;

        /// <summary>
        /// 接收数据类。该类用来复制解收发过来的数据包
        /// </summary>
        /// <param name="tempfolderpath">临时文件夹路徑 用于存储接收的文件</param>
        public ReceiveDataParser(string tempfolderpath)
        {
            // An empty path makes GetTempFilePath resolve file names against the current
            // directory.
            TempFolderPath = tempfolderpath;

            //初始化动态缓冲区的大小，该值的大小会随着接收数据中数据包的大小进行调整
            dynamicBufferManager = new DynamicBufferManager(0);
            //接收到的数据中，属于文件数据的，都把它们放入一个队列中
            RecievedDataPackageQU = new Queue<DatapackItem>();
        }

        /// <summary>
        /// 添加收到的客户端的数据.
        /// </summary>
        /// <param name="client">數據來源</param>
        /// <param name="bytes">接收數據</param>
        public bool AddRecieveData(IClient client,byte[] bytes)
        {
            // Becomes true when any frame handled by this call fails its CRC check or throws. The
            // early returns report false, including the case where bytes were only appended for
            // another call to parse.
            bool fail = false;             
            string task_id =  _task_identification;//必须缓存起来，不然在循环块里打印出来是空的
            if (bytes == null || bytes.Length == 0) return fail;

            // Appending and testing the flag happen under one lock, so at most one caller at a
            // time enters the loop below.
            lock (dynamicBufferManager)
            {
                dynamicBufferManager.WriteBuffer(bytes);
                if (this.IsProcessData) return fail;
                this.IsProcessData = true;
            }
            // Runs until the buffered bytes no longer hold a whole frame.
            while (true)
            {
                // Number of bytes to drop from the front once this frame is handled; 0 keeps
                // everything, as when the frame is still incomplete.
                int index = 0;
                try {
                    //1、如果数据小于最小数据包大小(10).直接返回
                    if ( dynamicBufferManager.DataCount < PublicTools._packetfixedlength)
                    {
                        break;
                    }

                    //2、获取数据包标记为(DataLength)的数据.（获取包的长度%00 00 00 14）
                    int packetContentLegnth = BitConverter.ToInt32(dynamicBufferManager.Buffer, 0);
                    //3、如果总的数据长度小于当前包的长度 直接返回【解决拆包问题】
                    if (dynamicBufferManager.DataCount < packetContentLegnth + PublicTools._packetfixedlength)
                    {
                        break;
                    }
                    // Set before the CRC check so a frame that fails it is still removed. With a
                    // length field of 20 the frame takes 30 bytes; if 35 are buffered, 30 are
                    // cleared in finally and 5 wait for more data.
                    index = packetContentLegnth + PublicTools._packetfixedlength;

                    //5、得到数据包的类型标记为(DataType的数据)
                    DatapackType datatype = (DatapackType)BitConverter.ToInt32(dynamicBufferManager.Buffer, 4);
                    //6、得到数据包的C, 用于check包的数据是否完整（CC CC）
                    UInt16 crcValue = BitConverter.ToUInt16(dynamicBufferManager.Buffer, PublicTools._packetfixedlength - 2);
                    //7、得到内容变为
                    byte[] contenData = dynamicBufferManager.ReadBuffer(PublicTools._packetfixedlength, packetContentLegnth);
                    //8、判断包的完整性，如果是一个完整的包
                    if (EncryptTools.Get_CRC16(contenData) == crcValue)  
                    {
                        // Text, File and File_End frames leave it empty; Text and File are passed
                        // on with their raw content.
                        string resultStr = string.Empty;
                        switch (datatype)
                        {
                            // Content frames are queued whole, in arrival order, until an end
                            // frame tells how to assemble them.
                            case DatapackType.Text:
                            case DatapackType.File:
                                DatapackItem datapackItem = new DatapackItem()
                                {
                                    Client = client,
                                    DatapackType = datatype,
                                    Data = contenData
                                };
                                // Locked because the file thread drains this queue while parsing
                                // continues.
                                lock (RecievedDataPackageQU)
                                {
                                    RecievedDataPackageQU.Enqueue(datapackItem);
                                }                            
                                break;
                            // Concatenates every queued content into one UTF-8 string.
                            case DatapackType.Text_End:
                                resultStr = GetText();//对已收到的数据进行处理，得到最终结果
                                break;
                            // The file name and expected MD5 come from currentReceivingParams, set
                            // by the latest Cmd_SendFile_Request, not from this frame's content.
                            case DatapackType.File_End:
                                //开线程接收文件数据
                                ThreadToGetFile(task_id,currentReceivingParams,client);                                
                                break;
                            // All other frame types carry their payload as UTF-8 text.
                            default:
                                resultStr = ConvertStringHelper.BytesToString(contenData, Encoding.UTF8);
                                break;
                        }

                        // File_End is reported by the file thread once the file is written, with
                        // its result in place of a decoded string.
                        if (datatype != DatapackType.File_End)
                        {
                            //处理收到的数据包，并更改和显示已接收统计数据
                            ProcessReceiveData(client, datatype, task_id, resultStr, contenData);
                            // The new id applies to the remaining frames of this call; later calls
                            // read it afresh at entry.
                            if (datatype == DatapackType.Cmd_TaskIdentification) task_id = _task_identification;
                        }
                    }
                    else
                    {
                        // A CRC mismatch fires no callback; the frame is still cleared since index
                        // was already set.
                        fail = true;
                    }
                } 
                catch (Exception ex)
                {
                    // A packet that cannot be read or handled is reported; when not even its length could be
                    // taken, the buffered data is dropped, as nothing else would ever remove it.
                    fail = true;
                    AcWriteTestLog?.Invoke(ex.Message);
                    if (index <= 0) index = dynamicBufferManager.DataCount;
                }
                finally
                {
                    // 清除已处理的包的数据
                    if (index > 0)
                    {
                        lock (dynamicBufferManager)
                        {
                            // Locked because other callers may be appending to the same buffer.
                            dynamicBufferManager.Clear(index);
                        }
                    }
                }
            }
            lock (dynamicBufferManager)
            {
                // Cleared under the same lock callers test, so the next AddRecieveData call takes
                // over parsing.
                this.IsProcessData = false;
            }
            return fail;
        }

        /// <summary>
        /// 获取文本
        /// </summary>
        /// <returns></returns>
        private string GetText()
        {
            string resultStr;
            byte[] tempBuffer;
            byte[] datatemp = new byte[0];

            // Drains every queued item regardless of its DatapackType, skipping empty ones.
            lock (RecievedDataPackageQU)
            {
                if (RecievedDataPackageQU.Count > 0)
                {
                    while (RecievedDataPackageQU.Count > 0)
                    {
                        byte[] data = RecievedDataPackageQU.Dequeue().Data;
                        if (data == null || data.Length == 0) continue;

                        // Each item grows the result by copying: chunks of 3 and 5 bytes give an
                        // 8-byte array holding the first then the second.
                        tempBuffer = new byte[datatemp.Length + data.Length];

                        Buffer.BlockCopy(datatemp, 0, tempBuffer, 0, datatemp.Length);
                        Buffer.BlockCopy(data, 0, tempBuffer, datatemp.Length, data.Length);

                        datatemp = tempBuffer;
                    }
                }
            }
            try
            {
                // The SUCCESS or FAILED prefix lets the Text_End case in ProcessReceiveData choose
                // the callback's success flag before stripping it.
                resultStr = PublicTools.SUCCESS + ConvertStringHelper.BytesToString(datatemp, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                resultStr = PublicTools.FAILED + ex.Message + ex.StackTrace;
            }
            return resultStr;
        }

        /// <summary>
        /// 开启线程接收文件
        /// </summary>
        /// <param name="fileparams"></param>
        private void ThreadToGetFile(string id,string fileparams,IClient client)
        {
            byte[] tempBuffer;
            string result = PublicTools.FAILED;
            // fileparams is name|||md5: element 0 names the file, and element 1 is the MD5 the
            // saved file must match. The split runs on the calling thread, but element 1 is read
            // inside the thread's try, so a missing one yields a FAILED result.
            string[] varArr= fileparams.Split(new string[] { "|||" }, StringSplitOptions.None);
            string filename = varArr[0];
            byte[] buffer = new byte[0];
            // Writing and the final File_End callbacks run on this worker thread, not on the
            // parsing thread.
            Thread t_saveFileData = new Thread(new ThreadStart(() => {
                try
                {
                    // The file is built from the queued content packets, not from
                    // ReceivedFileBytes, which serves only progress and resume figures.
                    lock (RecievedDataPackageQU)
                    {
                        if (RecievedDataPackageQU.Count > 0)
                        {
                            while (RecievedDataPackageQU.Count > 0)
                            {
                                byte[] data = RecievedDataPackageQU.Dequeue().Data;
                                if (data == null || data.Length == 0) continue;
                                tempBuffer = new byte[buffer.Length + data.Length];

                                Buffer.BlockCopy(buffer, 0, tempBuffer, 0, buffer.Length);
                                Buffer.BlockCopy(data, 0, tempBuffer, buffer.Length, data.Length);

                                buffer = tempBuffer;
                            }
                        }
                    }
                    //保存接收的文件【第一步：清除原文件】
                    string fileAndPath = GetTempFilePath(filename);
                    // Null means the name does not resolve inside the temp folder; the exception
                    // turns into a FAILED result below.
                    if (fileAndPath == null)
                    {
                        throw new IOException("文件名无效：" + filename);
                    }
                    // Deleted first because FileMode.CreateNew throws when the file exists.
                    if (File.Exists(fileAndPath))
                    {
                        File.Delete(fileAndPath);
                    }
                    //再生成新文件
                    using (FileStream fs = new FileStream(fileAndPath, FileMode.CreateNew))
                    {
                        // A write error is swallowed here; the MD5 comparison below then decides
                        // the result.
                        try
                        {
                            BinaryWriter w = new BinaryWriter(fs);
                            w.Write(buffer, 0, buffer.Length);
                            w.Close();
                        }
                        catch { }
                    }

                    #region 接受完毕后进行md5校验
                    if (File.Exists(fileAndPath))
                    {
                        string md5new = EncryptTools.MD5File(fileAndPath);
                        //对比MD5已判定文件完整性
                        if (md5new == varArr[1])
                        {
                            result = PublicTools.SUCCESS + filename;
                        }
                        else
                        {
                            // On a mismatch the written file is deleted; a delete failure is
                            // ignored.
                            result += "MD5码校验失败";
                            try { File.Delete(fileAndPath); } catch { }
                        }
                    }
                    else
                    {
                        result += "文件生成失败";
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Failures append the message and stack trace after the FAILED prefix, which
                    // ProcessReceiveData strips before passing the rest on.
                    result = result + ex.Message + ex.StackTrace;
                }

                // Dropping the progress bytes also makes a later request for this name report a
                // resume length of 0, unless the file already exists.
                if (ReceivedFileBytes.ContainsKey(filename))
                {
                    ReceivedFileBytes.Remove(filename);//接收完文件内容后，内存数据量加大，要及时清理
                }

                //收到结束文件的命令时,通知客户端操作结果
                ProcessReceiveData(client, DatapackType.File_End, id, result, null);
            }));
            // A background thread does not keep the process alive if the application exits
            // mid-write.
            t_saveFileData.IsBackground= true;
            t_saveFileData.Start();            
        }

        /// <summary>
        /// 获取临时文件夹内的文件完整路径，路径不在临时文件夹内时返回null
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private string GetTempFilePath(string filename)
        {
            // Resolves a name under the temp folder, ignoring case. With base C:\tmp, "a.txt"
            // gives C:\tmp\a.txt. "..\a.txt", a rooted path elsewhere or an empty name resolves
            // outside C:\tmp\ and yields null.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(TempFolderPath) ? "." : TempFolderPath);
            string fullPath = Path.GetFullPath(Path.Combine(basePath, filename ?? string.Empty));
            string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) return null;
            return fullPath;
        }

        /// <summary>
        /// Raw text of the latest Cmd_SendFile_Request, handed to ThreadToGetFile when File_End
        /// arrives.
        /// </summary>
        string currentReceivingParams = string.Empty;
        /// <summary>
        /// Key into ReceivedFileBytes for incoming File frames.
        /// </summary>
        string currentReceivingFile = string.Empty;
        string currentReceivingFilePath = string.Empty;
        /// <summary>
        /// Bytes received so far per file name, for progress text and the resume length returned to
        /// the sender; the entry is removed when the file thread finishes.
        /// </summary>
        Dictionary<string, List<byte>> ReceivedFileBytes = new Dictionary<string, List<byte>>();
        /// <summary>
        /// Created by Cmd_SendFile_Request; File frames and a successful File_End use it without a
        /// null check, so they need a request first.
        /// </summary>
        private FileTransferStatistics receiveFileStatisticsInfo = null;
        /// <summary>
        /// Last id from Cmd_TaskIdentification; AddRecieveData copies it at entry and after each
        /// such frame.
        /// </summary>
        string _task_identification;

        /// <summary>
        /// Runs on the parsing thread for every frame except File_End, which arrives from the file
        /// thread. AcReceivedCountIncreased is called without a null check, so it must be assigned
        /// before data arrives; a null bytes counts as 10.
        /// </summary>
        private void ProcessReceiveData(IClient client, DatapackType type, string id, string data,byte[] bytes)
        {
            //统计已收到的信息数据
            this.AcReceivedCountIncreased.Invoke(type,bytes!=null?bytes.Length:PublicTools._packetfixedlength);

            switch (type)
            {
                case DatapackType.HeartCheck:
                    AcGetHeartCheck?.Invoke(client);
                    break;
                case DatapackType.HeartCheck_RP://收到对方的验证回复时，触发.
                    AcGetHeartCheckRP?.Invoke();
                    break;
                // Counted only; the content was already queued for Text_End.
                case DatapackType.Text:
                    break;
                case DatapackType.Text_End:
                    // data comes from GetText, so it starts with FAILED or SUCCESS and the prefix
                    // is cut before the callback.
                    if (data.StartsWith(PublicTools.FAILED))
                    {
                        data = data.Substring(PublicTools.FAILED.Length);
                        AcReceiveTextResult?.Invoke(client, id, false, "", data);
                    }
                    else
                    {
                        data = data.Substring(PublicTools.SUCCESS.Length);
                        AcReceiveTextResult?.Invoke(client, id, true, data, "");
                    }
                    break;
                case DatapackType.Cmd_ReceiveText_Result:
                    AcSendTextResult?.Invoke(client, id, data);
                    break;
                case DatapackType.File://收到的是文件数据
                    // Needs the list that Cmd_SendFile_Request creates. When the name is missing,
                    // the lookup throws and AddRecieveData reports the failure, though the content
                    // stays queued.
                    ReceivedFileBytes[currentReceivingFile].AddRange(bytes.ToList<byte>());
                    // Progress shows the running total in KB with two decimals: 2048 bytes reads
                    // as 2.00.
                    AcReceiveFileStatus?.Invoke(client, id, bytes.Length, DateTime.Now,
                        string.Format("文件已接收 {0}KB，传输速率为 {1}",
                        (ReceivedFileBytes[currentReceivingFile].Count / (double)1024).ToString("f2"),
                        receiveFileStatisticsInfo.GetTransferSpeed(ReceivedFileBytes[currentReceivingFile].Count)));
                    // Length and end time accumulate so a successful File_End can report total
                    // time and speed.
                    receiveFileStatisticsInfo.TransferLength += bytes.Length;
                    receiveFileStatisticsInfo.Dt_End = DateTime.Now;
                    break;
                case DatapackType.File_End://收到结束文件的命令时
                    // The result from ThreadToGetFile starts with FAILED unless the MD5 matched,
                    // in which case it is SUCCESS followed by the file name.
                    if (data.StartsWith(PublicTools.FAILED))
                    {
                        data = data.Substring(PublicTools.FAILED.Length);
                        //通知界面，接收文件失败了
                        AcReceiveFileResult?.Invoke(client, id, -1, "", data);
                    }
                    else
                    {
                        data = data.Substring(PublicTools.SUCCESS.Length);
                        //通知界面，接收文件成功了
                        AcReceiveFileStatus?.Invoke(client, id, 0, DateTime.Now, 
                            string.Format("文件接收成功，总共用时 {0}，传输速率为 {1}",receiveFileStatisticsInfo.GetUseTime(),receiveFileStatisticsInfo.GetTransferSpeedTotal()));
                        //通知界面，接收文件成功了
                        AcReceiveFileResult?.Invoke(client, id, 1, data, "");
                    }
                    break;
                case DatapackType.Cmd_SendFile_Request:
                    currentReceivingParams = data;
                    // Element 0 of name|||md5 is the file name for this transfer.
                    string[] varArr = data.Split(new string[] { "|||" }, StringSplitOptions.None);
                    currentReceivingFile = varArr[0];
                    //进度条等信息初始化准备
                    receiveFileStatisticsInfo = new FileTransferStatistics()
                    {
                        FileName = currentReceivingFile,
                        Dt_Start = DateTime.Now,
                        Dt_End = DateTime.Now
                    };
                    //查询本地是否也存在该文件,如存在，是否只是一个不完整的文件
                    currentReceivingFilePath = GetTempFilePath(currentReceivingFile);
                    long lastdatalength;
                    // A name that resolves outside the temp folder gives a null path and falls to
                    // the else branch.
                    if (currentReceivingFilePath != null && File.Exists(currentReceivingFilePath)) //本地存在该文件
                    {
                        // -1 marks an existing file; no ReceivedFileBytes list is created in this
                        // case.
                        lastdatalength = (int)(-1);//此时无需通知对方一段一段发了，返回-1，代表本地已经存在
                    }
                    else
                    {
                        if (!ReceivedFileBytes.ContainsKey(currentReceivingFile)) ReceivedFileBytes.Add(currentReceivingFile, new List<byte>());
                        if (ReceivedFileBytes[currentReceivingFile] == null) ReceivedFileBytes[currentReceivingFile] = new List<byte>();

                        // A new name replies 0; a name still in ReceivedFileBytes replies how many
                        // bytes arrived before.
                        lastdatalength = ReceivedFileBytes[currentReceivingFile].Count;
                    }
                    AcReturnLastSentLengthOfFile?.Invoke(client, id, lastdatalength, currentReceivingFile);
                    break;
                case DatapackType.Cmd_SendFile_Response:
                    //获取本地保存的位置标记数据 本意是不用再发那么多请求一段一段的得到本地该文件的位置数据，直接在第一次传送时就发过去.
                    //暂不处理，通知界面，有需要的话，自行扩展
                    AcGetLastSentLengthOfFile?.Invoke(client, id, Convert.ToInt64(data));
                    break;
                case DatapackType.Cmd_ReceiveFile_Result:
                    //通知界面，收到相应结果.有可能发送文件成功，可能失败,也可能是正在接收，这时，返回的是SubID,用于提供继续发送的标记
                    AcSendFileResult?.Invoke(client, id, data);
                    break;
                case DatapackType.Cmd_StartToRunTask:
                    //通知客户端,准备开始执行任务
                    AcExecuteTask?.Invoke(client,id);
                    break;
                case DatapackType.Cmd_ReturnTaskResult:
                    //返回的数据长度一定大于等于5
                    string[] arrTempdata = data.Split('|');

                    int taskStatus = Convert.ToInt32(arrTempdata[0]);
                    string errorMsg = arrTempdata[1];//操作说明

                    //通知界面，运行结果
                    AcExecuteTaskResult?.Invoke(id, taskStatus, errorMsg);
                    break;
                case DatapackType.Cmd_StopTask:
                    AcStopTask?.Invoke(id);
                    break;
                case DatapackType.Cmd_OtherOperate_Request://其它文件操作
                    AcDoOtherOperate?.Invoke(client, id, data);
                    break;
                case DatapackType.Cmd_OtherOperate_Response:
                    AcDoOtherOperateResult?.Invoke(id, data);
                    break;
                case DatapackType.Cmd_TaskIdentification:
                    _task_identification = data;
                    break;
            }
        }
    }
}
