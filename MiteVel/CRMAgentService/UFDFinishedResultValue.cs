namespace MiteVel.CRMAgentService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UFDFinishedResultValue", Namespace="http://schemas.datacontract.org/2004/07/PELVOVANRecoveryMedia")]
    public enum UFDFinishedResultValue {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoError = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoP1 = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SnyHDRcvError = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CopyError = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotAdmin = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotConnected = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotWritable = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEnoughSize = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FormatError = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WriteBootError = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VerifyError = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnKnownException = 17,
    }
}
