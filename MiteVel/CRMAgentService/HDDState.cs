namespace MiteVel.CRMAgentService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HDDState", Namespace="http://schemas.datacontract.org/2004/07/PELVOVANRecoveryMedia")]
    public enum HDDState {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EnoughSpace = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEnoughSpace = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnknownState = 2,
    }
}
