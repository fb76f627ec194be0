/*
 * Takes one argument of the form mode+region, points the self-heal client at that region's texts
 * for the user's culture, and asks it for patches of the chosen priority. When there are any, they
 * install asynchronously while the main thread blocks on an event that the completion handler
 * sets. A bad argument exits with 1. Otherwise the run's time is recorded and the exit code is 0.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using SelfHeal;
using VCUtility;

namespace SelfHealUpdate
{
    /// <summary>
    /// The self-heal run: "manual+region" installs every patch that applies, "clickOCC+region" the
    /// critical ones, with the texts of the region's language; records the run's time.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // For "manual+US", parts[0] is manual and parts[1] is US, and any further parts are
            // ignored. With no argument there is one empty part, so the run exits with 1.
            string[] parts = (args.Length > 0 ? args[0] : string.Empty).Split('+');
            if (parts.Length < 2 || (parts[0] != "manual" && parts[0] != "clickOCC"))
            {
                return 1;
            }
            VCCommonFunc vccf = VCCommonFunc.Instance;
            SelfHealClient client = new SelfHealClient();
            client.SetLanguage(Path.Combine(VCPathManager.LangRegionFolderPath, parts[1], vccf.CultureFolder), vccf.CultureFolder);
            Patch[] patches = client.GetPatchesByPriority(parts[0] == "manual" ? Priority.None : Priority.Critical);
            if (patches.Length > 0)
            {
                ManualResetEvent done = new ManualResetEvent(false);
                client.UpdatePatchesCompleted += delegate (object sender, AsyncUpdatedEventArgs e)
                {
                    Console.WriteLine(e.UpdateStatus + ": " + e.SuccessNum + " installed, " + e.FailedNum + " failed");
                    done.Set();
                };
                client.UpdatePatchesAsync(patches);
                done.WaitOne();
            }
            VCCommonFunc.SetRegistryValue("LastRunSelfheal", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture));
            return 0;
        }
    }
}
