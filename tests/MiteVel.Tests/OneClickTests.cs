/*
 * Runs the one-click check program as a separate process against a prepared machine state. The
 * tests check its gates, the report it writes, and its service as the main program uses it.
 * MachineState sets registry values, a battery folder and the agent services. It also deletes any
 * earlier report, so the report's existence afterwards reflects only the current run. Every test
 * disposes the returned objects in a finally block. Row finds a report entry by its help topic so
 * the tests can read its attributes.
 */
extern alias main;

using System;
using System.Diagnostics;
using System.IO;
using KeyUtilities;
using VCUtility;
using Xunit;

namespace MiteVel.Tests
{
    public class OneClickTests
    {
        /// <summary>
        /// The path is built by plain concatenation, so the report folder path must end with a
        /// separator; the number 7 matches the ReportNumber value MachineState writes.
        /// </summary>
        private static readonly string Report = VCPathManager.ReportFolderPath + "Report7.xml";

        /// <summary>
        /// The machine state of a check that may run: EULA accepted, no audit mode, auto-run on,
        /// a battery charged to the given percentage, and the report index 7.
        /// </summary>
        private static IDisposable[] MachineState(string eula, string audit, int batteryPercent)
        {
            // Each call makes a new power folder with one battery, BAT0, whose capacity file holds
            // the percentage, such as "30\n"; MITEVEL_POWER_SUPPLY points the programs at it.
            string power = Path.Combine(Path.GetTempPath(), "power" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(power, "BAT0"));
            File.WriteAllText(Path.Combine(power, "BAT0", "type"), "Battery\n");
            File.WriteAllText(Path.Combine(power, "BAT0", "capacity"), batteryPercent + "\n");
            Environment.SetEnvironmentVariable("MITEVEL_POWER_SUPPLY", power);
            // Removing the old report lets the tests treat a report on disk as written by this
            // run.
            File.Delete(Report);
            // The tests dispose these in array order, so the registry values are restored first
            // and the AgentServices object is disposed last.
            return new IDisposable[]
            {
                new MachineValues(CommonInfor.ProductRegistryKey, "Eula", eula, "AutoRunOCC", "1", "ReportNumber", "7"),
                new MachineValues(@"SYSTEM\Setup", "AuditInProgress", audit),
                new MachineValues(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update", "AUOptions", "4"),
                new MachineValues(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\SystemRestore", "DisableSR", "1"),
                new AgentServices()
            };
        }

        private static void RunSilent()
        {
            Process check = Programs.Start("VCOneClick.exe", "");
            // The program gets 60 seconds; if it is still running then, the test fails.
            Assert.True(check.WaitForExit(60000));
        }

        private static XMLWrapper Row(XMLWrapper report, string helpTopic)
        {
            XMLWrapper vc = report.GetChildWithTag("VC");
            // Only the VC element's direct children are searched, and the first one whose
            // HelpTopic matches is returned; null means no row has that topic.
            for (int i = 0; i < vc.NumChildren; i++)
            {
                if (vc.GetChild(i).GetAttrValue("HelpTopic") == helpTopic)
                {
                    return vc.GetChild(i);
                }
            }
            return null;
        }

        [Fact]
        public void SilentCheckWritesTheReportOfThisMachine()
        {
            IDisposable[] state = MachineState("1", "0", 80);
            try
            {
                RunSilent();
                XMLWrapper report = new XMLWrapper();
                Assert.True(report.LoadXmlFile(Report));
                // These results follow from the Windows Update and System Restore values that
                // MachineState sets.
                Assert.Equal("0", Row(report, "WINDOWS_UPDATE").GetAttrValue("Result"));
                Assert.Equal("102", Row(report, "RESTORE_POINT").GetAttrValue("Result"));
                Assert.Equal("System Restore", Row(report, "RESTORE_POINT").GetAttrValue("Task"));
                Assert.Equal("0", Row(report, "RESTORE_POINT").GetAttrValue("Clicked"));
                Assert.NotNull(report.GetChildWithTag("VC").GetChildWithTag("ModelName"));
                Assert.NotNull(report.GetChildWithTag("VC").GetChildWithTag("BatteryBCF"));
                // The check records its run time in the registry, so an empty value would mean it
                // never got that far.
                Assert.NotEqual("", VCCommonFunc.GetRegistryValue("LastOneClickRun"));
                // The main program's renderer turns this report into its page.
                string html = Path.Combine(Path.GetTempPath(), "check" + Guid.NewGuid().ToString("N"), "report.html");
                Directory.CreateDirectory(Path.GetDirectoryName(html));
                // The renderer gets the output path with backslashes, while the test reads the
                // page back through the slash form of the same path.
                Assert.True(new HTMLReport(html.Replace('/', '\\'), "Report7.xml", "").GenerateHtml(true));
                Assert.Contains(Row(report, "RESTORE_POINT").GetAttrValue("Description"), File.ReadAllText(html));
                // The status page's self-heal row starts the self-heal for the machine's region.
                VCCommonFunc.DeleteRegistryValue("LastRunSelfheal");
                XMLWrapper selfHeal = Row(report, "SELF_HEAL");
                new main::MiteVel.AccFunctions().LaunchProgram(selfHeal.GetAttrValue("Link"), selfHeal.GetAttrValue("Arg"), "", true);
                Assert.NotEqual("", VCCommonFunc.GetRegistryValue("LastRunSelfheal"));
            }
            finally
            {
                Array.ForEach(state, d => d.Dispose());
            }
        }

        /// <summary>
        /// Each case breaks one gate: EULA not accepted, audit mode on, or the battery at 30
        /// percent.
        /// </summary>
        [Theory]
        [InlineData("0", "0", 80)]
        [InlineData("1", "1", 80)]
        [InlineData("1", "0", 30)]
        public void GateRefusalsStopTheCheck(string eula, string audit, int battery)
        {
            IDisposable[] state = MachineState(eula, audit, battery);
            try
            {
                RunSilent();
                Assert.False(File.Exists(Report));
            }
            finally
            {
                Array.ForEach(state, d => d.Dispose());
            }
        }

        [Fact]
        public void MainProgramRunsTheCheckThroughTheOneClickProgram()
        {
            IDisposable[] state = MachineState("1", "0", 80);
            // A sleep process named MiteVelMain stands for the running main program, which the
            // one-click program looks for.
            Process mainProgram = Programs.StartNamed("MiteVelMain");
            try
            {
                // The one-click program's status check, started as the main program's client does.
                // The client gets its endpoint's address here: under Mono, a configured contract is
                // looked up through every loaded assembly's types, which fails on the WPF ones.
                Assert.True(main::MiteVel.VCAgentInstance.OpenVCOneClickService());
                main::MiteVel.VCOneClickService.StatusCheckClient check = new main::MiteVel.VCOneClickService.StatusCheckClient(Loopback.Binding(), new System.ServiceModel.EndpointAddress("net.tcp://127.0.0.1:8735/StatusCheck"));
                Assert.True(check.StartCheck());
                // A second StartCheck while the first check runs is refused.
                Assert.False(check.StartCheck());
                // Polls up to 300 times at 200 ms, about 60 seconds, until the check reports it is
                // done.
                for (int i = 0; i < 300 && !check.IsCheckDone(); i++)
                {
                    System.Threading.Thread.Sleep(200);
                }
                int progress = 0;
                string item = string.Empty;
                check.GetProgress(ref progress, ref item);
                Assert.Equal(100, progress);
                Assert.Equal(1, check.GetCheckResult());
                Assert.True(File.Exists(Report));
                check.Close();
            }
            finally
            {
                // The main program is killed before waiting, because the one-click program only
                // closes after it is gone; the registry and agent state are restored last.
                mainProgram.Kill();
                // The one-click program closes its service once the main program is gone.
                Programs.WaitUntilGone("VCOneClick");
                Array.ForEach(state, d => d.Dispose());
            }
        }
    }
}
