/*
 * Opens a WCF ServiceHost for each service listed in the entry assembly's system.serviceModel
 * configuration and keeps the hosts in a shared static list. StartAllConfiguredServices must run
 * first, because CloseAllServices closes only the hosts recorded in that list.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;


namespace MiteVel.VCAgent
{
    public class ServiceHostGroup
    {
        static List<ServiceHost> _hosts = new List<ServiceHost>();

        /// <summary>
        /// The host is added only after Open succeeds, so a host whose Open throws is not in the
        /// list for CloseAllServices.
        /// </summary>
        static void OpenHost(Type t)
        {
            ServiceHost host = new ServiceHost(t);
            host.Open();
            _hosts.Add(host);
        }
        public static void StartAllConfiguredServices()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(
                Assembly.GetEntryAssembly().Location);

            //Get the sevices node from the system.serviceModel configuration
            ServiceModelSectionGroup serviceModel =
                (ServiceModelSectionGroup)config.GetSectionGroup("system.serviceModel");

            foreach (ServiceElement service in serviceModel.Services.Services)
            {
                //Get the service type.
                Type type = Type.GetType(service.Name);
                // Type.GetType only finds a name that is not assembly-qualified in the calling
                // assembly or mscorlib; hosts opened before this throw stay open.
                if (type == null)
                {
                    throw new Exception("Invalid Service Type " + service.Name +
                        " in configuration file.");
                }

                //Open each host.
                OpenHost(type);
            }
        }
        public static void CloseAllServices()
        {
            foreach (ServiceHost host in _hosts)
            {
                host.Close();
            }
        }

    }
}
