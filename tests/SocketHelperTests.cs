/*
 * Runs the Examples program as a VPS agent under mono in a separate process and drives it over TCP
 * with ClientHelper. VpsAgent copies the built examples folder to a temp folder, starts the agent
 * on a port from MailServer.FreePort, collects its standard output, and returns once the port
 * accepts a connection. SocketHelperTests shares one agent across the class through IClassFixture,
 * while SocketHelperServerTests starts a private agent per test so it can kill or abandon it. Each
 * test instance makes its own client, whose log and result callbacks fill a list or set an event;
 * the tests wait on these with timeouts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SocketHelper;
using SocketHelper.Model;
using Xunit;

namespace Tests
{
    /// <summary>The example's agent (`vps agent port`) run from a copy of the examples folder, since the agent and
    /// the controller each wipe the Temp folder beside their exe.</summary>
    public class VpsAgent : IDisposable
    {
        public readonly int Port;
        public readonly List<string> Output = new List<string>();
        readonly Process process;
        readonly string folder = Path.Combine(Path.GetTempPath(), "vps-agent-" + Guid.NewGuid().ToString("N"));

        public VpsAgent()
        {
            Port = MailServer.FreePort();
            var examples = Path.GetDirectoryName(MailServer.Repo("examples/bin/Debug/net48/Examples.exe"));
            Directory.CreateDirectory(folder);
            // The agent runs from this copy, so its cleanup of the folder beside its exe never
            // touches the build output.
            foreach (var file in Directory.GetFiles(examples)) File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            process = Process.Start(new ProcessStartInfo("mono", $"\"{folder}/Examples.exe\" vps agent {Port}") { UseShellExecute = false, RedirectStandardOutput = true });
            // Output lines arrive on another thread, so the list is locked both here and where
            // tests read it.
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Output) Output.Add(e.Data); };
            process.BeginOutputReadLine();
            // Up to 100 tries 200 ms apart, about 20 s. The first successful connection means the
            // agent is listening, and the probe connection is closed at once.
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", Port).Close(); return; }
                catch (SocketException) { Thread.Sleep(200); }
            }
            throw new TimeoutException("agent did not start");
        }

        public void Dispose()
        {
            // The process may already have ended, as in the lost-agent test, which disposes the
            // agent itself.
            if (!process.HasExited) process.Kill();
        }
    }

    [Collection("winforms")]
    public class SocketHelperTests : IClassFixture<VpsAgent>
    {
        readonly VpsAgent agent;
        readonly List<string> logs = new List<string>();
        readonly ClientHelper client;
        /// <summary>
        /// Written by the client's callback thread; the test reads it only after done is set.
        /// </summary>
        VpsTaskResultInfo result;
        readonly ManualResetEvent done = new ManualResetEvent(false);

        public SocketHelperTests(VpsAgent agent)
        {
            this.agent = agent;
            client = ClientHelper.CreateClient(new VPSInfo { ID = "test", IPAddress = "127.0.0.1", Port = agent.Port });
            client.LogOutputEvent = l => { lock (logs) logs.Add(l); };
            client.ExecuteTaskCallback = r => { result = r; done.Set(); };
            // Every test starts with a client connected to the shared agent.
            Assert.True(client.Connect(10));
        }

        static string RandomFile(int bytes)
        {
            var data = new byte[bytes];
            // The fixed seed gives the same content each call, under a new file name.
            new Random(7).NextBytes(data);
            var path = Path.Combine(Path.GetTempPath(), "vps-input-" + Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>
        /// A single file parameter, which the client sends to the agent along with the task.
        /// </summary>
        static VpsTaskInfo Task(string id, string file) => new VpsTaskInfo
        {
            TaskIdentification = id,
            TaskParameters = new List<ParameterInfo> { new ParameterInfo { Name = "file", ValueType = ParamValueType.File, Value = file } }
        };

        void WaitForLog(string text)
        {
            // Polls for up to 300 × 100 ms = 30 s.
            for (int i = 0; i < 300; i++)
            {
                lock (logs) if (logs.Any(l => l.Contains(text))) return;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no log line with " + text);
        }

        [Fact]
        public void A_task_with_a_multi_frame_file_runs_on_the_agent_and_comes_back_with_its_logs_and_result()
        {
            // Just over 3 MiB, large enough to be sent as several frames.
            var input = RandomFile(3 * 1024 * 1024 + 123);
            client.RunTaskOnVPS(Task("t-run", input), 120);
            // The agent logs "counting N lines of M bytes" once the file has arrived and the task
            // is running.
            WaitForLog("lines of");
            // Lets time pass so the heartbeat counters move before the statistics are read.
            Thread.Sleep(2500);
            // while the task runs (the client disconnects itself once no task is left)
            client.GetStatusStatistics(out string status, out int sent, out int received, out int heartSent, out int heartReceived);
            Assert.Equal("Connected", status);
            Assert.True(sent > 3 && received > 3 && heartSent > 0 && heartReceived > 0, $"{sent} {received} {heartSent} {heartReceived}");
            Assert.True(done.WaitOne(120000));
            Assert.True(result.IsSuccess, result.ErrorMsg);
            Assert.Equal("t-run", result.TaskIdentification);
            var count = result.ReturnParameters.Single();
            // The returned file parameter points under the test host's folder, with slashes
            // normalised, so the result file has been brought back locally.
            Assert.StartsWith(Application.StartupPath, count.Value.Replace('\\', '/'));
            // The agent's result file holds the input's line count.
            Assert.Equal(File.ReadAllLines(input).Length.ToString(), File.ReadAllText(count.Value));
            lock (logs)
            {
                Assert.Contains(logs, l => l.Contains($"counting {File.ReadAllLines(input).Length} lines of {new FileInfo(input).Length} bytes"));
                Assert.Contains(logs, l => l.Contains("文件发送完成"));
            }
            client.Disconnect();
        }

        [Fact]
        public void Operate_during_a_task_then_stop_it()
        {
            VPSReturnInfo answer = null;
            // Set from the client's callback thread; the loop below polls it.
            client.DoOtherOperateCallback = r => answer = r;
            client.RunTaskOnVPS(Task("t-stop", RandomFile(200000)), 120);
            WaitForLog("lines of");
            client.DoOtherOperateOnVPS("t-stop", "ping", 5);
            // Polls for up to 5 s.
            for (int i = 0; i < 50 && answer == null; i++) Thread.Sleep(100);
            Assert.True(answer.IsSuccess);
            Assert.Equal("echo:ping", answer.ReturnValue);

            // Stopping a running task ends it with a failed result and the stop message.
            client.StopTask("t-stop");
            Assert.True(done.WaitOne(30000));
            Assert.False(result.IsSuccess);
            Assert.Equal("任务已经停止", result.ErrorMsg);
            client.Disconnect();
        }

        [Fact]
        public void Stop_all_and_task_timeout()
        {
            client.RunTaskOnVPS(Task("t-all", RandomFile(200000)), 120);
            WaitForLog("lines of");
            client.StopAllTask();
            Assert.True(done.WaitOne(30000));
            Assert.Equal("任务已经停止", result.ErrorMsg);

            // a stopped-all client runs the next task again
            done.Reset();
            // A timeout of 1, far shorter than the counting takes, so the result carries the
            // timeout message.
            client.RunTaskOnVPS(Task("t-timeout", RandomFile(200000)), 1);
            Assert.True(done.WaitOne(30000));
            Assert.Equal("t-timeout", result.TaskIdentification);
            Assert.Equal("执行任务超时", result.ErrorMsg);
            client.Disconnect();
        }
    }

    [Collection("winforms")]
    public class SocketHelperServerTests
    {
        [Fact]
        public void Agent_starts_answers_heartbeats_and_stops_and_a_lost_agent_ends_the_task()
        {
            // A private agent, so killing it leaves the shared fixture alive for the other tests.
            using (var lost = new VpsAgent())
            {
                // The server is only started and stopped, to check the status strings it reports.
                var server = ServerHelper.CreateServer(MailServer.FreePort());
                Assert.True(server.StartListen());
                server.GetStatusStatistics(out string status, out _, out _, out _, out _);
                Assert.Equal("StartListening", status);
                server.StopListen();
                server.GetStatusStatistics(out status, out _, out _, out _, out _);
                Assert.Equal("StopListening", status);

                var client = ClientHelper.CreateClient(new VPSInfo { ID = "lost", IPAddress = "127.0.0.1", Port = lost.Port });
                VpsTaskResultInfo result = null;
                var done = new ManualResetEvent(false);
                client.ExecuteTaskCallback = r => { result = r; done.Set(); };
                Assert.True(client.Connect(10));
                client.RunTaskOnVPS(new VpsTaskInfo { TaskIdentification = "t-lost", TaskParameters = new List<ParameterInfo>() }, 120);
                // Kills the agent while the task is running; the client must end the task with the
                // disconnection message.
                lost.Dispose();
                Assert.True(done.WaitOne(30000));
                Assert.Equal("与远程服务器的连接已经断开", result.ErrorMsg);
                client.Disconnect();
            }
        }

        [Fact]
        public void A_lost_controller_does_not_hold_the_agents_task()
        {
            using (var agent = new VpsAgent())
            {
                var input = Path.Combine(Path.GetTempPath(), "vps-lines-" + Guid.NewGuid().ToString("N") + ".txt");
                // 100 lines, so the task's final log line reports exactly 100 lines.
                File.WriteAllLines(input, Enumerable.Range(1, 100).Select(i => "line " + i));
                var client = ClientHelper.CreateClient(new VPSInfo { ID = "gone", IPAddress = "127.0.0.1", Port = agent.Port });
                var counting = new ManualResetEvent(false);
                // Signals once the agent has started counting, before the client goes away.
                client.LogOutputEvent = l => { if (l.Contains("lines of")) counting.Set(); };
                Assert.True(client.Connect(10));
                client.RunTaskOnVPS(new VpsTaskInfo { TaskIdentification = "t-gone", TaskParameters = { new ParameterInfo { Name = "file", ValueType = ParamValueType.File, Value = input } } }, 120);
                Assert.True(counting.WaitOne(30000));
                client.Disconnect();
                // the task's later log lines find no client to answer them, and the task runs to its end
                for (int i = 0; i < 300; i++)
                {
                    // The agent's own output shows the return-log line for 100 lines, so the task
                    // finished with no controller attached.
                    lock (agent.Output) if (agent.Output.Any(l => l.EndsWith("返回日志：100 lines"))) return;
                    Thread.Sleep(100);
                }
                // Fails with the agent's output attached, to show how far the task got.
                Assert.True(false, "the agent's task did not go on:\n" + string.Join("\n", agent.Output));
            }
        }
    }
}
