namespace MiteVel.CRMAgentService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UFDStateEnum", Namespace="http://schemas.datacontract.org/2004/07/PELVOVANRecoveryMedia")]
    public enum UFDStateEnum {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Usable = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unusable = 1,
    }
}
