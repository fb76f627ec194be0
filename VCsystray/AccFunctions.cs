using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.IO.Pipes;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using System.Management;
using VCUtility;
using KeyUtilities;
using Analyzer;
using System.ServiceProcess;
using static VCsystray.VCAgentInstance;

namespace VCsystray
{
    class AccFunctions {

		public AccFunctions() {
            currentCulture = vccf.CurrentCulture;
            langPath = vccf.LanguagePath;
            cultureFolder = vccf.CultureFolder;
        }

		public AccFunctions(String INIPath) {
            path = INIPath;
            currentCulture = vccf.CurrentCulture;
            langPath = vccf.LanguagePath;
            cultureFolder = vccf.CultureFolder;
        }

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal,int size, string filePath);

        //======================================================
        private VCOptionsSetting vcSetting = new VCOptionsSetting();

        VCCommonFunc vccf = VCCommonFunc.Instance;

		public string path;
		public string currentCulture;
		public string langPath;
		public string cultureFolder;

		/*vc   specific function  ***********/
		public void GetPELVOVANInfo(ref string strModName, ref string GUID, ref string cpu, ref string speed) {
			//=================================================================
			Random rand = new Random();
			int num = rand.Next();

			//create object of class CommonInfor in dll KeyUtilities
			CommonInfor CI = new CommonInfor();

			//=================================================================
			//call GetModelName get model name
	        CI.GetModelName(ref strModName);

			if (strModName == "") {
				strModName = "NotPELVOVAN" + num;
			}

            //get CPU info
			ManagementClass managementClass = new ManagementClass("Win32_Processor");
            ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
			foreach (ManagementObject managementObject in managementObjectCollection) {
				cpu = managementObject["Name"].ToString().Trim();
				speed = managementObject["MaxClockSpeed"].ToString().Trim();
			}

			//create registry key HKEY_LOCAL_MACHINE/Software/Sony/Metrics
			Microsoft.Win32.RegistryKey mpkey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Sony\Metrics");

            //get GUID from registry
			if (mpkey != null) {
				GUID = mpkey.GetValue("GUID") as string;
			}

			if (GUID == null || "" == GUID) {
				GUID = Guid.NewGuid().ToString().ToUpper();
				mpkey.SetValue("GUID", GUID);
			}
			mpkey.Close();
		}

		public void IniWriteValue(string Section, string Key, String Value) {
			 WritePrivateProfileString(Section, Key, Value, path);
		}

        public string IniReadValue(string Section, string Key) {
			 try{
			     StringBuilder temp = new StringBuilder(255);
			     GetPrivateProfileString(Section, Key, "",temp, 255, path);
			     return temp.ToString();
			 }
			 catch (Exception) {
				return "";
			}
		}

		public void WriteToFile(String filename, String WhatToWrite)
        {
			try{ 
			   // Create a new file
		       TextWriter textFile = new StreamWriter(filename); 
			   textFile.WriteLine(WhatToWrite.Trim());

		       // Close the file
		       textFile.Close();   
			} catch(Exception exc) {
			   MessageBox.Show(exc.ToString());
			}
        }

		public string ReadFromFile(String filename) {
			 if(File.Exists(filename)) {
		       TextReader textFile = new StreamReader(filename); 
			   string line = textFile.ReadLine();

		       // Close the file
		       textFile.Close();   

			   return line == null ? "" : line.Trim();
			 }
			 else
			 {
			   return "";
			 }
		 }


		public void SendData(string data) {
		 	VCCommonFunc.SetCommand(data);
		}

		public string LaunchProgram(string command, string strCmdLine, string startuppath, bool waitforWindow) {
           try {
               Process proc = new Process();
               ProcessStartInfo pSI = new ProcessStartInfo(command);
               if (startuppath == "")
                   pSI.WorkingDirectory = Directory.GetCurrentDirectory();
               else
                   pSI.WorkingDirectory = startuppath;

               pSI.Arguments = strCmdLine;
               pSI.UseShellExecute = false;
               pSI.RedirectStandardOutput = true;
               pSI.CreateNoWindow = true;
               pSI.WindowStyle = ProcessWindowStyle.Hidden;

               proc.StartInfo = pSI;
               proc.Start();

               if (waitforWindow) {
                   string src = proc.StandardOutput.ReadToEnd();

                   proc.WaitForExit();

                   return src;
               }
               else
                   return "";
           } catch (Exception exc) {
              MessageBox.Show(exc.Message);
              return "";
            }
		}

		public bool ProgramLaunchByOtherUser(string Processname) {
            Process[] vProcess = Process.GetProcessesByName(Processname);

            foreach (Process aProc in vProcess) {
                try {
                    if (aProc.MainModule.ModuleName.Equals(Processname + ".exe"))
                        return true;

                } catch (Exception) {
                }
            }


            return false;
        }

