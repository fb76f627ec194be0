// Stand-in for the optimisation SDK (outside code that cannot be had here), with the members the
// clean-up runner uses. It works on a folder of this machine, the one the MITEVEL_CLEAN_ROOT
// setting names (else Auslogics\Root under the common application data folder), and on the
// registry key the MITEVEL_CLEAN_KEY setting names under HKEY_CURRENT_USER (else
// Software\MiteVelCleanTest):
//   disk cleaner      files of <root>\Disk whose extension is of a chosen category (.tmp temporary
//                     files, .log logs, .bak backups, .dmp memory dumps); cleaning deletes them;
//   disk defrag       files of <root>\Disk ending in ".frag" (a fragmented file); defragging joins
//                     them, which drops the ending;
//   registry cleaner  string values of the key naming a file path that does not exist (category
//                     SharedDlls and others) ; cleaning deletes them;
//   registry defrag   empty subkeys of the key; defragging removes them.
// Every change is kept in the rescue centre's session (a folder of <root>\Rescue with the files
// and values that were changed), so that it can be listed, restored and deleted.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace Auslogics
{
    public enum TaskStates
    {
        Idle,
        Running,
        Stopping,
        Stopped
    }

    [Flags]
    public enum DiskCategories
    {
        TemporaryFiles = 2,
        LogFiles = 4,
        BackupFiles = 8,
        MemoryDumps = 16
    }

    [Flags]
    public enum RegistryCategories
    {
        MissingFiles = 2,
        SharedDlls = 4
    }

    /// <summary>
    /// A scan or clean task: runs its work on a thread item by item, with its progress.
    /// </summary>
    public abstract class Task
    {
        private volatile bool _stop;
        private volatile int _progress;
        private volatile TaskStates _state = TaskStates.Idle;

        public int Progress { get { return _progress; } }
        public TaskStates TaskState { get { return _state; } }

        internal SDKComponent Component;

        public void Start()
        {
            _stop = false;
            _progress = 0;
            _state = TaskStates.Running;
            new Thread(Run) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (_state == TaskStates.Running)
            {
                _stop = true;
                _state = TaskStates.Stopping;
            }
        }

        private void Run()
        {
            List<string> items = Items();
            OnStart();
            for (int i = 0; i < items.Count && !_stop; i++)
            {
                Work(items[i]);
                _progress = (i + 1) * 100 / items.Count;
                // The SDK takes its time per item.
                Thread.Sleep(50);
            }
            _progress = 100;
            _state = TaskStates.Stopped;
        }

        internal abstract List<string> Items();

        internal virtual void OnStart()
        {
        }

        internal abstract void Work(string item);
    }

    public abstract class Scanner : Task
    {
        internal override List<string> Items()
        {
            return Component.Find();
        }

        internal override void OnStart()
        {
            Component.ProblemCount = 0;
        }

        internal override void Work(string item)
        {
            Component.ProblemCount++;
        }
    }

    public abstract class Cleaner : Task
    {
        internal override List<string> Items()
        {
            return Component.Find();
        }

        internal override void Work(string item)
        {
            Component.Fix(item);
        }
    }

    public class DiskDefragTaskScanner : Scanner { }
    public class DiskDefragTaskCleaner : Cleaner { }
    public class RegDefragTaskScanner : Scanner { }
    public class RegDefragTaskCleaner : Cleaner { }

    public class DiskCleanerTaskScanner : Scanner
    {
        public DiskCategories Categories { get; set; }
    }

    public class DiskCleanerTaskCleaner : Cleaner { }

    public class RegistryCleanerTaskScanner : Scanner
    {
        public RegistryCategories Categories { get; set; }
    }

    public class RegistryCleanerTaskCleaner : Cleaner { }

    /// <summary>
    /// One component of the SDK: what it finds and how it fixes one item.
    /// </summary>
    public abstract class SDKComponent
    {
        public string Name { get; private set; }
        public int ProblemCount { get; internal set; }
        public Scanner Scanner { get; private set; }
        public Cleaner Cleaner { get; private set; }

        internal SDKComponent(string name, Scanner scanner, Cleaner cleaner)
        {
            Name = name;
            Scanner = scanner;
            Cleaner = cleaner;
            scanner.Component = cleaner.Component = this;
        }

        internal abstract List<string> Find();

        internal abstract void Fix(string item);

        internal static string DiskFolder
        {
            get { return Directory.CreateDirectory(Path.Combine(SDK.Root, "Disk")).FullName; }
        }
    }

    internal class DiskDefrag : SDKComponent
    {
        public DiskDefrag() : base("Disk Defrag", new DiskDefragTaskScanner(), new DiskDefragTaskCleaner()) { }

        internal override List<string> Find()
        {
            return new List<string>(Directory.GetFiles(DiskFolder, "*.frag", SearchOption.AllDirectories));
        }

        internal override void Fix(string item)
        {
            string joined = item.Substring(0, item.Length - ".frag".Length);
            SDK.Instance.RescueCenter.KeepMove(joined, item);
            File.Move(item, joined);
        }
    }

    internal class DiskCleaner : SDKComponent
    {
        public DiskCleaner() : base("Disk Cleaner", new DiskCleanerTaskScanner(), new DiskCleanerTaskCleaner()) { }

        private static readonly Dictionary<string, DiskCategories> _extensions = new Dictionary<string, DiskCategories>
        {
            { ".tmp", DiskCategories.TemporaryFiles },
            { ".log", DiskCategories.LogFiles },
            { ".bak", DiskCategories.BackupFiles },
            { ".dmp", DiskCategories.MemoryDumps }
        };

        internal override List<string> Find()
        {
            DiskCategories chosen = ((DiskCleanerTaskScanner)Scanner).Categories;
            List<string> found = new List<string>();
            foreach (string file in Directory.GetFiles(DiskFolder, "*", SearchOption.AllDirectories))
            {
                DiskCategories category;
                if (_extensions.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out category) && (chosen & category) != 0)
                {
                    found.Add(file);
                }
            }
            return found;
        }

        internal override void Fix(string item)
        {
            SDK.Instance.RescueCenter.KeepFile(item);
            File.Delete(item);
        }
    }

    internal class RegistryCleaner : SDKComponent
    {
        public RegistryCleaner() : base("Registry Cleaner", new RegistryCleanerTaskScanner(), new RegistryCleanerTaskCleaner()) { }

        /// <summary>
        /// "subkey|value" of each string value naming a missing file.
        /// </summary>
        internal override List<string> Find()
        {
            List<string> found = new List<string>();
            if (((RegistryCleanerTaskScanner)Scanner).Categories == 0)
            {
                return found;
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SDK.RegistryKeyPath))
            {
                Collect(key, string.Empty, found);
            }
            return found;
        }

        private static void Collect(RegistryKey key, string path, List<string> found)
        {
            foreach (string name in key.GetValueNames())
            {
                string data = key.GetValue(name) as string;
                if (data != null && data.IndexOfAny(new[] { '/', '\\' }) >= 0 && !File.Exists(data) && !Directory.Exists(data))
                {
                    found.Add(path + "|" + name);
                }
            }
            foreach (string sub in key.GetSubKeyNames())
            {
                using (RegistryKey child = key.OpenSubKey(sub))
                {
                    Collect(child, path.Length == 0 ? sub : path + "\\" + sub, found);
                }
            }
        }

        internal override void Fix(string item)
        {
            string[] parts = item.Split('|');
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SDK.RegistryKeyPath + (parts[0].Length > 0 ? "\\" + parts[0] : "")))
            {
                SDK.Instance.RescueCenter.KeepValue(parts[0], parts[1], (string)key.GetValue(parts[1]));
                key.DeleteValue(parts[1], false);
            }
        }
    }

    internal class RegDefrag : SDKComponent
    {
        public RegDefrag() : base("Registry Defrag", new RegDefragTaskScanner(), new RegDefragTaskCleaner()) { }

        internal override List<string> Find()
        {
            List<string> found = new List<string>();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SDK.RegistryKeyPath))
            {
                foreach (string sub in key.GetSubKeyNames())
                {
                    using (RegistryKey child = key.OpenSubKey(sub))
                    {
                        if (child.ValueCount == 0 && child.SubKeyCount == 0)
                        {
                            found.Add(sub);
                        }
                    }
                }
            }
            return found;
        }

        internal override void Fix(string item)
        {
            SDK.Instance.RescueCenter.KeepKey(item);
            Registry.CurrentUser.DeleteSubKey(SDK.RegistryKeyPath + "\\" + item, false);
        }
    }

    /// <summary>
    /// One kept session: what it changed, to put back.
    /// </summary>
    public class RescueCenterItem
    {
        internal string Folder;
        public DateTime Created { get; internal set; }
        public string Description { get; internal set; }
        public long FileSize { get; internal set; }
        public int Changes { get; internal set; }
    }

    /// <summary>
    /// The kept sessions, newest first. A session folder holds changes.txt, one change per line:
    /// "file|kept name|original path", "move|joined path|original path", "value|subkey|name|data"
    /// or "key|subkey", and session.txt with its time and description.
    /// </summary>
    public class RescueCenterItems
    {
        private readonly List<RescueCenterItem> _items = new List<RescueCenterItem>();

        public int Count { get { return _items.Count; } }

        public RescueCenterItem Get(int i)
        {
            return _items[i];
        }

        public void Populate()
        {
            _items.Clear();
            foreach (string folder in Directory.GetDirectories(RescueCenter.Folder))
            {
                string[] session = File.ReadAllLines(Path.Combine(folder, "session.txt"));
                string changes = Path.Combine(folder, "changes.txt");
                RescueCenterItem item = new RescueCenterItem();
                item.Folder = folder;
                item.Created = DateTime.Parse(session[0], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                item.Description = session[1];
                item.Changes = File.Exists(changes) ? File.ReadAllLines(changes).Length : 0;
                foreach (string file in Directory.GetFiles(folder))
                {
                    item.FileSize += new FileInfo(file).Length;
                }
                _items.Add(item);
            }
            _items.Sort((a, b) => b.Created.CompareTo(a.Created));
        }

        /// <summary>
        /// Puts back what the session changed; the session stays until it is deleted.
        /// </summary>
        public bool Restore(int index)
        {
            if (index < 0 || index >= _items.Count)
            {
                return false;
            }
            string folder = _items[index].Folder;
            string changes = Path.Combine(folder, "changes.txt");
            foreach (string line in File.Exists(changes) ? File.ReadAllLines(changes) : new string[0])
            {
                string[] p = line.Split('|');
                switch (p[0])
                {
                    case "file":
                        File.Copy(Path.Combine(folder, p[1]), p[2], true);
                        break;
                    case "move":
                        File.Move(p[1], p[2]);
                        break;
                    case "value":
                        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SDK.RegistryKeyPath + (p[1].Length > 0 ? "\\" + p[1] : "")))
                        {
                            key.SetValue(p[2], p[3]);
                        }
                        break;
                    case "key":
                        Registry.CurrentUser.CreateSubKey(SDK.RegistryKeyPath + "\\" + p[1]).Close();
                        break;
                }
            }
            return true;
        }

        public bool Delete(int index)
        {
            if (index < 0 || index >= _items.Count)
            {
                return false;
            }
            Directory.Delete(_items[index].Folder, true);
            _items.RemoveAt(index);
            return true;
        }
    }

    public class RescueCenter
    {
        private string _session;
        private int _kept;

        public RescueCenterItems Items { get; } = new RescueCenterItems();

        internal static string Folder
        {
            get { return Directory.CreateDirectory(Path.Combine(SDK.Root, "Rescue")).FullName; }
        }

        public void BeginSession(string description)
        {
            DateTime now = DateTime.Now;
            _session = Directory.CreateDirectory(Path.Combine(Folder, now.ToString("yyyyMMddHHmmssfff"))).FullName;
            _kept = 0;
            File.WriteAllLines(Path.Combine(_session, "session.txt"), new[] { now.ToString("o"), description });
        }

        /// <summary>
        /// Closes the session; one without changes is not kept.
        /// </summary>
        public void EndSession(bool keep)
        {
            if (_session != null && (!keep || !File.Exists(Path.Combine(_session, "changes.txt"))))
            {
                Directory.Delete(_session, true);
            }
            _session = null;
        }

        private void Record(string line)
        {
            if (_session != null)
            {
                File.AppendAllText(Path.Combine(_session, "changes.txt"), line + Environment.NewLine);
            }
        }

        internal void KeepFile(string path)
        {
            if (_session != null)
            {
                string kept = (++_kept).ToString();
                File.Copy(path, Path.Combine(_session, kept));
                Record("file|" + kept + "|" + path);
            }
        }

        internal void KeepMove(string joined, string original)
        {
            Record("move|" + joined + "|" + original);
        }

        internal void KeepValue(string subkey, string name, string data)
        {
            Record("value|" + subkey + "|" + name + "|" + data);
        }

        internal void KeepKey(string subkey)
        {
            Record("key|" + subkey);
        }
    }

    public class SDK
    {
        private static SDK _instance;

        public static SDK Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SDK();
                }
                return _instance;
            }
        }

        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("MITEVEL_CLEAN_ROOT");
                return string.IsNullOrEmpty(root)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Auslogics", "Root")
                    : root;
            }
        }

        internal static string RegistryKeyPath
        {
            get
            {
                string key = Environment.GetEnvironmentVariable("MITEVEL_CLEAN_KEY");
                return string.IsNullOrEmpty(key) ? @"Software\MiteVelCleanTest" : key;
            }
        }

        public SDKComponent DiskDefragger { get; } = new DiskDefrag();
        public SDKComponent DiskCleaner { get; } = new DiskCleaner();
        public SDKComponent RegDefragger { get; } = new RegDefrag();
        public SDKComponent RegistryCleaner { get; } = new RegistryCleaner();
        public RescueCenter RescueCenter { get; } = new RescueCenter();
    }
}
