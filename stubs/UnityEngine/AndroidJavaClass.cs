// Stands in for UnityEngine.AndroidJavaClass: android.os.SystemClock.elapsedRealtime answers the machine's time since boot.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "android.os.SystemClock" && methodName == "elapsedRealtime")
            {
                return (T)Convert.ChangeType(ElapsedRealtime(), typeof(T), CultureInfo.InvariantCulture);
            }
            Debug.LogWarning("AndroidJavaClass: " + className + "." + methodName + " is not available here");
            return default;
        }

        // Milliseconds since boot, sleep included: the first figure of /proc/uptime, else the process tick count.
        static long ElapsedRealtime()
        {
            try
            {
                string uptime = File.ReadAllText("/proc/uptime").Split(' ')[0];
                return (long)(double.Parse(uptime, CultureInfo.InvariantCulture) * 1000.0);
            }
            catch (Exception)
            {
                return Environment.TickCount64;
            }
        }

        public void Dispose()
        {
        }
    }
}
