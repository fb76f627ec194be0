namespace MiteVel.CRMAgentService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface ICRMAPICallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/OnPropertyChangedCallBack")]
        void OnPropertyChangedCallBack(string propertyname, bool bIsACpowerOn);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/OnPropertyChangedCallBackForBurn")]
        void OnPropertyChangedCallBackForBurn(string propertyname, double percent, bool bIsACPowerOn);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/OnWriteStatusChangedCallBack")]
        void OnWriteStatusChangedCallBack(MiteVel.CRMAgentService.WriteAction wa);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/OnDiscFinishedCallBack")]
        void OnDiscFinishedCallBack(MiteVel.CRMAgentService.VRCErrorCodes errorCode, MiteVel.CRMAgentService.DiscStatus status);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/OnShutdownBlockCallBack")]
        void OnShutdownBlockCallBack(bool bShutdownBlock);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/OnShutdownBlockCallBackForBurn")]
        void OnShutdownBlockCallBackForBurn(bool bShutdownBlock);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/OnMediaStateChangeCallBack")]
        void OnMediaStateChangeCallBack(MiteVel.CRMAgentService.MediaState newstate, int recorder, int[] showResult, bool bCompareResult);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/OnMediaStateChangeCallBackForBurn")]
        void OnMediaStateChangeCallBackForBurn(MiteVel.CRMAgentService.MediaState newstate, int recorder);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/OnMediaTypeChangeCallBack")]
        void OnMediaTypeChangeCallBack(MiteVel.CRMAgentService.MediaType newtype, int Recorder, int[] showResult, bool bComPareResult);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/OnMediaTypeChangeCallBackForBurn")]
        void OnMediaTypeChangeCallBackForBurn(MiteVel.CRMAgentService.MediaType newtype, int Recorder);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/OnInitializeFinishedCallBack")]
        void OnInitializeFinishedCallBack(MiteVel.CRMAgentService.InitState state, bool usbIsSupported, bool bACPowerForUFD, bool bACPowerForDVD, MiteVel.CRMAgentService.MediaDVDInfo[] medvdInfo);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/OnDiscListChangedEventCallBack")]
        void OnDiscListChangedEventCallBack(MiteVel.CRMAgentService.DriveDataItem[] discDriveInfo);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/createUFDMedia_PowerChangedEventCallBack")]
        void createUFDMedia_PowerChangedEventCallBack(bool bIsACPowerOn);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/createUFDMedia_PowerChangedEventCallBackForBurn")]
        void createUFDMedia_PowerChangedEventCallBackForBurn(bool bIsACPowerOn);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/createUFDMedia_UFDListChangedEventCallBack")]
        void createUFDMedia_UFDListChangedEventCallBack(MiteVel.CRMAgentService.USBDriveDataItem[] usbDriveInfo);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/createUFDMedia_UFDStateChangedEventCallBack")]
        void createUFDMedia_UFDStateChangedEventCallBack(int index, MiteVel.CRMAgentService.UFDStateEnum status);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/createUFDMedia_InitializeFinishedEventCallBack")]
        void createUFDMedia_InitializeFinishedEventCallBack(MiteVel.CRMAgentService.UFDInitStateEnum status, bool bACPowerForDVD, bool BACPowerForUFD, MiteVel.CRMAgentService.MediaDVDInfo[] mdInfo);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/createUFDMedia_UFDFinishedEventCallBack")]
        void createUFDMedia_UFDFinishedEventCallBack(MiteVel.CRMAgentService.UFDFinishedResultValue resultValue, MiteVel.CRMAgentService.UFDFinishedStatus status, int success);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/createUFDMedia_UFDWriteStatusEventCallBack")]
        void createUFDMedia_UFDWriteStatusEventCallBack(MiteVel.CRMAgentService.UFDWriteAction action);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICRMAPI/createUFDMedia_UpdateProgressEventCallBack")]
        void createUFDMedia_UpdateProgressEventCallBack(int iprogress);
    }
}
