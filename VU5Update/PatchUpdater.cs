/*
 * Counts and installs patch updates for this machine. GetNumOfAvailableUpdates picks a base URL by
 * region and downloads the model's XML patch list. It hands each Patch element to an installer
 * chosen by its Type attribute for verification, then reads the count back from PatchInstaller's
 * static state. Installation runs through one PatchBackgroundWorker created on the first start.
 * The progress, count and file-name properties read PatchInstaller's static fields, so they
 * reflect whichever run last updated them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using KeyUtilities;
using System.Diagnostics;
using System.Globalization;
using VCUtility;


namespace VU5Update
{
    public class PatchUpdater
    {
        private PatchUpdateLog log = PatchUpdateLog.Instance;

        /// <summary>
        /// Base URLs per region, read from VCPathManager when the object is built. The model name
        /// and ".xml" are appended to one of them.
        /// </summary>
        private string VU_UPDATES_URL = VCPathManager.urlOfSelfHealInVOU;
		private string VU_UPDATES_URL_AP =  VCPathManager.urlOfSelfHealInVOAP;
        private string VU_UPDATES_URL_VOC = VCPathManager.urlOfSelfHealInVOC;
        /// <summary>
        /// Values of the patch Type attribute. They are compared after upper-casing, so "oca" or
        /// "Reg" also match.
        /// </summary>
        private const string FILE_TYPE = "FILE";
        private const string OCA_TYPE = "OCA";
        private const string REG_TYPE = "REG";
        private CommonInfor comInfor = new CommonInfor();
		private string VU_UPDATES_URL_VOE = VCPathManager.urlOfSelfHealInVOE;
		private string VU_UPDATES_URL_VOJ = VCPathManager.urlOfSelfHealInVOJ;
		
        /// <summary>
        /// Created on the first start and reused for later runs.
        /// </summary>
        PatchBackgroundWorker pbw;
        public PatchUpdater() { }

        public int InstalledUpdatesNumber
        {
            get { return PatchInstaller.InstalledUpdatesNumber; }
        }

        public int AvailableUpdatesNumber
        {
            get { return PatchInstaller.AvailableUpdatesNumber; }
        }

        /// <summary>
        /// Write-only trigger: setting it to true requests cancellation, and setting it to false
        /// does nothing.
        /// </summary>
        public bool SetCancel
        {
            set
            {
                if (value)
                {
                    CancelUpdatesInstallation();
                }
            }
        }

        public Status CurrentStatus
        {
            get
            {
                // Stays Undefined until installation has been started once.
                if (pbw == null)
                {
                    return Status.Undefined;
                }
                return pbw.CurrentStatus;
            }
        }

        public int DownloadPercent
        {
            get { return PatchInstaller.DownloadPercent; }
        }

        public int UpdatesPercent
        {
            get { return PatchInstaller.UpdatePercent; }
        }

        public string DownloadFileName
        {
            get { return PatchInstaller.DownloadFileName; }
        }

        public void Dispose()
        {
            if (pbw != null)
            {
                pbw.Dispose();
            }
            GC.SuppressFinalize(this);
        }

        public enum Status
        {
            Undefined,
            InProgress,
            Completed,
            Cancelled,
            Error
        }

        public int GetNumOfAvailableUpdates()
        {
            try
            {
                // The log listener is attached only for this count and removed in the finally
                // block.
                Trace.Listeners.Add(log.LogTextListener);
                log.LogText(@"***** Start Patch Updates Count ******");
                // Paired with FinalizeAvailability in the finally block, which also runs on the
                // early -1 and -2 returns.
                PatchInstaller.InitializeAvailability();
                string strModelName = string.Empty;
                comInfor.GetModelName(ref strModelName);

                StringBuilder sbUpdateURL = new StringBuilder();
                // The region chooses the base URL, so model "M" gives base + "M.xml". If the
                // region matches none of the five, the URL is just "M.xml" with no base.
                if (KeyUtilities.CommonInfor.GetRegionEnumValue() == RegionID.NA)
                {
                    //VO-U

                    sbUpdateURL.Append(VU_UPDATES_URL);
                }
				else if (KeyUtilities.CommonInfor.GetRegionEnumValue() == RegionID.AP)
                {
                    //VO-AP
                    sbUpdateURL.Append(VU_UPDATES_URL_AP);
                }
				else if (KeyUtilities.CommonInfor.GetRegionEnumValue() == RegionID.China)
                {
                    //VO-C
                    sbUpdateURL.Append(VU_UPDATES_URL_VOC);
                }
                else if (KeyUtilities.CommonInfor.GetRegionEnumValue() == RegionID.Europe)
                {
                    //VO-E
                    sbUpdateURL.Append(VU_UPDATES_URL_VOE);
                }
				else if (KeyUtilities.CommonInfor.GetRegionEnumValue() == RegionID.Japan)
                {
                    //VO-J
                    sbUpdateURL.Append(VU_UPDATES_URL_VOJ);
                }

                sbUpdateURL.Append(strModelName);
                sbUpdateURL.Append(@".xml");
                string uri = sbUpdateURL.ToString();

                AsyncWeb objWeb = new AsyncWeb();
                int iRet = (int)AsyncWeb.ConnError.NoError;

                // Any earlier copy is removed first, so the XML parsed below comes from this
                // download.
                string updateFile = VCPathManager.VUFilePathForOCC;
                if (File.Exists(updateFile))
                {
                    File.Delete(updateFile);
                }
                iRet = objWeb.Download(uri, updateFile);
                if (iRet != (int)AsyncWeb.ConnError.NoError)
                {
                    log.LogText(@"PatchUpdater.GetNumOfAvailableUpdates: http.Download failed");
                    log.LogText(@"   updatesUrl = " + uri);
                    log.LogText(@"   updateFile = " + updateFile);
                    // NoResponse gives -2 and any other download error gives -1. An exception
                    // anywhere in the method also gives -2, so a negative value always marks a
                    // failure.
                    if ((int)AsyncWeb.ConnError.NoResponse == iRet)
                    {
                        return -2;
                    }
                    else
                    {
                        return -1;
                    }
                }

                XMLWrapper updatesXml = new XMLWrapper();
                updatesXml.LoadXmlFile(updateFile);

                log.LogText(@"vuupdate.xml: ");
                log.LogText(updatesXml.GetXml());
                log.LogText(string.Empty);

                // Each patch is handled on its own. A missing or unknown Type is skipped, and an
                // exception is logged without stopping the loop.
                for (XMLWrapper patchXml = updatesXml.FindChild(@"Patch"); patchXml != null; patchXml = patchXml.NextSibling())
                {
                    try
                    {
                        string type = patchXml.GetAttrValue(@"Type");
                        if (!string.IsNullOrEmpty(type))
                        {
                            PatchInstaller installer;
                            switch (type.ToUpper(CultureInfo.InvariantCulture))
                            {
                                case OCA_TYPE:
                                    installer = new OCAPatchInstaller();
                                    break;
                                case REG_TYPE:
                                    installer = new RegistryPatchInstaller();
                                    break;
                                case FILE_TYPE:
                                    installer = new FilePatchInstaller();
                                    break;
                                default:
                                    installer = null;
                                    break;
                            }
                            if (installer != null)
                            {
                                // The loop keeps no count of its own; the value returned below is
                                // read from PatchInstaller after the loop.
                                installer.VerifyUpdate(patchXml);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.LogText(@"PatchUpdater.GetNumOfAvailableUpdates: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                log.LogText(@"PatchUpdater.GetNumOfAvailableUpdates: " + ex.Message);
                return -2;
            }
            finally
            {
                log.LogText(@"***** End Patch Updates Count (" + PatchInstaller.AvailableUpdatesNumber + @") ******");
                log.LogText(string.Empty);
                Trace.Flush();
                Trace.Listeners.Remove(log.LogTextListener);
                PatchInstaller.FinalizeAvailability();
            }

            // Reached only on success; the result is PatchInstaller's static count after
            // FinalizeAvailability has run.
            return PatchInstaller.AvailableUpdatesNumber;
        }

        public void StartUpdatesInstallation()
        {
            if (pbw == null)
            {
                pbw = new PatchBackgroundWorker();
            }
            pbw.StartUpdatesInstallation();
        }

        public void CancelUpdatesInstallation()
        {
            // Cancellation is forwarded only while a run is in progress; otherwise the call does
            // nothing.
            if ((pbw != null) && (pbw.CurrentStatus == Status.InProgress))
            {
                pbw.CancelUpdatesInstallation();
            }
        }
    }
}
