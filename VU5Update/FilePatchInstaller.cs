/*
 * Decides whether a patch applies by looking at files on disk. The base class first runs its
 * registry-marker and OS checks. If those pass, the code walks the patch node's File children and
 * tests each existing file's version against the version and operator given on that child. The
 * first child whose file exists and meets its comparison makes the patch applicable, and the
 * installer is then added to the shared install list. Children that throw are logged and skipped,
 * so one bad entry does not end the search.
 */
using System;
using System.Diagnostics;
using System.IO;

using KeyUtilities;

namespace VU5Update
{
    class FilePatchInstaller : PatchInstaller
    {
        //check what kind of comparison between pc version and xml version, default is LE
        private string keyOp;

        public override int VerifyUpdate(XMLWrapper patchNode)
        {
            int nRet = 0;

            // The base returns 1 when the patch is already marked as installed or the OS or
            // architecture differs. The patch is then not listed, and 0 is still returned.
            if (base.VerifyUpdate(patchNode) > 0)
            {
                return nRet;
            }

            try
            {
                bool bFound = false;
                XMLWrapper child = patchNode.FindChild("File");
                // Children are ORed: the loop stops at the first match, and a missing or
                // non-matching file moves on to the next sibling.
                while (child != null && !bFound)
                {
                    try
                    {
                        string fullFileStr = child.GetAttrValue("Path");

                        if (File.Exists(fullFileStr))
                        {
                            keyOp = child.GetAttrValue("Operator");
                            string fileVer = child.GetAttrValue("Version");

                            FileVersionInfo pcFileVersion = FileVersionInfo.GetVersionInfo(fullFileStr);

                            // A missing or malformed Version attribute makes this throw; the inner
                            // catch logs it and the next child is tried.
                            Version xmlFileVersion = new Version(fileVer);
                            Version pcFileVer = new Version(pcFileVersion.FileMajorPart, pcFileVersion.FileMinorPart, pcFileVersion.FileBuildPart, pcFileVersion.FilePrivatePart);

                            if (CheckVersionValue(pcFileVer, xmlFileVersion))
                            {
                                bFound = true;
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        PatchInstaller.log.LogText("FilePatchInstaller.Install: " + e.Message);
                    }

                    if (!bFound)
                    {
                        child = child.NextSibling();
                    }
                }
                if (bFound) 
                {
                    AddPatchInstallerToList(patchNode);
                }
            }
            catch (Exception e)
            {
                PatchInstaller.log.LogText("FilePatchInstaller.Install: " + e.Message);
                // Returns 1 only when something outside the per-child handling fails, such as the
                // FindChild call.
                nRet = 1;
            }
            
            return nRet;
        }

        //return true if pc version meet the operator requirement
        private bool CheckVersionValue(Version pcVersion, Version xmlVersion)
        {
            bool bRet = false;

            try
            {

                switch (keyOp)
                {
                    case "LE":
                        if (pcVersion <= xmlVersion)
                        {
                            bRet = true;
                        }
                        break;
                    case "LT":
                        if (pcVersion < xmlVersion)
                        {
                            bRet = true;
                        }
                        break;
                    case "GT":
                        if (pcVersion > xmlVersion)
                        {
                            bRet = true;
                        }
                        break;
                    case "GE":
                        if (pcVersion >= xmlVersion)
                        {
                            bRet = true;
                        }
                        break;
                    case "EQ":
                        if (pcVersion == xmlVersion)
                        {
                            bRet = true;
                        }
                        break;
                    // Any other operator, including a missing one, behaves like "LE".
                    default:
                        if (pcVersion <= xmlVersion)
                        {
                            bRet = true;
                        }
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