        private bool IsUserProcess(Int32 Id) {
            String Username = Environment.UserName;          
            PropertyDataCollection UserName;
            using (ManagementObject Proc = new ManagementObject("win32_process.handle=" + Id)) {

                foreach (ManagementObject Queryobj in Proc.GetRelated("win32_logonSession")) {
                    foreach (ManagementBaseObject Managementobj in Queryobj.GetRelated("win32_UserAccount")) {
                        UserName = Managementobj.Properties;
                        if (UserName["Name"].Value.ToString() == Username)
                            return true;
                    }
                }
            } return false;
        }

        public int CheckProgramExists(string Processname) {

            int iReturn = 0;

            Process[] vProcess = Process.GetProcessesByName(Processname);
            foreach (Process aProc in vProcess) {
                try {
                    if (!IsUserProcess(aProc.Id)) {
                        iReturn = 2;
                        break;
                    }

                    if (iReturn == 0) {
                        iReturn = 1;
                    }
                } catch {
                    iReturn = 0;
                }
            }

            return iReturn;
        }
        public bool CheckProgramExistsForLocal(string Processname) 
		{
            bool iReturnval = false;
            int  TotalProcessCount = 0;
            int CurrentSessionId = Process.GetCurrentProcess().SessionId;
            Process[] vProcess = Process.GetProcessesByName(Processname);
            foreach (Process aProc in vProcess)
            {
                if(aProc.SessionId.Equals(CurrentSessionId))
                {
                    TotalProcessCount++;
                }
            }

            if (TotalProcessCount > 0)
            {
               iReturnval = true;
            }
            else
            {
               iReturnval = false;
            }                       
            return iReturnval;
         }

		public void KillProcess(string Processname)
		{
           Process[] proc = Process.GetProcessesByName(Processname);
           foreach(Process p in proc )
           {
              // One that has ended since the list was taken, or that this user may not end, is
              // passed over.
              try
              {
                 p.Kill();
              }
              catch (Exception)
              {
              }
           }
		}

		public bool isCollectorRunning()
		{
            controller control = new controller();
            ServiceControllerStatus SCStatus;
            control.status(out SCStatus);
            return SCStatus == ServiceControllerStatus.Running;
		}

		public void toggleCollector(bool OnOrOff)
		{
            controller control = new controller();
            ServiceControllerStatus SCStatus;
            bool bIsAvailable = control.status(out SCStatus);
            if (!bIsAvailable)
                return;
            if (SCStatus == ServiceControllerStatus.Running && !OnOrOff) {
                control.stop();
                LaunchProgram("sc", "config SampleCollector start= demand", "", true);
            }
            else if (OnOrOff) {
                try {
                    int nSleepPeriod = 3600;
                    int nSampleInterval = 5;
                    int nDumpUploadInterval = 60;
                    int nPowerHistoryInterval = 1000;
                        
                    control.start(VCPathManager.IntelDataFolderPath, nSleepPeriod, nSampleInterval, nDumpUploadInterval, nPowerHistoryInterval);
                    LaunchProgram("sc", "config SampleCollector start= auto", "", true);
                }
                catch {
                    
                }
            }		
		}

		public string LaunchProgramForBackup(string command, string strCmdLine, string startuppath, bool waitforWindow) {
			 try
             {
			     Process proc = new Process();
			     ProcessStartInfo pSI=new ProcessStartInfo(command);
			     if (startuppath=="")
				    pSI.WorkingDirectory=Directory.GetCurrentDirectory();
				 else
				    pSI.WorkingDirectory=startuppath;

			     pSI.Arguments=strCmdLine;
			     pSI.UseShellExecute=false;
			     pSI.RedirectStandardOutput=true;
			     pSI.CreateNoWindow = true;
			     pSI.WindowStyle = ProcessWindowStyle.Hidden;

			     proc.StartInfo=pSI;
			     proc.Start();
				 
				 if(waitforWindow) {
			        return proc.StandardOutput.ReadToEnd();
				 }
				 else
				    return "";
				}
				catch(Exception exc)
				{
				   MessageBox.Show(exc.Message);
				   return "";
				}
		}

        public void LaunchAdminLoad(string fileName, string parameters)
        {
            if (!VCCommonFunc.Instance.IsUserInAdminGroup())
            {
                if (CommonAPIInstance.IsProcessExistsInActiveSession("Admload") == 1)
                {
                    VCCommonFunc.Instance.LaunchProcessByPipe(parameters);
                }
            }
            else
            {
                bool bToLaunch = VCCommonFunc.Instance.LaunchProcessByPipe(parameters);

                if (!bToLaunch && !string.IsNullOrEmpty(parameters))
                {
                    string args = "StartVC*";
                    args += parameters;
                    try
                    {
                        VCCommonFunc.Instance.LaunchProcessAsCurrentUser("Admload.exe", args);
                    }
                    catch
                    {

                    }
                }
            }
        }
    }
}

