// Stands in for UnityEngine.ScreenCapture: nothing is drawn here, so a capture writes a blank image (one transparent
// pixel) to the file, relative to the working folder as on a desktop player.
using System;
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";

        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.GetFullPath(filename), Convert.FromBase64String(BlankPng));
        }
    }
}
