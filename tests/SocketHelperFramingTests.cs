/*
 * Tests SocketHelper's framing and helper tools without a socket. SendDataParser builds frames and
 * passes each to a queue callback, and these tests collect the frames in one ordered list.
 * ReceiveDataParser is then fed those bytes in arbitrary pieces and reports each decoded frame
 * through its callbacks, which the tests record as strings and compare. The framing tests cover
 * splitting, CRC rejection and recovery from a bad length, and a multi-frame file rebuilt and
 * checked by MD5. SocketHelperToolsTests covers object serialization, the growing byte buffer,
 * byte-pattern search and directory copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using SocketHelper;
using SocketHelper.Model;
using Xunit;

namespace Tests
{
    public class SocketHelperFramingTests
    {
        /// <summary>A sender whose queued blocks are collected in order.</summary>
        static (SendDataParser sender, List<byte[]> blocks) Sender()
        {
            var blocks = new List<byte[]>();
            var sender = new SendDataParser();
            // Command and file frames go into one list, so the blocks keep the order in which they
            // were sent.
            sender.AcPutDataToCommandQueue = (c, id, type, data) => blocks.Add(data);
            sender.AcPutDataToFileQueue = (c, id, type, data) => blocks.Add(data);
            return (sender, blocks);
        }

        /// <summary>
        /// Each callback appends a readable line, so a whole exchange can be checked as one string
        /// array. The file-result callback locks the list, because the file test polls the list in
        /// a sleep loop while that entry arrives.
        /// </summary>
        static ReceiveDataParser Receiver(string folder, List<string> events)
        {
            return new ReceiveDataParser(folder)
            {
                AcReceivedCountIncreased = (type, length) => { },
                AcReceiveTextResult = (c, id, ok, text, error) => events.Add($"text {id} {ok} {text}"),
                AcExecuteTaskResult = (id, status, msg) => events.Add($"result {id} {status} {msg}"),
                AcStopTask = id => events.Add($"stop [{id}]"),
                AcReturnLastSentLengthOfFile = (c, id, length, name) => events.Add($"request {id} {length} {name}"),
                AcReceiveFileResult = (c, id, status, name, error) => { lock (events) events.Add($"file {id} {status} {name}{error}"); },
            };
        }

        [Fact]
        public void Frames_split_at_odd_boundaries_arrive_whole_with_their_task_ids()
        {
            var (sender, blocks) = Sender();
            // Non-ASCII letters check that multi-byte UTF-8 text survives being cut mid-character.
            sender.SendText("t1", "héllo wörld", null);
            // The receiver splits this data at the bar into the status -2 and the message.
            sender.SendCommand("t2", DatapackType.Cmd_ReturnTaskResult, null, "-2|任务已经停止");
            // An empty id and empty data still make a frame; it is reported as stop with an empty
            // id.
            sender.SendCommand("", DatapackType.Cmd_StopTask, null, "");
            var stream = blocks.SelectMany(b => b).ToArray();
            var events = new List<string>();
            var receiver = Receiver(Path.GetTempPath(), events);
            // Piece sizes cycle 1, 2, … 7, then back to 1 (size % 7 + 1), so cuts land at many
            // different points inside headers and bodies. A false return means no piece caused a
            // dropped frame.
            for (int offset = 0, size = 1; offset < stream.Length; offset += size, size = size % 7 + 1)
                Assert.False(receiver.AddRecieveData(null, stream.Skip(offset).Take(size).ToArray()));
            Assert.Equal(new[] { "text t1 True héllo wörld", "result t2 -2 任务已经停止", "stop []" }, events);
        }

        [Fact]
        public void A_frame_with_a_bad_crc_is_dropped()
        {
            var frame = SendDataParser.BuildFrame(DatapackType.Cmd_StopTask, Encoding.UTF8.GetBytes("x"));
            // Flips every bit of the frame's last byte, so the frame no longer passes its check
            // and the receiver returns true.
            frame[frame.Length - 1] ^= 0xff;
            var events = new List<string>();
            var receiver = Receiver(Path.GetTempPath(), events);
            Assert.True(receiver.AddRecieveData(null, frame));
            Assert.Empty(events);
            // the stream goes on with the next frame
            Assert.False(receiver.AddRecieveData(null, SendDataParser.BuildFrame(DatapackType.Cmd_StopTask, new byte[0])));
            Assert.Single(events);
            // a header whose length cannot be read is reported and dropped, and the next frame is read
            var badLength = SendDataParser.BuildFrame(DatapackType.Cmd_StopTask, new byte[0]);
            // Overwrites the frame's first four bytes with -10, giving a header whose length is
            // invalid.
            BitConverter.GetBytes(-10).CopyTo(badLength, 0);
            // Parsing runs on a task with a five-second limit, so a parser stuck on the bad length
            // fails the test instead of hanging it.
            var parse = System.Threading.Tasks.Task.Run(() => receiver.AddRecieveData(null, badLength));
            Assert.True(parse.Wait(5000));
            Assert.True(parse.Result);
            Assert.False(receiver.AddRecieveData(null, SendDataParser.BuildFrame(DatapackType.Cmd_StopTask, new byte[0])));
            Assert.Equal(2, events.Count);
        }

        [Fact]
        public void A_multi_frame_file_is_rebuilt_and_checked_by_md5()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "frames-" + Guid.NewGuid().ToString("N"))).FullName;
            var source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
            // Two full chunks plus 99 bytes, so the file needs three chunk frames.
            var data = new byte[SendDataParser.MaxContentLength * 2 + 99];
            new Random(3).NextBytes(data);
            File.WriteAllBytes(source, data);

            var (sender, blocks) = Sender();
            var status = new List<string>();
            sender.AcSendFileStatus = (id, length, time, text) => status.Add(text);
            // The request carries the target name and the source's MD5, separated by "|||".
            sender.SendCommand("t1", DatapackType.Cmd_SendFile_Request, null, "copy.bin|||" + EncryptTools.MD5File(source));
            sender.SendFile("t1", source, 0, null);
            Assert.Equal(5, blocks.Count); // request, three file chunks, end
            // Feeds the sent blocks back as statistics. The length threshold tells the large chunk
            // frames from the short end frame.
            foreach (var block in blocks.Skip(1)) sender.AddSendStatistics("t1", block.Length > 100 ? DatapackType.File : DatapackType.File_End, block.Length);
            // One status text per block reported: three chunks and the end frame.
            Assert.Equal(4, status.Count);

            var events = new List<string>();
            var receiver = Receiver(folder, events);
            foreach (var block in blocks) receiver.AddRecieveData(null, block);
            // Waits up to 100 × 50 ms = 5 s for the file result.
            for (int i = 0; i < 100 && !events.Any(e => e.StartsWith("file")); i++) Thread.Sleep(50);
            // The receiver first asks to resume at offset 0; status 1 means the file was rebuilt
            // and its MD5 matched.
            Assert.Equal(new[] { "request t1 0 copy.bin", "file t1 1 copy.bin" }, events);
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(folder, "copy.bin")));

            // the same name again: the receiver already holds it
            events.Clear();
            receiver.AddRecieveData(null, blocks[0]);
            // Offset -1 is the answer when the named file is already present.
            Assert.Equal(new[] { "request t1 -1 copy.bin" }, events);
        }

        [Fact]
        public void Crc16_and_md5()
        {
            Assert.Equal(0x4B37, EncryptTools.Get_CRC16(Encoding.ASCII.GetBytes("123456789"))); // CRC-16/MODBUS check value
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "abc");
            // MD5 of "abc" as lower-case hex.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", EncryptTools.MD5File(path));
        }
    }

    public class SocketHelperToolsTests
    {
        [Fact]
        public void ConvertObjectHelper_round_trips_through_bytes_and_files()
        {
            // The collection initializers add to the list and dictionary the model already
            // creates.
            var task = new VpsTaskInfo { TaskIdentification = "t", Timeout = 5, TaskParameters = { new ParameterInfo { ValueType = ParamValueType.Text, Value = "v" } }, SwitchInfo = new TaskSwitchInfo { StopTaskFlag = { ["t"] = true } } };
            var bytes = ConvertObjectHelper.ObjectToBytes(task);
            var stream = new MemoryStream();
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, task);
            Assert.Equal(stream.ToArray(), bytes); // the serialized data and no more
            var back = (VpsTaskInfo)ConvertObjectHelper.BytesToObject(bytes);
            Assert.Equal("v", back.TaskParameters[0].Value);
            Assert.True(back.SwitchInfo.StopTaskFlag["t"]);
            // data holding a type that is no task model is refused
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => ConvertObjectHelper.BytesToObject(ConvertObjectHelper.ObjectToBytes(new System.Collections.ArrayList { "v" })));
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dat");
            ConvertObjectHelper.ObjectToFile(new VpsTaskResultInfo { ErrorMsg = "e" }, path);
            Assert.Equal("e", ((VpsTaskResultInfo)ConvertObjectHelper.FileToObject(path)).ErrorMsg);
        }

        [Fact]
        public void DynamicBufferManager_grows_reads_and_clears()
        {
            // Starts with room for only 2 bytes, so both writes must grow the buffer.
            var buffer = new DynamicBufferManager(2);
            buffer.WriteBuffer(new byte[] { 1, 2, 3 });
            buffer.WriteBuffer(new byte[] { 4, 5 });
            Assert.Equal(5, buffer.DataCount);
            // ReadBuffer takes an offset and a count: bytes 1 and 2 hold the values 2 and 3.
            Assert.Equal(new byte[] { 2, 3 }, buffer.ReadBuffer(1, 2));
            // Clear drops bytes from the front, moving the remaining 3, 4, 5 down to offset 0.
            buffer.Clear(2);
            Assert.Equal(new byte[] { 3, 4, 5 }, buffer.ReadBuffer(0, 3));
            // Clearing more than the count held empties the buffer.
            buffer.Clear(9);
            Assert.Equal(0, buffer.DataCount);
        }

        [Fact]
        public void IndexOf_and_CopyDirectory()
        {
            // Returns every start index of the pattern: 1 and 4.
            Assert.Equal(new List<int> { 1, 4 }, PublicTools.IndexOf(new byte[] { 0, 7, 8, 0, 7, 8 }, new byte[] { 7, 8 }));
            // A pattern longer than the data gives an empty list.
            Assert.Empty(PublicTools.IndexOf(new byte[] { 7 }, new byte[] { 7, 8 }));

            var from = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "copy-" + Guid.NewGuid().ToString("N"), "src")).FullName;
            Directory.CreateDirectory(Path.Combine(from, "inner"));
            File.WriteAllText(Path.Combine(from, "a.txt"), "a");
            File.WriteAllText(Path.Combine(from, "inner", "b.txt"), "b");
            var to = Path.Combine(Path.GetDirectoryName(from), "dst");
            Directory.CreateDirectory(to);
            // The source's files and subfolders are copied into a new folder under to, named by
            // the third argument.
            PublicTools.CopyDirectory(from, to, "named");
            Assert.Equal("a", File.ReadAllText(Path.Combine(to, "named", "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(to, "named", "inner", "b.txt")));
        }
    }
}
