// Stands in for UnityEngine.ScreenCapture: nothing is drawn here, so a capture is only logged.
namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            Debug.Log("ScreenCapture: screenshot " + filename + " (not taken: nothing is drawn)");
        }
    }
}
