// Stand-in for the analysis library of the performance sample collector (outside code that
// cannot be had here) and for the control of its collector service. It computes its answers
// from the sample files in the data folder it is given.
//
// Sample file format: every *.xml file in the folder whose root is <Samples> holds
//   <Sample Time="2026-12-01T10:00:00" DiskBytes="n" DiskSeconds="s" NetBytes="n" NetSeconds="s" Load="0.25">
//     <Process Name="app.exe" Description="App" Invocations="3" RuntimeMinutes="10" BusySeconds="40" Background="0" />
//   </Sample>
// Time is the sample's time; DiskBytes/NetBytes are the bytes moved while the disk or network
// was busy for DiskSeconds/NetSeconds; Load is the background CPU load (0 to 1); each Process is
// one program seen in the sample, with how often it started, how long it ran, how long it kept
// the processor busy, and whether it ran in the background.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.ServiceProcess;
using System.Xml;

namespace Analyzer
{
    public class ModuleInfo
    {
        public string Name;
    }

    /// <summary>
    /// One program over an interval: its samples added up.
    /// </summary>
    public class SampleProcess
    {
        public ModuleInfo MainModule = new ModuleInfo();
        public string ProcessDescription;
        public int nInvocations;
        public TimeSpan Runtime;
        public double Busytime;
        public bool Background;
    }

    /// <summary>
    /// The samples of a folder taken between start and stop.
    /// </summary>
    public class Interval
    {
        public class dtConfigInfo
        {
            public enum SaveDtreeFlag { SaveDtree, SaveDtreeOff }
            public enum SaveForUploadFlag { SaveForUploadOn, SaveForUploadOff }
            public enum SaveAsPreviousFlag { SaveAsPreviousOn, NearestDate }
            public enum SaveDatForUploadFlag { SaveDatForUploadIgnore }
            public enum RequestPeerReptFlag { RequestPeerReptIgnore }

            public SaveDatForUploadFlag SaveDatForUpload;
            public RequestPeerReptFlag RequestPeerRept;

            public dtConfigInfo(SaveDtreeFlag saveDtree, SaveForUploadFlag saveForUpload, SaveAsPreviousFlag saveAsPrevious, string path)
            {
            }
        }

        public class dtSysInfo
        {
            public dtSysInfo(string model, string guid, string machineGuid, string cpu, string speed, string firstBoot)
            {
            }
        }

        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        private readonly List<XmlElement> _samples = new List<XmlElement>();

        public DateTime Start { get; private set; }
        public DateTime Stop { get; private set; }

