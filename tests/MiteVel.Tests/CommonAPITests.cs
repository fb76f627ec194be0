/*
 * Hosts the agent's CommonAPI class in this process on loopback port 8732, with BIOS registry
 * values set for the block. Through a client proxy it checks the machine facts read back, the
 * process queries and launches, and the drive list.
 */
using System;
using System.ServiceModel;
using KeyUtilities;
using VCsystray.CommonAPIService;
using Xunit;

namespace MiteVel.Tests
{
    public class CommonAPITests
    {
        private const string Address = "net.tcp://127.0.0.1:8732/CommonAPI";

        [Fact]
        public void CommonApiAnswersFromThisMachine()
        {
            using (new MachineValues(CommonInfor.BiosRegistryKey, "SystemProductName", "VPC-API1", "SystemSerialNumber", "SN123", "SystemVersion", "TAG9"))
            using (ServiceHost host = Loopback.Host(Type.GetType("MiteVel.VCAgent.CommonAPI, MiteVelVCAgent", true), typeof(ICommonAPI), Address))
            {
                ICommonAPI api = Loopback.Client<ICommonAPI>(Address);
                string model = "", serial = "", tag = "";
                Assert.True(api.GetModelName(ref model));
                Assert.True(api.GetSerialNumber(ref serial));
                Assert.True(api.GetServiceTag(ref tag));
                Assert.Equal(new[] { "VPC-API1", "SN123", "TAG9" }, new[] { model, serial, tag });

                Assert.Equal(0, api.IsProcessExistsInActiveSession("no-such-process"));
                // sleep 7 outlives the checks below, and the 500 ms pause lets it start; with
                // true, as in the echo call, the result is the program's output.
                api.LaunchProgramBySessionID("sleep", "7", "", false);
                System.Threading.Thread.Sleep(500);
                Assert.True(api.IsProcessExist("sleep"));
                Assert.Equal(1, api.IsProcessExistsInActiveSession("sleep"));
                Assert.Equal("done", api.LaunchProgramBySessionID("echo", "done", "", true).Trim());

                string[] drives = api.GetHDDInfoForOCC();
                // The list has even length and is read as pairs whose second entry is a figure
                // from 0 to 100.
                Assert.True(drives.Length >= 2 && drives.Length % 2 == 0);
                Assert.InRange(int.Parse(drives[1]), 0, 100);
                ((ICommunicationObject)api).Close();
            }
        }
    }
}
