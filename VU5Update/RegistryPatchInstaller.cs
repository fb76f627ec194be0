/*
 * Decides whether a patch applies from registry values. After the base marker and OS checks pass,
 * every Reg child of the patch node must hold for the patch to be listed. Each child gives a
 * hive-prefixed key path, a value name, a type (Version, REG_SZ or REG_DWORD), an operator and an
 * XML value. These are stored in fields and read by the matching Check method. A node with no Reg
 * children is listed as applicable.
 */
using System;
using Microsoft.Win32;
using System.Globalization;

using KeyUtilities;

namespace VU5Update
{
    class RegistryPatchInstaller : PatchInstaller
    {
        /// <summary>
        /// Hive root chosen by ParseRegistryPath; null when the hive is unknown.
        /// </summary>
        private RegistryKey regKey;
        /// <summary>
        /// Path below the hive, for example SOFTWARE\X for HKLM\SOFTWARE\X.
        /// </summary>
        private string keyPath;
        /// <summary>
        /// Name of the value read inside the key.
        /// </summary>
        private string keyName;
        /// <summary>
        /// XML text that the registry value is compared against, parsed according to keyType.
        /// </summary>
        private string keyValue;
        private string keyOp;
        private string keyType;

        public override int VerifyUpdate(XMLWrapper patchNode)
        {
            int nRet = 0;

            // As in the other installers, a patch that fails the base checks is skipped and 0 is
            // returned.
            if (base.VerifyUpdate(patchNode) > 0)
            {
                return nRet;
            }

            try
            {
                bool bFound = true;
                XMLWrapper child = patchNode.FindChild("Reg");
                // Children are ANDed: the loop stops at the first unmet condition and leaves
                // bFound false, so the patch is not listed.
                while (child != null && bFound)
                {
                    try
                    {
                        string pathStr = child.GetAttrValue("Path");
                        keyType = child.GetAttrValue("Type");
                        keyOp = child.GetAttrValue("Operator");
                        keyName = child.GetAttrValue("Key");
                        keyValue = child.GetAttrValue("Value");

                        // A condition that cannot be read is not met.
                        bFound = false;
                        // An unknown hive or type fails the condition.
                        if (ParseRegistryPath(pathStr))
                        {
                            switch (keyType)
                            {
                                case "Version":
                                    bFound = CheckVersionValue();
                                    break;
                                case "REG_SZ":
                                    bFound = CheckStringValue();
                                    break;
                                case "REG_DWORD":
                                    bFound = CheckDwordValue();
                                    break;
                                default:
                                    bFound = false;
                                    break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        PatchInstaller.log.LogText("RegistryPatchInstaller.Install: " + e.Message);
                    }

                    // Only a met condition moves on to the next child; otherwise the loop ends.
                    if (bFound) 
                    {
                        child = child.NextSibling();
                    }
                }
                if (bFound) 
                {
                    AddPatchInstallerToList( patchNode );
                }
            }
            catch (Exception e)
            {
                PatchInstaller.log.LogText("FilePatchInstaller.Install: " + e.Message);
                nRet = 1;
            }
            
            return nRet;
        }

        private bool ParseRegistryPath(string path)
        {
            bool bRet = true;

            /////Pre-process path
            //Strip leading \\
            int pos = path.IndexOf('\\');
            // Removes any number of leading backslashes, so \\HKLM\SOFTWARE\X becomes
            // HKLM\SOFTWARE\X.
            while (pos == 0)
            {
                path = path.Substring(1);
                pos = path.IndexOf('\\');
            }
            ///////end Pre-process path

            ///////Analyze registry hive
            if ((pos != 0) && (path.Length > 0))
            {
                // The hive is the text before the first backslash, matched without regard to case
                // in long or short form. A path with no backslash leaves pos at -1, so this
                // Substring throws and VerifyUpdate treats the condition as unmet.
                string hive = path.Substring(0, pos).ToUpper(CultureInfo.InvariantCulture);
                switch (hive)
                {
                    case "HKEY_CLASSES_ROOT":
                    case "HKCR":
                        regKey = Registry.ClassesRoot;
                        break;
                    case "HKEY_CURRENT_CONFIG":
                    case "HKCC":
                        regKey = Registry.CurrentConfig;
                        break;
                    case "HKEY_CURRENT_USER":
                    case "HKCU":
                        regKey = Registry.CurrentUser;
                        break;
                    case "HKEY_LOCAL_MACHINE":
                    case "HKLM":
                        regKey = Registry.LocalMachine;
                        break;
                    case "HKEY_USERS":
                    case "HKU":
                        regKey = Registry.Users;
                        break;
                    default:
                        regKey = null;
                        // keyPath is still set below, but the false result keeps it from being
                        // used.
                        bRet = false;
                        break;
                }
                //now get the remaining path string
                keyPath = path.Substring(pos + 1);
            }
            else
            {
                // An empty path, or one made only of backslashes, reaches here.
                regKey = null;
                keyPath = string.Empty;
                bRet = false;
            }
            return bRet;
        }

        private string GetRegistryKeyString(string path)
        {
            string strRet = string.Empty;
            try
            {
                RegistryKey tempKey = regKey.OpenSubKey(path);
                if( tempKey != null )
                {
                    // A value that is not a string, such as a DWORD, gives null. A missing key
                    // gives an empty string.
                    strRet = tempKey.GetValue(keyName) as string;
                    tempKey.Close();
                }
            }
            catch (Exception)
            {
                strRet = string.Empty;
            }
            return strRet;
        }

        private Version GetRegistryKeyVersion(string path) 
        {
            string ver = GetRegistryKeyString(path);
            Version vRet = null;
            try
            {
                // A null, empty or malformed string makes this throw, and null is returned.
                vRet = new Version(ver);
            }
            catch (Exception)
            {
                vRet = null;
            }
            return vRet;
        }

        private UInt32 GetRegistryKeyDword(string path)
        {
            UInt32 dRet = 0;
            try
            {
                RegistryKey tempKey = regKey.OpenSubKey(path);
                if (tempKey != null)
                {
                    object dwordObj = tempKey.GetValue(keyName);
                    tempKey.Close();
                    // DWORD values come back as int, and negative ones are reinterpreted as
                    // unsigned: -1 becomes 4294967295.
                    if (dwordObj is int)
                    {
                        dRet = unchecked((UInt32)(int)dwordObj);
                    }
                    else
                    {
                        // Any other value is parsed as a decimal string. A missing value or
                        // non-numeric text throws and gives 0, the same as a missing key, so an
                        // absent value compares as 0.
                        string dwordStr = dwordObj as string;
                        dRet = UInt32.Parse(dwordStr, CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception)
            {
                dRet = 0;
            }
            return dRet;
        }

        private bool CheckStringValue()
        {
            bool bRet = false;
            try
            {
                // Values are compared by ordinal character codes, not numerically: "10" is less
                // than "9" because '1' sorts before '9'. A missing key reads as "", which sorts
                // below any non-empty value.
                string keyValueRead = GetRegistryKeyString(keyPath);

                switch (keyOp)
                {
                    case "LE":
                        //temp <= key
                        if (String.Compare(keyValueRead, keyValue, StringComparison.Ordinal) <= 0)
                        {
                            bRet = true;
                        }
                        break;
                    case "LT":
                        //temp < key
                        if (String.Compare(keyValueRead, keyValue, StringComparison.Ordinal) < 0)
                        {
                            bRet = true;
                        }
                        break;
                    case "GT":
                        //temp > key
                        if (String.Compare(keyValueRead, keyValue, StringComparison.Ordinal) > 0)
                        {
                            bRet = true;
                        }
                        break;
                    case "GE":
                        //temp >= key
                        if (String.Compare(keyValueRead, keyValue, StringComparison.Ordinal) >= 0)
                        {
                            bRet = true;
                        }
                        break;
                    case "EQ":
                        if (String.Compare(keyValueRead, keyValue, StringComparison.Ordinal) == 0)
                        {
                            bRet = true;
                        }
                        break;
                    // An unknown operator fails the condition, unlike the file installer's
                    // fallback to "LE".
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
            return bRet;
        }

        private bool CheckDwordValue()
        {
            bool bRet = false;
            try
            {
                UInt32 keyValueRead = GetRegistryKeyDword(keyPath);
                // The XML value is parsed as decimal; a malformed value throws and the condition
                // fails.
                UInt32 keyValuexml = UInt32.Parse(keyValue, CultureInfo.InvariantCulture);

                switch (keyOp)
                {
                    case "LE":
                        //temp <= key
                        if (keyValueRead <= keyValuexml)
                        {
                            bRet = true;
                        }
                        break;
                    case "LT":
                        //temp < key
                        if (keyValueRead < keyValuexml)
                        {
                            bRet = true;
                        }
                        break;
                    case "GT":
                        //temp > key
                        if (keyValueRead > keyValuexml)
                        {
                            bRet = true;
                        }
                        break;
                    case "GE":
                        //temp >= key
                        if (keyValueRead >= keyValuexml)
                        {
                            bRet = true;
                        }
                        break;
                    case "EQ":
                        if (keyValueRead == keyValuexml)
                        {
                            bRet = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
            return bRet;
        }

        private bool CheckVersionValue()
        {
            // Any exception while reading, parsing or comparing counts as an unmet condition.
            bool bRet = false;
            try
            {
                Version keyValueRead = GetRegistryKeyVersion(keyPath);
                // Both sides are dotted versions compared part by part. For example, a registry
                // value of 2.0.1 with "GE" and XML 2.0 passes, because the unset third part of 2.0
                // sorts below 1.
                Version keyValuexml = new Version(keyValue);

                switch (keyOp)
                {
                    case "LE":
                        //temp <= keyVersion
                        if (keyValueRead <= keyValuexml)
                        {
                            bRet = true;
                        }
                        break;
                    case "LT":
                        //temp < keyVersion
                        if (keyValueRead < keyValuexml)
                        {
                            bRet = true;
                        }
                        break;
                    case "GT":
                        //temp > keyVersion
                        if (keyValueRead > keyValuexml)
                        {
                            bRet = true;
                        }
                        break;
                    case "GE":
                        //temp >= keyVersion
                        if (keyValueRead >= keyValuexml)
                        {
                            bRet = true;
                        }
                        break;
                    case "EQ":
                        if (keyValueRead == keyValuexml)
                        {
                            bRet = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
            return bRet;
        }
    }
}
