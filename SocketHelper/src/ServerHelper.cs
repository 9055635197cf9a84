/*
 * Runs a TCP task server that takes a task from a client, runs it and sends the result back.
 * InitServer wires a server object, a receive-side parser and a send-side parser together through
 * callbacks. Incoming packets update per-task records in TaskExecuteInfos and can start text
 * replies, file transfers or task execution. SendText and SendFile poll those records, where 0
 * means pending, 1 success and -1 failure. SwitchInfo holds stop flags that every wait loop and
 * the running task check. CreateServer (which runs InitServer) must come before StartListen,
 * because the server and both parsers only exist after InitServer.
 */
using SharpCompress;
using SocketHelper.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SocketHelper
{
    public class ServerHelper
    {
        private bool IsLocalTest = false;

        private ITcpServer itcpServer = null;
        private SocketState theSocketState;
        private SendDataParser sendDataParser = null;
        private ReceiveDataParser receiveDataParser = null;
        /// <summary>
        /// StopListen sets this and StartListen clears it. WaitAction returns as soon as it is
        /// true, so a stop ends the startup wait early.
        /// </summary>
        private bool ForceToExitLoop = false;

        /// <summary>
        /// Hook that runs a task. It gets the deserialized task, a callback that logs one line and
        /// forwards it to the client as text, and a function that reports whether the task was
        /// stopped. The File and Folder return parameters of its result are copied into the reply
        /// zip.
        /// </summary>
        public Func<VpsTaskInfo, Action<string>, Func<bool>, VpsTaskResultInfo> ExecuteTaskFunc;
        /// <summary>
        /// Answers other-operation requests. When it is unset, the reply carries an empty string.
        /// </summary>
        public Func<string, string> DoOtherOperateFunc;

        public Action<string> LogOutputEvent;

        /// <summary>
        /// InitServer sets this to a Temp folder under the application start path. Received files,
        /// unpack folders and result zips are all placed here.
        /// </summary>
        private string TempFolderPath = string.Empty;

        /// <summary>
        /// A millisecond timestamp plus ".log", chosen once in InitServer, so each server instance
        /// writes its own file inside each daily log folder.
        /// </summary>
        private string logFileName = string.Empty;

        /// <summary>
        /// Per-task status records keyed by task identification. The receive callbacks write them
        /// and SendText, SendFile and ExecuteTaskEvent read them. Writers lock on the dictionary
        /// itself.
        /// </summary>
        private Dictionary<string, TaskExecuteInfo> TaskExecuteInfos = new Dictionary<string, TaskExecuteInfo>();
        /// <summary>
        /// Stop flags shared with running tasks. InitOrAddTask creates them lazily, so until a
        /// client first requests a file send, CheckTaskIsStoped returns false and StopTask does
        /// nothing.
        /// </summary>
        private TaskSwitchInfo SwitchInfo = null;

        /// <summary>
        /// Serializes SendFile, so only one request, offset reply and transfer sequence runs at a
        /// time.
        /// </summary>
        private object SendFileLock = new object();

        public ServerHelper(bool isLocalTest = false)
        {
            IsLocalTest = isLocalTest;
        }

        public static ServerHelper CreateServer(int port)
        {
            ServerHelper server = new ServerHelper(false);
            server.InitServer(port);
            return server;
        }

        private void InitServer(int port)
        {
            logFileName = CommonMethod.GetTimestampMilliseconds() + ".log";

            // Deletes and recreates the Temp folder, which discards files left from an earlier run
            // each time InitServer runs.
            TempFolderPath = System.Windows.Forms.Application.StartupPath + "\\Temp";
            if (Directory.Exists(TempFolderPath))
                Directory.Delete(TempFolderPath, true);
            Directory.CreateDirectory(TempFolderPath);

            itcpServer = new ITcpServer()
            {
                ServerIp = IsLocalTest ? "127.0.0.1" : "",
                ServerPort = port,
                LogMessageEvent = this.RecordLog,
                ServerStateChanged = (state, log) =>
                {
                    // Only listening-related states are stored, because StartListen polls
                    // theSocketState for StartListening. Other states are only logged.
                    switch (state)
                    {
                        case SocketState.StartListening:
                        case SocketState.StartListeningError:
                        case SocketState.StopListening:
                            theSocketState = state;
                            break;
                        default:
                            break;
                    }
                    this.RecordLog(log);
                }
            };

            receiveDataParser = new ReceiveDataParser(TempFolderPath)
            {
                AcReceivedCountIncreased = itcpServer.ReceivedCountIncreased,
                AcGetHeartCheck = itcpServer.GetHeartCheck,
                AcReceiveTextResult = (client, id, success, text, error) =>
                {
                    // Acknowledges text received from the client. The payload is empty on success
                    // and carries the error text otherwise.
                    if (!string.IsNullOrEmpty(id))
                    {
                        sendDataParser.SendCommand(id, DatapackType.Cmd_ReceiveText_Result, client, success ? "" : error);
                        if (success)
                            RecordLog("【任务ID：" + id + "】已经接收到文本：" + text);
                        else
                            RecordLog("【任务ID：" + id + "】接收文本失败：" + error);
                    }
                },
                AcSendTextResult = (client, id, error) =>
                {
                    // The client's acknowledgement of text sent by SendText. It stores 1 when the
                    // error is empty and -1 otherwise, and either value ends SendText's wait.
                    if (!string.IsNullOrEmpty(id))
                    {
                        lock (TaskExecuteInfos)
                        {
                            CheckTaskExecuteInfos_NoLock(id);
                            TaskExecuteInfos[id].SendTextResult = string.IsNullOrEmpty(error) ? 1 : -1;
                            TaskExecuteInfos[id].SendTextError = error;
                        }
                        if (!string.IsNullOrEmpty(error))
                        {
                            RecordLog("【任务ID：" + id + "】客户端接收文本失败：" + error);
                        }
                    }
                },
                AcGetLastSentLengthOfFile = (client, id, length) =>
                {
                    // Stores the resume offset the client reports for SendFile. Any value above -2
                    // ends SendFile's first wait, and -1 means the client already has the file.
                    if (!string.IsNullOrEmpty(id))
                    {
                        lock (TaskExecuteInfos)
                        {
                            CheckTaskExecuteInfos_NoLock(id);
                            TaskExecuteInfos[id].LastSentLength = length;
                        }
                    }
                },
                AcReturnLastSentLengthOfFile = (client, id, length, filename) =>
                {
                    // A client request to send a file starts a new task round. InitOrAddTask
                    // clears the stop flags, and the record is replaced by a fresh one before the
                    // reply goes out.
                    if (!string.IsNullOrEmpty(id))
                    {
                        InitOrAddTask(id);

                        lock (TaskExecuteInfos)
                        {
                            CheckTaskExecuteInfos_NoLock(id, true);

                            TaskExecuteInfos[id].ReceivedFileResult = 0;
                            TaskExecuteInfos[id].ReceivedFilename = "";
                            TaskExecuteInfos[id].ReceivedFileError = "";
                        }

                        // The reply payload is the length as text, for example "0" or "-1". The
                        // value -1 is logged as "file already exists".
                        sendDataParser.SendCommand(id, DatapackType.Cmd_SendFile_Response, client, length.ToString());
                        if (length == -1)
                            RecordLog("【任务ID：" + id + "】文件已经存在");
                        else
                            RecordLog("【任务ID：" + id + "】开始接收文件【" + filename + "】");
                    }
                },
                AcReceiveFileStatus = (client, id, length, dtNow, status) =>
                {
                    RecordLog("【任务ID：" + id + "】" + status);
                },
                AcReceiveFileResult = (client, id, result, filename, error) =>
                {
                    // Records the outcome of a file received from the client. ExecuteTaskEvent
                    // later combines ReceivedFilename with TempFolderPath. The reply payload is
                    // empty only when result equals 1.
                    if (!string.IsNullOrEmpty(id))
                    {
                        lock (TaskExecuteInfos)
                        {
                            CheckTaskExecuteInfos_NoLock(id, true);

                            TaskExecuteInfos[id].ReceivedFileResult = result;
                            TaskExecuteInfos[id].ReceivedFilename = filename;
                            TaskExecuteInfos[id].ReceivedFileError = error;
                        }

                        sendDataParser.SendCommand(id, DatapackType.Cmd_ReceiveFile_Result, client, result == 1 ? "" : error);
                    }
                },
                AcSendFileResult = (client, id, error) =>
                {
                    // The client's acknowledgement after SendFile's transfer: 1 for no error, -1
                    // otherwise. Either value ends SendFile's second wait.
                    if (!string.IsNullOrEmpty(id))
                    {
                        lock (TaskExecuteInfos)
                        {
                            CheckTaskExecuteInfos_NoLock(id);
                            TaskExecuteInfos[id].SendFileResult = string.IsNullOrEmpty(error) ? 1 : -1;
                            TaskExecuteInfos[id].SendFileError = error;
                        }
                    }
                },
                AcExecuteTask = (client, id) =>
                {
                    // ExecuteTask starts its own thread, so this callback returns at once.
                    ExecuteTask(client, id);
                },
                AcDoOtherOperate = (client, id, operate) =>
                {
                    DoOtherOperate(client, id, operate);
                },
                AcStopTask = (id) =>
                {
                    // An empty id sets the stop-all flag (see StopTask).
                    StopTask(id);
                }
            };
            // Raw data received by the server goes into the receive parser. This can only be
            // assigned once receiveDataParser exists.
            itcpServer.FuncAddRecieveData = receiveDataParser.AddRecieveData;
            // The receive callbacks above read the sendDataParser field when they run, not when
            // they are built, so assigning it here still reaches them.
            sendDataParser = new SendDataParser()
            {
                AcPutDataToCommandQueue = itcpServer.PutDataToCommandQueue,
                AcPutDataToFileQueue = itcpServer.PutDataToFileQueue,
                AcSendFileStatus = (id, length, dtNow, status) =>
                {
                    RecordLog("【任务ID：" + id + "】" + status);
                }
            };
            itcpServer.AcSendFileRecord = sendDataParser.AddSendStatistics;
            theSocketState = SocketState.StopListening;
        }

        /// <summary>
        /// Clears the stop flag, starts the server and polls for up to 30 seconds for the
        /// StartListening state. With isInThread false, WaitAction pumps UI messages while it
        /// waits. Any other outcome stops the server and returns false.
        /// </summary>
        public bool StartListen()
        {
            ForceToExitLoop = false;
            itcpServer.Start();

            WaitAction(30, false, () =>
            {
                return theSocketState == SocketState.StartListening;
            });

            if(theSocketState == SocketState.StartListening)
            {
                return true;
            }
            else
            {
                StopListen();
                return false;
            }
        }

        public void StopListen()
        {
            ForceToExitLoop = true;

            // Stop is called only while the server reports it is listening. ForceToExitLoop is set
            // regardless, which aborts a pending StartListen wait.
            if (itcpServer != null && itcpServer.IsStartListening)
            {
                itcpServer.Stop();
            }
        }

        public void GetStatusStatistics(out string status, out int sent, out int recieved, out int heartsent, out int heartreceived)
        {
            // All four counters are reported as 0 unless the stored state is StartListening.
            status = theSocketState.ToString();
            if (theSocketState == SocketState.StartListening)
            {
                sent = itcpServer.SentCount;
                recieved = itcpServer.ReceivedCount;
                heartsent = itcpServer.HeartSentCount;
                heartreceived = itcpServer.HeartReceivedCount;
            }
            else
                sent = recieved = heartsent = heartreceived = 0;
        }

        /// <summary>
        /// For a stopped task this returns true without sending anything. Otherwise it resets the
        /// record to pending, sends the text, and waits with no timeout until the client's
        /// acknowledgement arrives, the task stops or the client disconnects.
        /// </summary>
        public bool SendText(IClient client, string identification, string text, out string error)
        {
            error = string.Empty;
            if (CheckTaskIsStoped(identification))
                return true;

            lock (TaskExecuteInfos)
            {
                CheckTaskExecuteInfos_NoLock(identification);
                TaskExecuteInfos[identification].SendTextResult = 0;
                TaskExecuteInfos[identification].SendTextError = "";
            }

            sendDataParser.SendText(identification, text, client);

            WaitResponseAction(identification, client, true, () =>
           {
               return TaskExecuteInfos[identification].SendTextResult != 0 || CheckTaskIsStoped(identification);
           });

            if (CheckTaskIsStoped(identification))
                return true;

            // Only 1 counts as success. A 0 left behind by a disconnect also produces the failure
            // message, with the client's reason appended when one was recorded.
            if (TaskExecuteInfos[identification].SendTextResult == 1)
            {
                return true;
            }
            else
            {
                error = "服务端接收文本失败";
                var t = TaskExecuteInfos[identification].SendTextError;
                if (!string.IsNullOrEmpty(t))
                {
                    error += "，错误原因：" + t;
                }
                return false;
            }
        }

        /// <summary>
        /// Runs a two-phase exchange. It first sends the file name and MD5 and waits for the
        /// client's resume offset. Then it streams the file from that offset and waits for the
        /// result. Unlike SendText, a stopped task makes this return false.
        /// </summary>
        public bool SendFile(IClient client, string identification, string filepath, out string error)
        {
            lock (SendFileLock)
            {
                error = string.Empty;
                if (CheckTaskIsStoped(identification))
                    return false;

                lock (TaskExecuteInfos)
                {
                    CheckTaskExecuteInfos_NoLock(identification);
                    // -2 marks "no offset reply yet", because the client reply uses -1 for "file
                    // exists" and 0 or more for an offset.
                    TaskExecuteInfos[identification].LastSentLength = -2;
                    TaskExecuteInfos[identification].SendFileResult = 0;
                    TaskExecuteInfos[identification].SendFileError = "";
                }

                FileInfo info = new FileInfo(filepath);
                // The size is shown in KB with two decimals. For example, 2048 bytes gives "2.00".
                RecordLog(string.Format("{2}要发送的文件【{0}】，文件大小【{1}KB】",
                    info.Name,
                    (info.Length / 1024D).ToString("f2"),
                    "【任务ID：" + identification + "】"
                    ));

                // The payload is the bare file name, then "|||", then the file's MD5. For
                // report.zip it is "report.zip|||" followed by the hash.
                sendDataParser.SendCommand(identification, DatapackType.Cmd_SendFile_Request, client,
                    info.Name + "|||" + EncryptTools.MD5File(filepath));

                WaitResponseAction(identification, client, true, () =>
               {
                   return TaskExecuteInfos[identification].LastSentLength > -2 || CheckTaskIsStoped(identification);
               });

                if (CheckTaskIsStoped(identification))
                    return false;

                // -1 from the client means it already holds this file, so nothing is transferred
                // and the send counts as a success.
                if (TaskExecuteInfos[identification].LastSentLength == -1)
                {
                    RecordLog("【任务ID：" + identification + "】文件已经存在");
                    return true;
                }

                sendDataParser.SendFile(identification, filepath, TaskExecuteInfos[identification].LastSentLength, client);

                WaitResponseAction(identification, client, true, () =>
               {
                   return TaskExecuteInfos[identification].SendFileResult != 0 || CheckTaskIsStoped(identification);
               });

                // A stop or a disconnect during the transfer leaves SendFileResult at 0, which
                // falls through to the failure message and returns false.
                if (TaskExecuteInfos[identification].SendFileResult == 1)
                    return true;

                error = "服务端接收文件失败";
                var t = TaskExecuteInfos[identification].SendFileError;
                if (!string.IsNullOrEmpty(t))
                {
                    error += "，错误原因：" + t;
                }
                return false;
            }
        }

        /// <summary>
        /// Appends one line to Logs\yyyyMMdd\logFileName under the start path. The line is a
        /// millisecond timestamp, three spaces, then the message. Write failures are swallowed, but
        /// LogOutputEvent is still raised.
        /// </summary>
        private void RecordLog(string log)
        {
            DateTime dt = DateTime.Now;
            if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "\\Logs\\" + dt.ToString("yyyyMMdd")))
                Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "\\Logs\\" + dt.ToString("yyyyMMdd"));

            try
            {
                using (var sw = new StreamWriter(System.Windows.Forms.Application.StartupPath + "\\Logs\\" + dt.ToString("yyyyMMdd") + "\\" + logFileName, true, Encoding.UTF8))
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
        /// Creates SwitchInfo and its dictionary when they are missing, then clears both this
        /// task's flag and the stop-all flag. A new file request therefore re-enables tasks after a
        /// global stop.
        /// </summary>
        private void InitOrAddTask(string identification)
        {
            if (SwitchInfo == null)
                SwitchInfo = new TaskSwitchInfo();
            if (SwitchInfo.StopTaskFlag == null)
                SwitchInfo.StopTaskFlag = new Dictionary<string, bool>();

            if (SwitchInfo.StopTaskFlag.ContainsKey(identification))
                SwitchInfo.StopTaskFlag[identification] = false;
            else
                SwitchInfo.StopTaskFlag.Add(identification, false);
            SwitchInfo.StopAllTaskFlag = false;
        }

        /// <summary>
        /// Locking form of CheckTaskExecuteInfos_NoLock. It ensures a non-null record exists for
        /// the id, and when init is true it replaces any existing record with a fresh one.
        /// </summary>
        private void CheckTaskExecuteInfos(string identification, bool init = false)
        {
            lock (TaskExecuteInfos)
            {
                if (TaskExecuteInfos == null)
                    TaskExecuteInfos = new Dictionary<string, TaskExecuteInfo>();

                if (!TaskExecuteInfos.ContainsKey(identification))
                    TaskExecuteInfos.Add(identification, new TaskExecuteInfo());
                else
                {
                    if (init)
                        TaskExecuteInfos[identification] = new TaskExecuteInfo();
                    else if (TaskExecuteInfos[identification] == null)
                        TaskExecuteInfos[identification] = new TaskExecuteInfo();
                }
            }
        }

        /// <summary>
        /// The caller must already hold the lock on TaskExecuteInfos. A missing or null record gets
        /// a new TaskExecuteInfo, and init forces a replacement even when one exists.
        /// </summary>
        private void CheckTaskExecuteInfos_NoLock(string identification, bool init = false)
        {
            if (TaskExecuteInfos == null)
                TaskExecuteInfos = new Dictionary<string, TaskExecuteInfo>();

            if (!TaskExecuteInfos.ContainsKey(identification))
                TaskExecuteInfos.Add(identification, new TaskExecuteInfo());
            else
            {
                if (init)
                    TaskExecuteInfos[identification] = new TaskExecuteInfo();
                else if (TaskExecuteInfos[identification] == null)
                    TaskExecuteInfos[identification] = new TaskExecuteInfo();
            }
        }

        /// <summary>
        /// waitInterval is in seconds and is compared against milliseconds times 1000, so 30 allows
        /// 30000 ms, or roughly 300 polls at 100 ms each. The checks run in this order: the stop
        /// flag, the timeout, then the condition.
        /// </summary>
        private void WaitAction(long waitInterval, bool isInThread, Func<bool> func)
        {
            var dtNow = DateTime.Now;
            while (true)
            {
                if (ForceToExitLoop)
                    return;

                if ((DateTime.Now - dtNow).TotalMilliseconds >= (waitInterval * 1000))
                    return;

                if (func.Invoke())
                    return;

                System.Threading.Thread.Sleep(100);
                // DoEvents keeps a UI-thread caller responsive. Callers on worker threads pass
                // true to skip it.
                if (!isInThread)
                    System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Runs the task on a background thread so it does not keep the process alive. The thread
        /// reports -2 if the task was already stopped, otherwise runs ExecuteTaskEvent, sends the
        /// result code, and on success sends the result zip.
        /// </summary>
        private void ExecuteTask(IClient client, string identification)
        {
            Thread action = new Thread(
                () =>
                {
                    if (CheckTaskIsStoped(identification))
                    {
                        ReturnTaskResult(client, identification, -2, "任务已经停止");
                        RecordLog("【任务ID：" + identification + "】任务已经停止");
                        return;
                    }

                    var result = ExecuteTaskEvent(client, identification);

                    RecordLog("【任务ID：" + identification + "】发送任务执行结果 ");
                    ReturnTaskResult(client, identification, result.Result, result.ErrorMsg);

                    // Only result 1 produces a zip to send. Unless a stop is detected after a
                    // failed send, the zip is deleted after the send attempt whether or not it
                    // succeeded.
                    if (result.Result == 1)
                    {
                        RecordLog("【任务ID：" + identification + "】发送任务执行结果文件");

                        if (!SendFile(client, identification, result.Path, out string error))
                        {
                            if (CheckTaskIsStoped(identification))
                            {
                                ReturnTaskResult(client, identification, -2, "任务已经停止");
                                RecordLog("【任务ID：" + identification + "】任务已经停止");
                                return;
                            }

                            RecordLog("【任务ID：" + identification + "】" + error);
                        }
                        File.Delete(result.Path);
                    }
                    else
                    {
                        RecordLog("【任务ID：" + identification + "】" + result.ErrorMsg);
                    }
                }
                );
            action.IsBackground = true;
            action.Start();
        }

        /// <summary>
        /// Result codes: 1 success, -1 unpack or read failure, -2 stopped, -3 no ExecuteTaskFunc,
        /// -4 zip missing, -5 exception. The finally block removes the unpack folder, the result
        /// folder and the received file even on early returns. It keeps zippath for SendFile.
        /// </summary>
        private TaskResult ExecuteTaskEvent(IClient client, string id)
        {
            int result = 0;
            string errorMsg = string.Empty;

            RecordLog("【任务ID：" + id + "】开始读取任务");

            // Each folder name is a new GUID with its dashes removed, which is 32 hex characters.
            // The zip sits beside the result folder, named after it.
            string unzipPath = Path.Combine(TempFolderPath, Guid.NewGuid().ToString().Replace("-", ""));
            string newdir = Path.Combine(TempFolderPath, Guid.NewGuid().ToString().Replace("-", ""));
            string zippath = newdir + ".zip";

            if (!Directory.Exists(unzipPath))
            {
                Directory.CreateDirectory(unzipPath);
            }

            string filepath = string.Empty;

            try
            {
                // ReceivedFilename was recorded by AcReceiveFileResult. If no record exists for
                // the id, the indexer throws and the task reports -5.
                filepath = TaskExecuteInfos[id].ReceivedFilename;
                filepath = Path.Combine(TempFolderPath, filepath);
                if (!CompressTools.ExtractorFile(filepath, unzipPath, out string msg))
                {
                    result = -1;
                    errorMsg = "文件解压失败";
                    return new TaskResult { Result = result, Path = zippath, ErrorMsg = errorMsg };
                }

                {
                    // The unpacked archive must contain taskinfo.dat. The file is deleted after it
                    // is read, so it stays out of the parameter values below.
                    var tasktemp = ConvertObjectHelper.FileToObject(Path.Combine(unzipPath, "taskinfo.dat"));
                    if (tasktemp != null)
                    {
                        // With an "as" cast, an object of another type yields null here, and the
                        // next line then throws and is caught as -5.
                        VpsTaskInfo vtaskInfo = tasktemp as VpsTaskInfo;
                        // Hands the shared stop flags to the task object.
                        vtaskInfo.SwitchInfo = SwitchInfo;
                        File.Delete(Path.Combine(unzipPath, "taskinfo.dat"));

                        if (vtaskInfo.TaskParameters != null && vtaskInfo.TaskParameters.Count > 0)
                        {
                            foreach (var p in vtaskInfo.TaskParameters)
                            {
                                if (p.ValueType == ParamValueType.File || p.ValueType == ParamValueType.Folder)
                                {
                                    // Only File and Folder parameters are given the unpack folder.
                                    // Other value types pass through unchanged.
                                    p.UpdateValue(unzipPath);
                                }
                            }
                        }

                        if (CheckTaskIsStoped(id))
                        {
                            result = -2;
                            errorMsg = "任务已经停止";
                            return new TaskResult { Result = result, Path = zippath, ErrorMsg = errorMsg };
                        }

                        RecordLog("【任务ID：" + id + "】开始执行任务");

                        if (ExecuteTaskFunc != null)
                        {
                            VpsTaskResultInfo resultInfo = ExecuteTaskFunc?.Invoke(vtaskInfo,
                                (log) =>
                                {
                                    if (!string.IsNullOrEmpty(log))
                                    {
                                        RecordLog("【任务ID：" + id + "】返回日志：" + log);
                                        // Each log line is sent under vtaskInfo.TaskIdentification
                                        // rather than id. SendText blocks until the client
                                        // acknowledges, the task stops or the client disconnects.
                                        SendText(client, vtaskInfo.TaskIdentification, log, out string error);
                                    }
                                },
                                () =>
                                {
                                    return CheckTaskIsStoped(id);
                                });

                            if (CheckTaskIsStoped(id))
                            {
                                result = -2;
                                errorMsg = "任务已经停止";
                                return new TaskResult { Result = result, Path = zippath, ErrorMsg = errorMsg };
                            }

                            if (!Directory.Exists(newdir))
                            {
                                Directory.CreateDirectory(newdir);
                            }

                            // Copies each returned file or folder into newdir under its
                            // FileFolderName. Entries whose name or value is empty, or whose path
                            // no longer exists, are skipped.
                            if (resultInfo.ReturnParameters != null && resultInfo.ReturnParameters.Count > 0)
                            {
                                foreach (var p in resultInfo.ReturnParameters)
                                {
                                    if (p.ValueType == ParamValueType.File || p.ValueType == ParamValueType.Folder)
                                    {
                                        p.UpdateNewValue();
                                        if (!string.IsNullOrEmpty(p.Value) && !string.IsNullOrEmpty(p.FileFolderName))
                                        {
                                            if (p.ValueType == ParamValueType.File && File.Exists(p.Value))
                                            {
                                                File.Copy(p.Value, Path.Combine(newdir, p.FileFolderName), true);
                                            }
                                            else if (p.ValueType == ParamValueType.Folder && Directory.Exists(p.Value))
                                            {
                                                PublicTools.CopyDirectory(p.Value, newdir, p.FileFolderName);
                                            }
                                        }
                                    }
                                }
                            }

                            // The serialized result goes next to the copied files, so the zip
                            // holds both. The result is set to 1 only when the zip file actually
                            // exists.
                            ConvertObjectHelper.ObjectToFile(resultInfo, Path.Combine(newdir, "taskresultinfo.dat"));

                            CompressTools.ZipFiles(newdir, zippath);

                            if (!File.Exists(zippath))
                            {
                                result = -4;
                                errorMsg = "运行结果压缩失败";
                            }
                            else
                                result = 1;
                        }
                        else
                        {
                            result = -3;
                            errorMsg = "没有设置执行函数";
                        }
                    }
                    else
                    {
                        result = -1;
                        errorMsg = "从文件读取任务失败";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including from unpacking or from ExecuteTaskFunc, becomes -5 with
                // the message and stack trace.
                result = -5;
                errorMsg = string.Format("异常错误. Message: {0}  StackTrace: {1}",
                    ex.Message,
                    ex.StackTrace
                    );
            }
            finally
            {
                if (Directory.Exists(unzipPath))
                {
                    Directory.Delete(unzipPath, true);
                }
                if (Directory.Exists(newdir))
                {
                    Directory.Delete(newdir, true);
                }
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }
            }

            return new TaskResult { Result = result, Path = zippath, ErrorMsg = errorMsg };
        }

        /// <summary>
        /// The payload is "result|msg". For example, a stopped task sends "-2|" followed by the
        /// stop message. Nothing is sent for an empty id or a null client.
        /// </summary>
        private void ReturnTaskResult(IClient client, string id, int result, string msg)
        {
            if (!string.IsNullOrEmpty(id) && client != null)
            {
                sendDataParser.SendCommand(id, DatapackType.Cmd_ReturnTaskResult, client,
                   string.Format("{0}|{1}", result, msg));
            }
        }

        /// <summary>
        /// The reply is always sent, with an empty payload when no handler is set.
        /// </summary>
        private void DoOtherOperate(IClient client, string id, string param)
        {
            string result = string.Empty;
            if (DoOtherOperateFunc != null)
                result = DoOtherOperateFunc.Invoke(param);
            sendDataParser.SendCommand(id, DatapackType.Cmd_OtherOperate_Response, client, result);
        }

        /// <summary>
        /// An empty identification sets the stop-all flag. A known id sets only that task's flag.
        /// An unknown id, or a SwitchInfo that was never created, changes nothing.
        /// </summary>
        private void StopTask(string identification)
        {
            if (SwitchInfo != null)
            {
                if (!string.IsNullOrEmpty(identification))
                {
                    if (SwitchInfo.StopTaskFlag != null && SwitchInfo.StopTaskFlag.ContainsKey(identification))
                        SwitchInfo.StopTaskFlag[identification] = true;
                }
                else
                    SwitchInfo.StopAllTaskFlag = true;
            }
        }

        /// <summary>
        /// Polls every 10 ms with no timeout. It returns true when the task stops or func1 holds,
        /// and false on disconnect or when func2 holds. The condition is checked before the
        /// connection, so an answer that has already arrived wins over a dropped client.
        /// </summary>
        private bool WaitResponseAction(string identification, IClient client, bool isInThread, Func<bool> func1, Func<bool> func2 = null)
        {
            while (true)
            {
                if (CheckTaskIsStoped(identification))
                    return true;
                if (func1 != null)
                    if (func1.Invoke())
                        return true;
                // No answer comes from a client whose connection is gone.
                if (client != null && itcpServer?.IsConnected(client) != true)
                    return false;
                if (func2 != null)
                    if (func2.Invoke())
                        return false;

                System.Threading.Thread.Sleep(10);
                if (!isInThread)
                    System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// A task counts as stopped when the stop-all flag is set or its own flag is true. Ids that
        /// were never registered count as running.
        /// </summary>
        private bool CheckTaskIsStoped(string identification)
        {
            if (SwitchInfo != null && (SwitchInfo.StopAllTaskFlag ||
                (SwitchInfo.StopTaskFlag != null && SwitchInfo.StopTaskFlag.ContainsKey(identification) &&
                    SwitchInfo.StopTaskFlag[identification])))
            {
                return true;
            }
            return false;
        }
    }
}
