using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Runs a static test method in a fresh load of the game and its stand-ins, as a new start of
    /// the game would: every static starts over, while PlayerPrefs' file stays where
    /// PLAYERPREFS_DIR points.
    /// </summary>
    internal sealed class FreshStart : AssemblyLoadContext
    {
        static readonly string[] own = { "Game", "Stubs", "Game.Tests" };

        protected override Assembly Load(AssemblyName name)
        {
            return own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }

        internal const string TimeServerSetting = "TIME_SERVER_ADRESS";

        /// <summary>
        /// Points PlayerPrefs at a new empty folder, as on a new device, and the time server at the
        /// given address, by default a closed port of this machine.
        /// </summary>
        public static string NewDevice(string timeServer = "http://127.0.0.1:9/")
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", dir);
            Environment.SetEnvironmentVariable(TimeServerSetting, timeServer);
            return dir;
        }

        public static void Run(Action body)
        {
            MethodInfo method = body.Method;
            Type type = new FreshStart().LoadFromAssemblyPath(typeof(FreshStart).Assembly.Location).GetType(method.DeclaringType.FullName);
            try
            {
                type.GetMethod(method.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
