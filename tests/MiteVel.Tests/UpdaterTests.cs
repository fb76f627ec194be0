/*
 * Exercises PELVOVANUpdate, the TordeZa.exe updater program and PatchUpdater against local
 * sources. The update engine is the install folder's libupdateengine.so, named under EngineKey as
 * both SSUDLLPath and VCDLLPath. The engine reads its updates from the folder in
 * MITEVEL_UPDATE_SOURCE, which Source fills with shell scripts and an updates.lst index. The
 * engine tests go through find, download and install, then a failing script, a missing source and
 * missing libraries. The PatchUpdater tests serve a model's patch list from a local server and
 * check which patches apply and which pass the signature check.
 */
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
            // Each call gets its own GUID folder. Scripts are written as update0.sh, update1.sh
            // and so on, and updates.lst lists those names one per line in the same order.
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
            // The registry values are set only around the construction. The engine must report
            // itself available then, and the returned object is used afterwards outside the
            // usings.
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
            // The single script writes the marker file, so the marker's existence shows that the
            // install ran it.
            string source = Source("echo done > \"" + marker + "\"");
            PELVOVANUpdate update = Engine(source);
            bool available, uptodate;
            Assert.Equal((int)PELVOVANUpdate.Result.OK, update.GetSoftwareUpdateAvailableStatus(out available));
            Assert.True(available);
            Assert.Equal(PELVOVANUpdate.RETURN_OK, update.GetPELVOVANSoftwareUptodate(out uptodate));
            Assert.False(uptodate);

            // A cancel set before downloading makes the next download return RETURN_CANCELDOWNLOAD
            // and copy nothing into the downloaded folder. The download after it succeeds, so the
            // cancel applies only once.
            update.CancelVUAction();
            Assert.Equal(PELVOVANUpdate.RETURN_CANCELDOWNLOAD, update.DownloadSoftwares());
            Assert.False(File.Exists(Path.Combine(source, "downloaded", "update0.sh")));

            Assert.Equal((int)PELVOVANUpdate.Result.OK, update.DownloadSoftwares());
            Assert.True(File.Exists(Path.Combine(source, "downloaded", "update0.sh")));
            // GetVUStartPath supplies the install's first argument. Once the script has run, no
            // update is reported available.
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
                // Run with no arguments, TordeZa.exe must exit with 0 after installing the update.
                // The /silent run only has to exit within the time limit.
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
            // The script exits with status 3, so the download still succeeds while the install
            // maps the failure to Error.
            string source = Source("exit 3");
            PELVOVANUpdate update = Engine(source);
            Assert.Equal((int)PELVOVANUpdate.Result.OK, update.DownloadSoftwares());
            Assert.Equal((int)PELVOVANUpdate.Result.Error, update.InstallSoftwares("", ""));
            Directory.Delete(source, true);

            bool available;
            // With the source folder deleted, the availability check reports
            // RETURN_INTERNETNOTAVAILABLE and available is false.
            Assert.Equal(PELVOVANUpdate.RETURN_INTERNETNOTAVAILABLE, update.GetSoftwareUpdateAvailableStatus(out available));
            Assert.False(available);
            // With SSUDLLPath given as null, the engine is unavailable.
            using (new MachineValues(EngineKey, "SSUDLLPath", null))
            {
                Assert.False(new PELVOVANUpdate().IfVU5Available);
            }
            // Either library failing to load leaves the engine unavailable.
            string engine = VCPathManager.InstallFolderPath + "libupdateengine.so";
            string missing = VCPathManager.InstallFolderPath + "missing.so";
            using (new MachineValues(KeyUtilities.CommonInfor.ProductRegistryKey, "UpdateAppId", "MiteVel"))
            {
                using (new MachineValues(EngineKey, "SSUDLLPath", missing, "VCDLLPath", engine))
                {
                    Assert.False(new PELVOVANUpdate().IfVU5Available);
                }
                using (new MachineValues(EngineKey, "SSUDLLPath", engine, "VCDLLPath", missing))
                {
                    Assert.False(new PELVOVANUpdate().IfVU5Available);
                }
            }
            // Forces a collection and runs pending finalizers, so the engine objects made here are
            // finalized within this test.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        [Fact]
        public void PatchUpdaterInstallsOnlyPatchesSignedAsTheyAre()
        {
            const string patch = "<Patch Type='REG' FileName='{0}.exe' fileCRC='{1}' OS='*' Arch='32'><Reg Path='HKEY_LOCAL_MACHINE\\SOFTWARE\\MiteVelPatchTest' Type='REG_SZ' Operator='EQ' Key='Level' Value='1'/></Patch>";
            using (CodeSigning signing = new CodeSigning())
            using (LocalServer server = new LocalServer())
            using (new MachineValues(@"SOFTWARE\MiteVelPatchTest", "Level", "1"))
            using (new MachineValues(KeyUtilities.CommonInfor.BiosRegistryKey, "SystemProductName", "VPC-UPD2"))
            using (new MachineValues(KeyUtilities.CommonInfor.ProductRegistryKey, "Region", "5388", "SelfHealServer", server.Url))
            {
                // The patch program writes more than a pipe holds.
                string program = Path.Combine(Path.GetTempPath(), "chatty" + Guid.NewGuid().ToString("N"));
                // The program writes 1 << 20, that is 1,048,576, characters to standard output. It
                // is compiled with mcs and signed, and an altered copy is made from the signed
                // bytes.
                File.WriteAllText(program + ".cs", "class P { static void Main() { System.Console.Write(new string('x', 1 << 20)); } }");
                Programs.Run("mcs", "-out:" + program + ".exe " + program + ".cs");
                byte[] signed = signing.Sign(program + ".exe");
                byte[] altered = CodeSigning.Altered(signed);
                string id = Guid.NewGuid().ToString("N");
                string list = "<Updates>";
                foreach (Tuple<string, byte[]> file in new[] { Tuple.Create("signed" + id, signed), Tuple.Create("altered" + id, altered) })
                {
                    // Already downloaded, so no download is needed before the signature check.
                    string path = Path.Combine(Directory.CreateDirectory(Path.Combine(VCPathManager.VCProgramDataPath, "Update", file.Item1)).FullName, file.Item1 + ".exe");
                    File.WriteAllBytes(path, file.Item2);
                    list += string.Format(patch, file.Item1, KeyUtilities.FileCrc.FileCRC(path).ToString("X8"));
                }
                // The list's path uses the model name set as SystemProductName, and both patches'
                // Level condition matches the value set above.
                server.Put("VOU/VPC-UPD2.xml", list + "</Updates>");

                PatchUpdater updater = new PatchUpdater();
                Assert.Equal(2, updater.GetNumOfAvailableUpdates());
                updater.StartUpdatesInstallation();
                // Polls every 100 ms, for up to 30 seconds, while the status is InProgress.
                // Completing within that time with one install shows that the signed program ran
                // through its large output and only one of the two was installed.
                for (int i = 0; i < 300 && updater.CurrentStatus == PatchUpdater.Status.InProgress; i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                Assert.Equal(PatchUpdater.Status.Completed, updater.CurrentStatus);
                Assert.Equal(1, updater.InstalledUpdatesNumber);
                File.Delete(program + ".exe");
            }
        }

        [Fact]
        public void PatchUpdaterCountsApplicablePatchesOfTheServedList()
        {
            // {0} is the patch number and {1} the Level the REG condition requires. With Level set
            // to 1, patches 1 and 3 apply and patch 2 doesn't.
            const string patch = "<Patch Type='REG' FileName='patch{0}.exe' OS='*' Arch='32'><Reg Path='HKEY_LOCAL_MACHINE\\SOFTWARE\\MiteVelPatchTest' Type='REG_SZ' Operator='EQ' Key='Level' Value='{1}'/></Patch>";
            using (LocalServer server = new LocalServer())
            using (new MachineValues(@"SOFTWARE\MiteVelPatchTest", "Level", "1"))
            using (new MachineValues(KeyUtilities.CommonInfor.BiosRegistryKey, "SystemProductName", "VPC-UPD1"))
            using (new MachineValues(KeyUtilities.CommonInfor.ProductRegistryKey, "Region", "5388", "SelfHealServer", server.Url))
            {
                // A file condition on a file without a version string reads it as version 0.
                string unversioned = Path.GetTempFileName();
                string filePatch = "<Patch Type='FILE' FileName='patch4.exe' OS='*' Arch='32'><File Path='" + unversioned + "' Operator='LE' Version='1.0'/></Patch>";
                // Patches 1 and 3, plus the file patch, give the count of 3. The file patch counts
                // because its unversioned file reads as version 0, which is at most 1.0.
                server.Put("VOU/VPC-UPD1.xml", "<Updates>" + string.Format(patch, 1, "1") + string.Format(patch, 2, "2") + string.Format(patch, 3, "1") + filePatch + "</Updates>");
                Assert.Equal(3, new PatchUpdater().GetNumOfAvailableUpdates());
            }
            // With the server address changed to one that no test server serves, the count comes
            // back negative.
            using (new MachineValues(KeyUtilities.CommonInfor.ProductRegistryKey, "Region", "5388", "SelfHealServer", "http://127.0.0.1:9/"))
            {
                Assert.True(new PatchUpdater().GetNumOfAvailableUpdates() < 0);
            }
        }
    }
}
