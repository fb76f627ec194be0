/*
 * Tests the tray program VCsystray, partly by starting VCsystray.exe as a process and partly by
 * reaching its types through the extern alias tray with reflection. One test seeds notifications
 * and a registry list of their ids, then has the tray's Uninstall mode remove them. Other tests
 * run the tray until a registry or file condition holds, run its Main on an STA thread in a
 * separate domain to read its window's warranty state, call its INI helpers, and click its
 * collector menu item. RunTrayUntil ends each tray run by killing it and waiting for the agent it
 * started, so a later run doesn't meet the previous agent.
 */
extern alias tray;

using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using KeyUtilities;
using VCUtility;
using Xunit;

namespace MiteVel.Tests
{
    public class TrayTests
    {
        [Fact]
        public void UninstallRemovesTheSuitesNotifications()
        {
            VAIOGate.Notifications server = new VAIOGate.Notifications();
            string ids = string.Empty;
            // Adds two notifications under the MiteVel name and joins their ids with ';' into
            // CRDNotificationIds, which lists what Uninstall removes.
            for (int i = 0; i < 2; i++)
            {
                string icon = "", op = "open", file = "MiteVelMain.exe", args = "", dir = "", id;
                int display = 0, count = 3;
                DateTime begin = DateTime.Now, end = DateTime.Now.AddDays(7);
                server.AddNotification("MiteVel", "Create recovery media", ref icon, ref op, ref file, ref args, ref dir, ref display, ref count, ref begin, ref end, true, 60, 1, 1, out id);
                ids += id + ";";
            }
            string other = "", op2 = "", f2 = "", a2 = "", d2 = "", otherId;
            int z = 0, c = 1;
            DateTime b = DateTime.Now, e = DateTime.Now;
            // A notification under another name, not listed in CRDNotificationIds, must outlive
            // the uninstall.
            server.AddNotification("Other", "Not ours", ref other, ref op2, ref f2, ref a2, ref d2, ref z, ref c, ref b, ref e, false, 0, 0, 0, out otherId);
            VCCommonFunc.SetRegistryValue("CRDNotificationIds", ids);

            Process tray = Programs.Start("VCsystray.exe", "Uninstall");
            Assert.True(tray.WaitForExit(30000));
            // Only the other notification's file may remain in the folder, and the id list must be
            // deleted.
            Assert.Equal(new[] { Path.Combine(VAIOGate.Notifications.Folder, otherId + ".txt") }, Directory.GetFiles(VAIOGate.Notifications.Folder));
            Assert.False(VCCommonFunc.IsRegistryValueExistent("CRDNotificationIds"));
            // Removes the remaining notification so that later tests don't find it.
            server.RemoveNotification(otherId);
        }

        /// <summary>
        /// Runs the tray, which starts the agent, until the condition holds; then ends the tray
        /// and waits until its agent has closed.
        /// </summary>
        private static bool RunTrayUntil(Func<bool> condition)
        {
            // Polls every 200 ms for up to 30 seconds. met keeps the last result, so a timeout
            // returns false.
            Process tray = Programs.Start("VCsystray.exe", "P1=Valid");
            DateTime end = DateTime.Now.AddSeconds(30);
            bool met;
            while (!(met = condition()) && DateTime.Now < end)
            {
                System.Threading.Thread.Sleep(200);
            }
            // The tray must still be running after a further half second. It is then killed, and
            // its agent process must be gone before the next run starts.
            System.Threading.Thread.Sleep(500);
            Assert.False(tray.HasExited);
            tray.Kill();
            Programs.WaitUntilGone("MiteVelVCAgent");
            return met;
        }

