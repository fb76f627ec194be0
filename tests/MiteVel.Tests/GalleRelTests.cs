/*
 * Checks the report that the GalleRel class builds from a sample file in its data folder and from
 * boot events, then its sort and HTML-encoding helpers and the metrics log. Report rebuilds the
 * whole input each time: it empties the data folder, writes the samples, puts a script named
 * wevtutil first on the PATH that prints two boot events, and sets the first-boot registry value,
 * so each report depends only on its arguments. Attr reads one attribute from the report's
 * top-level children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using KeyUtilities;
using VCUtility;
using Xunit;

namespace MiteVel.Tests
{
    public class GalleRelTests
    {
        /// <summary>
        /// Disk and network get the same byte count but 1 and 2 seconds, so the network rate is
        /// half the disk rate: 2000000 bytes gives 2.00 MB/sec for disk and 1000.00 KB/sec for
        /// network, and Load 0.25 shows as 75.00% CPU available.
        /// </summary>
        private static string Sample(DateTime time, int diskBytes, string busyName, int busy, string startedName, int started)
        {
            return string.Format("<Sample Time='{0:s}' DiskBytes='{1}' DiskSeconds='1' NetBytes='{1}' NetSeconds='2' Load='0.25'>"
                + "<Process Name='{2}' BusySeconds='{3}' Background='0'/><Process Name='{4}' Invocations='{5}' RuntimeMinutes='3' Background='0'/></Sample>",
                time, diskBytes, busyName, busy, startedName, started);
        }

        /// <summary>
        /// Builds the report from the samples and from boot events of a recent boot time (ms),
        /// which a program named wevtutil on the PATH prints.
        /// </summary>
        private static XMLWrapper Report(string samples, int recentBootMs)
        {
            DateTime now = DateTime.Now;
            foreach (string f in Directory.GetFiles(VCPathManager.IntelDataFolderPath))
            {
                File.Delete(f);
            }
            File.WriteAllText(Path.Combine(VCPathManager.IntelDataFolderPath, "s.xml"), "<Samples>" + samples + "</Samples>");
            string tools = Path.Combine(Path.GetTempPath(), "wevtutil-bin");
            Directory.CreateDirectory(tools);
            string events = string.Empty;
            // One event lies 59 days back with 60000 ms and one 2 days back with the boot time
            // under test; the date goes in the second Data field and the time in the fourth and
            // sixth.
            foreach (Tuple<DateTime, int> e in new[] { Tuple.Create(now.AddDays(-59), 60000), Tuple.Create(now.AddDays(-2), recentBootMs) })
            {
                events += string.Format("<Event><System/><EventData><Data>x</Data><Data>{0:yyyy-MM-dd}T00:00:00</Data><Data>0</Data><Data>{1}</Data><Data>0</Data><Data>{1}</Data></EventData></Event>", e.Item1, e.Item2);
            }
            File.WriteAllText(Path.Combine(tools, "events.xml"), events);
            // The script prints events.xml whatever arguments it is given.
            File.WriteAllText(Path.Combine(tools, "wevtutil"), "#!/bin/sh\ncat \"" + Path.Combine(tools, "events.xml") + "\"\n");
            Programs.Run("chmod", "+x " + Path.Combine(tools, "wevtutil"));
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", tools + ":" + path);
            try
            {
                // The first boot falls at 23:00 on the day of the older event.
                using (new MachineValues(KeyUtilities.CommonInfor.ProductRegistryKey, "FirstBoot", now.AddDays(-59).Date.AddHours(23).ToString("yyyy/MM/dd HH:mm:ss")))
                {
                    GalleRel.GalleRel gr = new GalleRel.GalleRel();
                    Assert.True(gr.SetIntelData(now, now));
                    return gr.ConstructReport();
                }
            }
            finally
            {
                // The PATH is put back even when building the report throws.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        /// <summary>
        /// Returns the attribute of the first direct child with that tag, and with that HelpTopic
        /// when one is given, or null when none matches.
        /// </summary>
        private static string Attr(XMLWrapper report, string tag, string attr, string helpTopic = null)
        {
            for (int i = 0; i < report.NumChildren; i++)
            {
                XMLWrapper child = report.GetChild(i);
                if (child.Tag == tag && (helpTopic == null || child.GetAttrValue("HelpTopic") == helpTopic))
                {
                    return child.GetAttrValue(attr);
                }
            }
            return null;
        }

        [Fact]
        public void ReportFollowsTheSamples()
        {
            DateTime now = DateTime.Now;
            XMLWrapper a = Report(Sample(now.AddDays(-40), 1000000, "old.exe", 5, "older.exe", 1)
                + Sample(now.AddDays(-5), 2000000, "busy.exe", 50, "word.exe", 7)
                + Sample(now.AddDays(-4), 2000000, "idle.exe", 10, "mail.exe", 2), 100000);
            XMLWrapper b = Report(Sample(now.AddDays(-40), 1000000, "old.exe", 5, "older.exe", 1)
                + Sample(now.AddDays(-5), 4000000, "game.exe", 80, "calc.exe", 9), 200000);

            // Result2 follows the samples of the last days (2000000 bytes per second in a, 4000000
            // in b), and Result1 follows the one 40 days back.
            Assert.Equal("2.00 MB/sec", Attr(a, "check", "Result2", "DiskBandwidth"));
            Assert.Equal("1.00 MB/sec", Attr(a, "check", "Result1", "DiskBandwidth"));
            Assert.Equal("100", Attr(a, "check", "Result3", "DiskBandwidth"));
            Assert.Equal("4.00 MB/sec", Attr(b, "check", "Result2", "DiskBandwidth"));
            Assert.Equal("1000.00 KB/sec", Attr(a, "check", "Result2", "NetworkBandwidth"));
            Assert.Equal("75.00%", Attr(a, "check", "Result2", "CPUAvailable"));
            // The busy and most-started processes come from the recent samples: busy.exe's 50
            // seconds beats idle.exe's 10 and the older old.exe's 5.
            Assert.Equal("busy.exe", Attr(a, "busyproc", "Name"));
            Assert.Equal("game.exe", Attr(b, "busyproc", "Name"));
            Assert.Equal("word.exe", Attr(a, "mostInv", "Name"));
            Assert.Equal("calc.exe", Attr(b, "mostInv", "Name"));
            // The BootTime result goes 0, 1, 2 as the recent boot time goes 60000, 100000, 200000
            // ms against the older event's 60000.
            Assert.Equal("1", Attr(a, "BootTime", "result"));
            Assert.Equal("2", Attr(b, "BootTime", "result"));
        }

        [Fact]
        public void ReportWithoutSamplesSaysNotAvailable()
        {
            XMLWrapper report = Report(string.Empty, 60000);
            Assert.Equal("Not available", Attr(report, "busyproc", "Name"));
            Assert.Equal("0 MB/sec", Attr(report, "check", "Result2", "DiskBandwidth"));
            Assert.Equal("0", Attr(report, "BootTime", "result"));
        }

        [Fact]
        public void FirstReportUnderAnotherCultureIsWhole()
        {
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The culture is switched for this thread only and restored in finally, because the
            // tests run one after another in the same process.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (new MachineValues(CommonInfor.ProductRegistryKey, "FirstBoot", null))
                {
                    GalleRel.GalleRel gr = new GalleRel.GalleRel();
                    gr.SetIntelData(DateTime.Now, DateTime.Now);
                    Assert.Equal("0", Attr(gr.ConstructReport(), "TotalStartupApp", "apps"));
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SortAndEncodeRules()
        {
            List<KeyValuePair<string, int>> sorted = GalleRel.GalleRel.SortDictionary(new Dictionary<string, int> { { "a", 1 }, { "b", 3 }, { "c", 2 } });
            // Sorted by value, largest first: b 3, c 2, a 1.
            Assert.Equal(new[] { "b", "c", "a" }, sorted.ConvertAll(p => p.Key).ToArray());
            // Characters outside ASCII become decimal references (é is 233, 日 is 26085), and &
            // becomes &amp;.
            Assert.Equal("Caf&#233; &amp; &#26085;", new GalleRel.GalleRel().HtmlEncode("Café & 日"));
        }

        [Fact]
        public void MetricsKeepLoggedItemsAcrossUpdates()
        {
            if (File.Exists(Metrics.Metrics.LogFilePath))
            {
                File.Delete(Metrics.Metrics.LogFilePath);
            }
            Metrics.Metrics m = new Metrics.Metrics();
            m.Initialize("App", "1.0", "NA", "en-US");
            m.LogItem("MiteVel", "DiskBandwidth", "2.00");
            m.UpdateMetrics();
            m.LogItem("MiteVel", "StartupTime", "40");
            m.UpdateMetrics();
            // The third update adds nothing: items logged before an update stay in the file once,
            // and each keeps the region given to Initialize.
            m.UpdateMetrics();
            XmlDocument doc = new XmlDocument();
            doc.Load(Metrics.Metrics.LogFilePath);
            XmlNodeList items = doc.SelectNodes("/Metrics/Item");
            Assert.Equal(2, items.Count);
            Assert.Equal("DiskBandwidth", items[0].Attributes["Key"].Value);
            Assert.Equal("40", items[1].Attributes["Value"].Value);
            Assert.Equal("NA", items[1].Attributes["Region"].Value);
        }
    }
}
