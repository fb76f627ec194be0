/*
 * Runs pieces of the main program's code inside a separate application domain that uses the main
 * program's configuration. While they run, the agent services and the registry values each test
 * needs are in place. Nested using blocks and try/finally put registry values, written files and
 * hosted services back when each test ends. The job methods hand their findings back under the
 * "result" slot as string arrays, which the tests compare entry by entry. The last test drives the
 * elevated helper program as a separate process instead.
 */
extern alias main;

using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using KeyUtilities;
using VCUtility;
using Xunit;

namespace MiteVel.Tests
{
    /// <summary>
    /// The main program's own logic, run in a domain with its configuration against the agent's
    /// services hosted here.
    /// </summary>
    public class MainProgramTests
    {
        private static void ListSystemInfo()
        {
            main::MiteVel.VCSystemInfo info = new main::MiteVel.VCSystemInfo();
            info.GetSystemInfo();
            // System entries come first, then product entries, each flattened to "key=value"; a
            // string array can be carried back to the calling domain.
            AppDomain.CurrentDomain.SetData("result", info.system.Concat(info.product).Select(p => p.Key + "=" + p.Value).ToArray());
        }

        [Fact]
        public void SystemInformationIsListedUnderTheStartupContentsLabels()
        {
            // CacheSize and SystemSerialNumber are deleted so the "n/a" text is checked, while
            // SystemVersion is an empty string and is expected to show as empty.
            using (new AgentServices())
            using (new MachineValues(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString", "Test CPU", "~MHz", "2400", "CacheSize", null))
            using (new MachineValues(CommonInfor.BiosRegistryKey, "SystemManufacturer", "Maker", "SystemProductName", "PC-1", "SystemVersion", "", "SystemSerialNumber", null, "BIOSVersion", "R1"))
            {
                string[] info = (string[])ProgramDomain.Run("MiteVelMain.exe.config", ListSystemInfo, null);
                Assert.Equal(new[] { "Processor=Test CPU", "Processor speed=2400" }, info.Take(2));
                // Entry 2 is the memory size, which depends on the host, so only its unit is
                // checked.
                Assert.EndsWith(" MB", info[2]);
                Assert.Equal(new[] { "Cache memory=n/a", "Manufacturer=Maker", "Model=PC-1", "Service tag=", "Serial number=n/a", "BIOS version=R1" }, info.Skip(3).Take(6));
                // From index 9 exactly three product entries must follow; only their labels are
                // compared, because their values depend on the host.
                Assert.Equal(new[] { "Operating system", "ME version", "System type" }, info.Skip(9).Select(i => i.Substring(0, i.IndexOf('='))));
                Assert.Equal("ME version=n/a", info[10]);
                Assert.EndsWith("-bit Operating system", info[11]);
            }
        }
    
        private static void ListWebContacts()
        {
            // ContactsInfo is looked up by name in ContactItem's assembly, and its Instance,
            // collection and NeedUpdate flag are all read through reflection.
            Type contacts = typeof(main::MiteVel.ContactSony.ContactItem).Assembly.GetType("MiteVel.ContactSony.ContactsInfo");
            object info = contacts.GetProperty("Instance").GetValue(null);
            ObservableCollection<main::MiteVel.ContactSony.ContactItem> web = (ObservableCollection<main::MiteVel.ContactSony.ContactItem>)contacts.GetProperty("OnTheWebCollection").GetValue(info);
            // The unchanged list needs no update, also on a machine of another culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            // Each web contact becomes "name url", followed by one "update True" or "update False"
            // entry.
            AppDomain.CurrentDomain.SetData("result", web.Select(c => c.ContactName + " " + c.ContactURL).Concat(new[] { "update " + contacts.GetProperty("NeedUpdate").GetValue(info) }).ToArray());
        }

        /// <summary>
        /// rule supplies the Rule element's attributes, the end of its start tag and its children,
        /// as in "Type='MachineID' Operator='Include'&gt;&lt;ID Value='8' /&gt;".
        /// </summary>
        private static string Item(string name, string rule)
        {
            return "<Item Key='" + name + "'><Rule " + rule + "</Rule><Link Value='" + name + "' /></Item>";
        }

        [Fact]
        public void ContactItemsFollowTheirMachineAndDateRules()
        {
            string list = Path.Combine(VCCommonFunc.Instance.LanguagePath, "Contacts.xml");
            // The registration file's Windows path: File.Exists takes it here as one file name of
            // the current folder, while reading may map its backslashes to folders; it stands in both.
            string registration = @"C:\ProgramData\" + Path.GetDirectoryName(VCPathManager.DataFolderName) + @"\OOBE\Registration.xml";
            Directory.CreateDirectory(Path.GetDirectoryName(list));
            Directory.CreateDirectory(Path.GetDirectoryName(registration.Replace('\\', '/')));
            // The purchase date is two years before now, written as MM/dd/yyyy in the invariant
            // culture, so the three-year rule holds and the one-year rule does not.
            File.WriteAllText(registration.Replace('\\', '/'), "<Registration><PurchaseDate>" + DateTime.Now.AddYears(-2).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "</PurchaseDate></Registration>");
            Programs.Run("cp", "\"" + registration.Replace('\\', '/') + "\" \"" + registration + "\"");
            File.WriteAllText(list, "<Contacts Timestamp='01/12/2026' Text='Contact'><Section Key='OnTheWeb' Text='On the web'>"
                + "<Item Key='machine7'><Rule Type='MachineID' Operator='Include'><ID Value='8' /><ID Value='7' /></Rule><Link Value='machine7' /><Url Value='http://support.example.com/*model*' /></Item>"
                + Item("machine8", "Type='MachineID' Operator='Include'><ID Value='8' />")
                + Item("notMachine7", "Type='MachineID' Operator='Exclude'><ID Value='7' />")
                + Item("withinThreeYears", "Type='Date' Operator='LessThan'><From Id='PurchaseDate' /><To Value='3' Unit='Year' />")
                + Item("withinOneYear", "Type='Date' Operator='LessThan'><From Id='PurchaseDate' /><To Value='1' Unit='Year' />")
                + "</Section></Contacts>");
            try
            {
                using (new AgentServices())
                using (new MachineValues(CommonInfor.BiosRegistryKey, "SystemSKU", "7", "SystemProductName", "PC-1"))
                {
                    // With SKU 7 and model PC-1: machine7 matches and *model* becomes PC1.
                    // machine8 and notMachine7 drop out, and withinOneYear fails its date rule.
                    // withinThreeYears has no Url, so its entry ends in a space.
                    Assert.Equal(new[] { "machine7 http://support.example.com/PC1", "withinThreeYears ", "update False" }, ProgramDomain.Run("MiteVelMain.exe.config", ListWebContacts, null));
                }
            }
            finally
            {
                File.Delete(list);
                Programs.Run("rm", "\"" + registration + "\"");
                // The slash form of the registration path is relative, so its files sit under a
                // folder named "C:" in the current folder; deleting that folder removes them.
                Directory.Delete("C:", true);
            }
        }

        [Fact]
        public void FixAllIsHandedToTheCleanUpAgentThroughTheElevatedHelper()
        {
            // The elevated helper runs already and takes its command through its pipe.
            System.Diagnostics.Process admload = Programs.Start("Admload.exe", "");
            // Polls up to 50 times at 100 ms, about 5 seconds, for the helper to appear; the fixed
            // 2-second sleep after that gives it time before the command is sent.
            for (int i = 0; i < 50 && !VCCommonFunc.Instance.IsProcessRunning("Admload"); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            System.Threading.Thread.Sleep(2000);
            Assert.True(new main::MiteVel.AccFunctions().LaunchFixAll("Report7.xml"));
            // The helper must exit within 30 seconds with code 0 after handling the command.
            Assert.True(admload.WaitForExit(30000));
            Assert.Equal(0, admload.ExitCode);
        }
    }
}
