namespace MiteVel.CRMAgentService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="InitState", Namespace="http://schemas.datacontract.org/2004/07/PELVOVANRecoveryMedia")]
    public enum InitState {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoP1 = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoRecorders = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SnyHDRcvCorrupted = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEnoughHDDSpace = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEnoughSSDSpace = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VRCException = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnknownException = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        P1IsLocked = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed_Partition = 9,
    }
}
