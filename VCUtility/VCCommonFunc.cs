using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Xml;
using KeyUtilities;
using Microsoft.Win32;

namespace VCUtility
{
    /// <summary>
    /// Shared services of the suite: the product's registry store, the language and region
    /// resources, and the processes of the suite.
    /// </summary>
    public class VCCommonFunc
    {
        private const string RESOURCE_EXT = ".xaml";
        private const string DEFAULT_FOLDER = "Default";
        private const string XAML_NS = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string AGENT_NAME = "MiteVelVCAgent";
        private const string ADMLOAD_PIPE = "AdmloadPipe";

        private static readonly string S = Path.DirectorySeparatorChar.ToString();

        private static VCCommonFunc _instance;

        private string _cultureFolder;
        private string _languagePath;

        public static VCCommonFunc Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VCCommonFunc();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Resources of the user's culture.
        /// </summary>
        public VCCommonFunc()
        {
            _cultureFolder = CurrentCulture;
        }

        /// <summary>
        /// Resources read from languagePath when useSystemCulture is false, else from the user's
        /// culture.
        /// </summary>
        public VCCommonFunc(string languagePath, bool useSystemCulture) : this()
        {
            if (!useSystemCulture)
            {
                _languagePath = languagePath;
            }
        }

        #region Registry store
        private static RegistryKey OpenProductKey(bool write)
        {
            return write ? Registry.LocalMachine.CreateSubKey(CommonInfor.ProductRegistryKey)
                : Registry.LocalMachine.OpenSubKey(CommonInfor.ProductRegistryKey);
        }

        /// <summary>
        /// A value of the product key, "" when it is missing.
        /// </summary>
        public static string GetRegistryValue(string name)
        {
            return CommonInfor.ReadMachineValue(CommonInfor.ProductRegistryKey, name);
        }

