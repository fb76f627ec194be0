using System.Diagnostics;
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
