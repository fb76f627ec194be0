/*
 * Exercises the VCUtility helpers against real machine state: registry values under the product
 * key, XAML resource lookups with a fallback, region-gated features, report XML updates, launched
 * child processes and option reads. Tests that need files or folders create uniquely named ones
 * and delete them at the end. Registry-dependent cases wrap the values they need in MachineValues
 * using blocks, so each assertion runs against a known setting.
 */
using System;
using System.IO;
using KeyUtilities;
using VCUtility;
using Xunit;

namespace MiteVel.Tests
{
    public class VCUtilityTests
    {
        [Fact]
        public void RegistryStoreRoundTrip()
        {
            // The round trip uses the static helpers and then CommonInfor.ReadMachineValue on
            // ProductRegistryKey, so both must resolve to the same key for the fourth assertion to
            // pass.
            Assert.True(VCCommonFunc.SetRegistryValue("TestValue", "42"));
            Assert.True(VCCommonFunc.IsRegistryValueExistent("TestValue"));
            Assert.Equal("42", VCCommonFunc.GetRegistryValue("TestValue"));
            Assert.Equal("42", CommonInfor.ReadMachineValue(CommonInfor.ProductRegistryKey, "TestValue"));
            VCCommonFunc.DeleteRegistryValue("TestValue");
            Assert.False(VCCommonFunc.IsRegistryValueExistent("TestValue"));
            // After deletion, a missing value reads back as an empty string, not null.
            Assert.Equal("", VCCommonFunc.GetRegistryValue("TestValue"));
        }

        [Fact]
        public void ResourcesFallBackToTheDefaultLanguage()
        {
            // A fresh folder named with the GUID's 32 hex digits keeps this test from reading
            // another run's resource file.
            string lang = Path.Combine(Path.GetTempPath(), "lang" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(lang);
            // The dictionary defines only Canceling, so any other key has to come from the default
            // language resources.
            File.WriteAllText(Path.Combine(lang, "VAIOResource.xaml"),
                "<ResourceDictionary xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' xmlns:sys='clr-namespace:System;assembly=mscorlib'>"
                + "<sys:String x:Key='Canceling'>Abbrechen</sys:String></ResourceDictionary>");
            VCCommonFunc func = new VCCommonFunc(lang, false);
            Assert.Equal("Abbrechen", func.ReadResourceValue("VAIOResource", "Canceling"));
            // Restoring is absent from the temporary file, so this checks the fallback; a key
            // missing from both yields an empty string.
            Assert.Equal("Restoring", func.ReadResourceValue("VAIOResource", "Restoring"));
            Assert.Equal("", func.ReadResourceValue("VAIOResource", "NoSuchKey"));
            Assert.Equal("Restoring", VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "Restoring"));
            Directory.Delete(lang, true);
        }

        [Fact]
        public void FeaturesFollowTheRegion()
        {
            // Region is given a null value for this block, and the assertions expect SelfHeal on
            // and Seagate off in that state.
            using (new MachineValues(CommonInfor.ProductRegistryKey, "Region", null))
            {
                Assert.True(VCCommonFunc.IsFeatureAvailable("SelfHeal"));
                Assert.False(VCCommonFunc.IsFeatureAvailable("Seagate"));
            }
        }

        [Fact]
        public void CheckReportMarksTheMatchingCheck()
        {
            string name = "test" + Guid.NewGuid().ToString("N") + ".xml";
            // The report path is a plain string join, so ReportFolderPath must end with a
            // separator.
            File.WriteAllText(VCPathManager.ReportFolderPath + name,
                "<rootNode><VC><check Task='Firewall' Clicked='0'/><check Task='Updates' Clicked='0'/></VC></rootNode>");
            // The test expects the backslash in the task name to be ignored when matching, and
            // only the Firewall check's Clicked to change to 1.
            VCCommonFunc.Instance.Check_Report("Fire\\wall", name);
            XMLWrapper xml = new XMLWrapper();
            xml.LoadXmlFile(VCPathManager.ReportFolderPath + name);
            XMLWrapper vc = xml.GetChildWithTag("VC");
            Assert.Equal("1", vc.GetChild(0).GetAttrValue("Clicked"));
            Assert.Equal("0", vc.GetChild(1).GetAttrValue("Clicked"));
            File.Delete(VCPathManager.ReportFolderPath + name);
        }

        [Fact]
        public void LaunchedProgramOutputIsReturned()
        {
            // Trim drops the line break that echo output ends with.
            Assert.Equal("hello", VCCommonFunc.Instance.LaunchProgram("echo", "hello", "", true).Trim());
            // A program that cannot be started is expected to give an empty string rather than
            // throw.
            Assert.Equal("", VCCommonFunc.Instance.LaunchProgramForBackup("no-such-program", "", "", true));
        }

        [Fact]
        public void OptionsAndAuditModeReadTheAgentsValues()
        {
            uint value;
            using (new MachineValues(VCOptionsSetting.OptionsRegistryKey, "RCList", null))
            {
                // With RCList null the call is expected to return 1 and report 57342; with RCList
                // set to 5 it returns 0 and the stored value.
                Assert.Equal(1u, new VCOptionsSetting().GetSettingValue(VCOptionsSetting.SettingEnum.RCList, out value));
                Assert.Equal(57342u, value);
            }
            using (new MachineValues(VCOptionsSetting.OptionsRegistryKey, "RCList", "5"))
            using (new MachineValues(@"SYSTEM\Setup", "AuditInProgress", "1"))
            {
                Assert.Equal(0u, new VCOptionsSetting().GetSettingValue(VCOptionsSetting.SettingEnum.RCList, out value));
                Assert.Equal(5u, value);
                // AuditInProgress set to 1 under SYSTEM\Setup is what AuditMode.InAudit is
                // expected to read as true.
                Assert.True(AuditMode.InAudit());
            }
        }
    }
}
