/*
 * Builds an XML performance report that compares two consecutive 30-day windows of collected
 * sample data. It also reports boot and shutdown times, the startup program count, and crash
 * counts taken from the Windows event logs. SetIntelData must run first to create the two
 * Analyzer.Interval objects that ConstructReport reads; without them the bandwidth rows are
 * skipped and the process sections fall back to "not available" entries. Each event log query runs
 * wevtutil through LaunchProgram, wraps the output in a root element, and walks the events with
 * XMLWrapper. Crash counting shares the _crashList field, and values can also be logged to one
 * static Metrics instance shared by every object. Summarize and TmrMetrics_Procedure handle
 * periodic summarizing and packaging of sample data, stopping and restarting the collector service
 * around the summary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Management;
using System.Text;
using KeyUtilities;
using VCUtility;
using Analyzer;
using System.Web;
using System.ServiceProcess;
using System.Globalization;
using Metrics;
using dtConfigInfo = Analyzer.Interval.dtConfigInfo;
using dtSysInfo = Analyzer.Interval.dtSysInfo;

namespace GalleRel
{
    /// <summary>
    /// _report is assigned only in the constructors, so each call to ConstructReport on the same
    /// instance appends its sections to the same tree. Create a new instance for a fresh report.
    /// </summary>
    public class GalleRel
    {
        /// <summary>
        /// This is one instance shared by every GalleRel object, and each constructor initializes
        /// it again.
        /// </summary>
        private static Metrics.Metrics _metrics = new Metrics.Metrics();

        /// <summary>
        /// The older window, from 60 to 30 days before the call to SetIntelData. It stays null
        /// until that call succeeds.
        /// </summary>
        private Analyzer.Interval _intervalfirst;
        /// <summary>
        /// The most recent 30 days. The process sections of ConstructReport use it without a null
        /// check, so a null interval throws, and the matching catch writes the "not available"
        /// child instead.
        /// </summary>
        private Analyzer.Interval _intervalsecond;
        /// <summary>
        /// Root of the report, tagged "Performance". ConstructReport adds every section as a child
        /// of this node and returns it.
        /// </summary>
        private XMLWrapper _report;
        /// <summary>
        /// By default this is the shared singleton. The second constructor replaces it with an
        /// instance bound to a language path, and all localized labels are read through it.
        /// </summary>
        private VCCommonFunc _vcCommon = VCCommonFunc.Instance;
        /// <summary>
        /// Read only by Summarize, to check the standby status setting before doing any work.
        /// </summary>
        private VCOptionsSetting _vcSetting = new VCOptionsSetting();
        /// <summary>
        /// Null until ConstructReport creates it. GetCrashList skips adding while it is null.
        /// GetWindowsCrashList adds without that check, so there its exception is swallowed by its
        /// own catch.
        /// </summary>
        private List<string> _crashList;
        /// <summary>
        /// Lower-cased module names, each stored once. The list is empty, not null, when the file
        /// is missing or fails to load, because LoadIgnoreList creates it before checking the file.
        /// </summary>
        private List<string> _ignoreList;
        /// <summary>
        /// Fixed en-US culture, so that registry date strings and event times are formatted and
        /// parsed the same way whatever the user's locale.
        /// </summary>
        private CultureInfo _culture = new CultureInfo("en-US");

        /// <summary>
        /// Uses the shared VCCommonFunc instance, so resource strings come from whatever language
        /// that singleton was set up with.
        /// </summary>
        public GalleRel()
        {
            _report = new XMLWrapper();
            _report.Tag = "Performance";
            // Loaded before any report is built, so WriteProcessList can filter against it.
            LoadIgnoreList();
            // Initialize runs on the static Metrics object, so constructing any instance
            // re-initializes metrics for every instance. The version comes from the registry and
            // the region from CommonInfor.
            _metrics.Initialize("PELVOVAN Care", VCCommonFunc.GetRegistryValue("Version"),
            CommonInfor.GetRegionEnumValue().ToString(), _vcCommon.CultureFolder);
        }

        /// <summary>
        /// Gives this instance its own resource reader for a given language path and culture
        /// folder, instead of the shared singleton.
        /// </summary>
        public GalleRel(string languagePath, string cultureFolder)
        {
            _vcCommon = new VCCommonFunc(languagePath, false);
            // Must be set before the Initialize call below, which reads CultureFolder for the
            // metrics.
            _vcCommon.CultureFolder = cultureFolder;

            _report = new XMLWrapper();
            _report.Tag = "Performance";
            LoadIgnoreList();

            // Same re-initialization of the shared Metrics object as in the default constructor,
            // here with this instance's culture folder.
            _metrics.Initialize("PELVOVAN Care", VCCommonFunc.GetRegistryValue("Version"),
            CommonInfor.GetRegionEnumValue().ToString(), _vcCommon.CultureFolder);

        }

        // set the data for Intel Performance, and return true, if succeeding
        public bool SetIntelData(DateTime start, DateTime stop)
        {
            // Stays false unless the intervals are built and the stale XML files are removed. An
            // exception anywhere before the assignment below leaves it false.
            bool bRet = false;

            try
            {
                // make configuration information object
                dtConfigInfo dtInfo = new dtConfigInfo(dtConfigInfo.SaveDtreeFlag.SaveDtree,
                                                       dtConfigInfo.SaveForUploadFlag.SaveForUploadOn,
                                                       dtConfigInfo.SaveAsPreviousFlag.SaveAsPreviousOn,
                                                       "");

                // Differs from dtInfo only in its save-as-previous flag, NearestDate. It
                // configures the recent window, while dtInfo configures the older one.
                dtConfigInfo dtInfo2 = new dtConfigInfo(dtConfigInfo.SaveDtreeFlag.SaveDtree,
                                                      dtConfigInfo.SaveForUploadFlag.SaveForUploadOn,
                                                      dtConfigInfo.SaveAsPreviousFlag.NearestDate,
                                                      "");

                // Empty system information: these intervals are for on-screen comparison, not for
                // the encrypted upload built by CreateInterval.
                dtSysInfo dtSys = new dtSysInfo("", "", "", "", "","");

                // setting
                dtInfo.SaveDatForUpload = dtConfigInfo.SaveDatForUploadFlag.SaveDatForUploadIgnore;
                // Both configurations ignore dat-upload saving and peer report requests, so
                // building the intervals does not trigger either.
                dtInfo.RequestPeerRept = dtConfigInfo.RequestPeerReptFlag.RequestPeerReptIgnore;
                dtInfo2.SaveDatForUpload = dtConfigInfo.SaveDatForUploadFlag.SaveDatForUploadIgnore;
                dtInfo2.RequestPeerRept = dtConfigInfo.RequestPeerReptFlag.RequestPeerReptIgnore;

                // make intervals object
                stop = DateTime.Now;
                // The start and stop arguments are overwritten here. Example: with now as day 60,
                // _intervalsecond spans days 30 to 60 and _intervalfirst spans days 0 to 30.
                start = DateTime.Now.AddDays(-30);
                // The recent interval is built first; both read the same data folder from
                // VCPathManager.
                _intervalsecond = new Analyzer.Interval(VCPathManager.IntelDataFolderPath, start, stop, dtInfo2, dtSys);
                stop = DateTime.Now.AddDays(-30);
                start =  DateTime.Now.AddDays(-60);
                // The older interval ends exactly where the recent one starts, 30 days ago.
                _intervalfirst = new Analyzer.Interval(VCPathManager.IntelDataFolderPath, start, stop, dtInfo, dtSys);

                // delete xml files - make a clean directory
                foreach (string fn in Directory.GetFiles(VCPathManager.IntelDataFolderPath))
                {
                    // IndexOf over the full path matches ".xml" anywhere after its first
                    // character, not only as the extension, so a name like "a.xml.bak" is deleted
                    // too.
                    if (fn.IndexOf(".xml") > 0)
                    {
                        // Removes XML left in the data folder, which the comment above treats as
                        // making a clean directory after the intervals are built.
                        File.Delete(fn);
                    }
                }

                // Set before the upload folder is removed. If that removal throws, the catch
                // swallows it and the method still returns true.
                bRet = true;

                // delete created upload folder to avoid running intel regularly
                if (Directory.Exists(VCPathManager.IntelDataFolderPath + @"\UpldReports"))
                {
                    // Recursive delete removes the UpldReports folder with its contents.
                    Directory.Delete(VCPathManager.IntelDataFolderPath + @"\UpldReports", true);
                }
            }
            catch
            {
                // do nothing
            }

            return bRet;
        }

        // return true, if running
        public bool IsCollectorRunning()
        {
            // The controller type wraps the service query; a new one is made per call.
            controller control = new controller();
            ServiceControllerStatus stat;
            // The bool result of status is ignored here, so stat is whatever the out parameter
            // holds after the call.
            control.status(out stat);

            // Any state other than Running, including StartPending or Paused, reports false.
            return stat == ServiceControllerStatus.Running;
        }

        /// <summary>
        /// Toggle collector on or off
        /// </summary>
        /// <param name="OnOrOff"></param>
        /// <returns></returns>
        public bool ToggleCollector(bool OnOrOff)
        {
            // True only when stop or start commands were issued. It does not report whether the
            // service actually changed state.
            bool bRet = false;

            controller control = new controller();
            ServiceControllerStatus status;
            // If the status query fails, no command runs and the method returns false.
            bool result = control.status(out status);
            if (result)
            {
                // Stopping happens only from Running. A service in a pending or paused state is
                // left alone and false is returned.
                if (!OnOrOff && status == ServiceControllerStatus.Running)
                {
                    // Stop
                    LaunchProgram("net", "stop SampleCollector", "", true);
                    // disable
                    LaunchProgram("sc", "config SampleCollector start= disabled", "", true);

                    // The output and exit codes of net and sc are not checked, so true means only
                    // that both commands were launched.
                    bRet = true;
                }

                // Starting happens only from Stopped. The two if blocks cannot both match one
                // status, so at most one pair of commands runs per call.
                if (OnOrOff && status == ServiceControllerStatus.Stopped)
                {
                    // Start
                    // will automatically start
                    LaunchProgram("sc", "config SampleCollector start= delayed-auto", "", true);
                    // The startup type is set first, because a disabled service cannot be started.
                    // net start then runs it now, and delayed-auto brings it back after a reboot.
                    LaunchProgram("net", "start SampleCollector", "", true);

                    // As in the stop branch, this reflects only that the commands were launched.
                    bRet = true;
                }
            }

            return bRet;
        }

        // cmdLine = sSource + " "+ sDest
        public string LaunchProgram(string command, string cmdLine, string startupPath, bool waitForWindow)
        {
            // Returned unchanged when anything fails, for example when the executable is not
            // found. Callers then parse an empty result.
            string ret = string.Empty;

            try
            {
                // The using block disposes the Process handle once the output has been read.
                using (Process proc = new Process())
                {
                    ProcessStartInfo pStartInfo = new ProcessStartInfo(command);
                    // With no startup path, the child process inherits this process's current
                    // directory.
                    if (string.IsNullOrEmpty(startupPath))
                    {
                        pStartInfo.WorkingDirectory = Directory.GetCurrentDirectory();
                    }
                    else
                    {
                        pStartInfo.WorkingDirectory = startupPath;
                    }

                    pStartInfo.Arguments = cmdLine;
                    // Standard output can be redirected only when UseShellExecute is false.
                    pStartInfo.UseShellExecute = false;
                    pStartInfo.RedirectStandardOutput = true;

                    // Both settings keep console tools like wevtutil and sc from showing a window.
                    pStartInfo.CreateNoWindow = true;
                    pStartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                    proc.StartInfo = pStartInfo;
                    proc.Start();

                    // Both branches read all output. ReadToEnd returns only when the child closes
                    // its output, so in practice the no-wait branch also waits for the tool to
                    // finish writing.
                    if (waitForWindow)
                    {
                        // WaitForExit blocks until the process ends; only then is its output read.
                        proc.WaitForExit();

                        ret = proc.StandardOutput.ReadToEnd();
                    }
                    else
                    {
                        ret = proc.StandardOutput.ReadToEnd();
                    }
                }
            }
            catch
            {
                // do nothing
            }

            // The captured standard output of the tool, or an empty string on failure.
            return ret;
        }

        public XMLWrapper ConstructReport()
        {
            // Builds the same report without logging anything to the metrics categories.
            return ConstructReport(false);
        }

        /// <summary>
        /// Sections are added in a fixed order, each in its own try, so a failure in one section
        /// still leaves the earlier children in the report. The final try covers all event log
        /// sections together.
        /// </summary>
        public XMLWrapper ConstructReport(bool constructForMetrics)
        {
            try
            {
                // The bandwidth and CPU rows appear only when SetIntelData has built both
                // intervals. Otherwise this block is skipped and no "check" rows are written.
                if (_intervalfirst != null && _intervalsecond != null)
                {
                    double fDiskOld = 0.0, fNetOld = 0.0, fLoadOld = 0.0;
                    // Quality values come back through ref parameters. FormatRow treats anything
                    // below 1 as no usable data and prints "0".
                    int dBiQualOld = 0, nBiQualOld = 0;

                    double fDiskNew = 0.0, fNetNew = 0.0, fLoadNew = 0.0;
                    int dBiQualNew = 0, nBiQualNew = 0;

                    string oldstr = string.Empty, newstr = string.Empty, pctstr = string.Empty;

                    // network and disk bandwidth
                    fDiskOld = _intervalfirst.DeliveredDiskBW(ref dBiQualOld);
                    // Each call fills its own quality variable, so network and disk confidence are
                    // judged separately.
                    fNetOld = _intervalfirst.DeliveredNetBW(ref nBiQualOld);
                    // BackgroundLoad is used as a fraction of CPU in use. The CPU row below turns
                    // it into the percent available.
                    fLoadOld = _intervalfirst.BackgroundLoad;

                    // The same three measurements for the recent window, matching the old ones one
                    // for one.
                    fDiskNew = _intervalsecond.DeliveredDiskBW(ref dBiQualNew);
                    fNetNew = _intervalsecond.DeliveredNetBW(ref nBiQualNew);
                    fLoadNew = _intervalsecond.BackgroundLoad;

                    // Network bandwidth is scaled by 0.001 to match the "KB/sec" suffix. Example:
                    // 2,500 becomes 2.50.
                    FormatRow(fNetOld * 0.001, nBiQualOld,
                            fNetNew * 0.001, nBiQualNew,
                            out oldstr, out newstr, out pctstr);
                    // Only the new window's value goes to metrics. It is trimmed because FormatRow
                    // pads to width 6.
                    if(constructForMetrics)
                    _metrics.LogItem("MiteVel", "NetworkBandwidth", newstr.Trim());

                    // The row's Task attribute is the localized label, and the Result values carry
                    // units appended here, not by FormatRow.
                    AddRecord("NetworkBandwidth", _vcCommon.ReadResourceValue("PELVOVANResource", "NetworkBandwidth"),
                                        oldstr.Trim() + " KB/sec", newstr.Trim() + " KB/sec", pctstr.Trim());

                    // Disk bandwidth is scaled by 0.000001 for "MB/sec". Example: 2,500,000
                    // becomes 2.50.
                    FormatRow(fDiskOld * 0.000001, dBiQualOld,
                            fDiskNew * 0.000001, dBiQualNew,
                            out oldstr, out newstr, out pctstr);
                   
                    // Logged after formatting, so a window with quality below 1 logs "0".
                    if (constructForMetrics)
                    _metrics.LogItem("MiteVel", "DiskBandwidth", newstr.Trim());

                    // Same row layout as the network row, with MB/sec units.
                    AddRecord("DiskBandwidth", _vcCommon.ReadResourceValue("PELVOVANResource", "DiskBandwidth"),
                                        oldstr.Trim() + " MB/sec", newstr.Trim() + " MB/sec", pctstr.Trim());

                    // The confidence is fixed at 3, so the CPU row is never replaced by "0".
                    // Example: a load of 0.25 gives 75.00, printed as "75.00%".
                    FormatRow((1.0 - fLoadOld) * 100.0, 3,
                            (1.0 - fLoadNew) * 100.0, 3,
                            out oldstr, out newstr, out pctstr);
                   
                    // The logged value has no percent sign; the report attribute below adds it.
                    if (constructForMetrics)
                    _metrics.LogItem("MiteVel", "CPUAvailable", newstr.Trim());

                    // Third and last "check" row.
                    AddRecord("CPUAvailable", _vcCommon.ReadResourceValue("PELVOVANResource", "CPUAvailable"),
                                        oldstr.Trim() + "%", newstr.Trim() + "%", pctstr.Trim());
                }
            }
            catch
            {
                // do nothing
            }

            // Top CPU users in the recent window, written under "busyproc". A null _intervalsecond
            // or any other failure lands in the catch.
            try
            {
                // 100 metrics - most CPU intensive
                // new version - use intervalsecond and remove part from intervalfirst
                WriteProcessList(_intervalsecond.AllIntenseProcesses(), "busyproc", constructForMetrics);
            }
            catch
            {
                // Fallback entry in the same shape that WriteProcessList writes for an empty list.
                XMLWrapper wrapper = _report.NewChild("busyproc", "");
                wrapper.AddAttribute("HelpTopic", "MostCPUIntensivePrograms");
                wrapper.AddAttribute("Name", _vcCommon.ReadResourceValue("PELVOVANResource", "notAvailable"));
            }

            // The most-launched section and its metrics share this try, so a metrics failure adds
            // a fallback child after a list that was already written.
            try
            {
                // 101 metrics - most invocations
                // new version - use intervalsecond
                WriteMostLaunchProcess(_intervalsecond.IntenseProcesses());

                // The metrics copy is built separately and is ranked by runtime, not by
                // invocations.
                if (constructForMetrics)
                {

                    // IntenseProcesses is called a second time here, not reused from the call
                    // above.
                    SampleProcess[] processArray = _intervalsecond.IntenseProcesses();
                    // The key joins name, invocations and rounded minutes with "|". Dictionary.Add
                    // throws on a duplicate key, which ends this loop and lands in the catch
                    // below.
                    Dictionary<string, int> processDictionary = new Dictionary<string, int>();
                    for (int i = 0; i < processArray.Length; i++)
                    {
                        // Entries without a main module are skipped because the key needs the
                        // module name.
                        if (processArray[i].MainModule == null)
                        {
                            continue;
                        }
                        // The value is the runtime rounded to whole minutes, which is what the
                        // sort below ranks by.
                        processDictionary.Add(processArray[i].MainModule.Name + "|" + processArray[i].nInvocations + "|" + Math.Round(processArray[i].Runtime.TotalMinutes), (int)Math.Round(processArray[i].Runtime.TotalMinutes));
                    }

                    // Sorted by rounded minutes, highest first. All entries are logged, not just
                    // the top six used in the report.
                    List<KeyValuePair<string, int>> processList = SortDictionary(processDictionary);
                    foreach (KeyValuePair<string, int> item in processList)
                    {
                        _metrics.LogItem("MiteVel", "FrequentlyUsedApps", item.Key);
                    }                    
                }
            }
            catch
            {
                // The "not available" entry the report shows when this section fails.
                XMLWrapper wrapper = _report.NewChild("mostInv", "");
                wrapper.AddAttribute("HelpTopic", "MostFrequentlyUsedApplications");
                wrapper.AddAttribute("Name", _vcCommon.ReadResourceValue("PELVOVANResource", "notAvailable"));
            }

            // Background processes are handled by the same writer as "busyproc", including the
            // ignore list and the metrics logging.
            try
            {
                // 105 metrics - most CPU intensive background
                // new version - use intervalsecond
                WriteProcessList(_intervalsecond.BackgroundProcesses(), "mostBusyBack", constructForMetrics);
            }
            catch
            {
                // Mirrors the empty-list output of WriteProcessList for "mostBusyBack".
                XMLWrapper wrapper = _report.NewChild("mostBusyBack", "");
                wrapper.AddAttribute("HelpTopic", "MostIntensiveBackgroundPrograms");
                wrapper.AddAttribute("Name", _vcCommon.ReadResourceValue("PELVOVANResource", "notAvailable"));
            }

            // Event Log
            try
            {
                // The first-boot time is stored in the registry as text and read back with the
                // en-US culture.
                string strFirstBoot = VCCommonFunc.GetRegistryValue("FirstBoot");
                if (String.IsNullOrEmpty(strFirstBoot))
                {
                    DateTime firstBoot = DateTime.Now;
                    // The format is year/month/day hour:minute:second with two-digit fields, which
                    // Convert.ToDateTime reads back under _culture.
                    String strReg = String.Format("{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", firstBoot.Year, firstBoot.Month, firstBoot.Day, firstBoot.Hour, firstBoot.Minute, firstBoot.Second);
                    VCCommonFunc.SetRegistryValue("FirstBoot", strReg);
                    // When FirstBoot was just written, the rest of this call uses the current time
                    // as the first boot, in the form just written.
                    strFirstBoot = strReg;
                }

                // Stays at its default value if parsing fails. The shutdown section below also
                // uses this date.
                DateTime eFirstDate = new DateTime();
                TimeSpan eFirstAvg = new TimeSpan();
                int totalCutEventLog = 0;
                int totalCutEventLog2 = 0;

                // A failed parse or query falls back to averaging over all boot events.
                try
                {
                    // The baseline is the average boot time over the day leading up to the
                    // recorded first boot.
                    eFirstDate = Convert.ToDateTime(strFirstBoot, _culture);
                    eFirstAvg = GetAvgTime(eFirstDate.AddDays(-1), eFirstDate, "100", ref totalCutEventLog);
                    // TotalSeconds printed as "0" means an average of exactly zero, which
                    // GetAvgTime returns when no event fell in the range.
                    if (eFirstAvg.TotalSeconds.ToString() == "0")
                    {
                        eFirstAvg = GetAvgTimeAll("100", ref totalCutEventLog);
                    }
                }
                catch
                {
                    // The fallback also resets totalCutEventLog, because GetAvgTimeAll zeroes it
                    // before counting.
                    eFirstAvg = GetAvgTimeAll("100", ref totalCutEventLog);
                }

                // BootTime is added before its attributes are computed, so a later exception
                // leaves a partial BootTime node in the report.
                XMLWrapper e = _report.NewChild("BootTime", "");
                // totalCutEventLog2 receives the number of boots in the last 30 days that were
                // left out for being over 10 minutes.
                TimeSpan eAvg = GetAvgTime(DateTime.Now.AddDays(-30), DateTime.Now, "100", ref totalCutEventLog2);
                e.AddAttribute("HelpTopic", "WindowsStartupTime");
                // Only the Minutes and Seconds parts are shown. GetAvgTime drops events over
                // 600000 ms, so averages stay under ten minutes and the Hours part is zero.
                e.AddAttribute("time", eAvg.Minutes + " " + _vcCommon.ReadResourceValue("PELVOVANResource", "minutes") + " " + eAvg.Seconds + " " + _vcCommon.ReadResourceValue("PELVOVANResource", "seconds"));
                e.AddAttribute("first", eFirstAvg.Minutes + " " + _vcCommon.ReadResourceValue("PELVOVANResource", "minutes") + " " + eFirstAvg.Seconds + " " + _vcCommon.ReadResourceValue("PELVOVANResource", "seconds"));

                if (constructForMetrics)
                {
                    // Metrics get total seconds plus how many events were cut, so that values
                    // averaged over few events can be recognized.
                    _metrics.LogItem("MiteVel", "InitialStartupTime", eFirstAvg.TotalSeconds.ToString());
                    _metrics.LogItem("MiteVel", "InitialStartupTimeCutoff", totalCutEventLog.ToString());
                    _metrics.LogItem("MiteVel", "StartupTime", eAvg.TotalSeconds.ToString());
                    _metrics.LogItem("MiteVel", "StartupTimeCutoff", totalCutEventLog2.ToString());
                }

                // Positive when recent boots are slower than the baseline.
                TimeSpan tDiff = eAvg.Subtract(eFirstAvg);
                // Exactly one of the three thresholds matches: under 30 s gives "0", 30 to under
                // 90 s gives "1", 90 s or more gives "2". Example: 95 s now against 40 s first is
                // 55 s, so "1". A faster boot gives a negative difference and "0".
                if (tDiff.TotalSeconds < 30)
                {
                    e.AddAttribute("result", "0");
                }

                if (tDiff.TotalSeconds >= 30 && tDiff.TotalSeconds < 90)
                {
                    e.AddAttribute("result", "1");
                }

                if (tDiff.TotalSeconds >= 90)
                {
                    e.AddAttribute("result", "2");
                }

                // e is reused for each new section; every NewChild adds a sibling under _report.
                e = _report.NewChild("ShutdownTime", "");
                e.AddAttribute("HelpTopic", "WindowsShutdownTime");
                // Reuses totalCutEventLog2. GetAvgTime zeroes it before counting, so the boot
                // cutoff count is not carried over.
                TimeSpan sAvg = GetAvgTime(DateTime.Now.AddDays(-30), DateTime.Now, "200", ref totalCutEventLog2);
                // Same baseline window as for boot time, using event id "200". GetAvgTime picks
                // the duration field with that id.
                TimeSpan sFirstAvg = GetAvgTime(eFirstDate.AddDays(-1), eFirstDate, "200", ref totalCutEventLog);
                // The same zero check and whole-log fallback as for boot time.
                if (sFirstAvg.TotalSeconds.ToString() == "0")
                {
                    sFirstAvg = GetAvgTimeAll("200", ref totalCutEventLog);
                }
                // Shutdown times are shown in the same minutes-and-seconds form as boot times.
                e.AddAttribute("time", sAvg.Minutes + " " + _vcCommon.ReadResourceValue("PELVOVANResource", "minutes") + " " + sAvg.Seconds + " " + _vcCommon.ReadResourceValue("PELVOVANResource", "seconds"));
                e.AddAttribute("first", sFirstAvg.Minutes + " " + _vcCommon.ReadResourceValue("PELVOVANResource", "minutes") + " " + sFirstAvg.Seconds + " " + _vcCommon.ReadResourceValue("PELVOVANResource", "seconds"));

                if (constructForMetrics)
                {
                    // Mirrors the four boot metrics, with the shutdown cutoff counts.
                    _metrics.LogItem("MiteVel", "InitialShutdownTime", sFirstAvg.TotalSeconds.ToString());
                    _metrics.LogItem("MiteVel", "InitialShutdownTimeCutoff", totalCutEventLog.ToString());
                    _metrics.LogItem("MiteVel", "ShutdownTime", sAvg.TotalSeconds.ToString());
                    _metrics.LogItem("MiteVel", "ShutdownTimeCutoff", totalCutEventLog2.ToString());
                }

                // Same three bands as for boot time, applied to the shutdown difference.
                tDiff = sAvg.Subtract(sFirstAvg);
                if (tDiff.TotalSeconds < 30)
                {
                    e.AddAttribute("result", "0");
                }

                if (tDiff.TotalSeconds >= 30 && tDiff.TotalSeconds < 90)
                {
                    e.AddAttribute("result", "1");
                }

                if (tDiff.TotalSeconds >= 90)
                {
                    e.AddAttribute("result", "2");
                }

                // App Startup
                e = _report.NewChild("TotalStartupApp", "");
                e.AddAttribute("HelpTopic", "TotalStartupApplications");
                // StartupProgramCount throws on a WMI failure. That ends this try, and the
                // remaining sections are not written.
                e.AddAttribute("apps", StartupProgramCount().ToString());

                // 30 day crash Application Error
                e = _report.NewChild("TotalCrashApp", "");
                // The crash counts below become attributes of this one node.
                e.AddAttribute("HelpTopic", "ApplicationFailures");

                // 30 day
                _crashList = new List<string>();               
                // _crashList is shared state: GetCrashList and GetWindowsCrashList append to it, so
                // it must be new or cleared before each count.
                GetCrashList(DateTime.Now.AddDays(-30), DateTime.Now);
                // errcountNow is kept for the difference below, because the list is cleared for
                // the next count.
                int errcountNow = _crashList.Count;
                e.AddAttribute("crashNow", _crashList.Count.ToString());

                // 60 day
                _crashList.Clear();
                // The earlier window runs from 60 to 30 days ago, with both ends taken from the
                // same DateTime.Now.
                DateTime st = DateTime.Now.AddDays(-60);
                DateTime et = DateTime.Now; 
                // GetCrashList runs its wevtutil query again for this window instead of reusing
                // the first query's output.
                GetCrashList(st, et.AddDays(-30));
                int errcountBefore = _crashList.Count;
                e.AddAttribute("crashBefore", _crashList.Count.ToString());               

                // Positive means more application crashes in the last 30 days than in the 30 days
                // before.
                e.AddAttribute("crashDiff", Convert.ToString(errcountNow - errcountBefore));

                // WindowsFailure
                e = _report.NewChild("TotalWindowCrash", "");
                // The list is cleared again so the Windows failure count does not include
                // application crashes.
                e.AddAttribute("HelpTopic", "WindowsFailures");
                _crashList.Clear();
                // Counts level-2 System events with id 1003. When none fall in range,
                // GetWindowsCrashList counts minidump files instead.
                GetWindowsCrashList(DateTime.Now.AddDays(-30), DateTime.Now, "1003");
                errcountNow = _crashList.Count;
                e.AddAttribute("crashNow", _crashList.Count.ToString());
                if (constructForMetrics)
                {
                    // Only the current 30-day Windows failure count is logged; no earlier window
                    // is computed.
                    _metrics.LogItem("MiteVel", "WindowsFailure", errcountNow.ToString());
                }

                // Called whether or not constructForMetrics is set, so it also runs after plain
                // report builds.
                _metrics.UpdateMetrics();
                return _report;
            }
            catch 
            {                
                // On any failure in the event log sections, the partly built report is returned
                // without UpdateMetrics being called.
                return _report;
            }
        }

        // compute change of values between 2 intervals
        private void FormatRow(double oldval, int oldconf,
                    double newval, int newconf,
                    out string oldstr, out string newstr, out string pctstr)
        {
            // A confidence below 1 means the value is not shown and is replaced by "0".
            if (oldconf < 1)
            {
                oldstr = "0";
            }
            else
            {
                // Two decimals, right-aligned to width 6: 3.5 becomes "  3.50". Callers trim the
                // padding.
                oldstr = String.Format("{0,6:F2}", oldval);
            }

            if (newconf < 1)
            {
                newstr = "0";
            }
            else
            {
                newstr = String.Format("{0,6:F2}", newval);
            }

            double changeval;
            // The change is shown only when both sides are valid; otherwise it is "0".
            if (oldconf < 1 || newconf < 1)
            {
                pctstr = "0";
                return;
            }

            // The relative change is (new - old) / old. Example: old 2.0 and new 2.5 give 0.25,
            // printed as "    25".
            if (oldval != 0.0)
            {
                changeval = (newval - oldval) / oldval;
            }
            else
            {
                // With a zero old value, new itself is treated as the fraction, so 0 to 2.5 gives
                // "250".
                changeval = newval;
            }

            // Whole percent with no decimals, padded to width 6.
            pctstr = String.Format("{0,6:F0}", changeval * 100.0);
        }

        /// <summary>
        /// Writes the top six entries of a process list under sectionName, ranked by busy time.
        /// Only "busyproc" and "mostBusyBack" get a HelpTopic attribute; other section names are
        /// written without one.
        /// </summary>
        private void WriteProcessList(SampleProcess[] blist, string sectionName, bool constructForMetrics)
        {
            Dictionary<string, int> dataDic = new Dictionary<string, int>();
            string keyName;

            foreach (SampleProcess procRef in blist)
            {
                // The match ignores case because both the ignore list and the module name are
                // lower-cased.
                if (procRef.MainModule != null && procRef.MainModule.Name != null && _ignoreList != null)
                {
                    if (_ignoreList.Contains(procRef.MainModule.Name.ToLower()))
                    {
                        continue;
                    }
                }

                // Metrics are logged for every process not on the ignore list that has a module
                // name, before the duplicate filter and the top-six cut below.
                if (constructForMetrics && procRef.MainModule != null && !String.IsNullOrEmpty(procRef.MainModule.Name))
                {
                    _metrics.LogItem("MiteVel", sectionName, procRef.MainModule.Name + "|" + procRef.nInvocations + "|" + Math.Round(procRef.Runtime.TotalMinutes));                    
                }

                // The description is preferred as the display name, with the module name as a
                // fallback. Entries with neither are skipped.
                if (!String.IsNullOrEmpty(procRef.ProcessDescription))
                {
                    keyName = procRef.ProcessDescription;
                }
                else if (procRef.MainModule != null && !String.IsNullOrEmpty(procRef.MainModule.Name))
                {
                    keyName = procRef.MainModule.Name;
                }
                else
                {
                    continue;
                }

                // Encoded so that markup and non-ASCII characters in names are written as entities
                // in the attribute.
                keyName = HtmlEncode(keyName);
                // The first entry with a given display name wins. Later entries with the same
                // name, and their busy time, are dropped rather than added together.
                if (keyName != null && !dataDic.ContainsKey(keyName))
                {
                    dataDic.Add(keyName, Convert.ToInt32(procRef.Busytime));
                }
            }

            // sort
            if (dataDic.Count == 0)
            {
                // An empty result still writes one child, so the section is never missing from the
                // report.
                XMLWrapper wrapper = _report.NewChild(sectionName, "");
                if (sectionName.Equals("busyproc"))
                {
                    wrapper.AddAttribute("HelpTopic", "MostCPUIntensivePrograms");
                }
                else if (sectionName.Equals("mostBusyBack"))
                {
                    wrapper.AddAttribute("HelpTopic", "MostIntensiveBackgroundPrograms");
                }
                wrapper.AddAttribute("Name", _vcCommon.ReadResourceValue("PELVOVANResource", "notAvailable"));
                return;            
            }

            // Sorted highest busy time first. Ties come out in no fixed order because List.Sort is
            // not stable.
            List<KeyValuePair<string, int>> sortedList = SortDictionary(dataDic);
            int count = 0;
            foreach (KeyValuePair<string, int> data in sortedList)
            {
                // The count limits output to the first six sorted entries.
                if (count >= 6)
                {
                    break;
                }
                XMLWrapper wrapper = _report.NewChild(sectionName, "");
                if (sectionName.Equals("busyproc"))
                {
                    wrapper.AddAttribute("HelpTopic", "MostCPUIntensivePrograms");
                }
                else if (sectionName.Equals("mostBusyBack"))
                {
                    wrapper.AddAttribute("HelpTopic", "MostIntensiveBackgroundPrograms");
                }
                wrapper.AddAttribute("Name", data.Key);
                // Busy time is written as an integer string.
                wrapper.AddAttribute("BusyTime", data.Value.ToString());
                count++;
            }
        }

        /// <summary>
        /// Each call adds one "check" child: Result1 holds the old window, Result2 the new one, and
        /// Result3 the percent change.
        /// </summary>
        private void AddRecord(string name, string task, string oldstr, string newstr, string changestr)
        {
            XMLWrapper wrapper = _report.NewChild("check", "");
            wrapper.AddAttribute("HelpTopic", name);
            wrapper.AddAttribute("Task", task);
            wrapper.AddAttribute("Result1", oldstr);
            wrapper.AddAttribute("Result2", newstr);
            wrapper.AddAttribute("Result3", changestr);
        }

        /// <summary>
        /// Same naming and duplicate rules as WriteProcessList, ranked by invocation count. It does
        /// not use the ignore list and logs no metrics.
        /// </summary>
        private void WriteMostLaunchProcess(SampleProcess[] blist)
        {
            Dictionary<string, int> dataDic = new Dictionary<string, int>();
            string keyName;

            foreach (SampleProcess procRef in blist)
            {
                if (!String.IsNullOrEmpty(procRef.ProcessDescription))
                {
                    keyName = procRef.ProcessDescription;
                }
                else if (procRef.MainModule != null && !String.IsNullOrEmpty(procRef.MainModule.Name))
                {
                    keyName = procRef.MainModule.Name;
                }
                else
                {
                    continue;
                }
                // HtmlEncode never returns null, so the null half of the check below does not
                // filter anything out.
                keyName = HtmlEncode(keyName);
               
                if (keyName != null && !dataDic.ContainsKey(keyName))
                {
                    // As in WriteProcessList, only the first entry with a given name is counted.
                    dataDic.Add(keyName, Convert.ToInt32(procRef.nInvocations));
                }
                
            }

            // sort
            
            List<KeyValuePair<string, int>> sortedList = SortDictionary(dataDic);
            int count = 0;
            
            // Checked after sorting; sorting an empty list does nothing, so the order is harmless.
            if (dataDic.Count == 0)
            {
                XMLWrapper wrapper = _report.NewChild("mostInv", "");
                wrapper.AddAttribute("HelpTopic", "MostFrequentlyUsedApplications");
                wrapper.AddAttribute("Name", _vcCommon.ReadResourceValue("PELVOVANResource", "notAvailable"));
                return;
            }
            
            foreach (KeyValuePair<string, int> data in sortedList)
            {
                // Keeps the section to at most six applications.
                if (count >= 6)
                {
                    break;
                }
                XMLWrapper wrapper = _report.NewChild("mostInv", "");
                wrapper.AddAttribute("HelpTopic", "MostFrequentlyUsedApplications");
                wrapper.AddAttribute("Name", data.Key);
                wrapper.AddAttribute("Invocation", data.Value.ToString());
                count++;
            }
        }

        // html encoding - non-ASCII characters become numeric entities
        public string HtmlEncode(string text)
        {
            // Null and empty input both return an empty string.
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            // HttpUtility first escapes markup characters such as ampersand, angle brackets and
            // quotes. The loop below then handles what remains above ASCII.
            char[] chars = HttpUtility.HtmlEncode(text).ToCharArray();

            // The builder starts with 10% spare room, because entities are longer than the
            // characters they replace.
            StringBuilder result = new StringBuilder(text.Length + (int)(text.Length * 0.1));

            foreach (char c in chars)
            {

                int value = Convert.ToInt32(c);

                // Every UTF-16 unit above 127 becomes a decimal entity, so "é" becomes "&#233;". A
                // surrogate pair produces two entities.
                if (value > 127)
                {
                    // Example: a character with code 233 becomes "&#233;". Characters 127 and
                    // below are copied as they are.
                    result.AppendFormat("&#{0};", value);
                }
                else
                {
                    result.Append(c);
                }

            }

            return result.ToString();
        }

        /// <summary>
        /// Adds one entry to _crashList for each matching event and never clears the list, so
        /// callers must clear it first.
        /// </summary>
        public void GetWindowsCrashList(DateTime start, DateTime end, string id)
        {
            try
            {
                // get the bucket ids of system errors with the given event id
                string filter = "qe System /rd:true /f:xml /q:*[System[(Level=2)][(EventID=" + id + ")]]";
                // The false flag makes no difference, since LaunchProgram reads all output in both
                // cases.
                string ret = LaunchProgram("wevtutil", filter, "", false);

                // wevtutil prints a sequence of Event elements with no single root. Wrapping them
                // makes the text one well-formed document.
                ret = "<rootNode>" + ret + "</rootNode>";

                XMLWrapper xml = new XMLWrapper();
                xml.LoadXml(ret);
                int numEvents = xml.NumChildren;
                string stTmp = string.Empty;

                for (int i = 0; i < numEvents; i++)
                {
                    XMLWrapper node = xml.GetChild(i);

                    // FirstChild2 and GetChild2(5) must land on the node carrying the SystemTime
                    // attribute. Any event shaped differently fails in the inner try and is
                    // skipped.
                    if (node.FirstChild2())
                    {
                        if (node.GetChild2(5))   // index of SystemTime
                        {
                            try
                            {
                                stTmp = node.GetAttrValue("SystemTime");
                                // Keeping the first 10 characters leaves "yyyy-MM-dd", so the
                                // event time becomes midnight of its day.
                                stTmp = stTmp.Remove(10);
                                DateTime sTime = DateTime.ParseExact(stTmp, "yyyy-MM-dd", _culture);

                                // Because of the midnight cut, events on the day of start are left
                                // out when start has a time of day, while events on the day of end
                                // are kept.
                                if (start <= sTime && sTime <= end)
                                {
                                    // From the time node it steps up to the parent and on to the
                                    // next sibling. The content of that sibling's first child is
                                    // recorded.
                                    node = node.GetParent();
                                    node = node.NextSibling();
                                    _crashList.Add(node.GetChildContentByIndex(0)); // first index is bucket ID
                                }
                            }
                            catch
                            {
                                // do nothing
                            }
                        }
                    }
                }
                // With no matching event, the creation times of minidump files in the window are
                // counted instead. A missing folder throws into the outer catch, which leaves the
                // count at zero.
                if(_crashList.Count == 0)
                {
                    DirectoryInfo directory = new DirectoryInfo(@"c:\windows\minidump");
                    FileInfo[] files = directory.GetFiles("*.*");
                    foreach (FileInfo file in files)
                    {
                        if (start <= file.CreationTime && file.CreationTime <= end)
                        {
                            _crashList.Add(file.CreationTime.ToString());
                        }
                    }
                }
            }
            catch
            {
                // do nothing
            }

        }

        // return average time from EventLog, xmlstring
        public TimeSpan GetAvgTime(DateTime start, DateTime end, string id, ref int totalCutEventLog)
        {
            // The average is in milliseconds and stays 0 when no event matches or the query fails.
            int nAvg = 0;
            try
            {
                // Boot and shutdown durations come from the Diagnostics-Performance operational
                // log, filtered by event id.
                string filter = "qe Microsoft-Windows-Diagnostics-Performance/Operational /rd:true /f:xml /q:*[System[(EventID=" + id + ")]]";
                string ret = LaunchProgram("wevtutil", filter, "", false);

                ret = "<rootNode>" + ret + "</rootNode>";

                XMLWrapper xml = new XMLWrapper();
                xml.LoadXml(ret);

                // SaveXml writes the loaded event document out to a fixed file on every call.
                xml.SaveXml(@"c:\test.xml");
                int numEvents = xml.NumChildren;

                int sum = 0;
                int count = 0;
                string stTmp = string.Empty;
                string stTime = string.Empty;
                int index = 0;

                // The duration field is the child at index 5 for id "100" and at index 3 for id
                // "200". Any other id reads index 0.
                if (id == "100")
                {
                    index = 5;
                }
                else if (id == "200")
                {
                    index = 3;
                }
                int nTotal;
                // Reset at the start, so the count covers only this call. The caller's variable is
                // overwritten even when the query returns nothing.
                totalCutEventLog = 0;
                for (int i = 0; i < numEvents; i++)
                {
                    XMLWrapper node = xml.GetChild(i);

                    // LastChild2 positions on the event's last child. Its child 1 holds the date
                    // and the child at index holds the duration.
                    if (node.LastChild2())
                    {
                        try
                        {
                            // The date is cut to its first 10 characters, with the same midnight
                            // effect as in GetWindowsCrashList.
                            stTmp = node.GetChildContentByIndex(1);
                            stTmp = stTmp.Remove(10);
                            DateTime sTime = DateTime.ParseExact(stTmp, "yyyy-MM-dd", _culture);

                            if (start <= sTime && sTime <= end)
                            {
                                stTime = node.GetChildContentByIndex(index);
                                nTotal = int.Parse(stTime);
                                // Durations over 600000 ms (10 minutes) are counted as cut and
                                // left out of the average.
                                if (nTotal > 600000)
                                {
                                    totalCutEventLog = totalCutEventLog + 1;
                                }
                                else
                                {                                 
                                    sum = sum + nTotal;                                 
                                    count++;
                                }
                            }
                        }
                        catch
                        {
                            // do nothing
                        }
                    }
                }

                if (count != 0)
                {
                    // Integer division truncates: 40000, 41000 and 42001 sum to 123001, which
                    // divided by 3 gives 41000 ms.
                    nAvg = sum / count;
                }

            }
            catch
            {
                // do nothing
            }

            return TimeSpan.FromMilliseconds(nAvg);
        }

        /// <summary>
        /// Same parsing, field choice and 10-minute cutoff as GetAvgTime, but over every event in
        /// the log with no date filter. Used as the baseline fallback.
        /// </summary>
        private TimeSpan GetAvgTimeAll(string ID, ref int totalCutEventLog)
        {
            int nAvg = 0;
            try
            {
                string filter = "qe Microsoft-Windows-Diagnostics-Performance/Operational /rd:true /f:xml /q:*[System[(EventID=" + ID + ")]]";
                string ret = LaunchProgram("wevtutil", filter, "", false);

                ret = "<rootNode>" + ret + "</rootNode>";

                XMLWrapper xml = new XMLWrapper();
                xml.LoadXml(ret);
                int numEvents = xml.NumChildren;

                int sum = 0;
                int count = 0;
                string stTime = string.Empty;
                int index = 0;

                if (ID == "100")
                {
                    index = 5;
                }
                else if (ID == "200")
                {
                    index = 3;
                }
                int nTotal;
                // Reset here too, so after a fallback the caller's count reflects the whole log.
                totalCutEventLog = 0;
                for (int i = 0; i < numEvents; i++)
                {
                    XMLWrapper node = xml.GetChild(i);

                    if (node.LastChild2())
                    {
                        try
                        {
                            stTime = node.GetChildContentByIndex(index);
                            nTotal = int.Parse(stTime);
                            if (nTotal > 600000)
                            {
                                totalCutEventLog = totalCutEventLog + 1;
                            }
                            else
                            {
                                sum = sum + nTotal;
                                count++;
                            }
                        }
                        catch
                        {
                            // do nothing
                        }
                    }
                }

                if (count != 0)
                {
                    // The same truncating integer average as in GetAvgTime.
                    nAvg = sum / count;
                }

            }
            catch
            {
                // do nothing
            }

            return TimeSpan.FromMilliseconds(nAvg);
        }

        // return number of apps on startup
        private int StartupProgramCount()
        {
            int numStartup = 0;

            // Counts Win32_StartupCommand instances through WMI. Exceptions are not caught here
            // and go to the caller.
            using (ManagementClass mc = new ManagementClass("Win32_StartupCommand"))
            {
                ManagementObjectCollection objectCollection = mc.GetInstances();
                numStartup = objectCollection.Count;
            }

            return numStartup;
        }

        // return apps crash list
        public void GetCrashList(DateTime start, DateTime end)
        {
            // nRet only numbers the matching entries. It is not returned.
            int nRet = 0;
            try
            {
                // Application log events with id 1001. The provider check below narrows them to
                // Windows Error Reporting.
                string filter = "qe Application /rd:true /f:xml /q:*[System[EventID=1001]]";
                string ret = LaunchProgram("wevtutil", filter, "", false);

                ret = "<rootNode>" + ret + "</rootNode>";

                XMLWrapper xml = new XMLWrapper();
                // If the output does not load as XML, nothing is added.
                if (xml.LoadXml(ret))
                {
                    XMLWrapper aNode = xml.FirstChild();
                    while (aNode != null)
                    {
                        try
                        {
                            XMLWrapper tmpNode = aNode.FindChild("System");

                            XMLWrapper tmpNode1 = tmpNode.FindChild("Provider");
                            string val = tmpNode1.GetAttrValue("Name");
                            // Id 1001 events from other providers are skipped.
                            if (val == "Windows Error Reporting")
                            {
                                tmpNode1 = tmpNode.FindChild("TimeCreated");
                                string tVal = tmpNode1.GetAttrValue("SystemTime");
                                // The guard skips Remove on short values. A value that is not a
                                // date still fails ParseExact, and that event is skipped.
                                if (tVal.Length > 10)
                                {
                                    tVal = tVal.Remove(10);
                                }
                                DateTime st = DateTime.ParseExact(tVal, "yyyy-MM-dd", _culture);

                                // Compared at day level, with the same midnight effect described
                                // in GetWindowsCrashList.
                                if (start <= st && st <= end)
                                { 
                                    if (_crashList != null)
                                    {
                                        // The entry is just a running index. Callers use only the
                                        // count of _crashList.
                                        _crashList.Add(nRet.ToString());
                                    }
                                    nRet++;
                                }
                            }
                        }
                        catch
                        {
                            // do nothing
                        }

                        // Moving to the next sibling happens outside the inner try, so an event
                        // that fails to parse does not stop the loop.
                        aNode = aNode.NextSibling();                       
                    }
                }
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// Returns a new list of the pairs, highest value first. The input dictionary is not
        /// changed.
        /// </summary>
        public static List<KeyValuePair<string, int>> SortDictionary(Dictionary<string, int> data)
        {
            List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>(data);

            list.Sort(delegate(KeyValuePair<string, int> first, KeyValuePair<string, int> second)
            {
                // Comparing second against first reverses the order, giving a descending sort.
                return second.Value.CompareTo(first.Value);
            });

            return list;
        }

        private bool LoadIgnoreList()
        {
            // Returns false when the file is missing or does not load, and then leaves the list
            // empty.
            bool bRet = true;
            _ignoreList = new List<string>();
            string filePath = VCPathManager.IgnoreListFilePath;
            if (!File.Exists(filePath))
            {
                bRet = false;
            }
            else
            {
                XMLWrapper files = new XMLWrapper();
                if (!files.LoadXmlFile(filePath))
                {
                    bRet = false;
                }
                else
                {
                    // GetRoot2 must run before the loop so that NumChildren and the index lookups
                    // refer to the root's children.
                    files.GetRoot2();
                    for (int i = 0; i < files.NumChildren; i++)
                    {
                        // Each entry is lower-cased and stored once, which WriteProcessList's
                        // case-insensitive match relies on.
                        if (!_ignoreList.Contains(files.GetChildContentByIndex(i).ToLower()))
                        {
                            _ignoreList.Add(files.GetChildContentByIndex(i).ToLower());
                        }
                    }
                }
            }

            return bRet;
        }    

        /// <summary>
        /// Packages the collected data for the last period days into a zipped, encrypted file in
        /// the data folder, and returns true when that file was written.
        /// </summary>
        private bool IntelPerf(int period)
        {         
            string tmpDir = VCPathManager.IntelDataFolderPath + @"\UpldReports";
            DirectoryInfo di = new DirectoryInfo(VCPathManager.IntelDataFolderPath); 
            // The new file's number is the count of existing .enc files, padded to three digits.
            // With 4 existing files the name is "performance.004.enc".
            int numEnc = di.GetFiles("*.enc").Length;
            string outFileName = "performance." + string.Format("{0:000}", numEnc) + ".enc";
            bool bRet = false;
            // The zip uses the same base name and is replaced by the encrypted file below.
            string tmpGzipOut = outFileName.Replace(".enc", ".zip");
            try
            {
                //this will be similar though we are only doing Intel Perf
                Analyzer.Interval last = CreateInterval(DateTime.Now.AddDays(-period), DateTime.Now, true);

                // create zip file if Intel data exist
                string[] xmlFileList = Directory.GetFiles(tmpDir, "*.*");

                if (xmlFileList.Length > 0)
                {
                    GZip gzip = new GZip();

                    // Only files directly in UpldReports are compressed, into the zip in the data
                    // folder.
                    GZipResult ret = gzip.Compress(tmpDir, "*.*", SearchOption.TopDirectoryOnly,
                        VCPathManager.IntelDataFolderPath, tmpGzipOut, true);

                    // The temporary folder is removed before the zip result is checked, so a
                    // failed compression still clears it.
                    Directory.Delete(tmpDir, true);
                    // The encrypted file is written only when compression reports no error, more
                    // than one file, and the zip exists.
                    if ((ret.ErrorValue == false) && (ret.FileCountValue > 1) && File.Exists(VCPathManager.IntelDataFolderPath + @"\" + tmpGzipOut))
                    {
                        Aes engine = Aes.CreateAESEncryptionObject();
                        byte[] byteArray = File.ReadAllBytes(VCPathManager.IntelDataFolderPath + @"\" + tmpGzipOut);
                        // Each byte becomes one char from 0 to 255, so the string holds one
                        // character per byte of the zip.
                        StringBuilder tempStr = new StringBuilder(byteArray.Length);
                        foreach (byte val in byteArray)
                        {
                            tempStr.Append((char)val); //The conversion for the bytes to a string may mess up while retyping it in the server enviroment
                        }
                        // Encrypt takes this string, and its result is written as the .enc file.
                        File.WriteAllText(VCPathManager.IntelDataFolderPath + @"\" + outFileName, engine.Encrypt(tempStr.ToString()));
                        // The plain zip is removed, so only the encrypted copy remains.
                        File.Delete(VCPathManager.IntelDataFolderPath + @"\" + tmpGzipOut);
                        bRet = true;
                    }
                }
            }
            catch
            {
                // do nothing
            }

            return bRet;
        }        

        private void DeleteMultipleFiles(string path, string pattern) 
        {
            // GetFiles errors, such as a missing directory, go to the caller. Only failures on
            // single files are ignored.
            DirectoryInfo di = new DirectoryInfo(path);
            FileInfo[] fileInfos = di.GetFiles(pattern);
            foreach (FileInfo fi in fileInfos) {
                try {
                    fi.Delete();
                } catch {
                    // ignore
                }
            }   
        }

        /// <summary>
        /// Builds an interval over start to stop, then clears XML, plist and tdt files from the
        /// data folder. With write set to true, the dtree and upload saves are switched off and
        /// real machine information is gathered.
        /// </summary>
        private Analyzer.Interval CreateInterval(DateTime start, DateTime stop, bool write)
        {           
            //need a system info object
            string model = string.Empty;
            string guid = string.Empty;
            string cpu = string.Empty;
            string speed = string.Empty;

            //make configuration information object
            dtConfigInfo dtInfo = new dtConfigInfo(write? dtConfigInfo.SaveDtreeFlag.SaveDtreeOff : dtConfigInfo.SaveDtreeFlag.SaveDtree,
                write? dtConfigInfo.SaveForUploadFlag.SaveForUploadOff : dtConfigInfo.SaveForUploadFlag.SaveForUploadOn,
                dtConfigInfo.SaveAsPreviousFlag.SaveAsPreviousOn,
                "");

            if (write)
            {
                // Machine model, guid, CPU and speed are filled only when write is true. Otherwise
                // they stay empty strings.
                _vcCommon.GetPELVOVANInfo(ref model, ref guid, ref cpu, ref speed);
            }

            dtInfo.SaveDatForUpload = dtConfigInfo.SaveDatForUploadFlag.SaveDatForUploadIgnore;
            dtInfo.RequestPeerRept = dtConfigInfo.RequestPeerReptFlag.RequestPeerReptIgnore;
            string firstBoot = VCCommonFunc.GetRegistryValue("FirstBoot");
            // The guid fills two of the six fields, and the first-boot time is read from the
            // registry.
            dtSysInfo dtSys = new dtSysInfo(model, guid, guid, cpu, speed, firstBoot);

            // make intervals object (used only for encrypted file)
            Analyzer.Interval checklist = new Analyzer.Interval(VCPathManager.IntelDataFolderPath, start, stop,
                                        dtInfo, dtSys);

            // just in case
            DeleteMultipleFiles(VCPathManager.IntelDataFolderPath, "*.xml");
            DeleteMultipleFiles(VCPathManager.IntelDataFolderPath, "*.plist");
            DeleteMultipleFiles(VCPathManager.IntelDataFolderPath, "*.tdt");

            return checklist;
        }

        public void GetPELVOVANInfo(ref string modelName, ref string guid, ref string cpu, ref string speed)
        {
            // Forwards to the resource helper, which fills all four values through ref parameters.
            _vcCommon.GetPELVOVANInfo(ref modelName, ref guid, ref cpu, ref speed);
        }

        public void TmrMetrics_Procedure(int period) 
        {
            // The bool result of IntelPerf is discarded, so callers cannot tell whether a file was
            // written.
            IntelPerf(period);        
        }

        public void AddUnResolvedBIdsToMetrics()
        {
            // The crash list fills _crashList, which must already exist or nothing is recorded.
            GetCrashList(DateTime.Now.AddDays(-30), DateTime.Now);
            // Logs the Windows Error Reporting entries from the same 30 days, one metrics item
            // each.
            AddBucketIdToMetricsFile(DateTime.Now.AddDays(-30), DateTime.Now);
            // The metrics are updated even when no crash was found.
            _metrics.UpdateMetrics();
        }

        public void Summarize()
        {
            // The summary runs only when the standby status setting equals 1.
            uint val;
            _vcSetting.GetSettingValue(VCOptionsSetting.SettingEnum.ENUM_STANDBYSTATUS, out val);
            if (val != 1)
            {
                return;
            }
            // Records whether this call stopped the collector, so both the success and the failure
            // path can restart it.
            bool bCollectorRunning = false;
            try
            {
                string strSummarizeDate = VCCommonFunc.GetRegistryValue("summarizeDate");
                // first time
                if (String.IsNullOrEmpty(strSummarizeDate))
                {
                    // The first run only records the current time, so no summary happens until at
                    // least seven days later.
                    DateTime firstBoot = DateTime.Now;
                    String strReg = String.Format(_culture, "{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", firstBoot.Year, firstBoot.Month, firstBoot.Day, firstBoot.Hour, firstBoot.Minute, firstBoot.Second);
                    VCCommonFunc.SetRegistryValue("summarizeDate", strReg);
                }
                else
                {
                    // A summary is due once seven days have passed since the stored date. Example:
                    // a stored date seven days and one hour ago qualifies.
                    if (Convert.ToDateTime(strSummarizeDate, _culture).AddDays(7) <= DateTime.Now)
                    {
                        if (IsCollectorRunning())
                        {
                            bCollectorRunning = true;
                            // The collector is stopped while the interval is built and saved.
                            ToggleCollector(false);
                        }

                        // The interval covers the stored date up to now, with write set to false,
                        // so machine information stays empty.
                        Analyzer.Interval summarizeinterval = CreateInterval(Convert.ToDateTime(strSummarizeDate, _culture), DateTime.Now, false);
                        // Analyzer.Summarize.saveInterval writes the summary into the data folder.
                        Analyzer.Summarize.saveInterval(summarizeinterval, VCPathManager.IntelDataFolderPath, true);
                       
                        DateTime firstBoot = DateTime.Now;
                        String strReg = String.Format(_culture, "{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", firstBoot.Year, firstBoot.Month, firstBoot.Day, firstBoot.Hour, firstBoot.Minute, firstBoot.Second);
                        // The date is moved forward before the cleanup, so a failed cleanup does
                        // not trigger another summary right away.
                        VCCommonFunc.SetRegistryValue("summarizeDate", strReg);
                        //time saving summary data (*.dat) and delete regular Intel data (*.xml) after finishing
                        try
                        {
                            // The .dat and then the .xml files in the data folder are deleted; a
                            // failure stops the remaining deletions without affecting the rest.
                            string[] summaryFileList = Directory.GetFiles(VCPathManager.IntelDataFolderPath, "*.dat");

                            foreach (string file in summaryFileList)
                            {
                                File.Delete(file);
                            }

                            summaryFileList = Directory.GetFiles(VCPathManager.IntelDataFolderPath, "*.xml");

                            foreach (string file in summaryFileList)
                            {
                                File.Delete(file);
                            }
                        }
                        catch
                        {
                            // do nothing
                        }
                        // Only a collector that was running before the summary is started again.
                        if (bCollectorRunning)
                        {
                            ToggleCollector(true);
                        }
                    }
                }
            }
            catch
            {
                // reset the date for next saving summary data
                DateTime firstBoot = DateTime.Now;
                // On failure the date is still reset, so the next attempt waits another seven
                // days.
                String strReg = String.Format(_culture, "{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", firstBoot.Year, firstBoot.Month, firstBoot.Day, firstBoot.Hour, firstBoot.Minute, firstBoot.Second);
                VCCommonFunc.SetRegistryValue("summarizeDate", strReg);
                // A collector stopped for the summary runs again.
                if (bCollectorRunning)
                {
                    ToggleCollector(true);
                }
            }

        }

        /// <summary>
        /// Scans the same Windows Error Reporting events as GetCrashList, but logs the first
        /// EventData value of each matching event to "UnresolvedIssues", with its timestamp.
        /// </summary>
        private void AddBucketIdToMetricsFile(DateTime start, DateTime end)
        {
            try
            {
                string filter = "qe Application /rd:true /f:xml /q:*[System[EventID=1001]]";
                string ret = LaunchProgram("wevtutil", filter, "", false);

                ret = "<rootNode>" + ret + "</rootNode>";
                
                XMLWrapper xml = new XMLWrapper();
                if (xml.LoadXml(ret))
                {
                    XMLWrapper aNode = xml.FirstChild();
                    while (aNode != null)
                    {
                        try
                        {
                            XMLWrapper tmpNode = aNode.FindChild("System");

                            XMLWrapper tmpNode1 = tmpNode.FindChild("Provider");
                            string val = tmpNode1.GetAttrValue("Name");
                            if (val == "Windows Error Reporting")
                            {
                                tmpNode1 = tmpNode.FindChild("TimeCreated");
                                string tVal = tmpNode1.GetAttrValue("SystemTime");
                                // The full timestamp is parsed before it is cut to a date, so the
                                // logged value keeps the time of day. tmp.ToString uses the
                                // current culture, not _culture.
                                DateTime tmp = DateTime.Parse(tVal, _culture);
                                if (tVal.Length > 10)
                                {
                                    tVal = tVal.Remove(10);
                                }
                                // Only the date part is used for the window check, with the same
                                // midnight effect as in GetCrashList.
                                DateTime st = DateTime.ParseExact(tVal, "yyyy-MM-dd", _culture);

                                if (start <= st && st <= end)
                                {
                                    XMLWrapper eventData = aNode.FindChild("EventData");
                                    // The first EventData child is logged as the issue key. Empty
                                    // values are skipped.
                                    string strIssue = eventData.GetChildContentByIndex(0);
                                    if (!String.IsNullOrEmpty(strIssue))
                                    {
                                        // Each matching event adds a separate item, even when the
                                        // issue key repeats.
                                        _metrics.LogItem("UnresolvedIssues", strIssue, tmp.ToString());
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // do nothing
                        }
                        aNode = aNode.NextSibling();
                    }
                }
            }
            catch
            {
                // do nothing
            }
        }
    }
}
