using System;
using System.Diagnostics;
using System.ServiceModel;

namespace MiteVel.Tests
{
    /// <summary>
    /// The agent's services hosted in this process on their loopback addresses, with a program of
    /// the agent's name running, so that the suite's clients find the agent and start none that
    /// would take the same ports.
    /// </summary>
    public sealed class AgentServices : IDisposable
    {
        private readonly ServiceHost[] _hosts;
        private readonly Process _standIn;

        public AgentServices()
        {
            _standIn = Programs.StartNamed("MiteVelVCAgent");
            _hosts = new[]
            {
                Host("VCSettingMgr", typeof(VCsystray.VCSettingMgrService.IVCSettingMgr), 8731),
                Host("CommonAPI", typeof(VCsystray.CommonAPIService.ICommonAPI), 8732),
                Host("WindowsSecurity", typeof(MiteVel.VCOneClick.WindowsSecurityService.IWindowsSecurity), 8733)
            };
        }

        private static ServiceHost Host(string service, Type contract, int port)
        {
            return Loopback.Host(Type.GetType("MiteVel.VCAgent." + service + ", MiteVelVCAgent", true), contract, "net.tcp://127.0.0.1:" + port + "/" + service);
        }

        public void Dispose()
        {
            foreach (ServiceHost host in _hosts)
            {
                host.Close();
            }
            _standIn.Kill();
            _standIn.Dispose();
        }
    }
}
