using System;
using System.ServiceModel;

namespace MiteVel.Tests
{
    /// <summary>
    /// Hosts a service class of the suite on a loopback address with the binding every config of
    /// the suite uses, and opens clients to it.
    /// </summary>
    public static class Loopback
    {
        public static NetTcpBinding Binding()
        {
            return new NetTcpBinding(SecurityMode.None);
        }

        public static ServiceHost Host(Type service, Type contract, string address)
        {
            return Open(new ServiceHost(service), contract, address);
        }

        /// <summary>
        /// Opens the host on its own threads, not on the test runner's synchronization context,
        /// as a service program's host runs.
        /// </summary>
        public static ServiceHost Open(ServiceHost host, Type contract, string address)
        {
            host.AddServiceEndpoint(contract, Binding(), address);
            host.Description.Behaviors.Find<ServiceBehaviorAttribute>().UseSynchronizationContext = false;
            host.Open();
            return host;
        }

        public static T Client<T>(string address)
        {
            return new ChannelFactory<T>(Binding(), address).CreateChannel();
        }
    }
}
