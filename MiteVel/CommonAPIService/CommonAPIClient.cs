namespace MiteVel.CommonAPIService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CommonAPIClient : System.ServiceModel.ClientBase<ICommonAPI>, ICommonAPI {
        
        public CommonAPIClient() {
        }
        
        public CommonAPIClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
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