        public Interval(string folder, DateTime start, DateTime stop, dtConfigInfo config, dtSysInfo sys)
        {
            Start = start;
            Stop = stop;
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(folder, "*.xml"))
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.Load(file);
                }
                catch (XmlException)
                {
                    continue;
                }
                if (doc.DocumentElement.Name != "Samples")
                {
                    continue;
                }
                foreach (XmlElement sample in doc.DocumentElement.GetElementsByTagName("Sample"))
                {
                    DateTime time = DateTime.Parse(sample.GetAttribute("Time"), Invariant);
                    if (time >= start && time <= stop)
                    {
                        _samples.Add(sample);
                    }
                }
            }
        }

        private static double Number(XmlElement e, string name)
        {
            double value;
            return double.TryParse(e.GetAttribute(name), NumberStyles.Float, Invariant, out value) ? value : 0.0;
        }

        /// <summary>
        /// Bytes per busy second; quality is the number of samples behind it, at most 3.
        /// </summary>
        private double Bandwidth(string bytes, string seconds, ref int quality)
        {
            double totalBytes = 0, totalSeconds = 0;
            foreach (XmlElement s in _samples)
            {
                totalBytes += Number(s, bytes);
                totalSeconds += Number(s, seconds);
            }
            quality = totalSeconds > 0 ? Math.Min(_samples.Count, 3) : 0;
            return totalSeconds > 0 ? totalBytes / totalSeconds : 0.0;
        }

        public double DeliveredDiskBW(ref int quality)
        {
            return Bandwidth("DiskBytes", "DiskSeconds", ref quality);
        }

        public double DeliveredNetBW(ref int quality)
        {
            return Bandwidth("NetBytes", "NetSeconds", ref quality);
        }

        /// <summary>
        /// Average background CPU load of the samples (0 to 1).
        /// </summary>
        public double BackgroundLoad
        {
            get
            {
                double total = 0;
                foreach (XmlElement s in _samples)
                {
                    total += Number(s, "Load");
                }
                return _samples.Count > 0 ? total / _samples.Count : 0.0;
            }
        }

        private List<SampleProcess> Processes()
        {
            Dictionary<string, SampleProcess> byName = new Dictionary<string, SampleProcess>();
            foreach (XmlElement s in _samples)
            {
                foreach (XmlElement p in s.GetElementsByTagName("Process"))
                {
                    string name = p.GetAttribute("Name");
                    SampleProcess sp;
                    if (!byName.TryGetValue(name, out sp))
                    {
                        sp = new SampleProcess();
                        sp.MainModule.Name = name;
                        sp.ProcessDescription = p.GetAttribute("Description");
                        sp.Background = p.GetAttribute("Background") == "1";
                        byName.Add(name, sp);
                    }
                    sp.nInvocations += (int)Number(p, "Invocations");
                    sp.Runtime += TimeSpan.FromMinutes(Number(p, "RuntimeMinutes"));
                    sp.Busytime += Number(p, "BusySeconds");
                }
            }
            return new List<SampleProcess>(byName.Values);
        }

        private SampleProcess[] Select(Predicate<SampleProcess> match, Comparison<SampleProcess> order)
        {
            List<SampleProcess> list = Processes().FindAll(match);
            list.Sort(order);
            return list.ToArray();
        }

        /// <summary>
        /// Programs that kept the processor busy, busiest first.
        /// </summary>
        public SampleProcess[] AllIntenseProcesses()
        {
            return Select(p => p.Busytime > 0, (a, b) => b.Busytime.CompareTo(a.Busytime));
        }

        /// <summary>
        /// Programs the user started, most started first.
        /// </summary>
        public SampleProcess[] IntenseProcesses()
        {
            return Select(p => !p.Background && p.nInvocations > 0, (a, b) => b.nInvocations.CompareTo(a.nInvocations));
        }

        /// <summary>
        /// Background programs that kept the processor busy, busiest first.
        /// </summary>
        public SampleProcess[] BackgroundProcesses()
        {
            return Select(p => p.Background && p.Busytime > 0, (a, b) => b.Busytime.CompareTo(a.Busytime));
        }

        internal IEnumerable<XmlElement> Samples
        {
            get { return _samples; }
        }
    }

    public static class Summarize
    {
        /// <summary>
        /// Keeps the interval's samples in one summary file, Summary\yyyyMMddHHmmss.sum under the
        /// folder (replacing one of the same name when overwrite is set).
        /// </summary>
        public static void saveInterval(Interval interval, string folder, bool overwrite)
        {
            string dir = Path.Combine(folder, "Summary");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, interval.Stop.ToString("yyyyMMddHHmmss") + ".sum");
            if (File.Exists(path) && !overwrite)
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("Samples"));
            foreach (XmlElement sample in interval.Samples)
            {
                doc.DocumentElement.AppendChild(doc.ImportNode(sample, true));
            }
            doc.Save(path);
        }
    }

    /// <summary>
    /// Control of the collector service. Its state (Running with its parameters, or Stopped)
    /// is kept in a file of the machine's temporary folder, so that every process sees it.
    /// </summary>
    public class controller
    {
        private static string StateFile
        {
            get { return Path.Combine(Path.GetTempPath(), "AnalyzerCollector.state"); }
        }

        /// <summary>
        /// False when the collector's state cannot be read.
        /// </summary>
        public bool status(out ServiceControllerStatus status)
        {
            status = ServiceControllerStatus.Stopped;
            try
            {
                if (File.Exists(StateFile) && File.ReadAllText(StateFile).StartsWith("Running"))
                {
                    status = ServiceControllerStatus.Running;
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public void start(string folder, int sleepPeriod, int sampleInterval, int dumpUploadInterval, int powerHistoryInterval)
        {
            File.WriteAllText(StateFile, string.Join("|", "Running", folder, sleepPeriod, sampleInterval, dumpUploadInterval, powerHistoryInterval));
        }

        public void stop()
        {
            File.WriteAllText(StateFile, "Stopped");
        }
    }
}
