/*
 * Changes named registry values under an HKLM subkey for the life of one object. The constructor
 * records each value's prior contents and then sets or deletes it. Dispose writes the recorded
 * values back and removes those that did not exist before. The subkey is created if it is missing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace MiteVel.Tests
{
    /// <summary>
    /// Sets string values under an HKLM key for one test and puts the old ones back.
    /// </summary>
    public sealed class MachineValues : IDisposable
    {
        private readonly string _key;
        private readonly Dictionary<string, object> _old = new Dictionary<string, object>();

        /// <summary>
        /// nameValues alternates names and values: ("A", "1", "B", null) sets A to "1" and deletes
        /// B. The count must be even, since each name's value is read at the next index.
        /// </summary>
        public MachineValues(string key, params string[] nameValues)
        {
            _key = key;
            using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(key))
            {
                for (int i = 0; i < nameValues.Length; i += 2)
                {
                    // A name given twice ends up with the value read on its second pass, which is
                    // the new value the first pass set.
                    _old[nameValues[i]] = rk.GetValue(nameValues[i]);
                    if (nameValues[i + 1] == null)
                    {
                        rk.DeleteValue(nameValues[i], false);
                    }
                    else
                    {
                        rk.SetValue(nameValues[i], nameValues[i + 1]);
                    }
                }
            }
        }

        public void Dispose()
        {
            using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(_key))
            {
                foreach (KeyValuePair<string, object> pair in _old)
                {
                    // A null recorded value means the entry did not exist before, so it is removed
                    // again.
                    if (pair.Value == null)
                    {
                        rk.DeleteValue(pair.Key, false);
                    }
                    else
                    {
                        rk.SetValue(pair.Key, pair.Value);
                    }
                }
            }
        }
    }
}
