using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;

namespace MiteVel.Tests
{
    /// <summary>
    /// The agent's services hosted in this process on their loopback addresses, with a program of
    /// the agent's name running, so that the suite's clients find the agent (under Mono a started
    /// agent closes at once, as it cannot wait for its clients).
    /// </summary>
    public sealed class AgentServices : IDisposable
    {
        private readonly ServiceHost[] _hosts;
        private readonly Process _standIn;

        public AgentServices()
        {
            string agent = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName, "MiteVelVCAgent");
            File.Copy("/bin/sleep", agent);
            Programs.Run("chmod", "+x " + agent);
            _standIn = Process.Start(agent, "300");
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
