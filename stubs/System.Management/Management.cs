// Stand-in for Windows Management Instrumentation (System.Management), which throws here: a plain
// replacement with the classes and members the suite uses. Its objects answer from where Windows
// keeps the same facts in the registry (the BIOS and processor keys) and from this machine's
// processes: Win32_Processor (Name, MaxClockSpeed, AddressWidth), Win32_ComputerSystem (Model),
// Win32_Bios (SerialNumber), Win32_ComputerSystemProduct (Version), Win32_StartupCommand (the
// Run values of HKLM and HKCU), and win32_process.handle=<id> with its logon session's user
// account (Name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace System.Management
{
    /// <summary>
    /// Answers the suite's WMI lookups from this machine, reading the registry for hardware facts
    /// and Run entries, and /proc with /etc/passwd for a process's owner. A searcher keeps only the
    /// class name after the query's last " from ", and ManagementClass.GetInstances maps that name
    /// to one object, or to one object per Run value for startup commands.
    /// </summary>
    public class PropertyData
    {
        public object Value { get; internal set; }
    }

    public class PropertyDataCollection
    {
        internal readonly Dictionary<string, PropertyData> Items = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        public PropertyData this[string name]
        {
            // In this stub a name that is not there throws KeyNotFoundException from the
            // dictionary, while System.Management throws ManagementException for an unknown
            // property.
            get { return Items[name]; }
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        public PropertyDataCollection Properties { get; } = new PropertyDataCollection();

        public object this[string name]
        {
            get { return Properties[name].Value; }
        }

        internal ManagementBaseObject Set(string name, object value)
        {
            Properties.Items[name] = new PropertyData { Value = value };
            return this;
        }

        /// <summary>
        /// This does nothing in this stub, while in System.Management it releases the underlying
        /// WMI object.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        private readonly int _processId = -1;

        internal ManagementObject()
        {
        }

        /// <summary>
        /// The object a path names: "win32_process.handle=<id>".
        /// </summary>
        public ManagementObject(string path)
        {
            const string prefix = "win32_process.handle=";
            if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ManagementException("Not found");
            }
            _processId = int.Parse(path.Substring(prefix.Length));
        }

        /// <summary>
        /// A process's logon session, and a session's user account: the owner of the process.
        /// </summary>
        public ManagementObjectCollection GetRelated(string relatedClass)
        {
            ManagementObjectCollection related = new ManagementObjectCollection();
            if (relatedClass.Equals("win32_logonSession", StringComparison.OrdinalIgnoreCase) && _processId >= 0)
            {
                ManagementObject session = new ManagementObject();
                session.Set("Owner", OwnerOf(_processId));
                related.Items.Add(session);
            }
            else if (relatedClass.Equals("win32_UserAccount", StringComparison.OrdinalIgnoreCase) && Properties.Items.ContainsKey("Owner"))
            {
                related.Items.Add((ManagementObject)new ManagementObject().Set("Name", this["Owner"]));
            }
            return related;
        }

        private static string Uid(string pid)
        {
            foreach (string line in File.ReadAllLines("/proc/" + pid + "/status"))
            {
                if (line.StartsWith("Uid:"))
                {
                    return line.Split(new[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries)[1];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The user name of the process's owner, as the users' file names it.
        /// </summary>
        private static string OwnerOf(int pid)
        {
            string uid = Uid(pid.ToString());
            foreach (string line in File.ReadAllLines("/etc/passwd"))
            {
                string[] fields = line.Split(':');
                if (fields.Length > 2 && fields[2] == uid)
                {
                    return fields[0];
                }
            }
            return uid;
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        internal readonly List<ManagementObject> Items = new List<ManagementObject>();

        public int Count
        {
            get { return Items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementClass : ManagementObject
    {
        private const string BIOS = @"HARDWARE\DESCRIPTION\System\BIOS";
        private const string CPU = @"HARDWARE\DESCRIPTION\System\CentralProcessor\0";
        private readonly string _className;

        public ManagementClass(string className)
        {
            _className = className;
        }

        private static object Machine(string key, string name)
        {
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(key))
            {
                object value = rk == null ? null : rk.GetValue(name);
                return value == null ? string.Empty : value.ToString();
            }
        }

        private static ManagementObject One(params object[] nameValues)
        {
            ManagementObject o = new ManagementObject();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                o.Set((string)nameValues[i], nameValues[i + 1]);
            }
            return o;
        }

        public ManagementObjectCollection GetInstances()
        {
            ManagementObjectCollection instances = new ManagementObjectCollection();
            switch (_className.ToLowerInvariant())
            {
                case "win32_processor":
                    // In this stub MaxClockSpeed and AddressWidth come back as strings, while
                    // WMI's Win32_Processor gives them as unsigned integers.
                    instances.Items.Add(One("Name", Machine(CPU, "ProcessorNameString"), "MaxClockSpeed", Machine(CPU, "~MHz"),
                        "AddressWidth", Environment.Is64BitOperatingSystem ? "64" : "32"));
                    break;
                case "win32_computersystem":
                    instances.Items.Add(One("Model", Machine(BIOS, "SystemProductName")));
                    break;
                case "win32_bios":
                    instances.Items.Add(One("SerialNumber", Machine(BIOS, "SystemSerialNumber")));
                    break;
                case "win32_computersystemproduct":
                    instances.Items.Add(One("Version", Machine(BIOS, "SystemVersion")));
                    break;
                case "win32_startupcommand":
                    foreach (RegistryKey hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
                    {
                        using (RegistryKey run = hive.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                        {
                            foreach (string name in run == null ? new string[0] : run.GetValueNames())
                            {
                                instances.Items.Add(One("Name", name, "Command", run.GetValue(name)));
                            }
                        }
                    }
                    break;
                default:
                    throw new ManagementException("Invalid class");
            }
            return instances;
        }
    }

    public class ManagementScope
    {
    }

    public class ObjectQuery
    {
        internal readonly string ClassName;

        /// <summary>
        /// "select ... from Class".
        /// </summary>
        public ObjectQuery(string query)
        {
            int from = query.LastIndexOf(" from ", StringComparison.OrdinalIgnoreCase);
            ClassName = query.Substring(from + 6).Trim();
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly ObjectQuery _query;

        /// <summary>
        /// This stub ignores the scope and always answers from this machine, while
        /// System.Management connects to the namespace and machine that the scope names.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            _query = query;
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementClass(_query.ClassName).GetInstances();
        }
    }
}
