/*
 * Checks the Windows security service end to end: the agent's WindowsSecurity type is hosted over
 * net.tcp on loopback, and a client proxy queries it under fixed Windows Update and System Restore
 * registry values. The direct WindowsSecurityCenter class is then checked for its name lookup and
 * its internet probe. The probe is aimed at a local listener through the InternetCheckAddress
 * value, so the test controls whether a connection succeeds.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using KeyUtilities;
using MiteVel.VCOneClick.WindowsSecurityService;
using Xunit;

namespace MiteVel.Tests
{
    public class WindowsSecurityTests
    {
        /// <summary>
        /// Host and client share this address, so port 8733 must be free when the test runs.
        /// </summary>
        private const string Address = "net.tcp://127.0.0.1:8733/WindowsSecurity";

        [Fact]
        public void ChecksFollowTheMachineState()
        {
            // Passing true to Type.GetType makes a missing agent assembly throw during setup
            // instead of handing null to the host.
            using (new MachineValues(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update", "AUOptions", "4"))
            using (new MachineValues(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\SystemRestore", "DisableSR", "1"))
            using (ServiceHost host = Loopback.Host(Type.GetType("MiteVel.VCAgent.WindowsSecurity, MiteVelVCAgent", true), typeof(IWindowsSecurity), Address))
            {
                IWindowsSecurity wsc = Loopback.Client<IWindowsSecurity>(Address);
                string name = "", description = "", command = "", arg = "";
                // The service fills the ref strings; 0 is expected for Windows Update with
                // AUOptions at 4, and 102 for restore points with DisableSR at 1.
                Assert.Equal(0, wsc.GetWSCFor(TestItemEnum.WINDOWS_UPDATE, ref name, ref description, ref command, ref arg));
                Assert.Equal("Windows Update", name);
                Assert.Equal(102, wsc.GetWSCFor(TestItemEnum.RESTORE_POINT, ref name, ref description, ref command, ref arg));
                Assert.Equal("System Restore", wsc.GetWSCName(TestItemEnum.RESTORE_POINT));
                // command still holds the value from the restore point call, since GetWSCName
                // takes no ref arguments.
                Assert.Equal("rstrui.exe", command);
                ((ICommunicationObject)wsc).Close();
            }
            // Outside the host, the class is used directly and is expected to return an empty name
            // for code 4.
            Assert.Equal("", new WindowsSecurityCenter.WindowsSecurityCenter().GetWSCName(4));
        }

        [Fact]
        public void InternetCheckConnectsToTheConfiguredAddress()
        {
            // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint after
            // Start.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            using (new MachineValues(CommonInfor.ProductRegistryKey, "InternetCheckAddress", "127.0.0.1:" + port))
            {
                // While the listener runs, the probe is expected to return 0; once it is stopped,
                // the refused connection gives 1.
                Assert.Equal(0, WindowsSecurityCenter.WindowsSecurityCenter.IsConnectedToInternet());
                listener.Stop();
                Assert.Equal(1, WindowsSecurityCenter.WindowsSecurityCenter.IsConnectedToInternet());
            }
        }
    }
}
