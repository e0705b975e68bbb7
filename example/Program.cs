/*
 * Passes four command-line arguments to CaptureJPEG and prints the returned path, or a message on
 * null.
 */
using System;
using System.Globalization;
using System.IO;
using VideoFrameCaptureLib;

namespace Example
{
    public class Program
    {
        // Usage: video-file seconds width height
        public static void Main(string[] args)
        {
            // Invariant culture lets 2.5 parse in any locale.
            string captured = VideoFrameGrabber.CaptureJPEG(Path.GetFullPath(args[0]), double.Parse(args[1], CultureInfo.InvariantCulture), int.Parse(args[2]), int.Parse(args[3]));
            Console.WriteLine(captured ?? "No frame was captured.");
        }
    }
}
