/*
 * Runs tasks on one remote server over a single TCP client. InitClient builds the connection and
 * wires ReceiveDataParser callbacks; these update per-task state in TaskExecuteInfos, which
 * doubles as the shared lock. RunTaskOnVPS connects if needed, registers a task and queues it. A
 * background worker then zips the task's files, uploads them with SendFile and sends the run
 * command. The result comes back as a zip that is extracted and passed to ExecuteTaskCallback. A
 * timeout thread ends tasks that exceed their time or lose the connection, and disconnects once no
 * task entry remains.
 */
using SocketHelper.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace SocketHelper
{
    /// <summary>
    /// Create instances with CreateClient. The default constructor leaves itcpClient and both
    /// parsers null, and nearly every member needs InitClient to have run first.
    /// </summary>
    public class ClientHelper
    {       
        /// <summary>
        /// 是否强制退出睡眠
        /// </summary>
        private bool ForceToExitLoop = false;
        /// <summary>
        /// 可移植客户端连接对象
        /// </summary>
        private ITcpClient itcpClient;
        /// <summary>
        /// 临时文件目录
        /// </summary>
        private string TempFolderPath = string.Empty;
        /// <summary>
        /// 日志文件
        /// </summary>
        private string logFileName = string.Empty;

        /// <summary>
        /// 任务执行信息列表，一个任务ID对应一个信息
        /// </summary>
        private Dictionary<string, TaskExecuteInfo> TaskExecuteInfos = new Dictionary<string, TaskExecuteInfo>();
        /// <summary>
        /// 任务切换信息
        /// </summary>
        private TaskSwitchInfo SwitchInfo = null;

        /// <summary>
        /// 超时检查线程
        /// </summary>
        private Thread threadCheckTimeout = null;

        /// <summary>
        /// Queue of tasks for the worker thread. It also serves as the lock guarding both itself
        /// and is_start_mt_thread.
        /// </summary>
        Queue<VpsTaskInfo> mt_taskqueue = new Queue<VpsTaskInfo>();   //调用任务队列
        /// <summary>
        /// True while a worker is draining the queue. It is set and cleared only under the queue
        /// lock, so at most one MT_SendTaskToVPS runs at a time.
        /// </summary>
        bool is_start_mt_thread = false;

        /// <summary>
        /// 连接状态
        /// </summary>
        private SocketState theSocketState;

        /// <summary>
        /// Turns commands, text and files into data placed on itcpClient's command and file queues.
        /// </summary>
        private SendDataParser sendDataParser;
        /// <summary>
        /// Parses incoming data from itcpClient and raises the Ac* callbacks wired in InitClient.
        /// </summary>
        private ReceiveDataParser receiveDataParser;

        /// <summary>
        /// 日志输出委托
        /// </summary>
        public Action<string> LogOutputEvent;
        /// <summary>
        /// 回调
        /// </summary>
        public Action<VpsTaskResultInfo> ExecuteTaskCallback;
        /// <summary>
        /// 回调
        /// </summary>
        public Action<VPSReturnInfo> DoOtherOperateCallback;
        /// <summary>
        /// 构造函数
        /// </summary>
        public static ClientHelper CreateClient(VPSInfo vpsInfo)
        {
            ClientHelper client = new ClientHelper();
            // InitClient only configures the client and does not connect. It also empties the Temp
            // folder; that path does not depend on vpsInfo, so every client in the process shares
            // it.
            client.InitClient(vpsInfo);
            return client;
        }

        /// <summary>
        /// Sets the paths, builds an ITcpClient with reconnection and heartbeat enabled, and wires
        /// both parsers to it. The lambdas below capture fields, not values, so they see
        /// sendDataParser even though it is assigned after them.
        /// </summary>
        private void InitClient(VPSInfo vpsInfo)
        {
            logFileName = vpsInfo.ID + ".log";
            TempFolderPath = Application.StartupPath + "\\Temp";
            if (Directory.Exists(TempFolderPath))
            {
                // A failed delete is ignored, and CreateDirectory still succeeds on a folder that
                // already exists.
                try
                {
                    Directory.Delete(TempFolderPath, true);
                }
                catch
                {
                }
            }
            Directory.CreateDirectory(TempFolderPath);

            itcpClient = new ITcpClient();
            // Reconnection and heartbeat intervals are the 3000 and 2000 values; ITcpClient
            // interprets their units.
            itcpClient.IsReconnection = true;
            itcpClient.ReConnectionTime = 3000;
            itcpClient.IsHeartCheck = true;
            itcpClient.CheckTime = 2000;
            itcpClient.ServerIp = vpsInfo.IPAddress;
            itcpClient.ServerPort = vpsInfo.Port;
            itcpClient.LogMessageEvent = RecordLog;
            // The only place theSocketState changes; each change is also logged.
            itcpClient.ClientStateChanged = (SocketState state, string log) =>
            {
                theSocketState = state;
                RecordLog(log);
            };

            // The receive parser stores received files in TempFolderPath. Heartbeat and receive
            // counters are forwarded back to itcpClient.
            receiveDataParser = new ReceiveDataParser(TempFolderPath);
            receiveDataParser.AcWriteTestLog = RecordLog;
            receiveDataParser.AcReceivedCountIncreased = itcpClient.ReceivedCountIncreased;
            receiveDataParser.AcGetHeartCheckRP = itcpClient.GetHeartCheckRP;

            // Acknowledges text the server sent: Cmd_ReceiveText_Result carries an empty string on
            // success or the error text on failure. Messages with an empty or unknown ID are
            // dropped.
            receiveDataParser.AcReceiveTextResult = (client, id, success, text, error) =>
            {
                if (!string.IsNullOrEmpty(id))
                {
                    lock (TaskExecuteInfos)
                    {
                        // The lock covers only the lookup; the reply is sent after releasing it.
                        if (TaskExecuteInfos == null || !TaskExecuteInfos.ContainsKey(id) || TaskExecuteInfos[id] == null) return;
                    }

                    sendDataParser.SendCommand(id, DatapackType.Cmd_ReceiveText_Result, null, success ? "" : error);
                    if (success) RecordLog($"【任务ID：{id}】" + text);
                    else RecordLog($"【任务ID：{id}】" + error);
                }
            };
            // The server's acknowledgement of text we sent. Setting SendTextResult to 1 or -1 ends
            // the wait in SendText.
            receiveDataParser.AcSendTextResult = (client, id, error) =>
            {
                if (!string.IsNullOrEmpty(id))
                {
                    lock (TaskExecuteInfos)
                    {
                        if (TaskExecuteInfos == null || !TaskExecuteInfos.ContainsKey(id) || TaskExecuteInfos[id] == null) return;
                        TaskExecuteInfos[id].SendTextResult = string.IsNullOrEmpty(error) ? 1 : -1;
                        TaskExecuteInfos[id].SendTextError = error;
                    }

                    if (!string.IsNullOrEmpty(error))
                    {
                        RecordLog($"【任务ID：{id}】服务端接收文本失败：{error}");
                    }
                }
            };
            // The server's reply to Cmd_SendFile_Request. Any stored value above -2 ends
            // SendFile's first wait: -1 means the server already has the file, and any other value
            // becomes the starting length for the upload.
            receiveDataParser.AcGetLastSentLengthOfFile = (client, id, length) =>
            {
                if (!string.IsNullOrEmpty(id))
                {
                    lock (TaskExecuteInfos)
                    {
                        if (TaskExecuteInfos == null || !TaskExecuteInfos.ContainsKey(id) || TaskExecuteInfos[id] == null) return;
                        TaskExecuteInfos[id].LastSentLength = length;
                    }
                }
            };
            // The server asks to send us a file. We reply with Cmd_SendFile_Response carrying the
            // length the receive parser reports; -1 is logged as the file already existing.
            receiveDataParser.AcReturnLastSentLengthOfFile = (client, id, length, filename) =>
            {
                if (!string.IsNullOrEmpty(id))
                {
                    lock (TaskExecuteInfos)
                    {
                        if (TaskExecuteInfos == null || !TaskExecuteInfos.ContainsKey(id) || TaskExecuteInfos[id] == null) return;
                    }

                    sendDataParser.SendCommand(id, DatapackType.Cmd_SendFile_Response, null, length.ToString());
                    if (length == -1L) RecordLog($"【任务ID：{id}】文件已经存在");
                    else RecordLog($"【任务ID：{id}】开始接收文件【{filename}】");
                }
            };
            // Progress messages are only logged. No task lookup is made here.
            receiveDataParser.AcReceiveFileStatus = (client, id, length, dtNow, status) =>
            {
                RecordLog($"【任务ID：{id}】" + status);
            };
            // The server finished sending the result archive; result 1 means it arrived.
            receiveDataParser.AcReceiveFileResult = (client, id, result, filename, error) =>
            {
                if (!string.IsNullOrEmpty(id))
                {
                    lock (TaskExecuteInfos)
                    {
                        if (TaskExecuteInfos == null || !TaskExecuteInfos.ContainsKey(id) || TaskExecuteInfos[id] == null) return;
                    }

                    if (result == 1)
                    {
                        // The receipt is acknowledged before extraction, so an extraction or read
                        // failure is reported only locally through the callback.
                        sendDataParser.SendCommand(id, DatapackType.Cmd_ReceiveFile_Result, null, "");

                        string compressfilepath;
                        // The server-supplied name must resolve inside TempFolderPath. For
                        // example, "..\\x.zip" is rejected and the task ends with an invalid-name
                        // error.
                        if (!TryGetTempFilePath(filename, out compressfilepath))
                        {
                            DoTaskCallBack(new VpsTaskResultInfo() { TaskIdentification = id, ErrorMsg = "文件名无效" });
                            return;
                        }
                        // Each result gets its own folder named by a GUID without dashes, so
                        // results arriving together do not overwrite each other. The folder is not
                        // deleted here, and returned File and Folder parameters receive its path
                        // through UpdateValue.
                        string folderpath = Path.Combine(TempFolderPath, Guid.NewGuid().ToString().Replace("-", ""));
                        if (!Directory.Exists(folderpath)) Directory.CreateDirectory(folderpath);
                        string msg;
                        if (!CompressTools.ExtractorFile(compressfilepath, folderpath, out msg))
                        {
                            DoTaskCallBack(new VpsTaskResultInfo() { TaskIdentification = id, ErrorMsg = "解压失败" });
                        }
                        else
                        {
                            // The archive must contain taskresultinfo.dat holding a serialized
                            // VpsTaskResultInfo. The file is deleted after reading, leaving only
                            // the returned files in the folder.
                            object obj = ConvertObjectHelper.FileToObject(Path.Combine(folderpath, "taskresultinfo.dat"));
                            if (obj != null)
                            {
                                VpsTaskResultInfo result1 = obj as VpsTaskResultInfo;
                                File.Delete(Path.Combine(folderpath, "taskresultinfo.dat"));

                                if (result1.ReturnParameters != null && result1.ReturnParameters.Count > 0)
                                {
                                    foreach (ParameterInfo pInfo in result1.ReturnParameters)
                                    {
                                        if (pInfo.ValueType == ParamValueType.File || pInfo.ValueType == ParamValueType.Folder)
                                        {
                                            pInfo.UpdateValue(folderpath);
                                        }
                                    }
                                }

                                // The ID is overwritten with the local one, so the callback and
                                // the entry removal in DoTaskCallBack refer to this task.
                                result1.TaskIdentification = id;
                                DoTaskCallBack(result1);
                            }
                            else
                            {
                                DoTaskCallBack(new VpsTaskResultInfo() { TaskIdentification = id, ErrorMsg = "从文件中读取结果失败" });
                            }
                        }

                        // The received zip is removed once handled; the extracted folder remains.
                        if (File.Exists(compressfilepath))
                        {
                            File.Delete(compressfilepath);
                        }
                    }
                    else
                    {
                        // Any result other than 1 sends the server's error back and ends the task
                        // with that error.
                        sendDataParser.SendCommand(id, DatapackType.Cmd_ReceiveFile_Result, null, error);
                        DoTaskCallBack(new VpsTaskResultInfo() { TaskIdentification = id, ErrorMsg = error });
                    }
                }
            };
            // The server's verdict on an uploaded file. Setting SendFileResult to 1 or -1 ends
            // SendFile's last wait.
            receiveDataParser.AcSendFileResult = (client, id, error) =>
            {
                if (!string.IsNullOrEmpty(id))
                {
                    lock (TaskExecuteInfos)
                    {
                        if (TaskExecuteInfos == null || !TaskExecuteInfos.ContainsKey(id) || TaskExecuteInfos[id] == null) return;
                        TaskExecuteInfos[id].SendFileResult = string.IsNullOrEmpty(error) ? 1 : -1;
                        TaskExecuteInfos[id].SendFileError = error;
                    }
                }
            };
            // The server's status for the run command. Result 1 is only logged, and the task keeps
            // waiting for its result archive. Another result ends the task only when an error text
            // is present; otherwise the entry stays until the archive, a stop or a timeout.
            receiveDataParser.AcExecuteTaskResult = (id, result, error) =>
            {
                if (!string.IsNullOrEmpty(id))
                {
                    lock (TaskExecuteInfos)
                    {
                        if (TaskExecuteInfos == null || !TaskExecuteInfos.ContainsKey(id) || TaskExecuteInfos[id] == null) return;
                        TaskExecuteInfos[id].ExecuteTaskResult = result;
                        TaskExecuteInfos[id].ExecuteTaskError = error;
                    }

                    if (result == 1) RecordLog($"【任务ID：{id}】读取任务执行结果");
                    else
                    {
                        if (result == 0 || result == 1 || string.IsNullOrEmpty(error)) return;
                        DoTaskCallBack(new VpsTaskResultInfo() { TaskIdentification = id, ErrorMsg = error });
                    }
                }
            };
            // Stores the operation reply. The callback fires only while a request is pending, and
            // the flag is then cleared so the timeout thread will not report the same request. The
            // callback runs while the lock is held.
            receiveDataParser.AcDoOtherOperateResult = (id, result) =>
            {
                if (!string.IsNullOrEmpty(id))
                {
                    lock (TaskExecuteInfos)
                    {
                        if (TaskExecuteInfos == null || !TaskExecuteInfos.ContainsKey(id) || TaskExecuteInfos[id] == null) return;
                        TaskExecuteInfos[id].DoOtherOperateResult = result;

                        if (TaskExecuteInfos[id].IsWaitDoOtherOperateResult)
                        {
                            DoOtherOperateCallback?.Invoke(new VPSReturnInfo() { TaskIdentification = id, IsSuccess = true, ReturnValue = result });
                            TaskExecuteInfos[id].IsWaitDoOtherOperateResult = false;
                        }
                    }
                }
            };

            // Raw incoming data from the socket goes straight to the receive parser.
            itcpClient.FuncAddRecieveData = receiveDataParser.AddRecieveData;
            sendDataParser = new SendDataParser();
            // Commands and file content travel on separate itcpClient queues.
            sendDataParser.AcPutDataToCommandQueue = itcpClient.PutDataToCommandQueue;
            sendDataParser.AcPutDataToFileQueue = itcpClient.PutDataToFileQueue;
            sendDataParser.AcSendFileStatus = (id, length, dtNow, status) =>
            {
                RecordLog($"【任务ID：{id}】" + status);
            };
            // itcpClient reports file-sending progress back to the send parser for its statistics.
            itcpClient.AcSendFileRecord = sendDataParser.AddSendStatistics;
        }
        /// <summary>
        /// 连接
        /// </summary>
        /// <param name="connecttime">连接超时时间</param>
        public  bool Connect(int connecttime = 30)
        {

            // Cleared so that a ForceToExitLoop left set by an earlier Disconnect does not end
            // this wait at once.
            ForceToExitLoop = false;

            itcpClient.StartConnect();

            // isConnection true skips the IsStart check. isInThread false pumps
            // Application.DoEvents between polls, even when called from RunTaskOnVPS.
            WaitAction(connecttime, true, false, () =>
            {
                return theSocketState == SocketState.Connected || ForceToExitLoop;
            });

            if (theSocketState == SocketState.Connected)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect(bool isDispose = true)
        {
            ForceToExitLoop = true;
            if (itcpClient != null)
            {
                itcpClient.StopConnect(true);
                if (isDispose) itcpClient = null;
            }
        }

        /// <summary>
        /// 停止任务
        /// </summary>
        /// <param name="identification"></param>
        public void StopTask(string identification)
        {
            if (SwitchInfo != null)
            {
                if (itcpClient != null)
                {
                    // StopTask sets IsStopRunTask to 0 and StopAllTask sets it to 1; ITcpClient
                    // reads the value.
                    itcpClient.IsStopRunTask = 0;
                    itcpClient.AddStopedTask(identification);
                    sendDataParser.SendCommand(identification, DatapackType.Cmd_StopTask, null, "");
                }
                if (SwitchInfo.StopTaskFlag != null)
                {
                    if (SwitchInfo.StopTaskFlag.ContainsKey(identification)) SwitchInfo.StopTaskFlag[identification] = true;
                    else SwitchInfo.StopTaskFlag.Add(identification, true);
                }
            }
        }
        /// <summary>
        /// 停止所有任务
        /// </summary>
        public void StopAllTask()
        {
            if (SwitchInfo != null)
            {
                RecordLog("停止所有任务运行");
                if (itcpClient != null)
                {
                    sendDataParser.SendCommand("", DatapackType.Cmd_StopTask, null, "");
                    itcpClient.IsStopRunTask = 1;
                }
                SwitchInfo.StopAllTaskFlag = true;
            }
        }

        /// <summary>
        /// 对服务器进行其他操作( 虚拟机操作 )
        /// </summary>
        /// <param name="identification">任务Id</param>
        /// <param name="operateParam">虚拟机参数</param>
        /// <param name="timeout"></param>
        public void DoOtherOperateOnVPS(string identification, string operateParam, int timeout = 3)
        {
            if (!string.IsNullOrEmpty(identification) && !string.IsNullOrEmpty(operateParam))
            {
                if (theSocketState != SocketState.Connected)
                {
                    RecordLog("连接已断开");
                }
                else
                {
                    lock (TaskExecuteInfos)
                    {
                        if (TaskExecuteInfos == null || !TaskExecuteInfos.ContainsKey(identification) || TaskExecuteInfos[identification] == null)
                        {
                            RecordLog("没有找到匹配的任务信息");
                            return;
                        }
                        // Clearing the previous reply and arming the wait flag before sending
                        // ensures AcDoOtherOperateResult reports this request's answer.
                        TaskExecuteInfos[identification].DoOtherOperateResult = string.Empty;
                        TaskExecuteInfos[identification].IsWaitDoOtherOperateResult = true;
                        TaskExecuteInfos[identification].DtOperateStartTime = DateTime.Now;
                        TaskExecuteInfos[identification].OperateTimeout = timeout;
                    }

                    sendDataParser.SendCommand(identification, DatapackType.Cmd_OtherOperate_Request, null, operateParam);
                }
            }
            else
            {
                RecordLog("任务ID和操作为空");
            }
        }
        /// <summary>
        /// 获取连接统计数据
        /// </summary>
        /// <param name="status">连接状态名称</param>
        /// <param name="sent">发送数据数量</param>
        /// <param name="recieved">已经收到的数据</param>
        /// <param name="heartsent">发送心跳数据数量</param>
        /// <param name="heartreceived">收到的心跳数据数量</param>
        public void GetStatusStatistics(out string status, out int sent, out int recieved, out int heartsent, out int heartreceived)
        {
            status = theSocketState.ToString();
            if (theSocketState == SocketState.Connected && itcpClient != null)
            {
                sent = itcpClient.SentCount;
                recieved = itcpClient.ReceivedCount;
                heartsent = itcpClient.HeartSentCount;
                heartreceived = itcpClient.HeartReceivedCount;
            }
            else
            {
                sent = recieved = heartsent = heartreceived = 0;
            }
        }

        /// <summary>
        /// 执行任务
        /// </summary>
        /// <param name="vtaskInfo">任务对象</param>
        public void RunTaskOnVPS(VpsTaskInfo vtaskInfo, int timeout = 300)
        {
            if (vtaskInfo != null && !string.IsNullOrEmpty(vtaskInfo.TaskIdentification))
            {
                // Locking the client serializes connection attempts and entry creation between
                // callers. The timeout thread takes the same lock before disconnecting.
                lock (itcpClient)
                {
                    // A reconnection gets 3 s. On failure the client is stopped but kept, so a
                    // later call can retry. The callback runs before any entry exists, so its
                    // removal step does nothing.
                    if (theSocketState != SocketState.Connected && !Connect(3))  
                    {
                        DoTaskCallBack(new VpsTaskResultInfo() { TaskIdentification = vtaskInfo.TaskIdentification, ErrorMsg = "与远程服务器连接失败" });
                        Disconnect(false);
                        return;
                    }

                    lock (TaskExecuteInfos)
                    {
                        // Reusing an ID replaces the old entry and discards its pending state.
                        InitTaskExecuteInfos(vtaskInfo.TaskIdentification);
                    }

                    // Started after the entry exists, because the checker exits as soon as the
                    // dictionary is empty.
                    StartCheckTimeoutThread();
                }

                if (SwitchInfo == null) SwitchInfo = new TaskSwitchInfo();
                // A new task clears an earlier StopAllTask so this task is not rejected.
                SwitchInfo.StopAllTaskFlag = false;
                vtaskInfo.Timeout = timeout;

                lock (mt_taskqueue)
                {
                    mt_taskqueue.Enqueue(vtaskInfo);
                    // The worker clears is_start_mt_thread under this same lock when it finds the
                    // queue empty, so a task enqueued here is either seen by the running worker or
                    // triggers a new one.
                    if (!is_start_mt_thread)
                    {
                        is_start_mt_thread = true;
                        var thread = new Thread(new ThreadStart(MT_SendTaskToVPS));
                        thread.IsBackground = true;
                        thread.Start();
                    }
                }
            }
            else
            {
                if (vtaskInfo == null) DoTaskCallBack(new VpsTaskResultInfo() { ErrorMsg = "任务为null" });
                else DoTaskCallBack(new VpsTaskResultInfo() { ErrorMsg = "任务ID为null" });
            }
        }

        /// <summary>
        /// Processes queued tasks one at a time. For each task it checks the connection and stop
        /// state, packages the files, uploads them and sends the run command. The next task starts
        /// once the previous upload finishes, not when its result returns. Results arrive later
        /// through AcReceiveFileResult.
        /// </summary>
        private void MT_SendTaskToVPS()
        {
            VpsTaskInfo vtaskInfo = null;
            while (true)
            {
                try
                {
                    lock (mt_taskqueue)
                    {
                        if (mt_taskqueue.Count > 0) vtaskInfo = mt_taskqueue.Dequeue();
                        else { is_start_mt_thread = false; break; }
                    }

                    if (vtaskInfo != null)
                    {
                        if (theSocketState != SocketState.Connected)
                        {
                            DoTaskCallBack(new VpsTaskResultInfo() { TaskIdentification = vtaskInfo.TaskIdentification, ErrorMsg = "与远程服务器的连接已经断开" });
                            continue;
                        }
                        if (SwitchInfo != null && SwitchInfo.StopAllTaskFlag)
                        {
                            DoTaskCallBack(new VpsTaskResultInfo() { TaskIdentification = vtaskInfo.TaskIdentification, ErrorMsg = "任务已经停止" });
                            continue;
                        }

                        // Clears a stop flag left from an earlier run of the same ID, both locally
                        // and in itcpClient.
                        InitOrAddTask(vtaskInfo.TaskIdentification);

                        lock (TaskExecuteInfos)
                        {
                            TaskExecuteInfos[vtaskInfo.TaskIdentification].IsWaitRunTaskResult = true;
                            // The task's timeout clock starts here, at dequeue, not at enqueue.
                            TaskExecuteInfos[vtaskInfo.TaskIdentification].DtTaskStartTime = DateTime.Now;
                            TaskExecuteInfos[vtaskInfo.TaskIdentification].TaskTimeout = vtaskInfo.Timeout;
                        }

                        RecordLog($"【任务ID：{vtaskInfo.TaskIdentification}】开始运行任务");

                        // The working folder and its zip share one GUID name, for example Temp\<32
                        // hex chars> and the same path plus ".zip".
                        string folderpath = Path.Combine(TempFolderPath, Guid.NewGuid().ToString().Replace("-", ""));
                        if (!Directory.Exists(folderpath))
                        {   
                            Directory.CreateDirectory(folderpath);
                        }

                        string compressfilepath = folderpath + ".zip";

                        try
                        {
                            //压缩任务文件夹
                            RecordLog($"【任务ID：{vtaskInfo.TaskIdentification}】压缩任务文件");

                            if (vtaskInfo.TaskParameters != null && vtaskInfo.TaskParameters.Count > 0)
                            {
                                foreach (ParameterInfo pInfo in vtaskInfo.TaskParameters)
                                {
                                    if (pInfo.ValueType == ParamValueType.File || pInfo.ValueType == ParamValueType.Folder)
                                    {
                                        // Each File or Folder parameter is refreshed, then copied
                                        // into the working folder under FileFolderName. Parameters
                                        // with no Value or FileFolderName, or whose path does not
                                        // exist, are skipped.
                                        pInfo.UpdateNewValue();
                                        if (!string.IsNullOrEmpty(pInfo.Value) && !string.IsNullOrEmpty(pInfo.FileFolderName))
                                        {
                                            if (pInfo.ValueType == ParamValueType.File && File.Exists(pInfo.Value))
                                            {
                                                File.Copy(pInfo.Value, Path.Combine(folderpath, pInfo.FileFolderName), true);
                                            }
                                            else if (pInfo.ValueType == ParamValueType.Folder && Directory.Exists(pInfo.Value))
                                            {
                                                PublicTools.CopyDirectory(pInfo.Value, folderpath, pInfo.FileFolderName);
                                            }
                                        }
                                    }
                                }
                            }
                            // The task itself travels as taskinfo.dat next to the copied files. It
                            // is the counterpart of taskresultinfo.dat read from the result
                            // archive.
                            ConvertObjectHelper.ObjectToFile(vtaskInfo, Path.Combine(folderpath, "taskinfo.dat"));
                            CompressTools.ZipFiles(folderpath, compressfilepath);

                            // The existence of the zip is the only check that compression worked.
                            if (!File.Exists(compressfilepath))
                            {
                                DoTaskCallBack(new VpsTaskResultInfo() { TaskIdentification = vtaskInfo.TaskIdentification, ErrorMsg = "任务压缩失败" });
                                continue;
                            }
                            

                            // With the default docallback true, CheckTaskIsStoped already reports
                            // the stop to the caller, so the loop just moves on.
                            if (CheckTaskIsStoped(vtaskInfo.TaskIdentification))
                            {
                                continue;
                            }

                            RecordLog($"【任务ID：{vtaskInfo.TaskIdentification}】准备上传任务文件");
                            string errormsg;
                            // Blocks until the server accepts the file, rejects it or the task is
                            // stopped.
                            if (!SendFile(vtaskInfo.TaskIdentification, compressfilepath, out errormsg))
                            {
                                DoTaskCallBack(new VpsTaskResultInfo() { TaskIdentification = vtaskInfo.TaskIdentification, ErrorMsg = errormsg });
                                continue;
                            }

                            // After this, the entry stays until the result archive, an error
                            // result, a stop or a timeout ends it.
                            SendRunTaskCMD(vtaskInfo.TaskIdentification);
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // finally also runs on each continue, so the working folder and zip
                            // are removed after every attempt, including successful uploads, which
                            // no longer need them.
                            if (Directory.Exists(folderpath))
                            {
                                Directory.Delete(folderpath, true);
                            }
                            if (File.Exists(compressfilepath))
                            {
                                File.Delete(compressfilepath);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 回调任务
        /// </summary>
        /// <param name="vtrInfo"></param>
        private void DoTaskCallBack(VpsTaskResultInfo vtrInfo)
        {
            if (vtrInfo != null)
            {
                ExecuteTaskCallback?.Invoke(vtrInfo);

                lock (TaskExecuteInfos)
                {
                    if (TaskExecuteInfos != null && TaskExecuteInfos.ContainsKey(vtrInfo.TaskIdentification))
                    {
                        TaskExecuteInfos.Remove(vtrInfo.TaskIdentification);
                    }
                }
            }
        }
        /// <summary>
        /// 获取临时目录中的文件路径，路径不在临时目录内时返回false
        /// </summary>
        private bool TryGetTempFilePath(string filename, out string fullPath)
        {
            fullPath = null;
            if (string.IsNullOrEmpty(filename)) return false;
            try
            {
                // The trailing separator stops a sibling such as C:\App\Temp2 from matching the
                // prefix C:\App\Temp.
                string basePath = Path.GetFullPath(TempFolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string path = Path.GetFullPath(Path.Combine(TempFolderPath, filename));
                if (!path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)) return false;
                fullPath = path;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 初始化任务信息
        /// </summary>
        /// <param name="identification"></param>
        private void InitTaskExecuteInfos(string identification)
        {
            if (TaskExecuteInfos == null) TaskExecuteInfos = new Dictionary<string, TaskExecuteInfo>();
            if (!TaskExecuteInfos.ContainsKey(identification)) TaskExecuteInfos.Add(identification, new TaskExecuteInfo());
            else TaskExecuteInfos[identification] = new TaskExecuteInfo();
        }
        /// <summary>
        /// 启动超时检查线程
        /// </summary>
        private void StartCheckTimeoutThread()
        {
            if (threadCheckTimeout == null)
            {
                threadCheckTimeout = new Thread(() =>
                {
                    while (true)
                    {
                        if (ForceToExitLoop)
                        {
                            break;
                        }
                        lock (TaskExecuteInfos)
                        {
                            if (TaskExecuteInfos == null || TaskExecuteInfos.Count == 0)
                            {
                                break;
                            }
                        }

                        if (TaskExecuteInfos != null && TaskExecuteInfos.Count > 0)
                        {
                            string identification = string.Empty;
                            int timeouttype = 0;  // 0操作超时，1任务超时，2连接断开
                            // Walks a copy taken under the lock, since callbacks add and remove tasks meanwhile.
                            List<KeyValuePair<string, TaskExecuteInfo>> pairs;
                            lock (TaskExecuteInfos) pairs = new List<KeyValuePair<string, TaskExecuteInfo>>(TaskExecuteInfos);
                            foreach (KeyValuePair<string, TaskExecuteInfo> pair in pairs)
                            {
                                if (pair.Value != null)
                                {
                                    // While disconnected, the first non-null entry is ended as a
                                    // lost connection regardless of its timers, one entry per
                                    // pass.
                                    if (theSocketState != SocketState.Connected)
                                    {
                                        identification = pair.Key;
                                        timeouttype = 2;
                                        break;
                                    }
                                    else
                                    {
                                        // An operation timeout only clears the wait flag and
                                        // reports failure; the task itself keeps running.
                                        if (pair.Value.IsWaitDoOtherOperateResult && (DateTime.Now - pair.Value.DtOperateStartTime).TotalSeconds > pair.Value.OperateTimeout)
                                        {
                                            identification = pair.Key;
                                            timeouttype = 0;
                                            break;
                                        }
                                        if (pair.Value.IsWaitRunTaskResult && (DateTime.Now - pair.Value.DtTaskStartTime).TotalSeconds > pair.Value.TaskTimeout)
                                        {
                                            identification = pair.Key;
                                            timeouttype = 1;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!string.IsNullOrEmpty(identification))
                            {
                                lock (TaskExecuteInfos)
                                {
                                    if (TaskExecuteInfos != null && TaskExecuteInfos.ContainsKey(identification))
                                    {
                                        if (timeouttype == 0)
                                        {
                                            TaskExecuteInfos[identification].IsWaitDoOtherOperateResult = false;
                                            DoOtherOperateCallback?.Invoke(new VPSReturnInfo() { TaskIdentification = identification, IsSuccess = false, ReturnValue = "执行操作超时" });
                                        }
                                        else if (timeouttype == 1 || timeouttype == 2)
                                        {
                                            // StopTask notifies the server and sets the stop flag,
                                            // which also ends the waits in SendFile. The entry is
                                            // then removed and the callback invoked directly,
                                            // while the lock is held.
                                            StopTask(identification);
                                            TaskExecuteInfos.Remove(identification);
                                            ExecuteTaskCallback?.Invoke(new VpsTaskResultInfo() { TaskIdentification = identification, IsSuccess = false, ErrorMsg = timeouttype == 1 ? "执行任务超时" : "与远程服务器的连接已经断开" });
                                        }
                                    }
                                }
                            }
                        }

                        Thread.Sleep(3000);
                    }


                    // Reads the field once, so the null check and the lock use the same object
                    // even if Disconnect(true) clears the field meanwhile.
                    ITcpClient currentClient = itcpClient;
                    if (currentClient != null)
                    {
                        lock (currentClient)
                        {
                            // Taken under the same lock as RunTaskOnVPS, so this disconnect does
                            // not interleave with a connect-and-register there.
                            Disconnect(false);
                        }
                    }
                    // Cleared so the next RunTaskOnVPS starts a fresh checker.
                    threadCheckTimeout = null;
                });
                threadCheckTimeout.IsBackground = true;
                threadCheckTimeout.Start();
            }
        }

        /// <summary>
        /// 发送文本
        /// </summary>
        /// <param name="identification"></param>
        /// <param name="text"></param>
        /// <param name="error"></param>
        private bool SendText(string identification, string text, out string error)
        {
            error = string.Empty;
            if (CheckTaskIsStoped(identification, false))
            {
                error = "任务已经停止";
                return false;
            }
            lock (TaskExecuteInfos)
            {
                if (TaskExecuteInfos == null || !TaskExecuteInfos.ContainsKey(identification) || TaskExecuteInfos[identification] == null)
                {
                    error = "没有找到匹配的任务信息";
                    return false;
                }
                TaskExecuteInfos[identification].SendTextResult = 0;
                TaskExecuteInfos[identification].SendTextError = "";
            }

            sendDataParser.SendText(identification, text, null);

            //等待接收结果返回
            WaitResponseAction(true, () =>
            {
                return TaskExecuteInfos[identification].SendTextResult != 0 || CheckTaskIsStoped(identification, false);
            });

            // If the wait ended for a stop or for the client stopping, SendTextResult is still 0
            // and the generic failure message is returned.
            if (TaskExecuteInfos[identification].SendTextResult == 1) //接收成功
            {
                return true;
            }
            else
            {
                error = "服务端接收文本失败";
                string exterror = TaskExecuteInfos[identification].SendTextError;
                if (!string.IsNullOrEmpty(exterror))
                {
                    error = error + "，错误原因：" + exterror;
                }
                return false;
            }
        }
        /// <summary>
        /// 发送文件
        /// </summary>
        /// <param name="identification"></param>
        /// <param name="filepath"></param>
        /// <param name="error"></param>
        private bool SendFile(string identification, string filepath, out string error)
        {
            error = string.Empty;
            if (CheckTaskIsStoped(identification, false))
            {
                error = "任务已经停止";
                return false;
            }

            lock (TaskExecuteInfos)
            {
                if (TaskExecuteInfos == null || !TaskExecuteInfos.ContainsKey(identification) || TaskExecuteInfos[identification] == null)
                {
                    error = "没有找到匹配的任务信息";
                    return false;
                }
                // -2 marks that no reply has arrived yet; any larger value ends the first wait. A
                // reply of -1 returns true without sending content.
                TaskExecuteInfos[identification].LastSentLength = -2;
                TaskExecuteInfos[identification].SendFileResult = 0;
                TaskExecuteInfos[identification].SendFileError = "";
            }

            //发送文件名及MD5
            FileInfo fi = new FileInfo(filepath);
            // The size is shown in kilobytes with two decimals, for example 1536 bytes gives
            // "1.50KB".
            RecordLog($"{"【任务ID：" + identification + "】"}发送文件【{fi.Name}】，文件大小【{(fi.Length / 1024.0).ToString("f2")}KB】");
            sendDataParser.SendCommand(identification, DatapackType.Cmd_SendFile_Request, null, fi.Name + "|||" + EncryptTools.MD5File(filepath));

            //等待接收文件返回的大小
            WaitResponseAction(true, () =>
            {
                return TaskExecuteInfos[identification].LastSentLength > -2 || CheckTaskIsStoped(identification, false);
            });

            if (TaskExecuteInfos[identification].LastSentLength == -1) //文件已经存在
            {
                RecordLog($"【任务ID：{identification}】文件已经存在");
                return true;
            }
            else
            {
                // Reached for any length other than -1, for example 0 for a full send. A stop
                // during the first wait ends here, before content is queued.
                if (CheckTaskIsStoped(identification, false))
                {
                    error = "任务已经停止";
                    return false;
                }
            }

            //发送文件内容
            sendDataParser.SendFile(identification, filepath, TaskExecuteInfos[identification].LastSentLength, null);

            //等待接收结果返回
            WaitResponseAction(true, () =>
            {
                return TaskExecuteInfos[identification].SendFileResult != 0 || CheckTaskIsStoped(identification, false);
            });

            if (CheckTaskIsStoped(identification, false))
            {
                error = "任务已经停止";
                return false;
            }
            else if (TaskExecuteInfos[identification].SendFileResult == 1) //接收成功
            {
                return true;
            }
            else
            {
                error = "服务端接收文件失败";
                string exterror = TaskExecuteInfos[identification].SendFileError;
                if (!string.IsNullOrEmpty(exterror))
                {
                    error = error + "，错误原因：" + exterror;
                }
                return false;
            }
        }

        /// <summary>
        /// 发送执行文件命令
        /// </summary>
        /// <param name="identification">任务Identification</param>
        private void SendRunTaskCMD(string identification = "")
        {
            if (CheckTaskIsStoped(identification)) return;

            lock (TaskExecuteInfos)
            {
                if (TaskExecuteInfos == null || !TaskExecuteInfos.ContainsKey(identification) || TaskExecuteInfos[identification] == null) return;
                TaskExecuteInfos[identification].ExecuteTaskResult = 0;
                TaskExecuteInfos[identification].ExecuteTaskError = "";
            }

            RecordLog($"【任务ID：{identification}】开始执行任务");
            sendDataParser.SendCommand(identification, DatapackType.Cmd_StartToRunTask, null, "");
        }

        /// <summary>
        /// 初始化或添加任务
        /// </summary>
        /// <param name="identification"></param>
        private void InitOrAddTask(string identification)
        {
            if (SwitchInfo == null) SwitchInfo = new TaskSwitchInfo();
            if (SwitchInfo.StopTaskFlag == null) SwitchInfo.StopTaskFlag = new Dictionary<string, bool>();
            if (SwitchInfo.StopTaskFlag.ContainsKey(identification)) SwitchInfo.StopTaskFlag[identification] = false;
            else SwitchInfo.StopTaskFlag.Add(identification, false);

            if (itcpClient != null)
            {
                itcpClient.RemoveStoppedTask(identification);
            }
        }

        /// <summary>
        /// 检查任务是否已经停止运行
        /// </summary>
        /// <param name="identification">任务Identification</param>
        /// <param name="docallback">是否触发回调函数</param>
        private bool CheckTaskIsStoped(string identification, bool docallback = true)
        {
            if (SwitchInfo != null && (SwitchInfo.StopAllTaskFlag || (SwitchInfo.StopTaskFlag != null && SwitchInfo.StopTaskFlag.ContainsKey(identification) && SwitchInfo.StopTaskFlag[identification])))
            {
                if (docallback)
                {
                    DoTaskCallBack(new VpsTaskResultInfo() { TaskIdentification = identification, ErrorMsg = "任务已经停止" });
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="log"></param>
        private void RecordLog(string log)
        {
            DateTime now = DateTime.Now;
            if (!Directory.Exists(Application.StartupPath + "\\Logs\\" + now.ToString("yyyyMMdd"))) Directory.CreateDirectory(Application.StartupPath + "\\Logs\\" + now.ToString("yyyyMMdd"));
            try
            {
                using (StreamWriter sw = new StreamWriter(Application.StartupPath + "\\Logs\\" + now.ToString("yyyyMMdd") + "\\" + logFileName, true, Encoding.UTF8))
                {
                    sw.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff") + "   " + log);
                }
            }
            catch
            {
            }

            LogOutputEvent?.Invoke(log);
        }
        /// <summary>
        /// 等待，计时从函数运行开始计时
        /// </summary>
        /// <param name="waitInterval">最长等待时间，单位秒</param>
        /// <param name="isConnection">是否检查连接IsStart==true，如果TCP断开，则结束连接等待</param>
        /// <param name="isInThread">是否过线程，如果为true，则不调用Application.DoEvents方法</param>
        private void WaitAction(long waitInterval, bool isConnection, bool isInThread, Func<bool> func )
        {
            DateTime dtNow = DateTime.Now;

            while (true)
            {
                if (!isConnection) if (itcpClient == null || !itcpClient.IsStart) return;
                if (ForceToExitLoop) return;
                if ((DateTime.Now - dtNow).TotalMilliseconds >= waitInterval * 1000) return;
                if (func != null) if (func()) return;

                Thread.Sleep(200);
                if (!isInThread) Application.DoEvents();
            }
        }

        /// <summary>
        /// 等待，计时从等待开始计时
        /// </summary>
        /// <param name="isInThread">是否过线程，如果为true，则不调用Application.DoEvents方法</param>
        private bool WaitResponseAction( bool isInThread, Func<bool> func1  )
        {
            while (true)
            {
                if (itcpClient == null || !itcpClient.IsStart) return false;
                if (func1 != null) if (func1()) return true;

                Thread.Sleep(10);
                if (!isInThread) Application.DoEvents();
            }
        }
    }
}
