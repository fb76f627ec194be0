extern alias oneclick;

using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using KeyUtilities;
using VCUtility;
using Xunit;
using IStatusCheck = oneclick::MiteVel.VCOneClickService.IStatusCheck;

namespace MiteVel.Tests
{
    public class OneClickTests
    {
        private static readonly string Report = VCPathManager.ReportFolderPath + "Report7.xml";

        /// <summary>
        /// The machine state of a check that may run: EULA accepted, no audit mode, auto-run on,
        /// a battery charged to the given percentage, and the report index 7.
        /// </summary>
        private static IDisposable[] MachineState(string eula, string audit, int batteryPercent)
        {
            string power = Path.Combine(Path.GetTempPath(), "power" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(power, "BAT0"));
            File.WriteAllText(Path.Combine(power, "BAT0", "type"), "Battery\n");
            File.WriteAllText(Path.Combine(power, "BAT0", "capacity"), batteryPercent + "\n");
            Environment.SetEnvironmentVariable("MITEVEL_POWER_SUPPLY", power);
            File.Delete(Report);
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
            Assert.True(check.WaitForExit(60000));
        }

        private static XMLWrapper Row(XMLWrapper report, string helpTopic)
        {
            XMLWrapper vc = report.GetChildWithTag("VC");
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
                Assert.Equal("0", Row(report, "WINDOWS_UPDATE").GetAttrValue("Result"));
                Assert.Equal("102", Row(report, "RESTORE_POINT").GetAttrValue("Result"));
                Assert.Equal("System Restore", Row(report, "RESTORE_POINT").GetAttrValue("Task"));
                Assert.Equal("0", Row(report, "RESTORE_POINT").GetAttrValue("Clicked"));
                Assert.NotNull(report.GetChildWithTag("VC").GetChildWithTag("ModelName"));
                Assert.NotNull(report.GetChildWithTag("VC").GetChildWithTag("BatteryBCF"));
                Assert.NotEqual("", VCCommonFunc.GetRegistryValue("LastOneClickRun"));
                // The main program's renderer turns this report into its page.
                string html = Path.Combine(Path.GetTempPath(), "check" + Guid.NewGuid().ToString("N"), "report.html");
                Directory.CreateDirectory(Path.GetDirectoryName(html));
                Assert.True(new HTMLReport(html.Replace('/', '\\'), "Report7.xml", "").GenerateHtml(true));
                Assert.Contains(Row(report, "RESTORE_POINT").GetAttrValue("Description"), File.ReadAllText(html));
            }
            finally
            {
                Array.ForEach(state, d => d.Dispose());
            }
        }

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

        /// <summary>
        /// Runs in a domain of its own, whose configuration no other test has touched: starts the
        /// check as the main program does and records what the check answered.
        /// </summary>
        private static void RunCheckForTheMainProgram()
        {
            IStatusCheck check = (IStatusCheck)Activator.CreateInstance(typeof(IStatusCheck).Assembly.GetType("MiteVel.VCOneClick.SystemStatusCollection"));
            string answers = check.IsCheckDone() + " " + check.StartCheck() + " " + check.StartCheck();
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!check.IsCheckDone() && DateTime.Now < end)
            {
                System.Threading.Thread.Sleep(200);
            }
            AppDomain.CurrentDomain.SetData("answers", answers + " " + check.IsCheckDone() + " " + check.IsRunning() + " " + check.GetCheckResult());
        }

        [Fact]
        public void StatusCheckRunsTheCheckForTheMainProgram()
        {
            // The agent's services and the check's clients all run in this process: enough pool
            // threads for both sides of their calls.
            System.Threading.ThreadPool.SetMinThreads(32, 32);
            IDisposable[] state = MachineState("1", "0", 80);
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = VCPathManager.InstallFolderPath;
            setup.ConfigurationFile = VCPathManager.InstallFolderPath + "MiteVel.Tests.dll.config";
            AppDomain domain = AppDomain.CreateDomain("check", null, setup);
            try
            {
                domain.DoCallBack(RunCheckForTheMainProgram);
                Assert.Equal("False True False True False 1", domain.GetData("answers"));
                Assert.True(File.Exists(Report));
            }
            finally
            {
                AppDomain.Unload(domain);
                Array.ForEach(state, d => d.Dispose());
            }
        }
    }
}