        /// <summary>
        /// Sets a value of the product key; false when it cannot be written.
        /// </summary>
        public static bool SetRegistryValue(string name, string value)
        {
            try
            {
                using (RegistryKey key = OpenProductKey(true))
                {
                    key.SetValue(name, value);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsRegistryValueExistent(string name)
        {
            using (RegistryKey key = OpenProductKey(false))
            {
                return key != null && key.GetValue(name) != null;
            }
        }

        public static void DeleteRegistryValue(string name)
        {
            using (RegistryKey key = OpenProductKey(true))
            {
                key.DeleteValue(name, false);
            }
        }
        #endregion

        #region Language and resources
        /// <summary>
        /// The user's culture name, en-US where the system has none.
        /// </summary>
        public string CurrentCulture
        {
            get
            {
                string name = CultureInfo.CurrentUICulture.Name;
                return string.IsNullOrEmpty(name) ? "en-US" : name;
            }
        }

        /// <summary>
        /// The culture whose resources are read.
        /// </summary>
        public string CultureFolder
        {
            get { return _cultureFolder; }
            set { _cultureFolder = value; }
        }

        /// <summary>
        /// The region's folder under langregion, Default where the install has none for it.
        /// </summary>
        public string RegionFolder
        {
            get
            {
                string region = CommonInfor.GetRegionEnumValue().ToString();
                return Directory.Exists(VCPathManager.LangRegionFolderPath + S + region) ? region : DEFAULT_FOLDER;
            }
        }

        /// <summary>
        /// The current language folder: langregion\region\culture.
        /// </summary>
        public string LanguagePath
        {
            get { return _languagePath ?? VCPathManager.LangRegionFolderPath + S + RegionFolder + S + _cultureFolder; }
        }

        /// <summary>
        /// The region's default language folder.
        /// </summary>
        public string CurRegionDefLangPath
        {
            get { return VCPathManager.LangRegionFolderPath + S + RegionFolder + S + DEFAULT_FOLDER; }
        }

        /// <summary>
        /// The suite's default language folder.
        /// </summary>
        public string DefaultLangPath
        {
            get { return VCPathManager.LangRegionFolderPath + S + DEFAULT_FOLDER + S + DEFAULT_FOLDER; }
        }

        /// <summary>
        /// The text of key in the resource dictionary, looked up in the current language folder,
        /// then the region's default, then the suite's default; "" when none holds it.
        /// </summary>
        public string ReadResourceValue(string dictionary, string key)
        {
            foreach (string folder in new string[] { LanguagePath, CurRegionDefLangPath, DefaultLangPath })
            {
                string path = folder + S + dictionary + RESOURCE_EXT;
                if (!File.Exists(path))
                {
                    continue;
                }
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    XmlElement element = node as XmlElement;
                    if (element != null && element.GetAttribute("Key", XAML_NS) == key)
                    {
                        return element.InnerText;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Whether the region switches the feature on, from langregion\Features.xml (the Default
        /// region's list serves regions that have none).
        /// </summary>
        public static bool IsFeatureAvailable(string name)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(VCPathManager.LangRegionFolderPath + S + "Features.xml");
                XmlNode region = doc.SelectSingleNode("/Features/Region[@Name='" + CommonInfor.GetRegionEnumValue() + "']")
                    ?? doc.SelectSingleNode("/Features/Region[@Name='" + DEFAULT_FOLDER + "']");
                return region != null && region.SelectSingleNode("Feature[@Name='" + name + "']") != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The EULA text file (name.rtf) of the current language, with the same fallback as the
        /// resources.
        /// </summary>
        public string GetEulaPath(string name)
        {
            return LanguageFile(name + ".rtf");
        }

        /// <summary>
        /// Opens the help page of the topic (help\topic.html, with the same fallback).
        /// </summary>
        public void LaunchHelp(string topic)
        {
            Process.Start(LanguageFile("help" + S + topic + ".html"));
        }

        /// <summary>
        /// The file of the current language folder, else of the region's default; the suite's
        /// default folder's when neither holds it.
        /// </summary>
        private string LanguageFile(string name)
        {
            foreach (string folder in new string[] { LanguagePath, CurRegionDefLangPath })
            {
                if (File.Exists(folder + S + name))
                {
                    return folder + S + name;
                }
            }
            return DefaultLangPath + S + name;
        }
        #endregion

        #region Processes
        /// <summary>
        /// Starts the agent from the install folder when it does not run, and waits until it
        /// signals that its services are open.
        /// </summary>
        public void OpenVCAgentService()
        {
            if (IsProcessRunning(AGENT_NAME))
            {
                return;
            }
            LaunchProgram(VCPathManager.InstallFolderPath + AGENT_NAME + ".exe", "", VCPathManager.InstallFolderPath, false);
            SimpleEventSync.WaitEvent(@"Global\VCAgentStateEvent", 30000);
        }

        /// <summary>
        /// Whether a process of that name (without extension, any case) runs; a program run by a
        /// runtime host is known by its file name.
        /// </summary>
        public bool IsProcessRunning(string name)
        {
            foreach (Process p in Process.GetProcesses())
            {
                try
                {
                    if (string.Equals(p.ProcessName, name, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(Path.GetFileNameWithoutExtension(p.MainModule.FileName), name, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    // A process that ended or that cannot be read is not the one.
                }
            }
            return false;
        }

        /// <summary>
        /// Runs a program; when wait is set, waits for it and returns its output, else "". A bare
        /// program name is looked for in the install folder first (".exe" added when it has no
        /// extension), as Windows looks in the application's folder first.
        /// </summary>
        public string LaunchProgram(string command, string arguments, string workingDirectory, bool wait)
        {
            string installed = VCPathManager.InstallFolderPath + command + (Path.HasExtension(command) ? string.Empty : ".exe");
            if (Path.GetFileName(command) == command && File.Exists(installed))
            {
                command = installed;
            }
            ProcessStartInfo info = new ProcessStartInfo(command, arguments);
            info.WorkingDirectory = string.IsNullOrEmpty(workingDirectory) ? Directory.GetCurrentDirectory() : workingDirectory;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = wait;
            info.CreateNoWindow = true;
            using (Process p = Process.Start(info))
            {
                if (!wait)
                {
                    return string.Empty;
                }
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// LaunchProgram that answers "" when the program cannot be started.
        /// </summary>
        public string LaunchProgramForBackup(string command, string arguments, string workingDirectory, bool wait)
        {
            try
            {
                return LaunchProgram(command, arguments, workingDirectory, wait);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Hands a command (Tool*args*wait) to the running elevated helper through its pipe;
        /// false when no helper listens.
        /// </summary>
        public bool LaunchProcessByPipe(string command)
        {
            try
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", ADMLOAD_PIPE, PipeDirection.Out))
                {
                    pipe.Connect(1000);
                    using (StreamWriter writer = new StreamWriter(pipe))
                    {
                        writer.WriteLine(command);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts a program of the install folder as the user that runs this process.
        /// </summary>
        public void LaunchProcessAsCurrentUser(string fileName, string arguments)
        {
            LaunchProgram(VCPathManager.InstallFolderPath + fileName, arguments, VCPathManager.InstallFolderPath, false);
        }

        /// <summary>
        /// Hands a command string to the main window, which reads the product value "Command".
        /// </summary>
        public static void SetCommand(string command)
        {
            SetRegistryValue("Command", command);
        }

        /// <summary>
        /// Marks the report's check whose Task is the task as clicked.
        /// </summary>
        public void Check_Report(string task, string reportName)
        {
            string reportPath = VCPathManager.ReportFolderPath + reportName;
            if (!File.Exists(reportPath))
            {
                return;
            }
            XMLWrapper xml = new XMLWrapper();
            xml.LoadXmlFile(reportPath);
            if (xml.SearchForAttribute2(null, "check", "Task", task.Replace("\\", "")))
            {
                xml.UpdateAttribute("Clicked", "1");
            }
            xml.GetRoot2();
            xml.SaveXml(reportPath);
        }

        /// <summary>
        /// Deletes the files of a folder, keeping the folder.
        /// </summary>
        public static void DeleteFiles(string folder)
        {
            foreach (string file in Directory.GetFiles(folder))
            {
                File.Delete(file);
            }
        }

        public bool IsUserInAdminGroup()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Whether user account control is on (EnableLUA in the system policies).
        /// </summary>
        public bool IsUACEnabled()
        {
            return CommonInfor.ReadMachineValue(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", "EnableLUA") == "1";
        }

        /// <summary>
        /// Sets (disable true) or resets the user's DisableAutoplay, keeping the earlier value in
        /// previous (-1 when there was none) when disabling, and putting it back when not.
        /// </summary>
        public void DisableAutoplay(bool disable, ref int previous)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\AutoplayHandlers"))
            {
                if (disable)
                {
                    previous = (int)key.GetValue("DisableAutoplay", -1);
                    key.SetValue("DisableAutoplay", 1, RegistryValueKind.DWord);
                }
                else if (previous == -1)
                {
                    key.DeleteValue("DisableAutoplay", false);
                }
                else
                {
                    key.SetValue("DisableAutoplay", previous, RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// Whether the file carries a valid code-signing signature of the maker that still covers
        /// its content.
        /// </summary>
        public bool VerifyDigitalSignature(string fileName)
        {
            try
            {
                X509Certificate2 signer = new X509Certificate2(X509Certificate.CreateFromSignedFile(fileName));
                X509Chain chain = new X509Chain();
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid;
                chain.ChainPolicy.ApplicationPolicy.Add(new System.Security.Cryptography.Oid("1.3.6.1.5.5.7.3.3"));
                return signer.Subject.IndexOf("sony", StringComparison.InvariantCultureIgnoreCase) != -1 && chain.Build(signer)
                    && Authenticode.IsContentIntact(fileName);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Model name, the machine's metrics GUID (made once and kept), processor and its speed
        /// in MHz.
        /// </summary>
        public void GetPELVOVANInfo(ref string modelName, ref string guid, ref string cpu, ref string speed)
        {
            new CommonInfor().GetModelName(ref modelName);
            cpu = CommonInfor.ReadMachineValue(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString");
            speed = CommonInfor.ReadMachineValue(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "~MHz");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Sony\Metrics"))
            {
                guid = key.GetValue("GUID") as string;
                if (string.IsNullOrEmpty(guid))
                {
                    guid = Guid.NewGuid().ToString().ToUpper();
                    key.SetValue("GUID", guid);
                }
            }
        }

        /// <summary>
        /// The control-centre program and argument that open the battery care settings (product
        /// values VCCPath and VCCBatteryArg).
        /// </summary>
        public void GetVCCInfor(out string link, out string arg)
        {
            link = GetRegistryValue("VCCPath");
            arg = GetRegistryValue("VCCBatteryArg");
        }
        #endregion
    }
}
