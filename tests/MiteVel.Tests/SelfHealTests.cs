/*
 * Drives SelfHealClient against a local HTTP server that serves a model's patch list and the patch
 * files. For the length of one test body, WithServer sets the model name, the self-heal server
 * address and a registry value that the listed patches' REG condition matches; Serve then fills
 * the server. Tests pick patches by priority, install them asynchronously and read the counts from
 * the completion event. Those counts depend on a CRC check of each download, followed by a
 * signature check. The last test runs the Admload.exe entry point in-process to start a self-heal
 * run and checks its named event.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using KeyUtilities;
using SelfHeal;
using VCUtility;
using Xunit;

namespace MiteVel.Tests
{
    public class SelfHealTests
    {
        /// <summary>
        /// Placeholders: {0} is the server URL, {1} the patch id used in the file name and title,
        /// {2} the CRC the list claims and {3} the priority. The Reg element requires Level to
        /// equal 1, which WithServer sets, so the listed patches apply on this machine.
        /// </summary>
        private const string PatchXml = "<Patch Type='REG' FileName='{0}patch{1}.exe' CRC='{2}' Priority='{3}' OS='*' Arch='64'>"
            + "<Title><en-US>Fix {1}</en-US></Title><Reg Path='HKEY_LOCAL_MACHINE\\SOFTWARE\\MiteVelSelfHealTest' Type='REG_SZ' Operator='EQ' Key='Level' Value='1'/></Patch>";

        /// <summary>
        /// Serves the model's patch list and the patch files, with the CRC the list gives for each.
        /// </summary>
        private static void Serve(LocalServer server, params string[] crcAndPriority)
        {
            string list = "<Updates>";
            // Arguments come in CRC-and-priority pairs and the loop steps by two, so each id is
            // its pair's start index. Three pairs give patch0, patch2 and patch4, whose contents
            // are "patch 0", "patch 2" and "patch 4".
            for (int i = 0; i < crcAndPriority.Length; i += 2)
            {
                server.Put("patch" + i + ".exe", "patch " + i);
                list += string.Format(PatchXml, server.Url, i, crcAndPriority[i], crcAndPriority[i + 1]);
            }
            // The list's path uses the model name that WithServer writes as SystemProductName.
            server.Put("VOU/VPC-SH1.xml", list + "</Updates>");
        }

        /// <summary>
        /// Generic so that a test body can return a value from inside the nested usings; the tests
        /// return 0.
        /// </summary>
        private static T WithServer<T>(Func<LocalServer, T> body)
        {
            using (LocalServer server = new LocalServer())
            using (new MachineValues(@"SOFTWARE\MiteVelSelfHealTest", "Level", "1"))
            using (new MachineValues(CommonInfor.BiosRegistryKey, "SystemProductName", "VPC-SH1"))
            using (new MachineValues(CommonInfor.ProductRegistryKey, "Region", "5388", "SelfHealServer", server.Url))
            {
                return body(server);
            }
        }

        private static string Crc(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            // Formats the CRC as eight uppercase hex digits, the form the list's CRC attribute
            // carries here.
            return FileCrc.FileCRC(path).ToString("X8");
        }

        [Fact]
        public void PatchesArePickedByPriority()
        {
            WithServer(server =>
            {
                Serve(server, Crc("patch 0"), "Critical", Crc("patch 2"), "Normal", Crc("patch 4"), "Critical");
                // Critical selects patch0 and patch4 in list order, Normal matches only patch2,
                // and None counts all three.
                Assert.Equal(new[] { "patch0.exe", "patch4.exe" }, Array.ConvertAll(new SelfHealClient().GetPatchesByPriority(Priority.Critical), p => p.FileName));
                Assert.Equal(1, new SelfHealClient().GetNumOfPatchesByPriority(Priority.Normal));
                Assert.Equal(3, new SelfHealClient().GetNumOfPatchesByPriority(Priority.None));
                return 0;
            });
        }

        /// <summary>
        /// Subscribes before starting so that a quick completion isn't missed, then waits up to 30
        /// seconds for the event. With cancel set, CancelAsync is called right after the start.
        /// </summary>
        private static AsyncUpdatedEventArgs Install(SelfHealClient client, Patch[] patches, bool cancel)
        {
            AsyncUpdatedEventArgs done = null;
            ManualResetEvent finished = new ManualResetEvent(false);
            client.UpdatePatchesCompleted += (s, e) => { done = e; finished.Set(); };
            client.UpdatePatchesAsync(patches);
            if (cancel)
            {
                client.CancelAsync();
            }
            Assert.True(finished.WaitOne(30000));
            return done;
        }

        [Fact]
        public void DownloadsAreCheckedAndResultsWritten()
        {
            WithServer(server =>
            {
                Serve(server, Crc("patch 0"), "Critical", "DEADBEEF", "Critical");
                SelfHealClient client = new SelfHealClient();
                Patch[] patches = client.GetPatchesByPriority(Priority.Critical);
                Assert.Equal(2, patches.Length);

                // PBPercent is set to a sentinel before installing, so a later read shows whether
                // any download progress was written.
                VCCommonFunc.SetRegistryValue("PBPercent", "none");
                // The second patch's listed CRC isn't the CRC of its served content. The install
                // therefore counts it as failed and writes no progress.
                AsyncUpdatedEventArgs bad = Install(client, new[] { patches[1] }, false);
                Assert.Equal(1, bad.FailedNum);
                Assert.Equal("none", VCCommonFunc.GetRegistryValue("PBPercent"));

                // A download whose CRC matches goes on to the signature check, which an unsigned
                // patch fails; the progress shows it was downloaded.
                AsyncUpdatedEventArgs good = Install(new SelfHealClient(), new[] { patches[0] }, false);
                Assert.Equal(StatusTag.Completed, good.UpdateStatus);
                Assert.Equal(0, good.SuccessNum);
                Assert.NotEqual("none", VCCommonFunc.GetRegistryValue("PBPercent"));

                string results = Path.GetTempFileName();
                // The result file gets one Patch element for each patch passed in, keyed by
                // fileName, with the en-US title as its title attribute.
                Assert.True(client.CreateXMLToSaveResult(patches, results));
                XmlDocument doc = new XmlDocument();
                doc.Load(results);
                Assert.Equal("Fix 2", doc.SelectSingleNode("/MiteVel/SelfHealReport/Patch[@fileName='patch2.exe']/@title").Value);
                Assert.Equal(2, doc.SelectNodes("//Patch").Count);

                // Cancelling right after the start ends the run with Canceled status.
                AsyncUpdatedEventArgs cancelled = Install(new SelfHealClient(), patches, true);
                Assert.Equal(StatusTag.Canceled, cancelled.UpdateStatus);
                return 0;
            });
        }

        [Fact]
        public void OnlyPatchesSignedAsTheyAreInstall()
        {
            using (CodeSigning signing = new CodeSigning())
            {
                WithServer(server =>
                {
                    // Signs the install folder's Regedit.exe and derives an altered copy from the
                    // signed bytes. Only the first should pass the signature check, as the counts
                    // below require.
                    byte[] signed = signing.Sign(VCPathManager.InstallFolderPath + "Regedit.exe");
                    byte[] altered = CodeSigning.Altered(signed);
                    // The GUID keeps the file names new for each run.
                    string id = Guid.NewGuid().ToString("N");
                    string list = "<Updates>";
                    foreach (Tuple<string, byte[]> patch in new[] { Tuple.Create("signed" + id, signed), Tuple.Create("altered" + id, altered) })
                    {
                        string path = Path.Combine(server.Folder, "patch" + patch.Item1 + ".exe");
                        File.WriteAllBytes(path, patch.Item2);
                        // Each CRC is taken from the bytes actually served, so both files pass the
                        // CRC check and only the signature separates them.
                        list += string.Format(PatchXml, server.Url, patch.Item1, FileCrc.FileCRC(path).ToString("X8"), "Critical");
                    }
                    server.Put("VOU/VPC-SH1.xml", list + "</Updates>");

                    SelfHealClient client = new SelfHealClient();
                    AsyncUpdatedEventArgs done = Install(client, client.GetPatchesByPriority(Priority.Critical), false);
                    Assert.Equal(1, done.SuccessNum);
                    Assert.Equal(1, done.FailedNum);
                    Assert.Equal("patchsigned" + id + ".exe", done.InstalledPatchesList[0].FileName);
                    return 0;
                });
            }
        }

        [Fact]
        public void ElevatedHelperRunsSelfHealAndSignals()
        {
            WithServer(server =>
            {
                Serve(server, Crc("patch 0"), "Critical");
                // Removing LastRunSelfheal first means the timestamp check below can see only this
                // run's write.
                VCCommonFunc.DeleteRegistryValue("LastRunSelfheal");
                System.Threading.EventWaitHandle done = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset, "AdmLoadEvent");
                // A named event that already exists keeps its state whatever initial value is
                // given. Resetting it makes the check below depend on this run alone.
                done.Reset();
                System.Reflection.Assembly admload = System.Reflection.Assembly.LoadFrom(VCPathManager.InstallFolderPath + "Admload.exe");
                // The entry point runs inside this process with one argument in the helper's
                // command format. It must return 0 and have set AdmLoadEvent by then, so the event
                // is checked without waiting.
                object code = admload.EntryPoint.Invoke(null, new object[] { new[] { "SelfHeal*manual+Default*wait" } });
                Assert.Equal(0, code);
                Assert.True(done.WaitOne(0));
                // LastRunSelfheal is stored as local time in yyyy/MM/dd HH:mm:ss and must be less
                // than a minute old.
                Assert.True(DateTime.Now - DateTime.ParseExact(VCCommonFunc.GetRegistryValue("LastRunSelfheal"), "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) < TimeSpan.FromMinutes(1));
                // A command the helper doesn't know returns 1.
                Assert.Equal(1, admload.EntryPoint.Invoke(null, new object[] { new[] { "Unknown*x*wait" } }));
                return 0;
            });
        }
    }
}
