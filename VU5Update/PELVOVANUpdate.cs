/*
 * Wraps two native update DLLs whose paths come from the registry, loading them at run time and
 * calling their exports through delegates. The constructor calls VUInitialize, which reads both
 * DLL paths and an application id from HKEY_LOCAL_MACHINE, binds each export by name, and sets an
 * availability flag only after every step succeeds. The query, download, install and cancel
 * methods check that flag before touching any delegate and pass the stored application id to the
 * native call. The four methods that return a code translate the native HRESULT-style result into
 * this class's RETURN_ codes, and give RETURN_FAIL when the flag is false. The finalizer releases
 * both module handles.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Collections;

namespace VU5Update
{
    /// <summary>
    /// Pelvovan Update class
    /// </summary>
    public class PELVOVANUpdate
    {
        /// <summary>
        /// Registry key under HKEY_LOCAL_MACHINE holding both DLL path values, SSUDLLPath and
        /// VCDLLPath, that VUInitialize loads.
        /// </summary>
        private const string VU5_REG_PATH = @"SOFTWARE\Sony Corporation\PELVOVAN Update";
        /// <summary>
        /// Separate key, read only for the UpdateAppId value, which becomes the application name
        /// passed to the native calls.
        /// </summary>
        private const string VC_REG_PATH = @"SOFTWARE\Sony Corporation\PELVOVAN Care";
        /// <summary>
        /// Appended to the ProgramFiles directory by GetVUStartPath; the leading backslash supplies
        /// the separator between the two parts.
        /// </summary>
        private const string VU5_START_PATH = @"\Sony\PELVOVAN Update 5\PELVOVANUpdt.exe";

        /// <summary>
        /// 同时检测软件更新和驱动更新
        /// VU5 API 
        /// </summary>
        /// <param name="strAppName"></param>
        /// <param name="bIsMandatory"></param>
        /// <param name="iStatus"></param>
        /// <param name="strBuffer"></param>
        /// <param name="iSize"></param>
        /// <param name="bIsNotifyDUN"></param>
        /// <param name="bNeedRebootOrShutDown"></param>
        /// <returns></returns>
        private delegate uint GetUpdateAvailableStatus(
            [MarshalAs(UnmanagedType.LPWStr)] string strAppName,
            bool bIsMandatory,
            out int iStatus,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder strBuffer,
            out int iSize,
            out bool bIsNotifyDUN,
            out bool bNeedRebootOrShutDown
            );

        /// <summary>
        /// (VU5) Download softwares available.
        /// </summary>
        /// <param name="strAppName"></param>
        /// <returns></returns>
        private delegate int DownloadSoftware(
            [MarshalAs(UnmanagedType.LPWStr)] string strAppName
            );

        /// <summary>
        /// 安装软硬更新
        /// </summary>
        /// <param name="strAppName"></param>
        /// <param name="strStartPath"></param>
        /// <param name="strStartOption"></param>
        /// <returns></returns>
        private delegate uint InstallSoftware(
            [MarshalAs(UnmanagedType.LPWStr)] string strAppName,
            [MarshalAs(UnmanagedType.LPWStr)] string strStartPath,
            [MarshalAs(UnmanagedType.LPWStr)] string strStartOption
            );

        /// <summary>
        /// 取消VU5检查更新
        /// </summary>
        /// <param name="strAppName"></param>
        /// <returns></returns>
        private delegate int CancelSSUAPI(
            [MarshalAs(UnmanagedType.LPWStr)] string strAppName);

        /// <summary>
        /// 判断是否最新
        /// </summary>
        /// <param name="bUptodate"></param>
        /// <returns></returns>
        private delegate int IsMachineInfoUptodate(out bool bUptodate);

        /// <summary>
        /// Gate for every native call. It is true only when both DLLs loaded, all five exports were
        /// bound and a non-empty application id was read. While it is false the delegate fields may
        /// be null or only partly set, so they must not be called.
        /// </summary>
        private bool m_bVU5Available;
        /// <summary>
        /// Application id read from the registry and passed as the first argument to each export of
        /// the first DLL: query, download, install and cancel.
        /// </summary>
        private string m_strAppName = string.Empty;

        //load the update dlls using Win32 API
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hSSUModule, string strProcName);

        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr hSSUModule);

        /// <summary>
        /// LoadLibrary returns IntPtr.Zero on failure, and VUInitialize treats that as
        /// "unavailable" and stops.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string strFileName);  

        /// <summary>
        /// The first four delegates are bound from the module in m_hSSUModule, and
        /// fnIsMachineInfoUptodate from m_hUptodateModule. They point into those modules, so they
        /// are usable only while the modules stay loaded.
        /// </summary>
        private GetUpdateAvailableStatus fnGetUpdateAvailableStatus;
        private DownloadSoftware fnDownloadSoftWare;
        private InstallSoftware fnInstallSoftware;
        private CancelSSUAPI fnCancelSSUAPI;
        private IsMachineInfoUptodate fnIsMachineInfoUptodate;

        /// <summary>
        /// Module handles are kept so the finalizer can free them; IntPtr.Zero means not loaded.
        /// </summary>
        private IntPtr m_hUptodateModule = IntPtr.Zero;
        private IntPtr m_hSSUModule = IntPtr.Zero;

        public PELVOVANUpdate()
        {
            // Initialization happens here and swallows every exception, so construction never
            // fails because of the DLLs; callers must check IfVU5Available afterwards.
            VUInitialize();
        }

        /// <summary>
        /// There is no Dispose on this class, so both DLLs stay loaded until the garbage collector
        /// finalizes the object, and this runs on the finalizer thread.
        /// </summary>
        ~PELVOVANUpdate()
        { 
            //free SSU dll
            FreeLibrary(m_hSSUModule);
            m_hSSUModule = IntPtr.Zero;

            //free uptodate dll
            FreeLibrary(m_hUptodateModule);
            m_hUptodateModule = IntPtr.Zero;
        }

        /// <summary>
        /// Read by callers, and by every public native wrapper before it calls a delegate.
        /// </summary>
        public bool IfVU5Available { get { return m_bVU5Available; } }

        /// <summary>
        /// Initialize VU5 API
        /// </summary>
        public void VUInitialize()
        {
            // Reset first, so a repeated call that fails part way reports unavailable instead of
            // keeping an earlier true.
            m_bVU5Available = false;

            try
            {
                //读取 VU.DLL 的存储路径
                string strDLLPath = GetPathRegistData(VU5_REG_PATH, @"SSUDLLPath");
                // An empty path means the key or value is missing or the registry read failed; in
                // that case nothing is loaded and the class stays unavailable.
                if (!string.IsNullOrEmpty(strDLLPath))
                {
                    m_hSSUModule = LoadLibrary(strDLLPath);             //load dll
                    if (m_hSSUModule != IntPtr.Zero)
                    {
                        // Each export is looked up by its exact name. If one is missing, the
                        // pointer is zero and the delegate conversion fails, either by throwing
                        // into the catch below or through the null check, so initialization stops
                        // with the flag still false.
                        IntPtr hFun1 = GetProcAddress(m_hSSUModule, @"GetUpdateAvailableStatus");
                        fnGetUpdateAvailableStatus = Marshal.GetDelegateForFunctionPointer(
                                                     hFun1, typeof(GetUpdateAvailableStatus)) as GetUpdateAvailableStatus;
                        if (null == fnGetUpdateAvailableStatus)
                        {
                            return;
                        }

                        IntPtr hFun2 = GetProcAddress(m_hSSUModule, @"DownloadSoftware");
                        fnDownloadSoftWare = Marshal.GetDelegateForFunctionPointer(
                                                     hFun2, typeof(DownloadSoftware)) as DownloadSoftware;
                        if (null == fnDownloadSoftWare)
                        {
                            return;
                        }

                        IntPtr hFun3 = GetProcAddress(m_hSSUModule, @"InstallSoftware");
                        fnInstallSoftware = Marshal.GetDelegateForFunctionPointer(
                                                     hFun3, typeof(InstallSoftware)) as InstallSoftware;
                        if (null == fnInstallSoftware)
                        {
                            return;
                        }

                        IntPtr hFun4 = GetProcAddress(m_hSSUModule, @"CancelSSUAPI");
                        fnCancelSSUAPI = Marshal.GetDelegateForFunctionPointer(
                                                     hFun4, typeof(CancelSSUAPI)) as CancelSSUAPI;
                        if (null == fnCancelSSUAPI)
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }

                    // The second DLL is tried only after all four exports of the first DLL are
                    // bound; its path sits under the same registry key.
                    string strUptodateDLLPath = GetPathRegistData(VU5_REG_PATH, @"VCDLLPath");
                    if (!string.IsNullOrEmpty(strUptodateDLLPath))
                    {
                        m_hUptodateModule = LoadLibrary(strUptodateDLLPath);
                        if (m_hUptodateModule != IntPtr.Zero)
                        {
                            IntPtr hFun1 = GetProcAddress(m_hUptodateModule, @"IsMachineInfoUptodate");
                            fnIsMachineInfoUptodate = Marshal.GetDelegateForFunctionPointer(
                                                         hFun1, typeof(IsMachineInfoUptodate)) as IsMachineInfoUptodate;
                            if (null == fnIsMachineInfoUptodate)
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }

                        // The application id comes from the other key. Without it the flag stays
                        // false even though both DLLs remain loaded until finalization.
                        string strAppId = GetPathRegistData(VC_REG_PATH, @"UpdateAppId");
                        if (!string.IsNullOrEmpty(strAppId))
                        {
                            m_strAppName = strAppId;
                            // This is the only place the flag becomes true, and it is reached only
                            // when every earlier step succeeded.
                            m_bVU5Available = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, for example from registry access or a failed export conversion,
                // leaves the class unavailable instead of reaching the caller.
                m_bVU5Available = false;  //catch all the exceptions
            }
        }

        /// <summary>
        /// Check whether PELVOVAN software is uptodate
        /// </summary>
        /// <param name="bUptodate"></param>
        /// <returns></returns>
        public int GetPELVOVANSoftwareUptodate(out bool bUptodate)
        {
            // bUptodate stays false unless the native call succeeds, so a false value alone does
            // not mean out of date; the return code must be checked too.
            bUptodate = false;
            int iRet = RETURN_FAIL;
            if (IfVU5Available)
            {
                bool bValue = false;
                // The export returns int. The cast reinterprets its bits as uint, so a negative
                // result can match the high-bit E_ codes; S_OK is zero.
                uint iVU5IsMachineInfoUptodate = (uint)fnIsMachineInfoUptodate(out bValue);
                if (iVU5IsMachineInfoUptodate == S_OK)
                {
                    if (bValue)
                    {
                        bUptodate = true;
                    }
                    else
                    {
                        bUptodate = false;
                    }

                    iRet = RETURN_OK;
                }
                else if (iVU5IsMachineInfoUptodate == E_VU_INTERNETNOTAVAILABLE)
                {
                    // Only the no-internet failure gets its own code; every other non-zero result
                    // becomes RETURN_FAIL.
                    iRet = RETURN_INTERNETNOTAVAILABLE;
                }
                else
                {
                    iRet = RETURN_FAIL;
                }
            }

            return iRet;
        }

        /// <summary>
        /// Firstly, check whether updates are available
        /// </summary>
        /// <param name="bStatus"> true  there are bios updates(VC3.5) or self heal or pelvovan software updates need to update
        ///                        false no pelvovan software updates, or no network
        /// </param>
        /// <returns></returns>
        public int GetSoftwareUpdateAvailableStatus(out bool bStatus)
        {
            int iRet = RETURN_FAIL;
            bStatus = false;
            if (IfVU5Available)
            {
                // Passed as the export's bIsMandatory argument, and always true here.
                bool bNotifyDUN = true;
                int iSize = 0;
                int iStatus = 0;
                bool bNeedRebootOrShut = false;
                bool bDUN = false;
                // The buffer is passed as null. Afterwards, the size and the two flag out-values
                // are never read; only iStatus and the return code are used.
                StringBuilder objString = null;

                uint iVU5Ret = fnGetUpdateAvailableStatus(m_strAppName, bNotifyDUN, out iStatus, objString, out iSize, out bDUN, out bNeedRebootOrShut);
                if (S_OK == iVU5Ret)
                {
                    iRet = RETURN_OK;
                    // Only the STATUS_PATCH bit decides the result. An iStatus of 3 gives 3 & 1 =
                    // 1, so bStatus is true; an iStatus of 2 (only the notification bit) gives 0,
                    // so bStatus is false.
                    if (STATUS_PATCH == (iStatus & STATUS_PATCH))
                    {
                        bStatus = true;
                    }
                    else
                    {
                        bStatus = false;
                    }
                }
                else if (E_VU_INTERNETNOTAVAILABLE == iVU5Ret)
                {
                    iRet = RETURN_INTERNETNOTAVAILABLE;
                }
                else if (E_VU_ACCESSINTERNETTIMEOUT == iVU5Ret)
                {
                    iRet = RETURN_ACCESSINTERNETTIMEOUT;
                }
                else if (S_VU_VAIOUPDATEBUSY == iVU5Ret || E_VU_SELFPATCHUPDATING == iVU5Ret)
                {
                    // The busy success code and the self-patch-updating error both map to the same
                    // busy return code, so RETURN_SELFPATCHUPDATING is never produced here.
                    iRet = RETURN_VAIOUPDATEBUSY;
                }
                else
                {
                    iRet = RETURN_FAIL;
                }
            }

            return iRet;
        }
        /// <summary>
        /// 下载软件和驱动更新
        /// </summary>
        /// <returns></returns>
        public int DownloadSoftwares()
        {
            int iRet = RETURN_FAIL;
            if (IfVU5Available)
            {
                // Any exception from the native call is swallowed, and the method then returns
                // RETURN_FAIL.
                try
                {
                    // Uses the same int-to-uint reinterpretation as the up-to-date check, so the
                    // high-bit E_VU_CANCELDOWNLOAD code can match.
                    uint iVU5Ret = (uint)fnDownloadSoftWare(m_strAppName);

                    if (S_OK == iVU5Ret)
                    {
                        iRet = RETURN_OK;
                    }
                    else if (E_VU_CANCELDOWNLOAD == iVU5Ret)
                    {
                        // A cancelled download is reported separately from a general failure.
                        iRet = RETURN_CANCELDOWNLOAD;
                    }
                    else
                    {
                        iRet = RETURN_FAIL;
                    }
                }
                catch (Exception e) { }
            }

            return iRet;
        }

        /// <summary>
        /// 安装软件和驱动更新
        /// </summary>
        /// <param name="strPath"></param>
        /// <param name="strArgument"></param>
        /// <returns></returns>
        public int InstallSoftwares(string strPath, string strArgument)
        {
            int iRet = RETURN_FAIL;
            if (IfVU5Available)
            {
                // The start path and argument are passed through unchanged. There is no try block
                // here, so an exception from the native call reaches the caller, and any non-zero
                // result is reported only as RETURN_FAIL.
                uint iVU5Ret = fnInstallSoftware(m_strAppName, strPath, strArgument);
                if (S_OK == iVU5Ret)
                {
                    iRet = RETURN_OK;
                }
                else
                {
                    iRet = RETURN_FAIL;
                }
            }

            return iRet;
        }

        /// <summary>
        /// 取消VU5检查更新的过程
        /// </summary>
        public void CancelVUAction()
        {
            if (IfVU5Available)
            {
                // The native result is ignored, and nothing is called when the class is
                // unavailable.
                fnCancelSSUAPI(m_strAppName);
            }
        }

        /// <summary>
        /// 读取注册表函数，返回路径
        /// </summary>
        /// <param name="strRegPath"></param>
        /// <param name="strSubKey"></param>
        /// <returns></returns>
        private string GetPathRegistData(string strRegPath, string strSubKey)
        {
            string strReturn = string.Empty;
            try
            {
                // Opens the key read-only under HKEY_LOCAL_MACHINE. A missing key returns null,
                // and any access exception is swallowed; both cases give an empty string.
                RegistryKey regPathKey = Registry.LocalMachine.OpenSubKey(strRegPath, false);
                if (null != regPathKey)
                {
                    // A missing value gives an empty string.
                    strReturn = Convert.ToString(regPathKey.GetValue(strSubKey));

                    regPathKey.Close();
                }
            }
            catch (Exception)
            {
            }

            return strReturn;
        }


        /// <summary>
        /// 取得VU5.0 收集器程序路径
        /// </summary>
        /// <returns></returns>
        public string GetVUStartPath()
        {
            string strStartPath = string.Empty;
            try
            {
                IDictionary environmentVariables = Environment.GetEnvironmentVariables();
                // If ProgramFiles is not set, the lookup yields null, ToString throws, and the
                // catch returns an empty string. The path is built even when the DLLs are
                // unavailable and is not checked for existence.
                string strPfPath = environmentVariables[@"ProgramFiles"].ToString();
                strStartPath = strPfPath + VU5_START_PATH;
            }
            catch (Exception) { }

            return strStartPath;
        }

        /// <summary>
        /// Codes returned by the public methods. Success is 5, not 0, so callers must compare
        /// against these constants rather than test for zero.
        /// </summary>
        public const int RETURN_OK = 5;
        public const int RETURN_FAIL = 6;
        public const int RETURN_INTERNETNOTAVAILABLE = 7;
        public const int RETURN_ACCESSINTERNETTIMEOUT = 8;
        public const int RETURN_VAIOUPDATEBUSY = 9;
        public const int RETURN_SELFPATCHUPDATING = 16;
        public const int RETURN_CANCELDOWNLOAD  = 17;

        /// <summary>
        /// The return codes as an enum, for callers that compare with (int)Result.
        /// </summary>
        public enum Result
        {
            OK = RETURN_OK,
            Error = RETURN_FAIL,
            InternetNotAvailable = RETURN_INTERNETNOTAVAILABLE,
            AccessInternetTimeout = RETURN_ACCESSINTERNETTIMEOUT,
            VaioUpdateBusy = RETURN_VAIOUPDATEBUSY,
            SelfPatchUpdating = RETURN_SELFPATCHUPDATING,
            CancelDownload = RETURN_CANCELDOWNLOAD
        }
        /// <summary>
        /// Bit flags in the native status out-value; only STATUS_PATCH is tested.
        /// </summary>
        private const uint STATUS_NOTIFICATION = 0x00000002;
        private const uint STATUS_PATCH = 0x00000001;
        private const uint STATUS_NOUPDATES = 0x00000000;
        /// <summary>
        /// HRESULT-style codes returned by the native exports. The E_ values have the high bit set,
        /// which is why int results are cast to uint before being compared.
        /// </summary>
        private const uint S_OK = 0x00000000;
        private const uint E_FAIL = 0x80004005;
        private const uint S_VU_VAIOUPDATEBUSY = 0x00040136;
        private const uint E_VU_ACCESSINTERNETTIMEOUT = 0x801E0083;
        private const uint E_VU_INFOFILENOTFOUND = 0x801E0087;
        private const uint E_VU_INFOFILEXMLERROR = 0x801E008A;
        private const uint E_VU_PATCHXMLERROR = 0x801E008C;
        private const uint E_VU_SELFPATCHUPDATING = 0x801E0082;
        private const uint E_VU_CANCELDOWNLOAD = 0x801E008D;
        private const uint E_VU_INTERNETNOTAVAILABLE = 0x801E0080;
        private const uint E_VU_APPLICATIONPATHINVALID = 0x801E0088;
    }
}
