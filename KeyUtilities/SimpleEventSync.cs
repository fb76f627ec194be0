using System;
using System.IO;
using System.Threading;

namespace KeyUtilities
{
    /// <summary>
    /// Named events between processes, kept as signal files in the machine's temporary folder so
    /// that every process of the machine sees them. An event is seen by a wait when it was set at
    /// or after the moment the wait began.
    /// </summary>
    public static class SimpleEventSync
    {
        private static string EventFile(string name)
        {
            return Path.Combine(Path.GetTempPath(), "MiteVelEvent_" + name.Replace('\\', '_').Replace('/', '_'));
        }

        public static void SetEvent(string name)
        {
            File.WriteAllText(EventFile(name), DateTime.UtcNow.Ticks.ToString());
        }

        /// <summary>
        /// Waits up to ms milliseconds for the event; true when it was set in that time.
        /// </summary>
        public static bool WaitEvent(string name, int ms)
        {
            long start = DateTime.UtcNow.Ticks;
            string path = EventFile(name);
            DateTime end = DateTime.UtcNow.AddMilliseconds(ms);
            do
            {
                try
                {
                    long set;
                    if (File.Exists(path) && long.TryParse(File.ReadAllText(path), out set) && set >= start)
                    {
                        return true;
                    }
                }
                catch (IOException)
                {
                    // The setter is writing the file; look again.
                }
                Thread.Sleep(50);
            } while (DateTime.UtcNow < end);
            return false;
        }
    }
}
