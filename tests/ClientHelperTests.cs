using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using StandIns;
using Xunit;

namespace Tests
{
    /// <summary>Tests that set WebRequest.DefaultWebProxy run one at a time.</summary>
    [CollectionDefinition("proxy", DisableParallelization = true)]
    public class ProxyCollection { }

    [Collection("proxy")]
    public class ElvifenTests
    {
        static string WithProxy(string proxyUrl, Func<string> call)
        {
            var saved = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy(proxyUrl, true);
            try { return call(); }
            finally { WebRequest.DefaultWebProxy = saved; }
        }

        [Fact]
        public void The_licensing_stand_in_refuses()
        {
            using (var server = LicensingServer.Start(0))
                Assert.Equal("0|The software has been stopped, please contact the developer.",
                    WithProxy(server.ProxyUrl, () => new Elvifen.Elvifen().IsInUse("my-app")));
        }

        [Fact]
        public void Expired_and_unreachable_answers()
        {
            string sentId = null;
            // This server records the request body and answers -1, which IsInUse reports as
            // expired.
            using (var server = new LoopbackHttpServer(0, r => { sentId = r.BodyText; return "-1"; }))
                Assert.Equal("0|The software has expired, please contact the developer.",
                    WithProxy(server.ProxyUrl, () => new Elvifen.Elvifen().IsInUse("a b")));
            // The id is sent form-encoded, so the space in 'a b' becomes '+'.
            Assert.Equal("id=a+b", sentId);

            int closedPort;
            // Takes a port and then frees it by disposing the server. Nothing listens there
            // afterwards, so the request fails as a network error.
            using (var server = new LoopbackHttpServer(0, r => "1")) closedPort = server.Port;
            Assert.Equal("0|Network connection failed",
                WithProxy("http://127.0.0.1:" + closedPort + "/", () => new Elvifen.Elvifen().IsInUse("my-app")));
        }
    }