namespace VCsystray.CommonAPIService
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class CommonAPIClient : System.ServiceModel.ClientBase<ICommonAPI>, ICommonAPI {

        public CommonAPIClient() {
        }

        public CommonAPIClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public CommonAPIClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public CommonAPIClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public CommonAPIClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public string LaunchProgram(string command, string arguments, string workingDirectory, bool bWaitProcess) {
            return base.Channel.LaunchProgram(command, arguments, workingDirectory, bWaitProcess);
        }
        
        public string LaunchProgramBySessionID(string fileName, string argumets, string workingDirectory, bool bWaitProcess) {
            return base.Channel.LaunchProgramBySessionID(fileName, argumets, workingDirectory, bWaitProcess);
        }
        
        public bool GetModelName(ref string strModelName) {
            return base.Channel.GetModelName(ref strModelName);
        }
        
        public bool GetSerialNumber(ref string strSerialNumber) {
            return base.Channel.GetSerialNumber(ref strSerialNumber);
        }
        
        public bool GetServiceTag(ref string strServiceTag) {
            return base.Channel.GetServiceTag(ref strServiceTag);
        }
        
        public bool GetOSCaption(ref string strOSCaption) {
            return base.Channel.GetOSCaption(ref strOSCaption);
        }
        
        public bool GetProcessorManufacturer(ref string strManufacturer) {
            return base.Channel.GetProcessorManufacturer(ref strManufacturer);
        }
        
        public bool Is32OSPlatform() {
            return base.Channel.Is32OSPlatform();
        }
        
        public System.Collections.Generic.Dictionary<KeyUtilities.BatteryStatusFunction.BatteryType, KeyUtilities.BatteryStatusFunction.BatterHealthStatusEnum> GetBatteryHealth() {
            return base.Channel.GetBatteryHealth();
        }
        
        public void GetProcessorInfo(ref string cpuInfo, ref string clockSpeed) {
            base.Channel.GetProcessorInfo(ref cpuInfo, ref clockSpeed);
        }
        
        public void GetSystemMemory(ref string strInstalledMemory) {
            base.Channel.GetSystemMemory(ref strInstalledMemory);
        }
        
        public void GetCachMemory(ref string strCacheMemory) {
            base.Channel.GetCachMemory(ref strCacheMemory);
        }
        
        public void GetComputerSystemInfo(ref string strManufacturer, ref string strModel) {
            base.Channel.GetComputerSystemInfo(ref strManufacturer, ref strModel);
        }
        
        public void GetBIOSInfo(ref string strSerialNumber, ref string strBIOSVer) {
            base.Channel.GetBIOSInfo(ref strSerialNumber, ref strBIOSVer);
        }
        
        public void GetOperatingSystemInfo(ref string strOS, ref string meVer, ref string strSystemType) {
            base.Channel.GetOperatingSystemInfo(ref strOS, ref meVer, ref strSystemType);
        }
        
        public void GetMeVerInfo(ref string strOemInfo) {
            base.Channel.GetMeVerInfo(ref strOemInfo);
        }
        
        public int CheckWin7RecoveryPartition() {
            return base.Channel.CheckWin7RecoveryPartition();
        }
        
        public int UpdateWin7RecoveryPartitionState() {
            return base.Channel.UpdateWin7RecoveryPartitionState();
        }
        
        public bool IsRecoveryPartitionExist() {
            return base.Channel.IsRecoveryPartitionExist();
        }
        
        public string[] GetHDDInfo() {
            return base.Channel.GetHDDInfo();
        }
        
        public bool IS_SSD(uint index, ref bool bIsSSD) {
            return base.Channel.IS_SSD(index, ref bIsSSD);
        }
        
        public bool IsProcessExist(string processName) {
            return base.Channel.IsProcessExist(processName);
        }
        
        public void RunBootPERecovery() {
            base.Channel.RunBootPERecovery();
        }
        
        public bool GetIPAddress(ref string strIP, ref string strGateway, ref string strPing) {
            return base.Channel.GetIPAddress(ref strIP, ref strGateway, ref strPing);
        }
        
        public string[] GetHDDInfoForOCC() {
            return base.Channel.GetHDDInfoForOCC();
        }
        
        public void ShutDown() {
            base.Channel.ShutDown();
        }
        
        public int GetScheduledDefragStatus() {
            return base.Channel.GetScheduledDefragStatus();
        }
        
        public bool IsUserHasAdminPrivilege() {
            return base.Channel.IsUserHasAdminPrivilege();
        }
        
        public void TryToCommunication() {
            base.Channel.TryToCommunication();
        }
        
        public int IsProcessExistsInActiveSession(string processName) {
            return base.Channel.IsProcessExistsInActiveSession(processName);
        }        
    }
}
