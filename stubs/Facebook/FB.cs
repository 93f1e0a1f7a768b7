// Stands in for Facebook's SDK (Facebook.Unity.FB): each app event is written to the console.
using System;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void LogAppEvent(string logEvent)
        {
            Console.WriteLine("Facebook: " + logEvent);
        }
    }
}
