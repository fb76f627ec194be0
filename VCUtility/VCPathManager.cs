using System;
using System.IO;

namespace VCUtility
{
    /// <summary>
    /// Folders and addresses of the suite. The install folder is the folder of the running
    /// program; data lives under the common application data folder; the self-heal and update
    /// servers are read from the product key (values SelfHealServer and UpdateServer), which
    /// point at this machine by default.
    /// </summary>
    public static class VCPathManager
    {
        /// <summary>
        /// The data folder, below the common application data folder.
        /// </summary>
        public static readonly string DataFolderName = Path.Combine("Sony Corporation", "PELVOVAN Care");

        private static readonly string S = Path.DirectorySeparatorChar.ToString();

        private const string DefaultServer = "http://127.0.0.1:8780/";

        /// <summary>
        /// The install folder, with a trailing separator.
        /// </summary>
        public static string InstallFolderPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// The data folder, without a trailing separator.
        /// </summary>
        public static string VCProgramDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DataFolderName); }
        }

        private static string DataFolder(string name)
        {
            string path = VCProgramDataPath + S + name + S;
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Where the one-click reports are kept, the install folder's report folder; callers append
        /// the report's file name.
        /// </summary>
        public static string ReportFolderPath
        {
            get { return Directory.CreateDirectory(InstallFolderPath + "report").FullName + S; }
        }

        public static string HddDiagnosticsReportFolderPath
        {
            get { return DataFolder("hddreport"); }
        }

        /// <summary>
        /// Where the HTML reports are written (the renderer's own html folder).
        /// </summary>
        public static string HtmlReportFolderPath
        {
            get { return DataFolder("html"); }
        }

        public static string LogFolderPath
        {
            get { return DataFolder("log"); }
        }

        /// <summary>
        /// Where the self-heal patch list and patches are downloaded.
        /// </summary>
        public static string SelfHealFolderPath
        {
            get { return DataFolder("SelfHeal"); }
        }

        /// <summary>
        /// The performance collector's sample folder, without a trailing separator.
        /// </summary>
        public static string IntelDataFolderPath
        {
            get { return DataFolder("IntelData").TrimEnd(Path.DirectorySeparatorChar); }
        }

        public static string IgnoreListFilePath
        {
            get { return VCProgramDataPath + S + "IgnoreList.txt"; }
        }

        /// <summary>
        /// The region folders of the install, without a trailing separator.
        /// </summary>
        public static string LangRegionFolderPath
        {
            get { return InstallFolderPath + "langregion"; }
        }

        public static string ContactsXSDFilePath
        {
            get { return LangRegionFolderPath + S + "Contacts.xsd"; }
        }

        /// <summary>
        /// The helper that starts a program in the user's session.
        /// </summary>
        public static string LaunchProcessBatPath
        {
            get { return InstallFolderPath + "LaunchProcess.bat"; }
        }

        /// <summary>
        /// Where the patch updater keeps the downloaded update list.
        /// </summary>
        public static string VUFilePathForOCC
        {
            get { return DataFolder("Update") + "VUUpdates.xml"; }
        }

        /// <summary>
        /// Where the self-heal client downloads the patch list.
        /// </summary>
        public static string VUUpdateFilePath
        {
            get { return SelfHealFolderPath + "SelfHealUpdates.xml"; }
        }

        private static string Server(string name)
        {
            string value = VCCommonFunc.GetRegistryValue(name);
            return string.IsNullOrEmpty(value) ? DefaultServer : value;
        }

        /// <summary>
        /// Base address of the region's self-heal list; the model name and ".xml" are appended.
        /// </summary>
        public static string urlOfSelfHealInVOU
        {
            get { return Server("SelfHealServer") + "VOU/"; }
        }

        public static string urlOfSelfHealInVOAP
        {
            get { return Server("SelfHealServer") + "VOAP/"; }
        }

        public static string urlOfSelfHealInVOC
        {
            get { return Server("SelfHealServer") + "VOC/"; }
        }

        public static string urlOfSelfHealInVOE
        {
            get { return Server("SelfHealServer") + "VOE/"; }
        }

        public static string urlOfSelfHealInVOJ
        {
            get { return Server("SelfHealServer") + "VOJ/"; }
        }
    }
}
