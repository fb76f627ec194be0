/*
 * Finds and installs patches for this machine. It downloads a per-model XML manifest for the
 * machine's region and keeps each Patch entry whose priority, OS version and bitness fit. The
 * entry must also have no marker registry key yet and must pass a type-specific test: crash
 * buckets in the event log, registry values, or file versions. Matches are collected into a static
 * list that UpdatePatchesAsync later hands to a BackgroundWorker. For each patch the worker
 * downloads it into its own subfolder, checks its CRC and signature, launches it silently and
 * writes a marker key. Call GetPatchesByPriority before UpdatePatchesAsync, because download
 * progress is scaled by the size of the list it fills.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Text;
using System.Diagnostics;
using KeyUtilities;
using System.Management;

namespace SelfHeal
{
    /// <summary>
    /// Instance fields hold scratch state for the registry condition being checked. VerifyUpdate
    /// and ParseRegistryPath write it, and the Check*Value helpers read it, so only one condition
    /// can be evaluated at a time on an instance.
    /// </summary>
    public class SelfHealClient
    {
        /// <summary>
        /// These strings are compared with the upper-cased Type attribute of a manifest Patch node,
        /// so "reg", "Reg" and "REG" all select the registry test.
        /// </summary>
        private const string FILE_TYPE = "FILE";
        private const string OCA_TYPE = "OCA";
        private const string REG_TYPE = "REG";
        /// <summary>
        /// Set for each Reg condition node: the sub-path below the hive, the value name, the
        /// expected value, the comparison operator and the value type.
        /// </summary>
        private string _keyPath = string.Empty;
        private string _keyName = string.Empty;
        private string _keyValue = string.Empty;
        private string _keyOp = string.Empty;
        private string _keyType = string.Empty;
        /// <summary>
        /// GetUpdateFilePath sets the anonymous credentials, and DownloadPatch passes them to
        /// AsyncWeb.SetCredential for every patch download.
        /// </summary>
        private string _userName = string.Empty;
        private string _userPassword = string.Empty;
        /// <summary>
        /// Root hive picked by ParseRegistryPath from the path prefix. It is null when the prefix
        /// is not recognised, and the registry readers then fail inside their catch and return
        /// their defaults.
        /// </summary>
        private Microsoft.Win32.RegistryKey _regKey = null;
        /// <summary>
        /// Created lazily by CreateBackgroundworker. A worker that is still busy is kept, so a
        /// second UpdatePatchesAsync call during a run does not start another.
        /// </summary>
        private BackgroundWorker _bw = null;
        /// <summary>
        /// _xmlFilePath is the region's manifest base URL, to which the model name and ".xml" are
        /// appended. _xmlFileName is the local path the manifest is downloaded to and later deleted
        /// from.
        /// </summary>
        private string _xmlFilePath = string.Empty;
        private string _xmlFileName = string.Empty;
        /// <summary>
        /// Base keys under HKLM that hold one marker subkey per installed patch. The Wow6432Node
        /// variant is used whenever IsOS64 reports a 64-bit address width.
        /// </summary>
        private const string REGISTRY_PELVOVAN_UPDATE = @"SOFTWARE\Sony Corporation\PELVOVAN Updates\";
        private const string REGISTRY_64_PELVOVAN_UPDATE = @"SOFTWARE\Wow6432Node\Sony Corporation\PELVOVAN Updates\";
        /// <summary>
        /// Prefixes put in front of FileName attributes that are not http or https URLs. The AP
        /// region uses the second one, and every other region uses the first.
        /// </summary>
        private const string PATCH_PATH_US = "http://downloads.example/US/pc/";
        private const string PATCH_PATH_VOAP = "http://downloads-ap.example/updates/downloads/";

        /// <summary>
        /// Static, so all instances share them. Each GetPatchesByPriority call clears and refills
        /// them. The count of _patchInforList is also the denominator for both progress
        /// calculations.
        /// </summary>
        private static List<Patch> _patchInforList = null;
        private static List<Patch> _installedPatchesList = null;
        /// <summary>
        /// The patch the worker is handling now. web_OnPercentDone sends it along with each
        /// progress event.
        /// </summary>
        Patch _patch = null;
        /// <summary>
        /// Maps each crash bucket ID to the number of matching error-report events in the last 30
        /// days. It is built once on first need and dropped at the end of bw_DoWork, so the next
        /// run reads the event log again.
        /// </summary>
        private static Dictionary<string, int> _bucketIdDict = null;

        /// <summary>
        /// Positions in a dot-split OS version pattern, used by IsOSSame to pick the matching
        /// component of the running OS version.
        /// </summary>
        private enum VersionPart
        {
            MAJOR = 0,
            MINOR = 1,
            BUILD = 2,
            REVISION = 3,
        }

        /// <summary>
        /// Moves from Undefined to InProgress when a run starts, and then to Completed, Canceled or
        /// Error. Error is also set when the manifest download fails.
        /// </summary>
        private StatusTag _status = StatusTag.Undefined;
        /// <summary>
        /// Set to true once a manifest download succeeds, and gates the parsing step in
        /// GetPatchesByPriority.
        /// </summary>
        private bool _xmlGet = false;
        /// <summary>
        /// Patches handled so far in the current run, skipped ones included, plus success and
        /// failure counts. UpdatePatchesAsync resets all three before starting the worker.
        /// </summary>
        private int _installedUpdatesNumber = 0;
        private int _successInstallNum = 0;
        private int _failInstallNum = 0;

        public StatusTag CurrentStatus
        {
            get { return _status; }
        }
        
        /// <summary>
        /// Shared helper for resources, culture, launching programs and signature checks.
        /// SetLanguage replaces it with a language-specific instance.
        /// </summary>
        private VCUtility.VCCommonFunc _commFunc = VCUtility.VCCommonFunc.Instance;

        /// <summary>
        /// Resolves the region's manifest URL and the local file name up front, so later calls only
        /// need the model name.
        /// </summary>
        public SelfHealClient()
        {
            GetUpdateFilePath();
        }

        /// <summary>
        /// Swaps the helper for one bound to the given language resources. CultureFolder later
        /// selects the localized patch title in AddPatchInstallerToList, so call this before
        /// GetPatchesByPriority if titles should follow the culture.
        /// </summary>
        public void SetLanguage(string languagePath, string cultureFolder)
        {
            _commFunc = new VCUtility.VCCommonFunc(languagePath, false);
            _commFunc.CultureFolder = cultureFolder;
        }

        /// <summary>
        /// Loads an existing report, appends one Patch element (file name and title) per entry, and
        /// saves it back. It returns false without touching the file for a null or empty array or
        /// an empty path. Any exception, such as a missing file, bad XML or a different layout, is
        /// swallowed and also gives false.
        /// </summary>
        public bool AppendResultToXml(Patch[] patchArray, string path)
        {
            bool ret = false;
            if (null != patchArray && patchArray.Length > 0 && !string.IsNullOrEmpty(path))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(path);
                    foreach(Patch pt in patchArray)
                    {
                        XmlElement newEntry = doc.CreateElement("Patch");
                        XmlAttribute fileName = doc.CreateAttribute("fileName");
                        XmlAttribute title = doc.CreateAttribute("title");

                        string patchName = pt.FileName;
                        int index = patchName.LastIndexOf('/');
                        if (-1 != index)
                        {
                            patchName = patchName.Remove(0, index + 1);
                        }
                        
                        fileName.Value = patchName;
                        title.Value = pt.Title;
                        newEntry.Attributes.Append(fileName);
                        newEntry.Attributes.Append(title);
                        // Assumes the layout written by CreateXMLToSaveResult, where the report
                        // element is the first child of the first top-level node. New entries land
                        // beside any Patch elements already there.
                        doc.ChildNodes[0].ChildNodes[0].AppendChild(newEntry);
                    }
                    doc.Save(path);
                    ret = true;
                }
                catch
                {
                    
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds a new report document with a root element holding one SelfHealReport element with
        /// title and description attributes. Each patch becomes a Patch child, and Save overwrites
        /// any file already at the path. The same null, empty and exception rules as
        /// AppendResultToXml give false.
        /// </summary>
        public bool CreateXMLToSaveResult(Patch[] patchArray, string path)
        {
            bool ret = false;
            if (null != patchArray && patchArray.Length > 0 && !string.IsNullOrEmpty(path))
            {
                try
                {
                    XmlDataDocument doc = new XmlDataDocument();
                    
                    XmlElement selfHealReportRoot = doc.CreateElement("MiteVel");

                    XmlElement selfHealReport = doc.CreateElement("SelfHealReport");
                    XmlAttribute title = doc.CreateAttribute("title");
                    XmlAttribute description = doc.CreateAttribute("description");
                    // The title comes from the current language resources, but the description is
                    // a fixed English sentence.
                    title.Value = _commFunc.ReadResourceValue("PELVOVANResource","InstalledUpdates") ;
                    description.Value = "These updates have been installed in your computer:";
                    selfHealReport.Attributes.Append(title);
                    selfHealReport.Attributes.Append(description);

                    doc.AppendChild(selfHealReportRoot);
                    selfHealReportRoot.AppendChild(selfHealReport);

                    // Strips each FileName down to its last path segment, the same way
                    // AppendResultToXml does, so reports written by either method hold plain file
                    // names.
                    string patchName = string.Empty;
                    foreach (Patch pt in patchArray)
                    {
                        XmlElement newEntry = doc.CreateElement("Patch");
                        XmlAttribute fileName = doc.CreateAttribute("fileName");
                        XmlAttribute tit = doc.CreateAttribute("title");
                        patchName = pt.FileName;
                        int index = patchName.LastIndexOf('/');
                        if (-1 != index)
                        {
                            patchName = patchName.Remove(0, index + 1);
                        }

                        fileName.Value = patchName;
                        tit.Value = pt.Title;
                        newEntry.Attributes.Append(fileName);
                        newEntry.Attributes.Append(tit);
                        selfHealReport.AppendChild(newEntry);
                    }
                    doc.Save(path);
                    ret = true;
                }
                catch
                {

                }
            }
            return ret;
        }

        /// <summary>
        /// Maps the region to its manifest base URL. For a region outside the five listed,
        /// _xmlFilePath stays empty and the manifest URL becomes only the model name plus ".xml".
        /// </summary>
        private void GetUpdateFilePath()
        {
           if (CommonInfor.GetRegionEnumValue() == RegionID.NA)//VOU
                _xmlFilePath = VCUtility.VCPathManager.urlOfSelfHealInVOU;
           else if (CommonInfor.GetRegionEnumValue() == RegionID.AP)//VAP
                _xmlFilePath = VCUtility.VCPathManager.urlOfSelfHealInVOAP;
            else if (CommonInfor.GetRegionEnumValue() == RegionID.Japan)//VOJ
                _xmlFilePath = VCUtility.VCPathManager.urlOfSelfHealInVOJ;
            else if (CommonInfor.GetRegionEnumValue() == RegionID.Europe)//VOE
                _xmlFilePath = VCUtility.VCPathManager.urlOfSelfHealInVOE;
            else if (CommonInfor.GetRegionEnumValue() == RegionID.China)//VOC
                _xmlFilePath = VCUtility.VCPathManager.urlOfSelfHealInVOC;

            // The manifest is always saved to the same local path, and GetXmlFromServer deletes
            // any earlier copy before each download.
            _xmlFileName = VCUtility.VCPathManager.VUUpdateFilePath;
            _userName = "anonymous";
            _userPassword = string.Empty;
        }

        /// <summary>
        /// Clears the shared lists, downloads the manifest, walks its Patch nodes, and returns what
        /// VerifyUpdate collected. Critical and Normal match the Priority attribute exactly, and
        /// any other Priority value takes every node. A failed download sets Error but still
        /// returns the list, which is empty because it was just cleared. The local manifest is
        /// deleted afterwards whether or not parsing worked.
        /// </summary>
        public Patch[] GetPatchesByPriority(Priority p)
        {
            // Must come first: clearing the lists here means each call rebuilds from scratch, and
            // the install step later adds to a fresh installed list.
            InitializeAvailability();

            if (GetXmlFromServer(_xmlFilePath, _xmlFileName))
            {
                _xmlGet = true;
            }
            else
            {
                _status = StatusTag.Error;
            }

            if (_xmlGet)
            {
                try
                {
                    XMLWrapper xml = new XMLWrapper();
                    xml.LoadXmlFile(_xmlFileName);
                    // Starts at the first Patch child, and NextSibling then walks the rest of the
                    // nodes.
                    XMLWrapper node = xml.FindChild("Patch");

                    string patchType = string.Empty;
                    string priorityString = string.Empty;
                    bool getAllUpdates = false;
                    try
                    {
                        if (p == Priority.Critical)
                        {
                            priorityString = Priority.Critical.ToString();
                        }
                        else if (p == Priority.Normal)
                        {
                            priorityString = Priority.Normal.ToString();
                        }
                        else
                        {
                            getAllUpdates = true;
                        }

                        // An exception anywhere in this loop ends the walk through the inner
                        // catch, and patches already added stay in the list.
                        while (null != node)
                        {
                            if (node.GetAttrValue("Priority").Equals(priorityString) || getAllUpdates)
                            {
                                // An unknown or missing Type gives null or empty, so the node is
                                // skipped without any checks.
                                patchType = GetTypeOfNode(node);
                                if (!string.IsNullOrEmpty(patchType))
                                {
                                    VerifyUpdate(patchType, node);
                                }
                            }

                            node = node.NextSibling();
                        }
                    }
                    catch
                    {

                    }
                }
                catch
                {
                }
            }

            // Runs on every path, so a manifest never outlives the call, even when parsing threw.
            try
            {
                if (File.Exists(_xmlFileName))
                {
                    File.Delete(_xmlFileName);
                }
            }
            catch
            {
                // Do nothing for exceptions
            }

            // Returns a copy of the shared list, so later clears or additions do not change the
            // caller's array.
            return _patchInforList.ToArray();
        }
        
        /// <summary>
        /// Runs the full fetch and filtering again rather than reading cached results, so it also
        /// resets the shared lists as a side effect.
        /// </summary>
        public int GetNumOfPatchesByPriority(Priority p)
        {
            int num = 0;
            Patch[] patches = GetPatchesByPriority(p);
            if (null != patches)
            {
                num = patches.Length;
            }
            return num;
        }

        /// <summary>
        /// Does nothing for a null or empty array. If a run is already busy, the busy worker is
        /// kept and the second check skips starting, so the call has no effect and the status does
        /// not change.
        /// </summary>
        public void UpdatePatchesAsync(Patch[] patches)
        {
            if (null != patches && patches.Length > 0)
            {
                try
                {
                    // Start to update process; a run still working keeps its worker
                    if (null == _bw || !_bw.IsBusy)
                    {
                        CreateBackgroundworker();
                    }
                    if (!_bw.IsBusy)
                    {
                        // The counters are reset before RunWorkerAsync, because the worker updates
                        // them and the completion handler reports them.
                        _status = StatusTag.InProgress;
                        _successInstallNum = 0;
                        _failInstallNum = 0;
                        _installedUpdatesNumber = 0;
                        _bw.RunWorkerAsync(patches);
                    }
                }
                catch
                {
                    _status = StatusTag.Error;
                }
            }
        }

        /// <summary>
        /// Only requests cancellation; bw_DoWork notices it between patches and web_OnAbortCheck
        /// notices it during a download. The status shows Canceled at once, but
        /// bw_RunWorkerCompleted sets the final value. If the loop ended before seeing the request,
        /// e.Cancel stays false and the status becomes Completed.
        /// </summary>
        public void CancelAsync()
        {
            if (null != _bw)
            {
                if (_bw.WorkerSupportsCancellation)
                {
                    _bw.CancelAsync();
                    _status = StatusTag.Canceled;
                }
            }
        }

        /// <summary>
        /// Raised from bw_RunWorkerCompleted with the success and failure counts, the final status
        /// and the patches installed in the run.
        /// </summary>
        public event AsyncCompletedEventHandler UpdatePatchesCompleted;
        public delegate void AsyncCompletedEventHandler(object sender, AsyncUpdatedEventArgs e);

        /// <summary>
        /// Raised from the download percent callback, not through BackgroundWorker.ReportProgress,
        /// with the current patch and an overall percentage.
        /// </summary>
        public event UpdateProgressChangedEventHandler UpdateProgressChanged;
        public delegate void UpdateProgressChangedEventHandler(object sender, UpdatedProgressChangedEventArgs e);

        /// <summary>
        /// Builds the manifest URL as base + model name + ".xml", makes sure the local folder
        /// exists, removes any stale copy, and downloads. It returns true only when
        /// AsyncWeb.Download returns 0, and false at once if the model name can't be read.
        /// </summary>
        private bool GetXmlFromServer(string xmlUpdateUrl, string updateFileName)
        {
            bool ret = false;
            string modelName = string.Empty;
            CommonInfor infor = new CommonInfor();
            if (infor.GetModelName(ref modelName))
            {
                StringBuilder builder = new StringBuilder(xmlUpdateUrl);
                builder.Append(modelName);
                builder.Append(".xml");
                string fullXmlUpdateUrl = builder.ToString();
                AsyncWeb web = new AsyncWeb();
                int re = 1;
                // A stale file can exist only when the folder already does, so the delete is
                // checked only in that branch.
                if (Directory.Exists(VCUtility.VCPathManager.SelfHealFolderPath)){
                    if (File.Exists(updateFileName))
                    {
                        File.Delete(updateFileName);
                    }
                }
                else{
                    Directory.CreateDirectory(VCUtility.VCPathManager.SelfHealFolderPath);
                }
                re = web.Download(fullXmlUpdateUrl, updateFileName);
                if (re == 0) ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Creates the shared lists on first use and otherwise empties them. Patches found by an
        /// earlier call, and the installed list of an earlier run, are discarded.
        /// </summary>
        private void InitializeAvailability()
        {
            if (null == _patchInforList)
            {
                _patchInforList = new List<Patch>();
            }
            else
            {
                _patchInforList.Clear();
            }

            if (null == _installedPatchesList)
            {
                _installedPatchesList = new List<Patch>();
            }
            else
            {
                _installedPatchesList.Clear();
            }
        }
        
        /// <summary>
        /// Normalises the Type attribute to one of the three constants without regard to case, for
        /// example "oca" becomes "OCA". Other values become null. An empty attribute is returned as
        /// it is, and the caller skips it.
        /// </summary>
        private string GetTypeOfNode(XMLWrapper patchNode)
        {
            string typeAttrvalue = patchNode.GetAttrValue("Type");
            if (!string.IsNullOrEmpty(typeAttrvalue))
            {
                switch (typeAttrvalue.ToUpper(CultureInfo.InvariantCulture))
                {
                    case OCA_TYPE:
                        typeAttrvalue = OCA_TYPE;
                        break;
                    case REG_TYPE:
                        typeAttrvalue = REG_TYPE;
                        break;
                    case FILE_TYPE:
                        typeAttrvalue = FILE_TYPE;
                        break;
                    default:
                        typeAttrvalue = null;
                        break;
                }
            }

            return typeAttrvalue;
        }

        /// <summary>
        /// Accepts a patch only if IsUpdateMatching passes and its type test passes. OCA and FILE
        /// children work as OR, so the first match is enough. REG children work as AND, so every
        /// condition must hold. Accepted patches go to AddPatchInstallerToList, which also drops
        /// duplicates.
        /// </summary>
        private void VerifyUpdate(string type, XMLWrapper patchNode)
        {
            if (IsUpdateMatching(patchNode))
            {
                // Verify exist update by type
                bool keyExist = false;
                switch (type)
                {
                    case OCA_TYPE:
                        // The window is 30 days back from now. The dictionary is built only on the
                        // first OCA check of a run, so later checks reuse that first window.
                        int day = 30;
                        DateTime curTime = DateTime.Now;
                        TimeSpan deltaTime = new TimeSpan(day, 0, 0, 0);
                        InitializeBucketDictionary(curTime.Subtract(deltaTime), DateTime.Now);
                        try
                        {
                            // Walks the Bucket children and stops at the first ID found among
                            // recent crash reports.
                            XMLWrapper bucketXmlNode = patchNode.FindChild("Bucket");
                            while (null != bucketXmlNode && !keyExist)
                            {
                                try
                                {
                                    string bucketID = bucketXmlNode.GetAttrValue("ID");
                                    // A missing ID can make the lookup throw. The inner catch then
                                    // skips only this node.
                                    if (_bucketIdDict.ContainsKey(bucketID))
                                    {
                                        keyExist = true;
                                    }
                                }
                                catch
                                {
                                    // Do nothing for exception, just skip this node
                                }

                                // The walk moves on only while nothing has matched, so keyExist
                                // both ends the loop and marks the result.
                                if (!keyExist)
                                {
                                    bucketXmlNode = bucketXmlNode.NextSibling();
                                }
                            }
                        }
                        catch
                        {
                        }
                        break;
                    case REG_TYPE:
                        try
                        {
                            // Starts true so the loop runs, and a patch with no Reg children is
                            // therefore accepted.
                            keyExist = true; // Registry bucket - for and condition
                            XMLWrapper regXmlNode = patchNode.FindChild("Reg");
                            while (null != regXmlNode && keyExist)
                            {
                                try
                                {
                                    string keyPath = regXmlNode.GetAttrValue("Path");
                                    _keyType = regXmlNode.GetAttrValue("Type");
                                    _keyOp = regXmlNode.GetAttrValue("Operator");
                                    _keyName = regXmlNode.GetAttrValue("Key");
                                    _keyValue = regXmlNode.GetAttrValue("Value");
                                    // A condition that cannot be read is not met
                                    keyExist = false;
                                    if (ParseRegistryPath(keyPath))
                                    {
                                        // The type names are compared with their case, so "reg_sz"
                                        // falls to the default branch and fails.
                                        switch (_keyType)
                                        {
                                            case "Version":
                                                keyExist = CheckVersionValue();
                                                break;
                                            case "REG_SZ":
                                                keyExist = CheckStringValue();
                                                break;
                                            case "REG_DWORD":
                                                keyExist = CheckDwordValue();
                                                break;
                                            default:
                                                keyExist = false;
                                                break;
                                        }
                                    }
                                }
                                catch
                                {
                                    // keyExist stays false, so the patch is not offered
                                }

                                // The walk moves on only while conditions hold, so the first
                                // failure ends it with keyExist false.
                                if (keyExist)
                                {
                                    regXmlNode = regXmlNode.NextSibling();
                                }
                            }
                        }
                        catch
                        {
                        }
                        break;
                    // For each File child whose path exists, compares the file's version resource
                    // with the Version attribute using the Operator attribute. Missing files are
                    // skipped, and the first satisfied child accepts the patch.
                    case FILE_TYPE:
                        string fileOperator = string.Empty;
                        try
                        {
                            XMLWrapper fileXmlNode = patchNode.FindChild("File");
                            while (null != fileXmlNode && !keyExist)
                            {
                                try
                                {
                                    string filePath = fileXmlNode.GetAttrValue("Path");
                                    if (File.Exists(filePath))
                                    {
                                        fileOperator = fileXmlNode.GetAttrValue("Operator");
                                        string xmlFileVersion = fileXmlNode.GetAttrValue("Version");
                                        FileVersionInfo info = FileVersionInfo.GetVersionInfo(filePath);
                                        // A malformed Version attribute throws here, and the inner
                                        // catch skips this node.
                                        Version xmlVersion = new Version(xmlFileVersion);
                                        Version pcVersion = new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
                                        if (CheckVersionValue(fileOperator, pcVersion, xmlVersion))
                                        {
                                            keyExist = true;
                                        }
                                    }
                                }
                                catch
                                {
                                    // Do nothing for exception, just skip this node
                                }

                                if (!keyExist)
                                {
                                    fileXmlNode = fileXmlNode.NextSibling();
                                }
                            }
                        }
                        catch
                        {
                        }
                        break;
                    default:
                        break;
                }

                if (keyExist)
                {
                    AddPatchInstallerToList(patchNode);
                }
            }
        }

        /// <summary>
        /// Turns a manifest node into a Patch. FTP URLs are ignored, http and https URLs are used
        /// as they are, and any other name gets the region's download prefix. FileName keeps only
        /// the last segment, while UrlPath keeps the full URL. Any exception drops just this node.
        /// </summary>
        private void AddPatchInstallerToList(XMLWrapper patchNode)
        {
            try
            {
                string fileName = patchNode.GetAttrValue("FileName");
                string fileCrc = patchNode.GetAttrValue("CRC");
                string priority = patchNode.GetAttrValue("Priority"); 
                string title = string.Empty;
    
                bool isUrl = false;
                try
                {
                    // Relative names such as "fix.exe" make the Uri constructor throw, which is
                    // treated as not a URL.
                    Uri uriResult = new Uri(fileName);
                    if (uriResult.Scheme == Uri.UriSchemeFtp)
                    {
                        // Directly goto the next node
                        return;
                    }
                    else if (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps)
                    {
                        isUrl = true;
                    }
                }
                catch
                {
                    isUrl = false;
                }

                if (!isUrl)
                {
                    if (CommonInfor.GetRegionEnumValue() == RegionID.AP)//VAP
                    {
                        fileName = PATCH_PATH_VOAP + fileName;
                    }
                    else
                    {
                        fileName = PATCH_PATH_US + fileName;
                    }
                }
                
                string urlPath = fileName;
                int index = fileName.LastIndexOf('/');
                string lastName = fileName.Substring(index + 1, fileName.Length - index - 1);
                fileName = lastName;

                // Entries are deduplicated by file name, so the first manifest entry for a name
                // wins and later ones are dropped.
                foreach (Patch p in _patchInforList)
                {
                    if (fileName == p.FileName)
                    {
                        return;
                    }
                }

                // The title is the child named after the current culture folder, with the en-US
                // child used as a fallback. With no Title node the title stays empty.
                XMLWrapper titleCultureNode = patchNode.FindChild("Title");
                if (null != titleCultureNode)
                {
                    string curCulture = _commFunc.CultureFolder;
                    title = titleCultureNode.GetChildContent(curCulture);
                    // If there is no title for current culture, we'll use the english title
                    if (string.IsNullOrEmpty(title))
                    {
                        title = titleCultureNode.GetChildContent("en-US");
                    }
                }
                
                // A URL ending in '/' leaves an empty name, and such an entry is not added.
                if (!string.IsNullOrEmpty(fileName))
                {
                    _patchInforList.Add(new Patch(title, fileName, urlPath, fileCrc, priority));
                }
            }
            catch
            {
                // Just catch exception, and then directly go to the next node 
            }
        }

        /// <summary>
        /// A patch qualifies if no marker key exists for its base file name and the OS and Arch
        /// attributes fit this machine. Any exception, such as a missing attribute, gives false.
        /// </summary>
        private bool IsUpdateMatching(XMLWrapper patchNode)
        {
            bool isMatching = false;
            try
            {
                string patchName = patchNode.GetAttrValue("FileName");
                int index = patchName.LastIndexOf('/');
                if (-1 != index)
                {
                    patchName = patchName.Remove(0, index + 1);
                }

                if (!IsPELVOVANRegKeyExisting(patchName))
                {
                    string osVersion = patchNode.GetAttrValue("OS");
                    string revision = patchNode.GetAttrValue("Arch");
                    if (IsOSSame(osVersion, revision))
                    {
                        isMatching = true;
                    }
                }
            }
            catch
            {
            }
            return isMatching;
        }

        /// <summary>
        /// Arch must parse to the machine's address width, 32 or 64. A value that fails to parse
        /// becomes -1 and never matches. A version without '*' must equal
        /// Environment.OSVersion.Version in all four parts, so "6.1" fails against 6.1.7601.0
        /// because its undefined build sorts lower. With '*', only the parts given and not starred
        /// are compared.
        /// </summary>
        private bool IsOSSame(string version, string platform)
        {
            bool isSame = false;
            int osType = IsOS64() ? 64 : 32;
            int revision;
            try
            {
                revision = int.Parse(platform, CultureInfo.InvariantCulture);
            }
            catch
            {
                revision = -1;
            }
            
            if (revision == osType)
            {
                isSame = true;
                // Verify OS version and revision
                if (-1 == version.IndexOf('*'))
                {
                    Version version1 = new Version(version);
                    if (version1.CompareTo(Environment.OSVersion.Version) != 0)
                    {
                        isSame = false;
                    }
                }
                else
                {
                    // Some part equal "*"
                    char[] sep = { '.' };
                    // For example, "10.*" splits into "10" and "*". Only the major part is
                    // checked, so any 10.x release matches. Parts past the fourth fall into the
                    // default case and are ignored.
                    string[] verParts = version.Split(sep);
                    Version osVersion = Environment.OSVersion.Version;
                    // Compare OS platform
                    for (int i = 0; i < verParts.Length; ++i)
                    {
                        if (verParts[i] != "*")
                        {
                            switch ((VersionPart)i)
                            {
                                case VersionPart.MAJOR:
                                    if (!IsStringEqualNumber(verParts[i], osVersion.Major))
                                    {
                                        isSame = false;
                                    }
                                    break;
                                case VersionPart.MINOR:
                                    if (!IsStringEqualNumber(verParts[i], osVersion.Minor))
                                    {
                                        isSame = false;
                                    }
                                    break;
                                case VersionPart.BUILD:
                                    if (!IsStringEqualNumber(verParts[i], osVersion.Build))
                                    {
                                        isSame = false;
                                    }
                                    break;
                                case VersionPart.REVISION:
                                    if (!IsStringEqualNumber(verParts[i], osVersion.Revision))
                                    {
                                        isSame = false;
                                    }
                                    break;
                                default:
                                    break;
                            }

                            // If something wrong, directly break for time consuming.
                            if (!isSame)
                            {
                                break;
                            }
                        }
                    }    
                }
            }

            return isSame;
        }

        /// <summary>
        /// Parses the text as an invariant-culture integer. Text that fails to parse counts as
        /// unequal, so "x" never matches a version part.
        /// </summary>
        private bool IsStringEqualNumber(string strNum, int number)
        {
            bool isSame = false;
            try
            {
                int num = int.Parse(strNum, CultureInfo.InvariantCulture);
                if (num == number)
                {
                    isSame = true;
                }
            }
            catch
            {
            }
            return isSame;
        }

        /// <summary>
        /// Compares two versions with the operator codes LE, LT, GT, GE and EQ. An unknown or empty
        /// operator is treated as LE. Versions compare part by part, and an undefined part (-1)
        /// sorts before 0.
        /// </summary>
        private bool CheckVersionValue(string keyOpt, Version pcVersion, Version xmlVersion)
        {
            // Check version value
            bool versionCheckSuccess = false;
            try
            {
                switch (keyOpt)
                {
                    case "LE":
                        if (pcVersion <= xmlVersion)
                        {
                            versionCheckSuccess = true;
                        }
                        break;
                    case "LT":
                        if (pcVersion < xmlVersion)
                        {
                            versionCheckSuccess = true;
                        }
                        break;
                    case "GT":
                        if (pcVersion > xmlVersion)
                        {
                            versionCheckSuccess = true;
                        }
                        break;
                    case "GE":
                        if (pcVersion >= xmlVersion)
                        {
                            versionCheckSuccess = true;
                        }
                        break;
                    case "EQ":
                        if (pcVersion == xmlVersion)
                        {
                            versionCheckSuccess = true;
                        }
                        break;
                    default:
                        if (pcVersion <= xmlVersion)
                        {
                            versionCheckSuccess = true;
                        }
                        break;
                }
            }
            catch
            {
                // Do nothing for exceptions
            }

            return versionCheckSuccess;
        }

        /// <summary>
        /// Builds the bucket dictionary once. If it already exists, even empty after a failed
        /// query, it returns at once. wevtutil returns Application log events with ID 1001, newest
        /// first, as several top-level Event elements. Wrapping them in a root element makes them
        /// loadable as one document.
        /// </summary>
        private void InitializeBucketDictionary(DateTime start, DateTime end)
        {
            if (null == _bucketIdDict)
            {
                _bucketIdDict = new Dictionary<string, int>();
            }
            else
            {
                return;
            }

            try
            {
                string eventLog = _commFunc.LaunchProgramForBackup("wevtutil", "qe Application /rd:true /f:xml /q:*[System[EventID=1001]]", "", true);
                eventLog = "<rootNode>" + eventLog + "</rootNode>";
                XMLWrapper xml = new XMLWrapper();
                if (xml.LoadXml(eventLog))
                {
                    XMLWrapper startNode = xml.FirstChild();
                    while (null != startNode)
                    {
                        try
                        {
                            XMLWrapper systemNode = startNode.FindChild("System");
                            XMLWrapper providerNode = systemNode.FindChild("Provider");
                            string providerName = providerNode.GetAttrValue("Name");
                            // Only Windows Error Reporting events are counted. Other providers
                            // that log event 1001 are ignored.
                            if ("Windows Error Reporting" == providerName)
                            {
                                XMLWrapper timeCreateNode = systemNode.FindChild("TimeCreated");
                                string strTimeCreated = timeCreateNode.GetAttrValue("SystemTime");
                                // Keeps the yyyy-MM-dd prefix of the timestamp, so timeCreated is
                                // midnight of that day. On the start day this sorts before start,
                                // which still carries a time of day, so events from that day are
                                // left out.
                                if (strTimeCreated.Length > 10)
                                {
                                    strTimeCreated = strTimeCreated.Remove(10);
                                }
                                DateTime timeCreated = DateTime.ParseExact(strTimeCreated, "yyyy-MM-dd", new CultureInfo("en-US"));
                                if (start <= timeCreated && timeCreated <= end)
                                {
                                    XMLWrapper eventDataNode = startNode.FindChild("EventData");
                                    // The first EventData child is taken as the bucket ID, and
                                    // repeat reports add to that ID's count.
                                    string bucketID = eventDataNode.GetChildContentByIndex(0);
                                    if (_bucketIdDict.ContainsKey(bucketID))
                                    {
                                        _bucketIdDict[bucketID] = _bucketIdDict[bucketID] + 1;
                                    }
                                    else
                                    {
                                        _bucketIdDict.Add(bucketID, 1);
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Directly go to the next node
                        }

                        startNode = startNode.NextSibling();
                    }
                }
            }
            catch
            {
                // Do nothing for exception
            }
        }

        /// <summary>
        /// Splits a path such as "\\HKLM\\SOFTWARE\\X" into the hive (LocalMachine) and the
        /// sub-path "SOFTWARE\\X", after dropping any leading backslashes. Full and short hive
        /// names match without regard to case. An empty path returns false, an unknown hive returns
        /// false with _regKey null, and a path with no backslash makes Substring throw, which
        /// VerifyUpdate catches.
        /// </summary>
        private bool ParseRegistryPath(string path)
        {
            bool ret = true;
            int index = path.IndexOf('\\');
            while (index == 0)
            {
                path = path.Substring(1);
                index = path.IndexOf('\\');
            }

            if (index != 0 && path.Length > 0)
            {
                string regType = path.Substring(0, index).ToUpper(CultureInfo.InvariantCulture);
                switch (regType)
                {
                    case "HKEY_CLASSES_ROOT":
                    case "HKCR":
                        _regKey = Microsoft.Win32.Registry.ClassesRoot;
                        break;
                    case "HKEY_CURRENT_CONFIG":
                    case "HKCC":
                        _regKey = Microsoft.Win32.Registry.CurrentConfig;
                        break;
                    case "HKEY_CURRENT_USER":
                    case "HKCU":
                        _regKey = Microsoft.Win32.Registry.CurrentUser;
                        break;
                    case "HKEY_LOCAL_MACHINE":
                    case "HKLM":
                        _regKey = Microsoft.Win32.Registry.LocalMachine;
                        break;
                    case "HKEY_USERS":
                    case "HKU":
                        _regKey = Microsoft.Win32.Registry.Users;
                        break;
                    default:
                        _regKey = null;
                        ret = false;
                        break;
                }

                _keyPath = path.Substring(index + 1);
            }
            else
            {
                _regKey = null;
                _keyPath = string.Empty;
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Opens the sub-path under the chosen hive and reads the value named _keyName as a string.
        /// A missing key gives an empty string. A missing or non-string value gives null. A null
        /// hive throws and is caught, which also gives an empty string.
        /// </summary>
        private string GetRegistryKeyString(string path)
        {
            string value = string.Empty;
            try
            {
                Microsoft.Win32.RegistryKey key = _regKey.OpenSubKey(path);
                if (null != key)
                {
                    value = key.GetValue(_keyName) as string;
                }
            }
            catch
            {
            }
            return value;
        }

        /// <summary>
        /// An empty, null or malformed value makes the Version constructor throw, so the result is
        /// null.
        /// </summary>
        private Version GetRegistryKeyVersion(string path)
        {
            string version = GetRegistryKeyString(path);
            Version ver = null;
            try
            {              
                ver = new Version(version);
            }
            catch
            {
            }
            return ver;
        }

        /// <summary>
        /// A REG_DWORD value comes back as int and is reinterpreted bit for bit, so -1 reads as
        /// 4294967295. Any other value is parsed as an unsigned decimal string. A missing key,
        /// missing value or failed parse gives 0, which cannot be told apart from a real 0.
        /// </summary>
        private uint GetRegistryKeyDword(string path)
        {
            uint dword = 0;
            try
            {
                Microsoft.Win32.RegistryKey key = _regKey.OpenSubKey(path);
                if (null != key)
                {
                    object value = key.GetValue(_keyName);
                    if (value is int)
                    {
                        dword = unchecked((uint)(int)value);
                    }
                    else
                    {
                        dword = uint.Parse(value as string, CultureInfo.InvariantCulture);
                    }
                }
            }
            catch
            {
            }
            return dword;
        }

        /// <summary>
        /// Compares the registry string with the expected value ordinally, so case matters and "B"
        /// sorts before "a". A missing value reads as empty or null, both of which sort before any
        /// non-empty expected value. An unknown operator fails here, unlike the file check, where
        /// it defaults to LE.
        /// </summary>
        private bool CheckStringValue()
        {
            bool keyExist = false;
            try
            {
                string getValue = GetRegistryKeyString(_keyPath);
                int diffResult = string.Compare(getValue, _keyValue, StringComparison.Ordinal);
                switch (_keyOp)
                {
                    case "LE":
                        if (diffResult <= 0)
                        {
                            keyExist = true;
                        }
                        break;
                    case "LT":
                        if (diffResult < 0)
                        {
                            keyExist = true;
                        }
                        break;
                    case "GT":
                        if (diffResult > 0)
                        {
                            keyExist = true;
                        }
                        break;
                    case "GE":
                        if (diffResult >= 0)
                        {
                            keyExist = true;
                        }
                        break;
                    case "EQ":
                        if (diffResult == 0)
                        {
                            keyExist = true;
                        }
                        break;
                }
            }
            catch
            {
            }
            return keyExist;
        }

        /// <summary>
        /// The expected value must be an unsigned decimal. A failed parse throws and the condition
        /// fails. An unknown operator also fails.
        /// </summary>
        private bool CheckDwordValue()
        {
            bool keyExist = false;
            try
            {
                uint getValue = GetRegistryKeyDword(_keyPath);
                uint xmlValue = uint.Parse(_keyValue, CultureInfo.InvariantCulture);
                switch (_keyOp)
                {
                    case "LE":
                        if (getValue <= xmlValue)
                        {
                            keyExist = true;
                        }
                        break;
                    case "LT":
                        if (getValue < xmlValue)
                        {
                            keyExist = true;
                        }
                        break;
                    case "GT":
                        if (getValue > xmlValue)
                        {
                            keyExist = true;
                        }
                        break;
                    case "GE":
                        if (getValue >= xmlValue)
                        {
                            keyExist = true;
                        }
                        break;
                    case "EQ":
                        if (getValue == xmlValue)
                        {
                            keyExist = true;
                        }
                        break;
                }
            }
            catch
            {
            }
            return keyExist;
        }

        /// <summary>
        /// Parses both values as versions and applies the operator. A malformed expected value
        /// throws and fails the condition, as does an unknown operator.
        /// </summary>
        private bool CheckVersionValue()
        {
            bool keyExist = false;
            try
            {
                Version getValue = GetRegistryKeyVersion(_keyPath);
                Version xmlValue = new Version(_keyValue);

                switch (_keyOp)
                {
                    case "LE":
                        if (getValue <= xmlValue)
                        {
                            keyExist = true;
                        }
                        break;
                    case "LT":
                        if (getValue < xmlValue)
                        {
                            keyExist = true;
                        }
                        break;
                    case "GT":
                        if (getValue > xmlValue)
                        {
                            keyExist = true;
                        }
                        break;
                    case "GE":
                        if (getValue >= xmlValue)
                        {
                            keyExist = true;
                        }
                        break;
                    case "EQ":
                        if (getValue == xmlValue)
                        {
                            keyExist = true;
                        }
                        break;
                }
            }
            catch
            {
            }
            return keyExist;
        }

        /// <summary>
        /// Runs on the worker thread. Cancellation is checked before each patch; once it is set,
        /// each remaining iteration marks the result cancelled without installing. A patch that
        /// already has a marker key is skipped, but it still advances the progress counter.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            _bw = sender as BackgroundWorker;
            Patch[] patchArray = (Patch[])e.Argument;

            foreach (Patch pt in patchArray)
            {
                if (!_bw.CancellationPending)
                {
                    if (!IsPELVOVANRegKeyExisting(pt.FileName))
                    {
                        // Recorded before installing, so progress events raised during this
                        // patch's download refer to it.
                        _patch = pt;
                        if (UpdatePatch(pt))
                        {
                            _successInstallNum++;
                            _installedPatchesList.Add(pt);
                        }
                        else
                        {
                            _failInstallNum++;
                        }
                    }
                    // Counts every handled patch, skipped ones included, so progress reaches the
                    // list size at the end.
                    _installedUpdatesNumber++;
                }
                else
                {
                    e.Cancel = true;
                }
            }

            // Clear dictionary
            if (null != _bucketIdDict)
            {
                _bucketIdDict.Clear();
                _bucketIdDict = null;
            }
        }

        /// <summary>
        /// Sets the final status. A Timeout status set earlier survives an error, and an error
        /// otherwise becomes Error. The handler then raises UpdatePatchesCompleted with a snapshot
        /// of the installed patches. Exceptions, including any thrown by subscribers, are
        /// swallowed.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                {
                    _status = StatusTag.Canceled;
                }
                else if (e.Error != null)
                {
                    if (StatusTag.Timeout != _status)
                    {
                        _status = StatusTag.Error;
                    }
                }
                else
                {
                    _status = StatusTag.Completed;
                }

                Patch[] pt = _installedPatchesList.ToArray();
                AsyncUpdatedEventArgs args = new AsyncUpdatedEventArgs(_successInstallNum, _failInstallNum, _status, pt);
                if (null != UpdatePatchesCompleted)
                {
                    UpdatePatchesCompleted(sender, args);
                }

                if (File.Exists(VCUtility.VCPathManager.SelfHealFolderPath + _xmlFileName))
                {
                    File.Delete(VCUtility.VCPathManager.SelfHealFolderPath + _xmlFileName);
                }
            }
            catch
            {
                // Just catch exception, but do nothing
            }
        }

        /// <summary>
        /// Works in a subfolder named after the patch without its last ".exe", matched without
        /// regard to case. For example "Fix.EXE" goes to folder "Fix" and file "Fix\\Fix.EXE". The
        /// patch is downloaded, its signature checked, and it is launched with "/s" before a marker
        /// key is written. The subfolder is deleted afterwards whether or not the install worked.
        /// </summary>
        private bool UpdatePatch(Patch pt)
        {
            bool ret = false;
            if (null != pt)
            {
                string patchName = pt.FileName;
                StringBuilder patchPath = new StringBuilder();
                patchPath.Append(VCUtility.VCPathManager.SelfHealFolderPath);
                int index = patchName.LastIndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                patchPath.Append((-1 != index) ? patchName.Substring(0, index) : patchName);

                // Rejects names that would place the working folder outside the self-heal folder,
                // or that contain characters not allowed in a file name, before anything is
                // downloaded or deleted.
                if (!IsPatchPathInFolder(VCUtility.VCPathManager.SelfHealFolderPath, patchPath.ToString(), patchName))
                {
                    return ret;
                }

                if (DownloadPatch(pt))
                {
                    if (_commFunc.VerifyDigitalSignature(patchPath.ToString() + "\\" + patchName))
                    {
                        _commFunc.LaunchProgram(patchPath.ToString() + "\\" + patchName, "/s", patchPath.ToString(), true);
                        // Success means the signed installer was launched. The installer's own
                        // outcome is not checked before the marker key is written.
                        ret = true;
                        if (!IsPELVOVANRegKeyExisting(pt.FileName))
                        {
                            CreatePELVOVANRegKey(pt.FileName);
                        }
                    }
                    // Runs after any successful download, even when the signature check fails. For
                    // example, with 2 patches done out of 4 the stored value is (2+1)/4*100 = 75.
                    int patchPercent = (int)((_installedUpdatesNumber + 1f) / _patchInforList.Count * 100d);
                    VCUtility.VCCommonFunc.SetRegistryValue("PBPercent",  patchPercent.ToString());
                }
                
                if(Directory.Exists(patchPath.ToString()))
                    Directory.Delete(patchPath.ToString(), true);
            }
            return ret;
        }

        /// <summary>
        /// Returns true only when folderPath resolves strictly inside baseFolder. The root gets a
        /// trailing separator, so "C:\\S" does not accept "C:\\SX". A folder equal to the root
        /// fails the length test, and "C:\\S\\..\\X" resolves to "C:\\X" and fails the prefix test.
        /// Invalid file names and any path errors give false.
        /// </summary>
        private static bool IsPatchPathInFolder(string baseFolder, string folderPath, string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                return false;
            }
            try
            {
                string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                {
                    root += Path.DirectorySeparatorChar;
                }
                string folder = Path.GetFullPath(folderPath);
                return folder.Length > root.Length && folder.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reuses an existing file whose CRC matches. Otherwise it downloads from UrlPath, with
        /// abort and progress handlers attached, and succeeds only when AsyncWeb returns 0. After a
        /// failed download the partial file is removed, along with the folder if it is then empty.
        /// A successful download is checked against the CRC only when one is given.
        /// </summary>
        private bool DownloadPatch(Patch pt)
        {
            bool ret = false;
            if (null != pt)
            {
                string patchName = pt.FileName;
                string patchCrc = pt.FileCrc;
                StringBuilder builder = new StringBuilder();
                string saveFile = VCUtility.VCPathManager.SelfHealFolderPath;
                if (!Directory.Exists(saveFile))
                {
                    Directory.CreateDirectory(saveFile);
                }
                builder.Append(saveFile);
                int index = patchName.LastIndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                string saveFolder = (-1 != index) ? patchName.Substring(0, index) : patchName;
                builder.Append(saveFolder);
                string saveFolderName = builder.ToString();
                if (!Directory.Exists(saveFolderName))
                {
                    Directory.CreateDirectory(saveFolderName);
                }
                builder.Append('\\');
                builder.Append(patchName);
                string fileName = builder.ToString();
                if (File.Exists(fileName) && IsCRCSame(fileName, patchCrc))
                {
                    ret = true;
                }
                else
                {
                    // A new AsyncWeb per download means the handlers are attached once per
                    // transfer and do not build up across patches.
                    AsyncWeb web = new AsyncWeb();
                    int re = 1;
                    web.OnAbortCheck += new AsyncWeb.AbortCheckEventHandler(web_OnAbortCheck);
                    web.OnPercentDone += new AsyncWeb.PercentDoneEventHandler(web_OnPercentDone);
                    try
                    {
                        web.SetCredential(_userName, _userPassword);
                        string urlFullName = pt.UrlPath;
                        re = web.Download(urlFullName, fileName);
                        ret = 0 == re;
                        if (!ret)
                        {
                            if (File.Exists(fileName))
                            {
                                try
                                {
                                    File.Delete(fileName);
                                    // Check folder count
                                    string[] fileArray = Directory.GetFiles(saveFolderName);
                                    if (null == fileArray || 0 == fileArray.Length)
                                    {
                                        Directory.Delete(saveFolderName);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        else if(!string.IsNullOrEmpty(patchCrc))
                        {
                            if (!IsCRCSame(fileName, patchCrc))
                            {
                                ret = false;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// The expected CRC is a hex string, for example "1A2B" is 6699, and it is compared with
        /// the CRC computed from the file. A malformed string or an unreadable file gives false.
        /// </summary>
        private bool IsCRCSame(string fileName, string fileCRC)
        {
            bool isCRCSame = false;
            try
            {
                uint curCRC = KeyUtilities.FileCrc.FileCRC(fileName);
                if (Convert.ToUInt32(fileCRC, 16) == curCRC)
                {
                    isCRCSame = true;
                }
            }
            catch
            {
            }
            return isCRCSame;
        }

        private bool IsPELVOVANRegKeyExisting(string fileName)
        {
            bool keyExist = false;
            int index = fileName.LastIndexOf(".exe", StringComparison.OrdinalIgnoreCase);

            if (-1 != index)
            {
                fileName = fileName.Substring(0, index);
            }
            int i = fileName.LastIndexOf('/');
            if (-1 != i)
            {
                fileName = fileName.Remove(0, i + 1);
            }

            string fullRegPath = (IsOS64() ? REGISTRY_64_PELVOVAN_UPDATE : REGISTRY_PELVOVAN_UPDATE) + fileName;
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(fullRegPath);
                if (null != key)
                {
                    keyExist = true;
                }
            }
            catch
            {
            }

            return keyExist;
        }
        /// <summary>
        /// Queries WMI for the processors' address width, and the last processor listed decides.
        /// Exactly "64" means 64-bit, and anything else, including no results, means 32-bit. Each
        /// call runs a fresh query, and the method is called for every patch check.
        /// </summary>
        private bool IsOS64()
        {
            bool isOS64 = false;
            ManagementScope managementScope = new ManagementScope();
            ObjectQuery objectQuery = new ObjectQuery("select AddressWidth from Win32_Processor");
            ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(managementScope, objectQuery);
            ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
            string addressWidth = null;

            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                addressWidth = managementObject["AddressWidth"].ToString();
            }
            if(addressWidth == "64")
                 isOS64 = true;
            return isOS64;
        }

        /// <summary>
        /// Uses the same name derivation as IsPELVOVANRegKeyExisting, so the key it creates is the
        /// one that check later finds. It returns false when creation throws, for example without
        /// write access to HKLM.
        /// </summary>
        private bool CreatePELVOVANRegKey(string fileName)
        {
            bool ret = false;
            try
            {
                int index = fileName.LastIndexOf(".exe", StringComparison.OrdinalIgnoreCase);

                if (-1 != index)
                {
                    fileName = fileName.Substring(0, index);
                }
                int i = fileName.LastIndexOf('/');
                if (-1 != i)
                {
                    fileName = fileName.Remove(0, i + 1);
                }

                string fullRegPath = (IsOS64() ? REGISTRY_64_PELVOVAN_UPDATE : REGISTRY_PELVOVAN_UPDATE) + fileName;
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(fullRegPath);
                if (null != key)
                {
                    ret = true;
                }
            }
            catch
            {
            }
            return ret;
        }
        

        /// <summary>
        /// Cancellation support is what lets CancelAsync and the download abort check work.
        /// Progress is raised through this class's own event rather than ReportProgress.
        /// </summary>
        private void CreateBackgroundworker()
        {
            // Start the asynchronous operation.
            _bw = new BackgroundWorker();
            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            _bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
        }

        /// <summary>
        /// Polled by AsyncWeb during a transfer, so a cancel request can stop a download in
        /// progress instead of waiting for it to finish.
        /// </summary>
        private void web_OnAbortCheck(object sender, AbortCheckEventArgs args)
        {
            if (_bw.CancellationPending)
            {
                args.Abort = true;
            }
        }

        /// <summary>
        /// Each patch counts as one unit, and its download fills the first half of that unit. For
        /// example, with 1 of 4 done and the download at 50%: (1 + 50/200) / 4 * 100 = 31.25, shown
        /// as 31.
        /// </summary>
        private void web_OnPercentDone(object sender, PercentDoneEventArgs args)
        {
            int percent = args.PercentDone;
            // Has done installing updates: _installedUpdatesNumber percent
            // Current installing process: percent / 2
            int patchPercent = (int)((_installedUpdatesNumber + percent / 200d) / _patchInforList.Count * 100d);
            UpdatedProgressChangedEventArgs eventArgs = new UpdatedProgressChangedEventArgs(_patch, patchPercent);
            if (null != UpdateProgressChanged)
            {
                UpdateProgressChanged(sender, eventArgs);
            }
        }

    }
}
