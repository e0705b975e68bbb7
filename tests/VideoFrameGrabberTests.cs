/*
 * Builds a three-second 320x240 test clip with ffmpeg once for the class, captures frames from it,
 * and measures each JPEG with ffprobe through one process runner. The tests expect one fixed
 * output path reused across calls, scaling to the requested size, source size when either
 * dimension is zero, and null for a missing file.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace VideoFrameCaptureLib.Tests
{
    // One class: every capture writes the same output/00000001.jpg beside the library.
    public class VideoFrameGrabberTests
    {
        // A space and a double quote in the name cross escapeArgument; mjpeg makes every frame a key frame.
        private static readonly string Clip = MakeClip(Path.Combine(Path.GetTempPath(), "frame \"grab\" clip.avi"));

        private static string MakeClip(string path)
        {
            // Inner double quotes are backslash-escaped so the quoted path stays one argument; -y
            // overwrites a clip left by an earlier run.
            Run("ffmpeg", "-y -loglevel error -f lavfi -i testsrc=size=320x240:rate=10:duration=3 -c:v mjpeg \"" + path.Replace("\"", "\\\"") + "\"");
            return path;
        }

        private static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true, UseShellExecute = false };
            using (Process process = Process.Start(start))
            {
                // Reading to the end before waiting keeps a full output pipe from stalling the
                // child.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        private static string Size(string jpeg)
        {
            // csv=p=0 prints bare "width,height", such as 160,120, compared as text.
            return Run("ffprobe", "-v error -show_entries stream=width,height -of csv=p=0 \"" + jpeg + "\"");
        }

        [Fact]
        public void CapturesScaledFrameAtPosition()
        {
            string first = VideoFrameGrabber.CaptureJPEG(Clip, 0.5, 160, 120);
            Assert.EndsWith(Path.Combine("output", "00000001.jpg"), first);
            Assert.Equal("160,120", Size(first));
            byte[] early = File.ReadAllBytes(first);

            string second = VideoFrameGrabber.CaptureJPEG(Clip, 2.5, 160, 120);
            Assert.Equal(first, second);
            Assert.Equal("160,120", Size(second));
            // The path is reused, so the bytes saved earlier are the only copy of the first frame;
            // differing content shows the position mattered.
            Assert.NotEqual(early, File.ReadAllBytes(second));
        }

        [Fact]
        public void ZeroWidthOrHeightKeepsSourceSize()
        {
            Assert.Equal("320,240", Size(VideoFrameGrabber.CaptureJPEG(Clip, 1, 0, 120)));
            Assert.Equal("320,240", Size(VideoFrameGrabber.CaptureJPEG(Clip, 1, 160, 0)));
        }

        [Fact]
        public void MissingVideoGivesNullAfterGoodCapture()
        {
            Assert.NotNull(VideoFrameGrabber.CaptureJPEG(Clip, 1, 0, 0));
            Assert.Null(VideoFrameGrabber.CaptureJPEG(Path.Combine(Path.GetTempPath(), "no such clip.avi"), 1, 0, 0));
        }
    }
}
