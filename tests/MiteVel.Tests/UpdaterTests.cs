using System;
using System.IO;
using VCUtility;
using VU5Update;
using Xunit;

namespace MiteVel.Tests
{
    public class UpdaterTests
    {
        private const string EngineKey = @"SOFTWARE\Sony Corporation\PELVOVAN Update";

        /// <summary>
        /// An update source folder with the given update scripts listed.
        /// </summary>
        private static string Source(params string[] scripts)
        {
            string dir = Path.Combine(Path.GetTempPath(), "updsrc" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string list = string.Empty;
            for (int i = 0; i < scripts.Length; i++)
            {
                File.WriteAllText(Path.Combine(dir, "update" + i + ".sh"), scripts[i]);
                list += "update" + i + ".sh\n";
            }
            File.WriteAllText(Path.Combine(dir, "updates.lst"), list);
            return dir;
        }

        private static PELVOVANUpdate Engine(string source)
        {
            Environment.SetEnvironmentVariable("MITEVEL_UPDATE_SOURCE", source);
            string engine = VCPathManager.InstallFolderPath + "libupdateengine.so";
            using (new MachineValues(EngineKey, "SSUDLLPath", engine, "VCDLLPath", engine))
            using (new MachineValues(KeyUtilities.CommonInfor.ProductRegistryKey, "UpdateAppId", "MiteVel"))
            {
                PELVOVANUpdate update = new PELVOVANUpdate();
                Assert.True(update.IfVU5Available);
                return update;
            }
        }

        [Fact]
        public void UpdatesAreFoundDownloadedAndInstalled()
        {
            string marker = Path.Combine(Path.GetTempPath(), "installed" + Guid.NewGuid().ToString("N"));
            string source = Source("echo done > \"" + marker + "\"");
            PELVOVANUpdate update = Engine(source);
            bool available, uptodate;
            Assert.Equal((int)PELVOVANUpdate.Result.OK, update.GetSoftwareUpdateAvailableStatus(out available));
            Assert.True(available);
            Assert.Equal(PELVOVANUpdate.RETURN_OK, update.GetPELVOVANSoftwareUptodate(out uptodate));
            Assert.False(uptodate);

            update.CancelVUAction();
            Assert.Equal(PELVOVANUpdate.RETURN_CANCELDOWNLOAD, update.DownloadSoftwares());
            Assert.False(File.Exists(Path.Combine(source, "downloaded", "update0.sh")));

            Assert.Equal((int)PELVOVANUpdate.Result.OK, update.DownloadSoftwares());
            Assert.True(File.Exists(Path.Combine(source, "downloaded", "update0.sh")));
            Assert.Equal((int)PELVOVANUpdate.Result.OK, update.InstallSoftwares(update.GetVUStartPath(), ""));
            Assert.True(File.Exists(marker));
            Assert.Equal((int)PELVOVANUpdate.Result.OK, update.GetSoftwareUpdateAvailableStatus(out available));
            Assert.False(available);
            Directory.Delete(source, true);
            File.Delete(marker);
        }

        [Fact]
        public void UpdaterProgramInstallsTheAvailableUpdates()
        {
            string marker = Path.Combine(Path.GetTempPath(), "installed" + Guid.NewGuid().ToString("N"));
            string source = Source("echo done > \"" + marker + "\"");
            Environment.SetEnvironmentVariable("MITEVEL_UPDATE_SOURCE", source);
            string engine = VCPathManager.InstallFolderPath + "libupdateengine.so";
            using (new MachineValues(EngineKey, "SSUDLLPath", engine, "VCDLLPath", engine))
            using (new MachineValues(KeyUtilities.CommonInfor.ProductRegistryKey, "UpdateAppId", "MiteVel"))
            {
                System.Diagnostics.Process updater = Programs.Start("TordeZa.exe", "");
                Assert.True(updater.WaitForExit(30000));
                Assert.Equal(0, updater.ExitCode);
                Assert.True(File.Exists(marker));
                updater = Programs.Start("TordeZa.exe", "/silent");
                Assert.True(updater.WaitForExit(30000));
            }
            Directory.Delete(source, true);
            File.Delete(marker);
        }

        [Fact]
        public void EngineFailuresMapToTheirResults()
        {
            string source = Source("exit 3");
            PELVOVANUpdate update = Engine(source);
            Assert.Equal((int)PELVOVANUpdate.Result.OK, update.DownloadSoftwares());
            Assert.Equal((int)PELVOVANUpdate.Result.Error, update.InstallSoftwares("", ""));
            Directory.Delete(source, true);

            bool available;
            Assert.Equal(PELVOVANUpdate.RETURN_INTERNETNOTAVAILABLE, update.GetSoftwareUpdateAvailableStatus(out available));
            Assert.False(available);
            using (new MachineValues(EngineKey, "SSUDLLPath", null))
            {
                Assert.False(new PELVOVANUpdate().IfVU5Available);
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    
        [Fact]
        public void PatchUpdaterCountsApplicablePatchesOfTheServedList()
        {
            const string patch = "<Patch Type='REG' FileName='patch{0}.exe' OS='*' Arch='32'><Reg Path='HKEY_LOCAL_MACHINE\\SOFTWARE\\MiteVelPatchTest' Type='REG_SZ' Operator='EQ' Key='Level' Value='{1}'/></Patch>";
            using (LocalServer server = new LocalServer())
            using (new MachineValues(@"SOFTWARE\MiteVelPatchTest", "Level", "1"))
            using (new MachineValues(KeyUtilities.CommonInfor.BiosRegistryKey, "SystemProductName", "VPC-UPD1"))
            using (new MachineValues(KeyUtilities.CommonInfor.ProductRegistryKey, "Region", "5388", "SelfHealServer", server.Url))
            {
                server.Put("VOU/VPC-UPD1.xml", "<Updates>" + string.Format(patch, 1, "1") + string.Format(patch, 2, "2") + string.Format(patch, 3, "1") + "</Updates>");
                Assert.Equal(2, new PatchUpdater().GetNumOfAvailableUpdates());
            }
            using (new MachineValues(KeyUtilities.CommonInfor.ProductRegistryKey, "Region", "5388", "SelfHealServer", "http://127.0.0.1:9/"))
            {
                Assert.True(new PatchUpdater().GetNumOfAvailableUpdates() < 0);
            }
        }
    }
}
