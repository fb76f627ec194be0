/*
 * Hosts the agent's recovery service in this process on a fixed loopback address and drives it
 * through the main program's duplex client. The tests cover disc and USB media creation against a
 * device folder that the recovery engine finds through environment variables. Devices builds that
 * folder for each test. Run hosts the service, connects one client whose callbacks are queued in a
 * Callbacks object, runs the test body and then shuts both down. Test bodies call the client in
 * the wizard's order: create the instances, subscribe, initialize and wait for the initialization
 * callbacks, then subscribe for burning and write. Copies are checked by comparing the file trees
 * of the partition and the written medium.
 */
extern alias main;

using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.ServiceModel;
using KeyUtilities;
using main::MiteVel.CRMAgentService;
using Xunit;

namespace MiteVel.Tests
{
    /// <summary>
    /// The agent's recovery service on loopback, driven by the main program's duplex client, on
    /// the recovery engine's stand-in over a folder of devices.
    /// </summary>
    public class RecoveryMediaTests
    {
        /// <summary>
        /// Records the service's callbacks by name with their arguments.
        /// </summary>
        [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
        private class Callbacks : ICRMAPICallback
        {
            /// <summary>
            /// Filled from the service's callback threads and drained by WaitFor on the test
            /// thread, in arrival order.
            /// </summary>
            public readonly BlockingCollection<Tuple<string, object[]>> Calls = new BlockingCollection<Tuple<string, object[]>>();

            /// <summary>
            /// A call nobody waits for stays queued until a later WaitFor passes over it.
            /// </summary>
            private void Add(string name, params object[] args)
            {
                Calls.Add(Tuple.Create(name, args));
            }

            /// <summary>
            /// Waits for the named callback and returns its arguments, after collecting every call
            /// before it into seen.
            /// </summary>
            public object[] WaitFor(string name, System.Collections.Generic.List<Tuple<string, object[]>> seen = null)
            {
                Tuple<string, object[]> call;
                // Each take waits up to 30 seconds, so the timeout counts from the last call
                // received, and a steady run of other calls keeps the wait going.
                while (Calls.TryTake(out call, 30000))
                {
                    // Every call taken, the matching one included, leaves the queue and goes into
                    // seen, so the next WaitFor only sees later calls.
                    seen?.Add(call);
                    if (call.Item1 == name)
                    {
                        return call.Item2;
                    }
                }
                throw new TimeoutException(name);
            }

            /// <summary>
            /// The callbacks with an empty body record nothing, so WaitFor cannot wait for them.
            /// </summary>
            public void OnPropertyChangedCallBack(string propertyname, bool bIsACpowerOn) { Add("Property", propertyname, bIsACpowerOn); }
            /// <summary>
            /// The power flag is not recorded, so for "BurnProperty" Item2[1] holds the percentage.
            /// </summary>
            public void OnPropertyChangedCallBackForBurn(string propertyname, double percent, bool bIsACPowerOn) { Add("BurnProperty", propertyname, percent); }
            public void OnWriteStatusChangedCallBack(WriteAction wa) { Add("WriteStatus", wa); }
            public void OnDiscFinishedCallBack(VRCErrorCodes errorCode, DiscStatus status) { Add("DiscFinished", errorCode, status); }
            public void OnShutdownBlockCallBack(bool bShutdownBlock) { }
            public void OnShutdownBlockCallBackForBurn(bool bShutdownBlock) { }
            public void OnMediaStateChangeCallBack(MediaState newstate, int recorder, int[] showResult, bool bCompareResult) { Add("MediaState", newstate, recorder); }
            public void OnMediaStateChangeCallBackForBurn(MediaState newstate, int recorder) { Add("BurnMediaState", newstate, recorder); }
            public void OnMediaTypeChangeCallBack(MediaType newtype, int Recorder, int[] showResult, bool bComPareResult) { }
            public void OnMediaTypeChangeCallBackForBurn(MediaType newtype, int Recorder) { }
            public void OnInitializeFinishedCallBack(InitState state, bool usbIsSupported, bool bACPowerForUFD, bool bACPowerForDVD, MediaDVDInfo[] medvdInfo) { Add("Initialized", state, usbIsSupported, bACPowerForUFD, bACPowerForDVD, medvdInfo); }
            public void OnDiscListChangedEventCallBack(DriveDataItem[] discDriveInfo) { Add("DiscList", (object)discDriveInfo); }
            public void createUFDMedia_PowerChangedEventCallBack(bool bIsACPowerOn) { }
            public void createUFDMedia_PowerChangedEventCallBackForBurn(bool bIsACPowerOn) { }
            public void createUFDMedia_UFDListChangedEventCallBack(USBDriveDataItem[] usbDriveInfo) { Add("UFDList", (object)usbDriveInfo); }
            public void createUFDMedia_UFDStateChangedEventCallBack(int index, UFDStateEnum status) { }
            public void createUFDMedia_InitializeFinishedEventCallBack(UFDInitStateEnum status, bool bACPowerForDVD, bool BACPowerForUFD, MediaDVDInfo[] mdInfo) { Add("UFDInitialized", status, bACPowerForDVD, BACPowerForUFD, mdInfo); }
            public void createUFDMedia_UFDFinishedEventCallBack(UFDFinishedResultValue resultValue, UFDFinishedStatus status, int success) { Add("UFDFinished", resultValue, status, success); }
            public void createUFDMedia_UFDWriteStatusEventCallBack(UFDWriteAction action) { Add("UFDWriteStatus", action); }
            public void createUFDMedia_UpdateProgressEventCallBack(int iprogress) { Add("UFDProgress", iprogress); }
        }

        /// <summary>
        /// The host and every client use this fixed port.
        /// </summary>
        private const string Address = "net.tcp://127.0.0.1:8734/CRMAPI";

        /// <summary>
        /// A device folder with a recovery partition of the given files, the given recorders (name
        /// and inserted media, null for none) and, when drives are given, removable drives (name,
        /// capacity, write-protected); AC power from a machine without battery.
        /// </summary>
        private static string Devices(string[] content, string[][] recorders, string[][] drives)
        {
            string root = Path.Combine(Path.GetTempPath(), "recovery" + Guid.NewGuid().ToString("N"));
            for (int i = 0; i < content.Length; i++)
            {
                // Files alternate between the partition's top folder and its "sub" folder: part0
                // and part2 at the top, part1 in sub; Path.Combine drops the empty segment.
                string file = Path.Combine(root, "partition", i % 2 == 0 ? "" : "sub", "part" + i);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, content[i]);
            }
            foreach (string[] recorder in recorders)
            {
                Directory.CreateDirectory(Path.Combine(root, "recorders", recorder[0]));
                // A recorder without a media file has no disc inserted.
                if (recorder[1] != null)
                {
                    File.WriteAllText(Path.Combine(root, "recorders", recorder[0], "media"), recorder[1]);
                }
            }
            // A null drives array means the device folder has no removable folder at all.
            foreach (string[] drive in drives ?? new string[0][])
            {
                string dir = Directory.CreateDirectory(Path.Combine(root, "removable", drive[0])).FullName;
                File.WriteAllText(Path.Combine(dir, "capacity"), drive[1]);
                // Only the exact text "readonly" creates the marker file; any other third entry
                // leaves the drive writable.
                if (drive[2] == "readonly")
                {
                    File.WriteAllText(Path.Combine(dir, "readonly"), "");
                }
            }
            // The service is hosted in this process, so these variables reach the engine; each
            // call points them at a new folder.
            Environment.SetEnvironmentVariable("MITEVEL_RECOVERY_ROOT", root);
            Environment.SetEnvironmentVariable("MITEVEL_POWER_SUPPLY", Directory.CreateDirectory(Path.Combine(root, "power")).FullName);
            return root;
        }

