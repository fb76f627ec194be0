namespace MiteVel.CRMAgentService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DiscStatus", Namespace="http://schemas.datacontract.org/2004/07/PELVOVANRecoveryMedia")]
    public enum DiscStatus {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Succeeded = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CanceledByUser = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CancelInProgress = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VerificationFailed = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CriticalFailed = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MediaSpeedUnsupported = 6,
    }
}
