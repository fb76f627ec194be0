namespace MiteVel.WindowsSecurityService {
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TestItemEnum", Namespace="http://schemas.datacontract.org/2004/07/MiteVel.VCAgent")]
    public enum TestItemEnum : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WINDOWS_UPDATE = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RESTORE_POINT = 128,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BACKUP = 256,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PELVOVAN_UPDATE = 512,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DEVICE_MANAGER = 1024,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INTERNET_CONNECTION = 2048,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SELF_HEAL = 4096,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CREATE_RDVD = 8192,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TOTALTEST = 8,
    }
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WindowsSecurityService.IWindowsSecurity")]
    public interface IWindowsSecurity {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWindowsSecurity/SetLanguage", ReplyAction="http://tempuri.org/IWindowsSecurity/SetLanguageResponse")]
        void SetLanguage(string languagePath, string currentCulture);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWindowsSecurity/GetWSCName", ReplyAction="http://tempuri.org/IWindowsSecurity/GetWSCNameResponse")]
        string GetWSCName(TestItemEnum testItem);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWindowsSecurity/GetWSCFor", ReplyAction="http://tempuri.org/IWindowsSecurity/GetWSCForResponse")]
        int GetWSCFor(TestItemEnum testItem, ref string testName, ref string testDescription, ref string testCommand, ref string testArg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWindowsSecurity/CreateRestorePoint", ReplyAction="http://tempuri.org/IWindowsSecurity/CreateRestorePointResponse")]
        void CreateRestorePoint();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWindowsSecurity/GetWSCKey", ReplyAction="http://tempuri.org/IWindowsSecurity/GetWSCKeyResponse")]
        string GetWSCKey(TestItemEnum testItem);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWindowsSecurity/IsConnectedToInternet", ReplyAction="http://tempuri.org/IWindowsSecurity/IsConnectedToInternetResponse")]
        int IsConnectedToInternet();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWindowsSecurity/TryToCommunication", ReplyAction="http://tempuri.org/IWindowsSecurity/TryToCommunicationResponse")]
        void TryToCommunication();
    }
}
