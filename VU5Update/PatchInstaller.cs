/*
 * Base for the patch installers, holding the state they all share. Availability runs first:
 * InitializeAvailability empties the static listPatch. Each subclass VerifyUpdate then calls the
 * base VerifyUpdate (marker-key and OS/architecture test) plus its own test, and
 * AddPatchInstallerToList stores the patch file name and CRC on the instance and adds the instance
 * to listPatch. InstallUpdates then runs on a BackgroundWorker and calls InstallUpdate on each
 * listed instance. ExecutePatch downloads the file over FTP into a folder per patch, checks its
 * CRC, writes the marker key, checks the signature and runs it, while the static counters feed
 * progress reports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.ComponentModel;

using Microsoft.Win32;

using KeyUtilities;
using VCUtility;

namespace VU5Update
{
    public class PatchInstaller
    {
        protected const string FTP_HOSTNAME = "updates.example";
        protected const string FTP_FOLDER = "/US/pc";
        protected const string FTP_PATH = "ftp://updates.example/US/pc/";
        private const string REGISTRY_PELVOVAN_UPDATE = "SOFTWARE\\Sony Corporation\\PELVOVAN Updates\\";
        private const string REGISTRY_64_PELVOVAN_UPDATE = "SOFTWARE\\Wow6432Node\\Sony Corporation\\PELVOVAN Updates\\";

        /// <summary>
        /// Indexes the dot-separated parts of an OS version pattern in IsOSSame. A fifth or later
        /// part matches no case and is ignored.
        /// </summary>
        private enum VersionPart { MAJOR, MINOR, BUILD, REVISION };
        /// <summary>
        /// Maps each crash-report bucket value to how often it occurred in the scanned window. It
        /// is null until InitializeBucketDictionary first runs, and null again after
        /// FinalizeInstall.
        /// </summary>
        protected static Dictionary<string, int> bucketIdDict;
        /// <summary>
        /// Patches launched in the current install run. InitializeInstall resets it, and the
        /// progress figures use it.
        /// </summary>
        protected static int installedPatchCount;
        /// <summary>
        /// Instances found applicable, in the order they were verified. InstallUpdates runs them in
        /// that order.
        /// </summary>
        protected static List<PatchInstaller> listPatch;
        protected struct PatchFile
        {
            public string fileName;
            public string fileCrc;
            public PatchFile(string name, string crc)
            {
                fileName = name;
                fileCrc = crc;
            }
        };
        protected static PatchUpdateLog log = PatchUpdateLog.Instance;
        /// <summary>
        /// Set by AddPatchInstallerToList. An instance keeps only the last patch it listed.
        /// </summary>
        protected PatchFile patchFile;
        /// <summary>
        /// Root under which each patch gets its own subfolder, named after the file without ".exe".
        /// </summary>
        protected string DOWNLOAD_DIR = VCPathManager.VCProgramDataPath + "\\Update";

        #region Shared Variables
        /// <summary>
        /// Progress of the current download, 0 to 100, reset before each installer runs.
        /// </summary>
        protected static int downloadPercent;
        /// <summary>
        /// Overall progress of the run, as a percentage of listPatch.Count.
        /// </summary>
        protected static int updatePercent;
        protected static string downloadFileName;
        /// <summary>
        /// The worker passed to InstallUpdates. The FTP callbacks read its cancellation flag, so
        /// InstallUpdates must have set it before any download starts.
        /// </summary>
        protected static BackgroundWorker worker;
        #endregion

        #region Public Member Functions

        public PatchInstaller()
        {
        }

        public virtual int VerifyUpdate(XMLWrapper patchNode)
        {
            // Starts at 1 (not applicable) and becomes 0 only when both checks pass.
            int nRet = 1;

            try
            {
                string fileStr = patchNode.GetAttrValue("FileName");
                // A marker key for this file name means the patch was already downloaded, so it is
                // not offered again.
                if (IsPELVOVANRegKeyExisting(fileStr))
                {
                    return nRet;
                }

                string OSVerStr = patchNode.GetAttrValue("OS");
                string archStr = patchNode.GetAttrValue("Arch");

                // Arch must be "32" or "64" and match the machine, and OS must match the running
                // Windows version as IsOSSame tests it.
                if (IsOSSame(OSVerStr, archStr))
                {
                    nRet = 0;
                }
            }
            catch (Exception e)
            {
                // A missing attribute lands here, for example a null OS making IsOSSame throw, and
                // counts as not applicable.
                log.LogText("VerifyUpdate: " + e.Message);
                nRet = 1;
            }
            return nRet;
        }

        public static void InitializeAvailability()
        {
            // Must run before any VerifyUpdate, because AddPatchInstallerToList adds to the list
            // created here.
            if (listPatch == null)
            {
                listPatch = new List<PatchInstaller>();
            }
            if (listPatch.Count > 0)
            {
                listPatch.Clear();
            }
        }

        public static void FinalizeAvailability()
        {
        }

        public static void InitializeInstall()
        {
            // Resets the counters before each install run so the percentages start from zero.
            installedPatchCount = 0;
            updatePercent = 0;
            downloadFileName = string.Empty;
        }

        public static void FinalizeInstall()
        {
            // Dropping the table lets the next availability pass rescan the event log with a fresh
            // window.
            if (bucketIdDict != null)
            {
                bucketIdDict.Clear();
                bucketIdDict = null;
            }
        }

        public static int InstallUpdates(Object sender, DoWorkEventArgs e)
        {
            // sender must be a BackgroundWorker with progress reporting enabled, since
            // ReportProgress is called on it directly.
            worker = sender as BackgroundWorker;

            worker.ReportProgress(0);
            InitializeInstall();
            foreach (PatchInstaller installer in listPatch)
            {
                try
                {
                    // After a cancellation request, the remaining installers are skipped rather
                    // than run, and the loop simply runs to its end.
                    if (!worker.CancellationPending)
                    {
                        downloadPercent = 0;
                        // A failing installer is logged and the next one still runs; its return
                        // code is not used here.
                        installer.InstallUpdate();
                        worker.ReportProgress(updatePercent);
                    }
                }
                catch (Exception ex)
                {
                    log.LogText("PatchInstaller.InstallUpdates: " + ex.Message);
                }
            }
            // Tells the worker's completion handler that the run was cancelled.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }

            // Clears the bucket table even after cancellation, so the next check rescans the log.
            FinalizeInstall();

            // The number of patches launched, which can be smaller than listPatch.Count.
            return InstalledUpdatesNumber;
        }
        #endregion

        #region Public Properties

        public static int UpdatePercent
        {
            get { return updatePercent; }
            set
            {
                // Values outside 0 to 100 are ignored and the old value is kept.
                if (value >= 0 && value <= 100)
                {
                    updatePercent = value;
                }
            }
        }

        public static int DownloadPercent
        {
            get { return downloadPercent; }
        }

        public static string DownloadFileName
        {
            get { return downloadFileName; }
        }

        public static int InstalledUpdatesNumber
        {
            get { return installedPatchCount; }
            set { installedPatchCount = value; }
        }

        public static int AvailableUpdatesNumber
        {
            get
            {
                // Zero before InitializeAvailability has created the list.
                return listPatch == null ? 0 : listPatch.Count;
            }
        }
        #endregion

        public void Dispose()
        {
            // Only stops finalization; nothing is released here.
            GC.SuppressFinalize(this);
        }

        public virtual int InstallUpdate()
        { 
            // Returns 0 when the patch was launched and 2 when ExecutePatch gave false. That
            // covers an already marked patch and a failed download, CRC check, signature check or
            // start. Returns 1 on an exception.
            int nRet = 0;

            try
            {
                if (!ExecutePatch(patchFile.fileName, patchFile.fileCrc))
                {
                    nRet = 2;
                }
            }
            catch (Exception e)
            {
                log.LogText("FilePatchInstaller.InstallUpdate: " + e.Message);
                nRet = 1;
            }

            return nRet;
        }

        protected void AddPatchInstallerToList(XMLWrapper patchNode)
        {
            string fileStr = patchNode.GetAttrValue("FileName");
            string fileCrc = patchNode.GetAttrValue("fileCRC");
            // A node without FileName is not listed, so the patch stays unavailable. The CRC may
            // be empty.
            if (!string.IsNullOrEmpty(fileStr))
            {
                patchFile = new PatchFile(fileStr, fileCrc);

                // The instance itself is listed, and it carries patchFile into InstallUpdate
                // later.
                listPatch.Add(this);
                log.LogText("Patch added:");
                log.LogText(patchNode.GetXml());
                log.LogText(string.Empty);
            }
        }

        private bool IsStringEqualNumber(string strNum, int number)
        {
            bool bRet = true;

            // Parses with the invariant culture, so "07" equals 7. A non-number or null gives
            // false rather than an exception.
            try
            {
                int intNum = int.Parse(strNum, CultureInfo.InvariantCulture);
                if (intNum != number)
                {
                    bRet = false;
                }
            }
            catch (Exception)
            {
                bRet = false;
            }

            return bRet;
        }

        private bool IsOSSame(string version, string platform)
        {
            bool bRet = false;
            // 64-bit Windows is detected by the presence of the SysWOW64 folder on drive C.
            int intPlatform = Directory.Exists("C:\\Windows\\syswow64") ? 64 : 32;

            int intVersion;
            try
            {
                // A missing or unparsable Arch becomes -1, which matches neither 32 nor 64.
                intVersion = int.Parse(platform, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                intVersion = -1;
            }

            if (intVersion != intPlatform)
            {
                return bRet;
            }

            // Without a wildcard, the whole version must equal Environment.OSVersion.Version.
            // Parts left out of the string are unset and so differ from the OS's parts.
            if (version.IndexOf('*') == -1)
            {
                // A malformed string makes this throw, and the caller's catch turns that into not
                // applicable.
                Version OSVersion = new Version(version);
                if (OSVersion.CompareTo(Environment.OSVersion.Version) != 0)
                {
                    return bRet;
                }
            }
            else
            {
                // With a wildcard, each part is checked on its own and "*" parts are skipped. For
                // example, "10.0.*" on OS 10.0.5000.0 passes on major 10 and minor 0 without
                // looking at the build.
                char[] splitChar = { '.' };
                string[] versionNumber = version.Split(splitChar);
                Version currentOSVersion = Environment.OSVersion.Version;

                for (int i = 0; i < versionNumber.Length; ++i)
                {
                    if (versionNumber[i] != "*")
                    {
                        switch ((VersionPart)i)
                        {
                            case VersionPart.MAJOR:
                                if (!IsStringEqualNumber(versionNumber[i], currentOSVersion.Major))
                                {
                                    return false;
                                }
                                break;
                            case VersionPart.MINOR:
                                if (!IsStringEqualNumber(versionNumber[i], currentOSVersion.Minor))
                                {
                                    return false;
                                }
                                break;
                            case VersionPart.BUILD:
                                if (!IsStringEqualNumber(versionNumber[i], currentOSVersion.Build))
                                {
                                    return false;
                                }
                                break;
                            case VersionPart.REVISION:
                                if (!IsStringEqualNumber(versionNumber[i], currentOSVersion.Revision))
                                {
                                    return false;
                                }
                                break;
                        }
                    }
                }
            }
            return true;
        }

        private bool IsCRCSame(string fileName, string fileCRC)
        {
            // A mismatch returns false, and so does any failure reading the file or parsing the
            // XML value.
            bool bRet = true;

            try
            {
                UInt32 fileCrc = FileCrc.FileCRC(fileName);

                // The XML value is hexadecimal, so "1A2B" is 6699. It is compared with the CRC
                // that FileCrc.FileCRC computes for the file.
                if (Convert.ToUInt32(fileCRC, 16) != fileCrc)
                {
                    log.LogText("PatchInstaller.IsCRCSame -> " + fileName + " - CRC not matching");
                    bRet = false;
                }
            }
            catch (Exception e)
            {
                log.LogText("PatchInstaller.IsCRCSame - CRC Error xml crc=" + fileCRC + " Exception: " + e.Message);
                bRet = false;
            }

            return bRet;
        }

        private bool DownloadPatch(string patch, string fileCRC)
        {
            // Builds the target path: "Foo.exe" goes to DOWNLOAD_DIR\Foo\Foo.exe, and a name
            // without ".exe" uses the whole name as its folder.
            StringBuilder downloadPath = new StringBuilder();

            string dirPath = DOWNLOAD_DIR;
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            downloadPath.Append(dirPath);
            int exeExtPos = patch.LastIndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            string directoryName = exeExtPos != -1 ? patch.Substring(0, exeExtPos) : patch;
            downloadPath.Append('\\');
            downloadPath.Append(directoryName);
            string newDirPath = downloadPath.ToString();

            if (!Directory.Exists(newDirPath))
            {
                Directory.CreateDirectory(newDirPath);
            }

            downloadPath.Append('\\');
            downloadPath.Append(patch);
            string targetPath = downloadPath.ToString();

            // A file left from an earlier run is reused only when its CRC matches. On a mismatch
            // or an unreadable CRC, the file is fetched again over the old one.
            if (File.Exists(targetPath))
            {
                if (IsCRCSame(targetPath, fileCRC))
                {
                    // The marker is written on this path too, so later checks skip this patch.
                    if (!IsPELVOVANRegKeyExisting(patch))
                    {
                        WritePELVOVANRegKey(patch);
                    }

                    return true;
                }
            }

            // Published through DownloadFileName for the progress display.
            downloadFileName = patch;

            AsyncWeb async = new AsyncWeb();
            int intDownload = 1;
            async.heartbeatMs = 100;
            async.OnAbortCheck += ftp_OnAbortCheck;
            async.OnPercentDone += ftp_OnPercentDone;

            bool bSuccess = false;

            try
            {
                // Logs in as an anonymous FTP user with an empty password.
                async.SetCredential("anonymous", string.Empty);

                log.LogText(targetPath + " starting downloading...");

                string patchPath = FTP_PATH + patch;

                // Download returns 0 on success; any other value is treated as failure.
                intDownload = async.Download(patchPath, targetPath);
                bSuccess = intDownload == 0;

                if (!bSuccess)
                {
                    // A partial file is removed, and its folder too when nothing else is left in
                    // it.
                    if (File.Exists(targetPath))
                    {
                        try
                        {
                            File.Delete(targetPath);
                            string[] fileList = Directory.GetFiles(newDirPath);
                            if (fileList == null || fileList.Length == 0)
                            {
                                Directory.Delete(newDirPath);
                            }
                        }
                        catch (Exception e)
                        {
                            log.LogText("PatchInstaller.DownloadPatch exception: " + e.Message);
                        }
                    }
                }
                else
                {
                    // Without an XML CRC, the downloaded file is accepted as it is.
                    if (!string.IsNullOrEmpty(fileCRC))
                    {
                        if (!IsCRCSame(targetPath, fileCRC))
                        {
                            bSuccess = false;
                        }
                    }

                    // Only a download that passed its CRC check is marked, so a failed one is
                    // fetched again.
                    if (bSuccess)
                    {
                        WritePELVOVANRegKey(patch);
                    }
                    // Logged after any successful transfer, even when the CRC check then failed.
                    log.LogText(targetPath + " has been downloaded");
                }
            }
            catch (Exception e)
            {
                log.LogText("PatchInstaller.DownloadPatch Exception: " + e.Message);
                bSuccess = false;
            }

            return bSuccess;
        }

        private void ftp_OnAbortCheck(object sender, AbortCheckEventArgs args)
        {
            // Setting Abort stops the transfer once the user cancels.
            if (worker.CancellationPending)
            {
                args.Abort = true;
            }
        }

        private void ftp_OnPercentDone(object sender, PercentDoneEventArgs args)
        {
            downloadPercent = args.PercentDone;
            // Counts the current download as a fraction of one patch. For example, 1 installed of
            // 3 listed with the download at 50% gives (1 + 0.5) / 3 * 100 = 50.
            updatePercent = (int)((InstalledUpdatesNumber + downloadPercent / 100d) / listPatch.Count * 100);
            if (worker.CancellationPending)
            {
                args.Abort = true;
            }
        }

        /// <summary>
        /// Download Patch exe from ftp, Launch patch exe
        /// </summary>
        protected bool ExecutePatch(string fileName, string fileCRC)
        {
            // A patch already marked is never launched again and reports false to InstallUpdate.
            if (IsPELVOVANRegKeyExisting(fileName))
            {
                return false;
            }

            bool bRet = false;
            if (DownloadPatch(fileName, fileCRC))
            {
                StringBuilder filePath = new StringBuilder();
                filePath.Append(DOWNLOAD_DIR);
                filePath.Append("\\");
                int exeExtPos = fileName.LastIndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                filePath.Append(exeExtPos != -1 ? fileName.Substring(0, exeExtPos) : fileName);

                // The downloaded file must pass VerifyDigitalSignature before anything is run.
                if (!VerifyDigitalSignature(filePath.ToString() + "\\" + fileName))
                {
                    log.LogText(fileName + " is not digitally signed by Sony.");
                    return false;
                }

                // Passing true runs the patch hidden in its own folder and blocks until the patch
                // exits and its output has been read. A null result means the patch could not
                // start.
                if (LaunchProgram(filePath.ToString() + "\\" + fileName, string.Empty, filePath.ToString(), true) == null)
                {
                    log.LogText(fileName + " could not be started.");
                    return false;
                }
                InstalledUpdatesNumber++;
                // For example, 2 launched of 4 listed gives 50. The float cast keeps the division
                // from being integer division.
                updatePercent = (int)((float)InstalledUpdatesNumber / listPatch.Count * 100d);

                log.LogText(fileName + " patch installed");
                bRet = true;
            }

            return bRet;
        }

        private bool WritePELVOVANRegKey(string patch)
        {
            bool bRet = false;
            // we must remove the file extension .exe
            int exeExtPos = patch.LastIndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            if (exeExtPos != -1)
            {
                patch = patch.Substring(0, exeExtPos);
            }

            bool is64BitOS = Directory.Exists("C:\\Windows\\syswow64");
            // On 64-bit Windows the path goes through Wow6432Node explicitly, matching the path
            // that IsPELVOVANRegKeyExisting reads.
            string keyPath = is64BitOS ? REGISTRY_64_PELVOVAN_UPDATE + patch : REGISTRY_PELVOVAN_UPDATE + patch;

            try
            {
                // CreateSubKey under HKLM needs write access there. A denied or failed call is
                // swallowed and gives false, and the returned key is used only for the null test.
                RegistryKey regKey = Registry.LocalMachine.CreateSubKey(keyPath);
                if (regKey != null)
                {
                    bRet = true;
                }
            }
            catch (Exception)
            {
            }

            return bRet;
        }

        private bool IsPELVOVANRegKeyExisting(string patch)
        {
            bool bRet = false;
            // we must remove the file extension .exe
            int exeExtPos = patch.LastIndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            if (exeExtPos != -1)
            {
                patch = patch.Substring(0, exeExtPos);
            }

            // Everything up to the last '/' is dropped, so "dir/Foo.exe" and "Foo.exe" both check
            // the key "Foo".
            int intpos = patch.LastIndexOf('/');
            if (-1 != intpos)
            {
                patch = patch.Remove(0, intpos + 1);
            }

            bool is64BitOS = Directory.Exists("C:\\Windows\\syswow64");
            string keyPath = is64BitOS ? REGISTRY_64_PELVOVAN_UPDATE + patch : REGISTRY_PELVOVAN_UPDATE + patch;

            try
            {
                // Only the key's existence matters; its values are not read.
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(keyPath);
                if (regKey != null)
                {
                    bRet = true;
                }
            }
            catch (Exception)
            {
            }

            return bRet;
        }

        protected static void InitializeBucketDictionary(DateTime start, DateTime end)
        {
            // Later calls return at once, so the first call's window stays in force until
            // FinalizeInstall sets the table to null.
            if (bucketIdDict != null) // initialize one time
            {
                return;
            }

            bucketIdDict = new Dictionary<string, int>();
            try
            {
                // Queries the Application log for event 1001, newest first, as XML. The output is
                // a series of Event elements with no single root. If the program fails to start,
                // the result is an empty string and the table stays empty.
                string str = LaunchProgramForBackup("wevtutil", "qe Application /rd:true /f:xml /q:*[System[EventID=1001]]", "", true);
                // add a tag for xml parser
                str = "<rootNode>" + str + "</rootNode>";

                XMLWrapper xml = new XMLWrapper();
                if (xml.LoadXml(str))
                {
                    for (XMLWrapper child = xml.FirstChild(); child != null; child = child.NextSibling())
                    {
                        // An event missing any expected element throws here and is skipped without
                        // stopping the scan.
                        try
                        {
                            // Event -> System -> Provider , TimeCreated
                            XMLWrapper systemNode = child.FindChild("System");
                            XMLWrapper providerNode = systemNode.FindChild("Provider");
                            string providerAttr = providerNode.GetAttrValue("Name");

                            // Only events from the Windows Error Reporting provider count; other
                            // 1001 events are skipped.
                            if (providerAttr == "Windows Error Reporting")
                            {
                                XMLWrapper timeCreated = systemNode.FindChild("TimeCreated");
                                string timeAttr = timeCreated.GetAttrValue("SystemTime");

                                // Keeps only the leading yyyy-MM-dd of SystemTime, so the range
                                // test works on whole days at midnight.
                                if (timeAttr.Length > 10)
                                {
                                    timeAttr = timeAttr.Remove(10);
                                }
                                DateTime date = DateTime.ParseExact(timeAttr, "yyyy-MM-dd", new CultureInfo("en-US"));

                                if (start <= date && date <= end)
                                {
                                    // Event 'EventData' -> 'Data'
                                    XMLWrapper eventData = child.FindChild("EventData");
                                    // The first Data value under EventData becomes the bucket key,
                                    // and repeats raise its count.
                                    string data = eventData.GetChildContentByIndex(0);
                                    if (bucketIdDict.ContainsKey(data))
                                    {
                                        bucketIdDict[data] = bucketIdDict[data] + 1;// number of occurance
                                    }
                                    else
                                    {
                                        bucketIdDict.Add(data, 1); // add one
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.LogText("PatchInstaller.InitializeBucketDictionary: " + e.Message);
            }
            // The table is logged even when the scan failed and the table is empty.
            log.LogText("Bucket Dictionary count = " + bucketIdDict.Count.ToString(CultureInfo.InvariantCulture));
            foreach (KeyValuePair<string, int> kvp in bucketIdDict)
            {
                log.LogText("    key = " + kvp.Key + ", value = " + kvp.Value);
            }
            log.LogText(string.Empty);
        }

        public bool VerifyDigitalSignature(string fileName)
        {
            bool bRet = false;
            try
            {
                // Reads the signer certificate embedded in the file. An unsigned file throws, and
                // the method returns false.
                X509Certificate ca = X509Certificate.CreateFromSignedFile(fileName);
                // Before the chain is checked, the subject must contain a fixed name (ignoring
                // case) and Authenticode.IsContentIntact must return true.
                if (ca != null && !string.IsNullOrEmpty(ca.Subject) && ca.Subject.IndexOf("sony", StringComparison.InvariantCultureIgnoreCase) != -1
                    && Authenticode.IsContentIntact(fileName))
                {
                    X509Certificate2 signerCert = new X509Certificate2(ca);
                    X509Chain chain = new X509Chain();
                    // Revocation is checked online, so without network access the chain may fail
                    // to build.
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                    // An expired or not-yet-valid certificate does not fail the chain.
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid;
                    // The chain must also allow the application usage this OID names.
                    chain.ChainPolicy.ApplicationPolicy.Add(new Oid("1.3.6.1.5.5.7.3.3"));
                    // The result is whether the chain builds under this policy; any exception
                    // above leaves it false.
                    bRet = chain.Build(signerCert);
                }
            }
            catch (Exception)
            {
            }

            return bRet;
        }

        public string LaunchProgram(string command, string strCmdLine, string startuppath, bool waitforWindow)
        {
            try
            {
                Process pr = new Process();
                ProcessStartInfo info = new ProcessStartInfo(command);
                // An empty startuppath runs the program in the process's current directory.
                if (startuppath == "")
                {
                    info.WorkingDirectory = Directory.GetCurrentDirectory();
                }
                else
                {
                    info.WorkingDirectory = startuppath;
                }
                info.Arguments = strCmdLine;
                info.UseShellExecute = false;
                // Output is taken only when it is read below; an unread pipe would stall the
                // program once it fills.
                info.RedirectStandardOutput = waitforWindow;
                // With the shell not used, these keep a console program from showing a window.
                info.CreateNoWindow = true;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                pr.StartInfo = info;
                pr.Start();
                if (waitforWindow)
                {
                    // Read to the end first: the program cannot end while its output pipe is full.
                    string strResult = pr.StandardOutput.ReadToEnd();
                    pr.WaitForExit();
                    return strResult;
                }
                // When not waiting, the program keeps running and "" is returned at once.
                return "";
            }
            catch (Exception)
            {
            }
            // null: the program could not be started.
            return null;

        }

        /// <summary>
        /// Starts a program with the same settings as LaunchProgram but does not call WaitForExit.
        /// It returns "" on failure as well, so a caller cannot tell a failed start from empty
        /// output.
        /// </summary>
        public static string LaunchProgramForBackup(string command, string strCmdLine, string startuppath, bool waitforWindow)
        {
            try
            {
                Process pr = new Process();
                ProcessStartInfo info = new ProcessStartInfo(command);
                if (startuppath == "")
                {
                    info.WorkingDirectory = Directory.GetCurrentDirectory();
                }
                else
                {
                    info.WorkingDirectory = startuppath;
                }
                info.Arguments = strCmdLine;
                info.UseShellExecute = false;
                // Output is taken only when it is read below; an unread pipe would stall the
                // program once it fills.
                info.RedirectStandardOutput = waitforWindow;
                info.CreateNoWindow = true;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                pr.StartInfo = info;
                pr.Start();
                if (waitforWindow)
                {
                    // ReadToEnd returns once the program closes its standard output, normally when
                    // it exits.
                    return pr.StandardOutput.ReadToEnd();
                }
                return "";
            }
            catch (Exception)
            {
            }
            return "";

        }
    }
}
