using System;

namespace Examples
{
    public static partial class Program
    {
        static string Arg(string[] args, int i) => i < args.Length ? args[i] : null;

        /// <summary>licence &lt;id&gt;: the licence check (the licensing server is reached through http_proxy).</summary>
        static int Licence(string[] args)
        {
            Console.WriteLine(new Elvifen.Elvifen().IsInUse(Arg(args, 0) ?? ""));
            return 0;
        }

        /// <summary>gif &lt;ffmpeg path&gt; &lt;in.gif&gt; &lt;out.gif&gt;: re-encodes the GIF at 3 frames a second.</summary>
        static int Gif(string[] args)
        {
            Console.WriteLine(new FFMPEG.FFMPEG().Transcoding(Arg(args, 0), Arg(args, 1), Arg(args, 2)));
            return 0;
        }

        /// <summary>spinnerchief &lt;text&gt; [username password wordquality Wordscount spinfreq spintype original protectwords]</summary>
        static int SpinnerChief(string[] args)
        {
            Console.WriteLine(new DAL.spinnerchief().Post(Arg(args, 1), Arg(args, 2), Arg(args, 0), Arg(args, 3), Arg(args, 4),
                Arg(args, 5), Arg(args, 6), Arg(args, 7), Arg(args, 8)));
            return 0;
        }

        /// <summary>xspinner &lt;ip&gt; &lt;port&gt; &lt;text&gt; [spintype removeold protectw spinway thesaurus]</summary>
        static int XSpinner(string[] args)
        {
            var spinner = new XSpinnerDll.XSpinner();
            Console.WriteLine(args.Length <= 3
                ? spinner.XSpinContent3(args[0], args[1], args[2])
                : spinner.XSpinContent8(args[0], args[1], args[2], Arg(args, 3), Arg(args, 4), Arg(args, 5), Arg(args, 6), Arg(args, 7)));
            return 0;
        }
    }
}
