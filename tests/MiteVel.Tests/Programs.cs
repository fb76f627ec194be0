using System;
using System.Diagnostics;
using System.IO;
using VCUtility;

namespace MiteVel.Tests
{
    /// <summary>
    /// Starts a program of the install folder under the runtime, as the start commands do.
    /// </summary>
    public static class Programs
    {
        public static Process Start(string exe, string arguments, string workingDirectory = null)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + VCPathManager.InstallFolderPath + exe + "\" " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.WorkingDirectory = workingDirectory ?? VCPathManager.InstallFolderPath;
            return Process.Start(info);
        }

        /// <summary>
        /// Starts a process that the suite's programs see under the given name and that runs until
        /// it is killed (a copy of sleep).
        /// </summary>
        public static Process StartNamed(string name)
        {
            string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName, name);
            File.Copy("/bin/sleep", file);
            Run("chmod", "+x " + file);
            return Process.Start(file, "300");
        }

        /// <summary>
        /// Waits until the processes of that name, which this one did not start, have exited.
        /// </summary>
        public static void WaitUntilGone(string name)
        {
            foreach (Process p in Process.GetProcessesByName(name))
            {
                for (int i = 0; i < 100 && !p.HasExited; i++)
                {
                    System.Threading.Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// Runs a command of the machine to its end.
        /// </summary>
        public static void Run(string command, string arguments)
        {
            using (Process p = Process.Start(new ProcessStartInfo(command, arguments) { UseShellExecute = false }))
            {
                p.WaitForExit();
            }
        }
    }
}
