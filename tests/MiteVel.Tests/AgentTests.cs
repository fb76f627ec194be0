/*
 * Runs the agent program and its settings service on this machine. The first test starts a program
 * with the tray's name before the agent, then checks that the agent raises its global event, stays
 * up while that program lives, and exits with code 0 once it is killed. The second hosts the
 * agent's settings class in this process over net.tcp on loopback and drives it through a client
 * proxy.
 */
using System;
using System.ServiceModel;
using KeyUtilities;
using VCsystray.VCSettingMgrService;
using Xunit;

namespace MiteVel.Tests
{
    public class AgentTests
    {
        private const string SettingsAddress = "net.tcp://127.0.0.1:8731/VCSettingMgr";

        private static ServiceHost HostSettings()
        {
            // Passing true makes a missing agent type throw here instead of handing null to
            // Loopback.Host.
            return Loopback.Host(Type.GetType("MiteVel.VCAgent.VCSettingMgr, MiteVelVCAgent", true), typeof(IVCSettingMgr), SettingsAddress);
        }

        [Fact]
        public void AgentSignalsReadyAndStaysUpWhileAClientRuns()
        {
            System.Diagnostics.Process tray = Programs.StartNamed("VCsystray");
            System.Diagnostics.Process agent = Programs.Start("MiteVelVCAgent.exe", "");
            Assert.True(SimpleEventSync.WaitEvent(@"Global\VCAgentStateEvent", 30000));
            // False here means the agent is still running after 3 seconds, while the tray program
            // lives.
            Assert.False(agent.WaitForExit(3000));
            tray.Kill();
            // Killing the only client must let the agent end by itself within 30 seconds.
            Assert.True(agent.WaitForExit(30000));
            Assert.Equal(0, agent.ExitCode);
        }

        [Fact]
        public void SettingsServiceKeepsValuesAndStateFlags()
        {
            using (new MachineValues(CommonInfor.ProductRegistryKey, "FirstLaunchVC", null, "ReportNumber", null, "Eula", null, "SysMode", null))
            using (ServiceHost host = HostSettings())
            {
                IVCSettingMgr settings = Loopback.Client<IVCSettingMgr>(SettingsAddress);
                settings.SetBootNum("7");
                Assert.Equal("7", settings.GetBootNum());
                Assert.Equal("7", VCUtility.VCCommonFunc.GetRegistryValue("BOOTNUM"));

                Assert.False(settings.IsEulaAccepted());
                settings.SetEulaAcceptedState(true);
                Assert.True(settings.IsEulaAccepted());
                settings.SetAuditModeState(true);
                Assert.True(settings.IsAuditModeState());
                settings.SetAuditModeState(false);
                Assert.False(settings.IsAuditModeState());

                Assert.True(settings.IsFirstCallMe());
                // The flag answers true once and false after that, so only the first call sees it
                // set.
                Assert.False(settings.IsFirstCallMe());

                Assert.Equal("1", settings.GetReportIndexNumber());
                settings.SetReportIndexNumber("");
                Assert.Equal("1", settings.GetReportIndexNumber());
                settings.SetReportIndexNumber("3");
                Assert.Equal("3", settings.GetReportIndexNumber());
                ((ICommunicationObject)settings).Close();
            }
        }
    }
}