        private static void Run(Action<CRMAPIClient, Callbacks> job)
        {
            // The service and contract types are looked up by assembly-qualified name, and the
            // lookup throws if either is missing.
            ServiceHost host = Loopback.Host(Type.GetType("MiteVel.VCAgent.CRMAgent, MiteVelVCAgent", true), Type.GetType("MiteVel.VCAgent.ICRMAPI, MiteVelVCAgent", true), Address);
            Callbacks callbacks = new Callbacks();
            // The InstanceContext routes this session's callbacks to the callbacks object.
            CRMAPIClient client = new CRMAPIClient(new InstanceContext(callbacks), Loopback.Binding(), new EndpointAddress(Address));
            try
            {
                // The partition state value is deleted for the job and restored afterwards, so a
                // value found during the job was written by the engine in this run.
                using (new MachineValues(CommonInfor.ProductRegistryKey, "Win7RecoveryPartitionState", null))
                {
                    job(client, callbacks);
                }
                // As the wizard ends a session: the engine stops watching the recorders.
                client.CleanUpForVC();
            }
            finally
            {
                // Abort ends the channel without a closing exchange, so cleanup also works after a
                // failing job has left the channel faulted.
                client.Abort();
                host.Close();
            }
        }

        private static string[] Tree(string folder)
        {
            // Each file becomes "relative path=content", sorted, so two folders compare equal when
            // they hold the same relative files with the same contents.
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length) + "=" + File.ReadAllText(f)).OrderBy(f => f).ToArray();
        }

        [Fact]
        public void DiscSetIsBurnedOnTheSelectedRecorder()
        {
            // The third file is 300000 characters long; the first recorder holds a DVDRom medium
            // and the second holds none.
            string root = Devices(new[] { "first piece", "second piece", new string('x', 300000) }, new[] { new[] { "1 DVD RW", "DVDRom" }, new[] { "2 BD RE", null } }, null);
            Run((client, callbacks) =>
            {
                client.CreateRecoverUFDInstance();
                client.CreateRecoveryDiscsInstance("Creating recovery discs");
                client.SubscribeToVCIEventsForCreate();
                client.InitializeForDVD();
                // The test expects DiscList before Initialized, since waiting for DiscList removes
                // every earlier call from the queue.
                DriveDataItem[] drives = (DriveDataItem[])callbacks.WaitFor("DiscList")[0];
                object[] initialized = callbacks.WaitFor("Initialized");
                Assert.Equal(new object[] { "1 DVD RW", "2 BD RE" }, client.JudgeRecordersList());
                // The recorder without a media file reports NotPresent and MT_Unknown.
                Assert.Equal(new[] { "1 DVD RW Blank DVDRom", "2 BD RE NotPresent MT_Unknown" }, drives.Select(d => d.driveName + " " + d.mediaStateId + " " + d.mediaType));
                Assert.Equal(InitState.Success, initialized[0]);
                // No removable drives were given, and USB is expected to be reported as
                // unsupported.
                Assert.Equal(false, initialized[1]);
                // This small content fits on one disc of each type.
                Assert.Equal(new[] { "CDRom 1", "DVDRom 1", "DVDRomDualLayer 1", "BDRom 1" }, ((MediaDVDInfo[])initialized[4]).Select(m => m.mediaType + " " + m.nCount));
                // The value was deleted before the job, so "2" was written during initialization.
                Assert.Equal("2", VCUtility.VCCommonFunc.GetRegistryValue("Win7RecoveryPartitionState"));

                // Create events are dropped before burn events are subscribed, as for the burn
                // step.
                client.UnsubscribeFromVCIEventsForCreate();
                client.SubscribeToVCIEventsForBurn();
                client.SetVerify(true);
                Assert.Equal(0, client.SelectedRecorderForDVD(0));
                client.BurnDisc(0);
                var seen = new System.Collections.Generic.List<Tuple<string, object[]>>();
                Assert.Equal(new object[] { VRCErrorCodes.Default, DiscStatus.Succeeded }, callbacks.WaitFor("DiscFinished", seen));
                // Of the progress updates received before DiscFinished, the last one must be 100.
                Assert.Equal(100.0, seen.Where(c => c.Item1 == "BurnProperty" && (string)c.Item2[0] == "Progress").Select(c => (double)c.Item2[1]).Last());
                // SetVerify(true) above is what makes a verify step appear among the write states.
                Assert.Contains(seen, c => c.Item1 == "WriteStatus" && (WriteAction)c.Item2[0] == WriteAction.VerifyData);
                // The burned disc folder must hold the same relative files and contents as the
                // partition.
                Assert.Equal(Tree(Path.Combine(root, "partition")), Tree(Path.Combine(root, "recorders", "1 DVD RW", "disc")));
                // The media state change is expected after DiscFinished, as this wait starts where
                // the previous one stopped; the recorder index is 0.
                Assert.Equal(new object[] { MediaState.Invalid, 0 }, callbacks.WaitFor("BurnMediaState"));

                // The written disc is no blank medium for the next one.
                client.BurnDisc(1);
                Assert.Equal(new object[] { VRCErrorCodes.NoBlankMedia, DiscStatus.Failed }, callbacks.WaitFor("DiscFinished"));
            });
        }

        [Fact]
        public void DiscsNeededFollowTheContentSize()
        {
            string root = Devices(new string[0], new[] { new[] { "DVD RW", "DVDRom" } }, null);
            Directory.CreateDirectory(Path.Combine(root, "partition"));
            using (FileStream image = File.Create(Path.Combine(root, "partition", "image")))
            {
                // SetLength makes a 5,000,000,000-byte file without writing data, so the size
                // alone decides the disc counts.
                image.SetLength(5000000000L);
            }
            Run((client, callbacks) =>
            {
                client.CreateRecoverUFDInstance();
                client.CreateRecoveryDiscsInstance("");
                client.SubscribeToVCIEventsForCreate();
                client.InitializeForDVD();
                object[] initialized = callbacks.WaitFor("Initialized");
                Assert.Equal(new[] { "CDRom 7", "DVDRom 2", "DVDRomDualLayer 1", "BDRom 1" }, ((MediaDVDInfo[])initialized[4]).Select(m => m.mediaType + " " + m.nCount));
                // The per-type count agrees with the DVDRom entry of the initialization callback.
                Assert.Equal(2, client.GetRecoveryDiscsCountForDVD(MediaType.DVDRom));
            });
        }

        [Fact]
        public void EachSessionHearsItsOwnEvents()
        {
            Devices(new[] { "content" }, new[] { new[] { "DVD RW", "DVDRom" } }, null);
            Run((client, callbacks) =>
            {
                // The second session has its own Callbacks and never subscribes, so any events it
                // caused would not reach the first session's queue.
                CRMAPIClient other = new CRMAPIClient(new InstanceContext(new Callbacks()), Loopback.Binding(), new EndpointAddress(Address));
                client.CreateRecoverUFDInstance();
                client.CreateRecoveryDiscsInstance("");
                client.SubscribeToVCIEventsForCreate();
                other.CreateRecoverUFDInstance();
                other.CreateRecoveryDiscsInstance("");
                // Initializing after the other session created its own instances must still report
                // to the first session's callbacks.
                client.InitializeForDVD();
                Assert.Equal(InitState.Success, callbacks.WaitFor("Initialized")[0]);
                // The other session is cleaned up and aborted inside the job, before Run closes
                // the host.
                other.CleanUpForVC();
                other.Abort();
            });
        }

        [Fact]
        public void UsbDriveIsWrittenAndEjected()
        {
            // USB1 is writable and USB2 carries the read-only marker; both have a capacity of
            // 16000000000 bytes.
            string root = Devices(new[] { "boot files", "recovery image" }, new[] { new[] { "DVD RW", null } }, new[] { new[] { "USB1", "16000000000", "" }, new[] { "USB2", "16000000000", "readonly" } });
            Run((client, callbacks) =>
            {
                client.CreateRecoverUFDInstance();
                client.CreateRecoveryDiscsInstance("");
                client.SubscribeToVCIEventsForCreate();
                client.InitializeForDVD();
                USBDriveDataItem[] drives = (USBDriveDataItem[])callbacks.WaitFor("UFDList")[0];
                // The part of each drive name up to its first space is dropped before comparing;
                // both drives show 16.0 and are listed as usable, the read-only one too.
                Assert.Equal(new[] { "USB1 16.0  True", "USB2 16.0  True" }, drives.Select(d => d.driveName.Substring(d.driveName.IndexOf(' ') + 1) + " " + d.diskSpace + " " + d.usable));
                Assert.Equal(UFDInitStateEnum.Succeeded, callbacks.WaitFor("UFDInitialized")[0]);
                bool isProtected = false;
                // Index 1 is USB2, the drive with the read-only marker.
                client.JudgeIsUFDWriteProtected(1, ref isProtected);
                Assert.True(isProtected);

                client.SubscribeToUFDMediaEventsForBurn();
                client.JudgeDoUFDVerification(true);
                client.SetDriveIndex(1);
                client.CreateForUFD(1);
                // Writing to the read-only drive fails with NotWritable.
                Assert.Equal(new object[] { UFDFinishedResultValue.NotWritable, UFDFinishedStatus.Failed, 1 }, callbacks.WaitFor("UFDFinished"));

                client.SetDriveIndex(0);
                client.CreateForUFD(0);
                var seen = new System.Collections.Generic.List<Tuple<string, object[]>>();
                Assert.Equal(new object[] { UFDFinishedResultValue.NoError, UFDFinishedStatus.Succeeded, 0 }, callbacks.WaitFor("UFDFinished", seen));
                Assert.Equal(100, seen.Where(c => c.Item1 == "UFDProgress").Select(c => (int)c.Item2[0]).Last());
                // JudgeDoUFDVerification(true) is what makes the verifying step appear.
                Assert.Contains(seen, c => c.Item1 == "UFDWriteStatus" && (UFDWriteAction)c.Item2[0] == UFDWriteAction.Verifying);
                // The drive's data folder must hold the same relative files and contents as the
                // partition.
                Assert.Equal(Tree(Path.Combine(root, "partition")), Tree(Path.Combine(root, "removable", "USB1", "data")));
                // Ejecting leaves an "ejected" marker file in the drive's folder.
                Assert.True(File.Exists(Path.Combine(root, "removable", "USB1", "ejected")));
                // After the eject only USB2's folder is left in the list.
                Assert.Equal(new object[] { Path.Combine(root, "removable", "USB2") }, client.GetUFDList());

                // The first drive has left the list since it was read: the write fails.
                client.CreateForUFD(1);
                Assert.Equal(new object[] { UFDFinishedResultValue.UnKnownException, UFDFinishedStatus.Failed, 1 }, callbacks.WaitFor("UFDFinished"));
            });
        }
    }
}
