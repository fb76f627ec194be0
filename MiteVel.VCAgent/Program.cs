/*
 * Runs one agent instance that hosts every configured WCF service until the main, systray and
 * one-click processes have exited. A second copy only sets the global start event and quits. The
 * first opens all hosts, sets that event, waits out the listed processes, then closes the hosts
 * and exits.
 */
using System;
using System.ServiceModel;
using KeyUtilities;

namespace MiteVel.VCAgent
{
    class Program
    {
        const string VCMAIN_NAME = "MiteVelMain";
        const string VCSYSTRAY_NAME = "VCsystray";
        const string VCONECLICK_NAME = "VCOneClick";
        private static void SetServiceStartSignal()
        {
            SimpleEventSync.SetEvent(@"Global\VCAgentStateEvent");
        }
        /// <summary>
        /// Polls the process until it has exited: under Mono, WaitForExit on a process this one
        /// did not start returns at once.
        /// </summary>
        private static void WaitUntilExited(System.Diagnostics.Process p)
        {
            while (!p.HasExited)
            {
                System.Threading.Thread.Sleep(500);
            }
        }
        static void Main(string[] args)
        {
            // The count includes this process, so more than one means another process with the
            // same name is already running.
            int nProcess = System.Diagnostics.Process.GetProcessesByName(System.Diagnostics.Process.GetCurrentProcess().ProcessName).Length;
            if (nProcess > 1)
            {
                SetServiceStartSignal();
                System.Environment.Exit(0);
            }


            ServiceHostGroup.StartAllConfiguredServices();
            SetServiceStartSignal();

            // Each lookup is a snapshot: a process started after its lookup is not waited for, and
            // if none is running the hosts close at once.
            System.Diagnostics.Process[] list = System.Diagnostics.Process.GetProcessesByName(VCMAIN_NAME);
            foreach (System.Diagnostics.Process p in list)
            {
                WaitUntilExited(p);
            }
            list = System.Diagnostics.Process.GetProcessesByName(VCSYSTRAY_NAME);
            foreach (System.Diagnostics.Process p in list)
            {
                WaitUntilExited(p);
            }
            list = System.Diagnostics.Process.GetProcessesByName(VCONECLICK_NAME);
            foreach (System.Diagnostics.Process p in list)
            {
                WaitUntilExited(p);
            }

            ServiceHostGroup.CloseAllServices();
            System.Environment.Exit(0);
        }
    }

}
