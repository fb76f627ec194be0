using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using VCUtility;

namespace AuslogicOpt
{
    /// <summary>
    /// Drives the clean-up runner RunAuslogics.exe of the install folder, one run at a time: scan
    /// (mode 0), clean (mode 1), the rescue list, restore and delete (modes 2 and 3). The state is
    /// the runner's: whether a RunAuslogics process runs, its result file and the cancel file in
    /// the work folder, and the progress values PBText/PBPercent, so that any instance in any
    /// process can follow, stop or wait for a run another started.
    /// </summary>
    public class AuslogicOpt
    {
        private const string RUNNER = "RunAuslogics";
        private const string RESULT_FILE = "AuslogicResult.xml";
        private const string CANCEL_FILE = "cancelAuslogics.dat";
        private const string LIST_CHANGED = "AuslogicListChanged";

        private readonly string _languagePath;

        public AuslogicOpt(string languagePath)
        {
            _languagePath = languagePath;
        }

        /// <summary>
        /// The folder the runner works in, under the product's data folder.
        /// </summary>
        public static string WorkFolder
        {
            get { return Directory.CreateDirectory(Path.Combine(VCPathManager.VCProgramDataPath, "Auslogics")).FullName; }
        }

        /// <summary>
        /// Whether a clean, restore or delete changed the rescue list since it was last read.
        /// </summary>
        public static bool IsListChanged
        {
            get { return VCCommonFunc.GetRegistryValue(LIST_CHANGED) != "0"; }
        }

        private static void Run(string mode, string param)
        {
            File.Delete(Path.Combine(WorkFolder, RESULT_FILE));
            File.Delete(Path.Combine(WorkFolder, CANCEL_FILE));
            VCCommonFunc.SetRegistryValue("PBPercent", "0");
            ProcessStartInfo info = new ProcessStartInfo(VCPathManager.InstallFolderPath + RUNNER + ".exe", mode + " \"" + param + "\"");
            info.WorkingDirectory = WorkFolder;
            info.UseShellExecute = false;
            Process.Start(info).Dispose();
            // The run is seen from its start on, also by a call that follows at once.
            while (!VCCommonFunc.Instance.IsProcessRunning(RUNNER) && !File.Exists(Path.Combine(WorkFolder, RESULT_FILE)))
            {
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>
        /// A part of the runner's result, "" when there is no result or no such part.
        /// </summary>
        private static string Result(string part)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine(WorkFolder, RESULT_FILE));
                XmlNode node = doc.SelectSingleNode("/auslogics/" + part);
                return node == null ? string.Empty : node.InnerText;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public void RunScan(int mask)
        {
            Run("0", mask.ToString());
        }

        public void RunClean(int mask)
        {
            VCCommonFunc.SetRegistryValue(LIST_CHANGED, "1");
            Run("1", mask.ToString());
        }

        public void runRescueList()
        {
            VCCommonFunc.SetRegistryValue(LIST_CHANGED, "0");
            Run("2", string.Empty);
        }

        public void rescueItem(int index)
        {
            VCCommonFunc.SetRegistryValue(LIST_CHANGED, "1");
            Run("2", index.ToString());
        }

        public void deleteRescueItem(int index)
        {
            VCCommonFunc.SetRegistryValue(LIST_CHANGED, "1");
            Run("3", index.ToString());
        }

        /// <summary>
        /// Asks the running scan or clean to stop.
        /// </summary>
        public void StopScanning()
        {
            File.WriteAllText(Path.Combine(WorkFolder, CANCEL_FILE), string.Empty);
        }

        public void StopCleaning()
        {
            StopScanning();
        }

        public bool IsDoneScanning()
        {
            return !VCCommonFunc.Instance.IsProcessRunning(RUNNER);
        }

        public bool IsDoneCleaning()
        {
            return IsDoneScanning();
        }

        private static int Percent()
        {
            int percent;
            return int.TryParse(VCCommonFunc.GetRegistryValue("PBPercent"), out percent) ? percent : 0;
        }

        public int GetScanPercent()
        {
            return Percent();
        }

        public int GetCleanPercent()
        {
            return Percent();
        }

        /// <summary>
        /// The scan's text per component, or for a restore "1" when it succeeded.
        /// </summary>
        public string GetResult()
        {
            return Result("getresult");
        }

        /// <summary>
        /// The first non-zero problem count of the scan.
        /// </summary>
        public int GetResultNumber()
        {
            int number;
            return int.TryParse(Result("getresultnum"), out number) ? number : 0;
        }

        public string GetCleanResult()
        {
            return Result("cleanresult");
        }

        /// <summary>
        /// The runner's whole result: the rescue list after runRescueList.
        /// </summary>
        public string getAuslogicXML()
        {
            string path = Path.Combine(WorkFolder, RESULT_FILE);
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }
    }
}
