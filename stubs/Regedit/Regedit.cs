// Stand-in for the Windows registry editor (a Windows program this machine does not have), in
// the two forms the agent's settings service runs: "/E <file> <HKEY_LOCAL_MACHINE\key>" writes
// the key, its values and its subkeys to the file as registry-export text, and "/s <file>" writes
// the file's keys and values back into the registry. String and DWORD values.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace Regedit
{
    static class Program
    {
        private const string Header = "Windows Registry Editor Version 5.00";
        private const string Root = "HKEY_LOCAL_MACHINE\\";

        static int Main(string[] args)
        {
            // "/E <file> <key>" exports, "/s <file>" imports; nothing else is known.
            if (args.Length == 3 && args[0].Equals("/E", StringComparison.OrdinalIgnoreCase) && args[2].StartsWith(Root, StringComparison.OrdinalIgnoreCase))
            {
                return Export(args[1], args[2].Substring(Root.Length)) ? 0 : 1;
            }
            if (args.Length == 2 && args[0].Equals("/s", StringComparison.OrdinalIgnoreCase))
            {
                return Import(args[1]) ? 0 : 1;
            }
            return 1;
        }

        private static bool Export(string file, string keyName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                // A key that is not there cannot be exported.
                if (key == null)
                {
                    return false;
                }
                StringBuilder text = new StringBuilder(Header + "\r\n");
                Write(key, keyName, text);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, text.ToString(), Encoding.Unicode);
            }
            return true;
        }

        private static void Write(RegistryKey key, string keyName, StringBuilder text)
        {
            text.Append("\r\n[" + Root + keyName + "]\r\n");
            foreach (string name in key.GetValueNames())
            {
                string quoted = name.Length == 0 ? "@" : Quote(name);
                object value = key.GetValue(name);
                if (key.GetValueKind(name) == RegistryValueKind.DWord)
                {
                    text.Append(quoted + "=dword:" + ((int)value).ToString("x8") + "\r\n");
                }
                else
                {
                    text.Append(quoted + "=" + Quote(value.ToString()) + "\r\n");
                }
            }
            foreach (string sub in key.GetSubKeyNames())
            {
                using (RegistryKey child = key.OpenSubKey(sub))
                {
                    Write(child, keyName + "\\" + sub, text);
                }
            }
        }

        private static string Quote(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        private static bool Import(string file)
        {
            if (!File.Exists(file))
            {
                return false;
            }
            string[] lines = File.ReadAllLines(file);
            if (lines.Length == 0 || lines[0] != Header)
            {
                return false;
            }
            RegistryKey key = null;
            foreach (string line in lines)
            {
                // A key line opens the key (below HKEY_LOCAL_MACHINE) that the value lines after it fill.
                if (line.StartsWith("[" + Root, StringComparison.OrdinalIgnoreCase) && line.EndsWith("]"))
                {
                    if (key != null)
                    {
                        key.Close();
                    }
                    key = Registry.LocalMachine.CreateSubKey(line.Substring(Root.Length + 1, line.Length - Root.Length - 2));
                }
                else if (key != null && (line.StartsWith("\"") || line.StartsWith("@=")))
                {
                    int at = 0;
                    string name = line.StartsWith("@=") ? "" : Unquote(line, ref at);
                    string value = line.Substring(line.IndexOf('=', at) + 1);
                    if (value.StartsWith("dword:"))
                    {
                        key.SetValue(name, int.Parse(value.Substring(6), NumberStyles.HexNumber), RegistryValueKind.DWord);
                    }
                    else
                    {
                        at = 0;
                        key.SetValue(name, Unquote(value, ref at));
                    }
                }
            }
            if (key != null)
            {
                key.Close();
            }
            return true;
        }

        /// <summary>
        /// The quoted string that starts at index at of s, unescaped; at ends behind its closing quote.
        /// </summary>
        private static string Unquote(string s, ref int at)
        {
            StringBuilder result = new StringBuilder();
            for (at++; at < s.Length && s[at] != '"'; at++)
            {
                if (s[at] == '\\')
                {
                    at++;
                }
                result.Append(s[at]);
            }
            at++;
            return result.ToString();
        }
    }
}
