using System;
using System.Configuration;
using VCUtility;

namespace MiteVel.Notification
{
    /// <summary>
    /// The suite's notifications on the notification server. The server object is created from
    /// the type the program's config names (appSettings NotificationServer); the IDs of the
    /// notifications the suite added are kept in the product value CRDNotificationIds,
    /// separated by ';'.
    /// </summary>
    public class CRDNotification
    {
        private const string NOTIFICATION_IDS = "CRDNotificationIds";

        private IVAIOGateNotifications Server()
        {
            return (IVAIOGateNotifications)Activator.CreateInstance(Type.GetType(ConfigurationManager.AppSettings["NotificationServer"], true));
        }

        /// <summary>
        /// Removes every notification the suite added.
        /// </summary>
        public void RemoveAll()
        {
            IVAIOGateNotifications server = Server();
            foreach (string id in VCCommonFunc.GetRegistryValue(NOTIFICATION_IDS).Split(';'))
            {
                if (id.Length > 0)
                {
                    server.RemoveNotification(id);
                }
            }
            VCCommonFunc.DeleteRegistryValue(NOTIFICATION_IDS);
        }
    }
}