        [Fact]
        public void TheWarrantyArgumentReachesTheTrayWindow()
        {
            // Each case pairs the tray's arguments with the state expected. P1=Valid gives Valid,
            // P1=INVALID gives Invalid, an empty P1 gives Unknown and no argument gives
            // NotQueried.
            var cases = new[] { Tuple.Create(new[] { "P1=Valid" }, "Valid"), Tuple.Create(new[] { "P1=INVALID" }, "Invalid"), Tuple.Create(new[] { "P1=" }, "Unknown"), Tuple.Create(new string[0], "NotQueried") };
            using (new AgentServices())
            {
                foreach (var c in cases)
                {
                    // ProgramDomain.Run runs RunTrayWindow with the given arguments under the
                    // tray's config file and returns the result it stored.
                    Assert.Equal(c.Item2, ProgramDomain.Run("VCsystray.exe.config", RunTrayWindow, c.Item1));
                }
            }
        }

        /// <summary>
        /// Runs the tray's start with the domain's arguments until its window shows, keeps the
        /// window's warranty state and closes it.
        /// </summary>
        private static void RunTrayWindow()
        {
            // Reads the arguments from the domain's data and calls the tray's non-public static
            // Main with them on an STA thread, which Windows Forms needs. It then polls every 200
            // ms, for up to 30 seconds, until a form opens or the thread ends.
            System.Reflection.Assembly assembly = typeof(tray::VCsystray.Form1).Assembly;
            System.Reflection.MethodInfo main = assembly.GetType("VCsystray.Program").GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            System.Threading.Thread run = new System.Threading.Thread(() => main.Invoke(null, new object[] { AppDomain.CurrentDomain.GetData("args") }));
            run.SetApartmentState(System.Threading.ApartmentState.STA);
            run.Start();
            for (int i = 0; i < 150 && run.IsAlive && System.Windows.Forms.Application.OpenForms.Count == 0; i++)
            {
                System.Threading.Thread.Sleep(200);
            }
            System.Windows.Forms.Form window = System.Windows.Forms.Application.OpenForms[0];
            // A Form1 gives its private _p1State as text; any other first form gives its Text
            // instead.
            AppDomain.CurrentDomain.SetData("result", window is tray::VCsystray.Form1 ? typeof(tray::VCsystray.Form1).GetField("_p1State", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(window).ToString() : window.Text);
            // Close has to run on the form's own thread, hence Invoke; the Join then waits up to
            // 10 seconds for Main to return.
            window.Invoke(new Action(window.Close));
            run.Join(10000);
        }

        [Fact]
        public void IniValuesRoundTripThroughTheTraysDeclarations()
        {
            string ini = Path.GetTempFileName();
            File.WriteAllText(ini, "[Other]\nKey=x\n");
            // AccFunctions is built on the temp INI file. WritePrivateProfileString is a
            // non-public static method taking a section, key, value and file.
            Type acc = typeof(tray::VCsystray.Form1).Assembly.GetType("VCsystray.AccFunctions");
            object functions = Activator.CreateInstance(acc, ini);
            System.Reflection.MethodInfo write = acc.GetMethod("WritePrivateProfileString", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // A nonzero return means the write succeeded; the second write replaces the value.
            Assert.NotEqual(0L, write.Invoke(null, new object[] { "Tray", "Last", "5", ini }));
            write.Invoke(null, new object[] { "Tray", "Last", "6", ini });
            Assert.Equal("6", acc.GetMethod("IniReadValue").Invoke(functions, new object[] { "Tray", "Last" }));
            Assert.Equal("x", acc.GetMethod("IniReadValue").Invoke(functions, new object[] { "Other", "Key" }));
            // A key that doesn't exist reads as an empty string.
            Assert.Equal("", acc.GetMethod("IniReadValue").Invoke(functions, new object[] { "Tray", "Missing" }));
            // A null value removes the key, so reading it afterwards also gives an empty string.
            write.Invoke(null, new object[] { "Tray", "Last", null, ini });
            Assert.Equal("", acc.GetMethod("IniReadValue").Invoke(functions, new object[] { "Tray", "Last" }));
            File.Delete(ini);
        }

        [Fact]
        public void AuditModeChangesSyncTheSettings()
        {
            string programFiles = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pf" + Guid.NewGuid().ToString("N"))).FullName;
            // ProgramFiles points at a fresh temp folder, so the tray this process starts writes
            // RegData.reg there.
            Environment.SetEnvironmentVariable("ProgramFiles", programFiles);
            string report = VCPathManager.ReportFolderPath + "old.xml";
            File.WriteAllText(report, "<rootNode/>");
            // The product key starts in Normal mode with ReportNumber 5, and the old report is
            // present.
            using (new MachineValues(CommonInfor.ProductRegistryKey, "SysMode", "Normal", "ReportNumber", "5"))
            {
                using (new MachineValues(@"SYSTEM\Setup", "AuditInProgress", "1"))
                {
                    // With audit in progress, the tray switches SysMode to Audit, keeps the report
                    // and saves the settings into RegData.reg, which holds ReportNumber 5.
                    Assert.True(RunTrayUntil(() => VCCommonFunc.GetRegistryValue("SysMode") == "Audit"));
                    Assert.True(File.Exists(report));
                    Assert.Contains("\"ReportNumber\"=\"5\"", File.ReadAllText(Path.Combine(programFiles, "Sony", "VAIO Care", "RegData.reg")));
                }
                // Changing ReportNumber to 9 during audit mode lets the check below show that
                // leaving audit brings back the saved 5 rather than keeping the current value.
                VCCommonFunc.SetRegistryValue("ReportNumber", "9");
                using (new MachineValues(@"SYSTEM\Setup", "AuditInProgress", "0"))
                {
                    // With audit over, the tray returns to Normal and removes the old report.
                    Assert.True(RunTrayUntil(() => VCCommonFunc.GetRegistryValue("SysMode") == "Normal" && !File.Exists(report)));
                    Assert.Equal("5", VCCommonFunc.GetRegistryValue("ReportNumber"));
                }
            }
        }

        [Fact]
        public void CollectorSwitchOfTheMenuSetsItsStartType()
        {
            // Windows finds sc on its PATH; its stand-in is in the install folder.
            string path = Environment.GetEnvironmentVariable("PATH");
            // Prepending the install folder puts its sc ahead of any other on the PATH. PATH is
            // restored after the thread ends.
            Environment.SetEnvironmentVariable("PATH", VCPathManager.InstallFolderPath + Path.PathSeparator + path);
            // The start type that sc sets is read back from this file. Deleting it first stops an
            // earlier run's value from being read.
            string startType = Path.Combine(Path.GetTempPath(), "SampleCollector.start");
            File.Delete(startType);
            string results = "";
            System.Threading.Thread menu = new System.Threading.Thread(() =>
            {
                // _collector is the form's private menu item; the form and its clicks stay on this
                // STA thread.
                tray::VCsystray.Form1 window = new tray::VCsystray.Form1(tray::VCsystray.Form1.P1State.Valid);
                System.Windows.Forms.ToolStripMenuItem collector = (System.Windows.Forms.ToolStripMenuItem)typeof(tray::VCsystray.Form1).GetField("_collector", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(window);
                // The first click turns the collector on with start type auto, and the second
                // turns it off with demand.
                for (int i = 0; i < 2; i++)
                {
                    collector.PerformClick();
                    results += collector.Checked + " " + File.ReadAllText(startType) + ";";
                }
                // The collector stopped after the menu showed it on: switching it off leaves it off.
                collector.Checked = true;
                collector.PerformClick();
                results += collector.Checked + " " + File.ReadAllText(startType) + ";";
                window.Dispose();
            });
            // An error of the switch shows a message box that waits for the user.
            menu.IsBackground = true;
            menu.SetApartmentState(System.Threading.ApartmentState.STA);
            menu.Start();
            // The thread must finish within 30 seconds. Each entry in results is the item's
            // Checked state and the start type after one click.
            Assert.True(menu.Join(30000));
            Environment.SetEnvironmentVariable("PATH", path);
            Assert.Equal("True auto;False demand;False demand;", results);
        }
    }
}
