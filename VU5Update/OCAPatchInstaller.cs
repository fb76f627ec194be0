/*
 * Decides whether a patch applies from local crash history. After the base marker and OS checks
 * pass, it builds the shared bucket table from error-report events of the last 30 days. It lists
 * the patch if any Bucket child's ID is a key of that table. The table is built only once until
 * FinalizeInstall clears it, so later patches in the same pass reuse the first scan.
 */
using System;

using KeyUtilities;
using VCUtility;

namespace VU5Update
{
    class OCAPatchInstaller : PatchInstaller
    {
        /// <summary>
        /// Length of the look-back window in days.
        /// </summary>
        private const int DAYS_NUM = 30;

        public override int VerifyUpdate(XMLWrapper patchNode)
        {
            int nRet = 0;

            if (base.VerifyUpdate(patchNode) > 0)
            {
                return nRet;
            }

            //check error report historical data bucket ID in last 30 days
            //current time
            DateTime currDT = DateTime.Now;
            //30 days
            TimeSpan days = new TimeSpan(DAYS_NUM, 0, 0, 0);

            //init dictionary
            PatchInstaller.InitializeBucketDictionary(currDT.Subtract(days), DateTime.Now);

            // Event dates are compared at midnight. With a start of 30 days ago at the current
            // time of day, an event logged on that first day falls before start and is left out.
            try
            {
                bool bFound = false;
                XMLWrapper child = patchNode.FindChild("Bucket");
                while (child != null && !bFound)
                {
                    try
                    {
                        string bucketIDStr = child.GetAttrValue("ID");

                        // IDs must match a stored key exactly. The first hit lists the patch and
                        // ends the loop.
                        if (PatchInstaller.bucketIdDict.ContainsKey(bucketIDStr))
                        {
                            bFound = true;
                            AddPatchInstallerToList(patchNode);
                        }
                    }
                    catch (Exception e)
                    {
                        PatchInstaller.log.LogText("OCAPatchInstaller.Install: " + e.Message);
                    }
                    if (!bFound)
                    {
                        child = child.NextSibling();
                    }
                }
            }
            catch (Exception e)
            {
                PatchInstaller.log.LogText("OCAPatchInstaller.Install: " + e.Message);
                nRet = 1;
            }
            
            return nRet;
        }
        
    }
}
