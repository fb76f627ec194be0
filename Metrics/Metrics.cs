using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using VCUtility;

namespace Metrics
{
    /// <summary>
    /// The usage log. Items logged are held in memory until UpdateMetrics appends them to the
    /// log file in the product's data folder (Metrics\Metrics.xml), where they are kept: each
    /// Item element carries the application, version, region and culture given to Initialize,
    /// the time it was logged, and its area, key and value.
    /// </summary>
    public class Metrics
    {
        private readonly List<string[]> _pending = new List<string[]>();
        private string _app = string.Empty;
        private string _version = string.Empty;
        private string _region = string.Empty;
        private string _culture = string.Empty;

        public static string LogFilePath
        {
            get { return Path.Combine(VCPathManager.VCProgramDataPath, "Metrics", "Metrics.xml"); }
        }

        public void Initialize(string app, string version, string region, string culture)
        {
            _app = app ?? string.Empty;
            _version = version ?? string.Empty;
            _region = region ?? string.Empty;
            _culture = culture ?? string.Empty;
        }

        public void LogItem(string area, string key, string value)
        {
            lock (_pending)
            {
                _pending.Add(new string[] { DateTime.Now.ToString("s"), area ?? string.Empty, key ?? string.Empty, value ?? string.Empty });
            }
        }

        /// <summary>
        /// Appends the items logged since the last call to the log file.
        /// </summary>
        public void UpdateMetrics()
        {
            lock (_pending)
            {
                if (_pending.Count == 0)
                {
                    return;
                }
                XmlDocument doc = new XmlDocument();
                if (File.Exists(LogFilePath))
                {
                    doc.Load(LogFilePath);
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                    doc.AppendChild(doc.CreateElement("Metrics"));
                }
                foreach (string[] item in _pending)
                {
                    XmlElement element = doc.CreateElement("Item");
                    element.SetAttribute("App", _app);
                    element.SetAttribute("Version", _version);
                    element.SetAttribute("Region", _region);
                    element.SetAttribute("Culture", _culture);
                    element.SetAttribute("Time", item[0]);
                    element.SetAttribute("Area", item[1]);
                    element.SetAttribute("Key", item[2]);
                    element.SetAttribute("Value", item[3]);
                    doc.DocumentElement.AppendChild(element);
                }
                doc.Save(LogFilePath);
                _pending.Clear();
            }
        }
    }
}
