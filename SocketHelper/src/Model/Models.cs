using System;
using System.Collections.Generic;
using System.IO;

namespace SocketHelper.Model
{
    /// <summary>The state of a connection (client) or of listening (server); its name is shown as the status.</summary>
    public enum SocketState
    {
        Disconnected,
        Connected,
        StartListening,
        StartListeningError,
        StopListening
    }

    /// <summary>One VPS the controller connects to.</summary>
    public class VPSInfo
    {
        public string ID { get; set; }
        public string IPAddress { get; set; }
        public int Port { get; set; }
    }

    public enum ParamValueType
    {
        Text,
        File,
        Folder
    }

    /// <summary>A task parameter or result value; a File or Folder value travels inside the task's zip.</summary>
    [Serializable]
    public class ParameterInfo
    {
        public string Name { get; set; }
        public ParamValueType ValueType { get; set; }
        public string Value { get; set; }
        /// <summary>The file's or folder's unique name inside the zip.</summary>
        public string FileFolderName { get; set; }

        /// <summary>Before packing: gives the file or folder a unique name inside the zip (Value keeps the source path).</summary>
        public void UpdateNewValue()
        {
            FileFolderName = Guid.NewGuid().ToString("N") + (ValueType == ParamValueType.File ? Path.GetExtension(Value) : "");
        }

        /// <summary>After unpacking into folder: points Value at the unpacked file or folder.</summary>
        public void UpdateValue(string folder)
        {
            Value = Path.Combine(folder, FileFolderName);
        }
    }

    /// <summary>Stop flags of the running tasks; the server hands them to the task through VpsTaskInfo.SwitchInfo.</summary>
    [Serializable]
    public class TaskSwitchInfo
    {
        public Dictionary<string, bool> StopTaskFlag { get; set; } = new Dictionary<string, bool>();
        public bool StopAllTaskFlag { get; set; }
    }

    [Serializable]
    public class VpsTaskInfo
    {
        public string TaskIdentification { get; set; }
        /// <summary>Seconds.</summary>
        public int Timeout { get; set; }
        public List<ParameterInfo> TaskParameters { get; set; } = new List<ParameterInfo>();
        public TaskSwitchInfo SwitchInfo { get; set; }
    }

    [Serializable]
    public class VpsTaskResultInfo
    {
        public string TaskIdentification { get; set; }
        public bool IsSuccess { get; set; }
        public string ErrorMsg { get; set; }
        public List<ParameterInfo> ReturnParameters { get; set; } = new List<ParameterInfo>();
    }

    /// <summary>The answer to DoOtherOperateOnVPS.</summary>
    public class VPSReturnInfo
    {
        public string TaskIdentification { get; set; }
        public bool IsSuccess { get; set; }
        public string ReturnValue { get; set; }
    }

    /// <summary>What the server's task run gives back: the status code, the result zip and the error text.</summary>
    public class TaskResult
    {
        public int Result { get; set; }
        public string Path { get; set; }
        public string ErrorMsg { get; set; }
    }

    /// <summary>The progress of one task's exchanges: 0 waiting, 1 done, -1 failed (LastSentLength -2: no answer yet).</summary>
    public class TaskExecuteInfo
    {
        public int SendTextResult { get; set; }
        public string SendTextError { get; set; }
        public long LastSentLength { get; set; } = -2;
        public int SendFileResult { get; set; }
        public string SendFileError { get; set; }
        public int ReceivedFileResult { get; set; }
        public string ReceivedFilename { get; set; }
        public string ReceivedFileError { get; set; }
        public int ExecuteTaskResult { get; set; }
        public string ExecuteTaskError { get; set; }
        public bool IsWaitRunTaskResult { get; set; }
        public DateTime DtTaskStartTime { get; set; }
        /// <summary>Seconds.</summary>
        public int TaskTimeout { get; set; }
        public string DoOtherOperateResult { get; set; }
        public bool IsWaitDoOtherOperateResult { get; set; }
        public DateTime DtOperateStartTime { get; set; }
        /// <summary>Seconds.</summary>
        public int OperateTimeout { get; set; }
    }
}
