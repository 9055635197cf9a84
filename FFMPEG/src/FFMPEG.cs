/*
 * Runs FFmpeg on a GIF to write a copy at 3 frames per second. Transcoding builds the arguments
 * and calls RunMyProcess, whose exception on a nonzero exit becomes the returned "Error:" string;
 * otherwise "Success" is returned.
 */
using System;
using System.Diagnostics;

namespace FFMPEG
{
    public class FFMPEG
    {
        public string Transcoding(string FFmpegPath, String GifPath, String SmallGifPath)
        {
            try
            {
                // -y overwrites an existing output file, and the quotes keep paths with spaces
                // whole.
                string Parameters = string.Format("-y -i \"{0}\" -r 3 \"{1}\"", QuoteSafe(GifPath), QuoteSafe(SmallGifPath));
                RunMyProcess(Parameters, FFmpegPath);
                // An exception, such as a bad FFmpegPath or FFmpeg ending with an error, yields "Error:".
                return "Success";
            }
            catch (Exception ex)
            {
                return "Error:" + ex.ToString();
            }
        }

        private static string QuoteSafe(string value)
        {
            // Removing double quotes stops a path like a"b (sent as ab) from closing its quoted
            // argument; null becomes empty.
            return value == null ? string.Empty : value.Replace("\"", string.Empty);
        }

        public string RunMyProcess(string Parameters, string FFmpegPath)
        {


            Process FFmpegProcess = new Process();
            FFmpegProcess.StartInfo.FileName = FFmpegPath;
            FFmpegProcess.StartInfo.Arguments = Parameters;
            FFmpegProcess.StartInfo.UseShellExecute = false;
            FFmpegProcess.StartInfo.RedirectStandardError = true;
            FFmpegProcess.StartInfo.CreateNoWindow = true;
            FFmpegProcess.Start();
            // Reading standard error before waiting keeps FFmpeg from blocking on a full pipe.
            String ErrorText = FFmpegProcess.StandardError.ReadToEnd();
            FFmpegProcess.WaitForExit(3000);
            // A process still running after the 3000 ms wait counts as success, so nothing is
            // thrown.
            bool failed = FFmpegProcess.HasExited && FFmpegProcess.ExitCode != 0;
            FFmpegProcess.Close();
            if (failed) throw new Exception(ErrorText);
            return ErrorText;
        }
        
    }
}