    public class FfmpegTests
    {
        /// <summary>
        /// Reads standard output to the end before WaitForExit, so a process that fills the pipe is
        /// not left blocked waiting for a reader.
        /// </summary>
        static string Run(string exe, string args)
        {
            var p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false, RedirectStandardOutput = true });
            var output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }

        [Fact]
        public void Transcoding_writes_a_3_fps_gif()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var input = Path.Combine(dir, "in.gif");
            var output = Path.Combine(dir, "small \"out\".gif");
            // Makes a 2-second test GIF at 64x48 and 10 fps, 20 frames, to use as input.
            Run("ffmpeg", "-v error -f lavfi -i testsrc=duration=2:size=64x48:rate=10 \"" + input + "\"");
            Assert.Equal("Success", new FFMPEG.FFMPEG().Transcoding("ffmpeg", input, output));
            var written = Path.Combine(dir, "small out.gif"); // quotes are stripped from the paths
            Assert.True(File.Exists(written));
            // ffprobe prints the rate and frame count as one CSV line, for example '3/1,6'.
            var rateAndFrames = Run("ffprobe", "-v error -count_frames -select_streams v -show_entries stream=r_frame_rate,nb_read_frames -of csv=p=0 \"" + written + "\"").Split(',');
            Assert.Equal("3/1", rateAndFrames[0]);
            Assert.InRange(int.Parse(rateAndFrames[1]), 6, 7); // 2 seconds at 3 fps, not the 20 frames given
            // an existing output is replaced, with no question left waiting on stdin
            Run("ffmpeg", "-y -v error -f lavfi -i testsrc=duration=1:size=64x48:rate=10 \"" + input + "\"");
            // Runs on a task with a 30-second limit, so a transcoding that gets stuck fails the
            // test instead of hanging it.
            var again = System.Threading.Tasks.Task.Run(() => new FFMPEG.FFMPEG().Transcoding("ffmpeg", input, output));
            Assert.True(again.Wait(30000));
            Assert.Equal("Success", again.Result);
            // The new 1-second input gives 3 or 4 frames at 3 fps, which shows the old output was
            // replaced.
            Assert.InRange(int.Parse(Run("ffprobe", "-v error -count_frames -select_streams v -show_entries stream=nb_read_frames -of csv=p=0 \"" + written + "\"")), 3, 4);
            // a failing run is no success
            Assert.StartsWith("Error:", new FFMPEG.FFMPEG().Transcoding("ffmpeg", Path.Combine(dir, "missing.gif"), output));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void A_wrong_ffmpeg_path_gives_an_error()
        {
            // A missing ffmpeg executable also gives a string starting with 'Error:'.
            Assert.StartsWith("Error:", new FFMPEG.FFMPEG().Transcoding("/no/such/ffmpeg", "a.gif", "b.gif"));
        }
    }

    [Collection("proxy")]
    public class SpinnerChiefTests
    {
        [Fact]
        public void Post_spins_the_text_through_the_api_with_the_default_parameters()
        {
            using (var server = SpinnerChiefServer.Start(0))
            {
                var saved = WebRequest.DefaultWebProxy;
                WebRequest.DefaultWebProxy = new WebProxy(server.ProxyUrl, true);
                try
                {
                    // The protected words big and home stay as they are, while quick becomes fast.
                    // The empty and null arguments fall back to the defaults checked below.
                    Assert.Equal("A fast car, a big home, a fast car",
                        new DAL.spinnerchief().Post("user", "p&w", "A quick car, a big home, a quick car", "", null, "2", "", "", "big,home"));
                    var sent = SpinnerChiefServer.LastParameters;
                    // The & in the password reaches the server unchanged inside its own field.
                    Assert.Equal("p&w", sent["password"]);
                    // Empty options are sent as defaults: wordquality 0, Wordscount 5, spintype 0
                    // and original 0. The given spinfreq of 2 is kept.
                    Assert.Equal("0", sent["wordquality"]);
                    Assert.Equal("5", sent["Wordscount"]);
                    Assert.Equal("2", sent["spinfreq"]);
                    Assert.Equal("0", sent["spintype"]);
                    Assert.Equal("0", sent["original"]);

                    // With no protected words, home is replaced by house, and the non-ASCII text
                    // survives the round trip. A null spinfreq is sent as 4, and null protected
                    // words as an empty string.
                    Assert.Equal("Ünïcode: house", new DAL.spinnerchief().Post("u", "p", "Ünïcode: home", null, null, null, null, null, null));
                    Assert.Equal("4", SpinnerChiefServer.LastParameters["spinfreq"]);
                    Assert.Equal("", SpinnerChiefServer.LastParameters["protectwords"]);
                }
                finally { WebRequest.DefaultWebProxy = saved; }
            }
        }
    }

    public class XSpinnerTests
    {
        [Fact]
        public void XSpinContent3_and_8_post_the_form_and_return_the_spun_text()
        {
            using (var server = XSpinnerServer.Start(0))
            {
                var port = server.Port.ToString();
                var spinner = new XSpinnerDll.XSpinner();
                // Both methods take host and port as separate strings. XSpinContent3 posts nothing
                // but the text, in the xstext field, and here house becomes home.
                Assert.Equal("Purchase a little home & go", spinner.XSpinContent3("127.0.0.1", port, "Buy a small house & go"));
                Assert.Equal(new[] { "xstext" }, XSpinnerServer.LastForm.AllKeys);

                // Five options are posted in order, as spintype, removeold, protectw, spinway and
                // thesaurus. house is protected this time, so it stays as it is.
                Assert.Equal("Purchase a little house", spinner.XSpinContent8("127.0.0.1", port, "Buy a small house", "0", "1", "house", "2", "mine"));
                var form = XSpinnerServer.LastForm;
                Assert.Equal(new[] { "0", "1", "house", "2", "mine" }, new[] { form["spintype"], form["removeold"], form["protectw"], form["spinway"], form["thesaurus"] });
            }
        }

        [Fact]
        public void XSpinContent8_normalises_its_parameters_and_fails_with_empty_text()
        {
            using (var server = XSpinnerServer.Start(0))
            {
                var spinner = new XSpinnerDll.XSpinner();
                // Out-of-range or empty options are normalised before posting. Spintype 7 becomes
                // 1, a null removeold becomes 0, empty protected words become the text 'null', and
                // spinway 3 becomes 0. An empty thesaurus is left out of the form.
                spinner.XSpinContent8("127.0.0.1", server.Port.ToString(), "text", "7", null, "", "3", "");
                var form = XSpinnerServer.LastForm;
                Assert.Equal(new[] { "1", "0", "null", "0" }, new[] { form["spintype"], form["removeold"], form["protectw"], form["spinway"] });
                Assert.Null(form["thesaurus"]);
            }
            // With nothing listening on the freed port, XSpinContent3 gives an empty string.
            int closedPort;
            using (var server = XSpinnerServer.Start(0)) closedPort = server.Port;
            Assert.Equal("", new XSpinnerDll.XSpinner().XSpinContent3("127.0.0.1", closedPort.ToString(), "text"));
        }
    }
}
