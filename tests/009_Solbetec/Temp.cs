using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests.Solbetec
{
    /// <summary>A fresh folder per test, and a wait for work done on other threads.</summary>
    internal static class Temp
    {
        public static string Dir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "t009_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static bool WaitFor(Func<bool> done, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            bool ok;
            while (!(ok = done()) && watch.ElapsedMilliseconds < milliseconds)
                Thread.Sleep(20);
            return ok;
        }
    }
}
