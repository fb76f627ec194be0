// Stand-in for the notification server (outside code: a COM server of another program) that
// the tray reaches through IVAIOGateNotifications. It keeps each notification as one file,
// <id>.txt, in a folder of this machine: the folder the program's config names (appSettings
// NotificationFolder), else VAIOGate\Notifications under the common application data folder.
// A file holds the notification's fields, one per line, then its display and click counts.
using System;
using System.Configuration;
using System.IO;
using MiteVel.Notification;

namespace VAIOGate
{
    public class Notifications : IVAIOGateNotifications
    {
        private const int S_OK = 0;
        private const int S_FALSE = 1;

        public static string Folder
        {
            get
            {
                string folder = ConfigurationManager.AppSettings["NotificationFolder"];
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "VAIOGate", "Notifications");
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        private static string FileOf(string id)
        {
            return Path.Combine(Folder, id + ".txt");
        }

        public int GetStatus(string strNotificationId, out int iNumberOfDisplays, out int iNumberOfClicks)
        {
            iNumberOfDisplays = iNumberOfClicks = 0;
            if (!File.Exists(FileOf(strNotificationId)))
            {
                return S_FALSE;
            }
            string[] lines = File.ReadAllLines(FileOf(strNotificationId));
            iNumberOfDisplays = int.Parse(lines[lines.Length - 2]);
            iNumberOfClicks = int.Parse(lines[lines.Length - 1]);
            return S_OK;
        }

        public int RemoveNotification(string strNotificationId)
        {
            if (!File.Exists(FileOf(strNotificationId)))
            {
                return S_FALSE;
            }
            File.Delete(FileOf(strNotificationId));
            return S_OK;
        }

        public int AddNotification(string strApplication, string strMessageText, ref string strIconUrl, ref string strTargetOperation,
            ref string strTargetFile, ref string strTargetParameters, ref string strTargetDirectory, ref int iTargetDisplay,
            ref int iNumberOfDisplays, ref DateTime BeginDate, ref DateTime EndDate, bool bEndOnClick,
            int iMinNumberOfSecondsBetweenDisplays, int iMinNumberOfRebootsBetweenDisplays, int iPriority, out string strNotificationId)
        {
            strNotificationId = Guid.NewGuid().ToString("B").ToUpperInvariant();
            File.WriteAllLines(FileOf(strNotificationId), new string[]
            {
                strApplication, strMessageText, strIconUrl, strTargetOperation, strTargetFile, strTargetParameters, strTargetDirectory,
                iTargetDisplay.ToString(), iNumberOfDisplays.ToString(), BeginDate.ToString("o"), EndDate.ToString("o"), bEndOnClick.ToString(),
                iMinNumberOfSecondsBetweenDisplays.ToString(), iMinNumberOfRebootsBetweenDisplays.ToString(), iPriority.ToString(), "0", "0"
            });
            return S_OK;
        }
    }
}
