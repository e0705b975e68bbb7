/*
 * Grabs one video frame as a JPEG by running an mplayer executable stored beside the assembly.
 * CaptureJPEG builds the command line from the helpers, waits for the process to exit, then
 * returns the fixed output file path, or null if no file was written.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace VideoFrameCaptureLib
{
    public class VideoFrameGrabber
    {
        private const string OUTDIR = @"output";

        public static string CaptureJPEG(string srcFile, double posi, int width, int height)
        {
            string workFolder      = Path.GetDirectoryName(Assembly.GetAssembly(typeof(VideoFrameGrabber)).Location);
            string outputFolder    = Path.Combine(workFolder, OUTDIR);
            string captured        = Path.Combine(outputFolder, "00000001.jpg");

            // Removing an earlier capture first means the final existence check reflects only this
            // run.
            if (File.Exists(captured)) File.Delete(captured);

            using (Process process = new Process())
            {
                process.StartInfo.UseShellExecute        = false;
                process.StartInfo.FileName               = GetMPlayerExe(workFolder);
                process.StartInfo.WorkingDirectory       = workFolder;
                process.StartInfo.CreateNoWindow         = true;
                // The relative outdir resolves against WorkingDirectory; invariant culture writes
                // a position of 12.5 as "12.5", never "12,5".
                process.StartInfo.Arguments              = string.Format(CultureInfo.InvariantCulture, @"-ss {0} -noframedrop -nosound -vo jpeg:outdir={1} {2} -frames 1 ""{3}""", posi, OUTDIR, generateScaleOption(width, height), escapeArgument(srcFile));
                process.Start();
                process.WaitForExit();
            }

            return File.Exists(captured) ? captured : null;
        }

        // help methods
        private static string generateScaleOption(int width, int height)
        {
            // A zero or negative dimension omits scaling, keeping the source size.
            return (width <= 0 || height <= 0) ? string.Empty : string.Format(@"-vf scale={0}:{1}", width, height);
        }

        private static string GetMPlayerExe(string workFolder)
        {
            return Path.Combine(workFolder, @"MPlayerBin\mplayer.exe");
        }

        private static string escapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            // A quote's preceding backslashes are doubled and the quote escaped, so a\"b becomes
            // a\\\"b.
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so they cannot escape the closing quote added
            // around the argument.
            return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
        }
    }
}
