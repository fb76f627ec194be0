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
            ServiceHost host = new ServiceHost(service);
            host.AddServiceEndpoint(contract, Binding(), address);
            host.Open();
            return host;
        }

        public static T Client<T>(string address)
        {
            return new ChannelFactory<T>(Binding(), address).CreateChannel();
        }
    }
}
