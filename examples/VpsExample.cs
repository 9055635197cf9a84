using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using SocketHelper;
using SocketHelper.Model;

namespace Examples
{
    public static partial class Program
    {
        /// <summary>The agent's task: counts the lines of the file it is given, logging each tenth as it goes,
        /// and returns the count in a file.</summary>
        public static VpsTaskResultInfo CountLines(VpsTaskInfo task, Action<string> log, Func<bool> isStopped)
        {
            // The task needs a parameter of type File; its Value is a path that this process opens
            // itself.
            var input = task.TaskParameters.Find(p => p.ValueType == ParamValueType.File);
            var lines = File.ReadAllLines(input.Value);
            log($"counting {lines.Length} lines of {new FileInfo(input.Value).Length} bytes");
            // step is a tenth of the line count, but at least 1 so the modulo never divides by
            // zero. For example, 25 lines give step 2 and 5 lines give step 1.
            int step = Math.Max(1, lines.Length / 10), counted = 0;
            // isStopped is checked before every line. A stop ends the loop early, and the partial
            // count is still written and reported as a success.
            for (int i = 0; i < lines.Length && !isStopped(); i++)
            {
                counted++;
                if (counted % step == 0)
                {
                    log($"{counted} lines");
                    // Each logged step pauses 500 ms. A file of ten lines or more is logged at
                    // least ten times, so the count takes at least five seconds.
                    Thread.Sleep(500);
                }
            }
            // The count goes back as a path in the temp folder. The controller reads it with
            // File.ReadAllText, which works only because both ends share this machine.
            var output = Path.Combine(Path.GetTempPath(), "count-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(output, counted.ToString());
            return new VpsTaskResultInfo
            {
                IsSuccess = true,
                ReturnParameters = new List<ParameterInfo> { new ParameterInfo { Name = "count", ValueType = ParamValueType.File, Value = output } }
            };
        }

        /// <summary>vps agent &lt;port&gt; | vps run &lt;port&gt; &lt;file&gt;: the agent that runs on a VPS, or a controller that
        /// runs one line-count task on the agent at 127.0.0.1 and prints the logs and the result.</summary>
        static int Vps(string[] args)
        {
            // args[1] is the port in both modes.
            int port = int.Parse(args[1]);
            if (args[0] == "agent")
            {
                var server = ServerHelper.CreateServer(port);
                server.LogOutputEvent = Console.WriteLine;
                server.ExecuteTaskFunc = CountLines;
                server.DoOtherOperateFunc = operate => "echo:" + operate;
                if (!server.StartListen()) return 1;
                // The agent blocks here for good, so the "agent" mode never falls through to the
                // controller code below.
                Thread.Sleep(Timeout.Infinite);
            }
            var client = ClientHelper.CreateClient(new VPSInfo { ID = "vps1", IPAddress = "127.0.0.1", Port = port });
            client.LogOutputEvent = Console.WriteLine;
            VpsTaskResultInfo result = null;
            var done = new ManualResetEvent(false);
            // result is set before done is signalled, so the main thread reads it only after
            // WaitOne returns.
            client.ExecuteTaskCallback = r => { result = r; done.Set(); };
            if (!client.Connect(10))
            {
                Console.WriteLine("cannot connect to 127.0.0.1:" + port);
                return 1;
            }
            // The path is made absolute because the agent is another process and would resolve a
            // relative path against its own working directory.
            client.RunTaskOnVPS(new VpsTaskInfo
            {
                TaskIdentification = "count-lines",
                TaskParameters = new List<ParameterInfo> { new ParameterInfo { Name = "file", ValueType = ParamValueType.File, Value = Path.GetFullPath(args[2]) } }
            }, 120);
            // This wait has no limit: if the callback never comes, the controller waits forever.
            done.WaitOne();
            Console.WriteLine("success: " + result.IsSuccess + (string.IsNullOrEmpty(result.ErrorMsg) ? "" : ", error: " + result.ErrorMsg));
            foreach (var p in result.ReturnParameters ?? new List<ParameterInfo>())
                Console.WriteLine(p.Name + ": " + File.ReadAllText(p.Value));
            client.Disconnect();
            return result.IsSuccess ? 0 : 1;
        }
    }
}
