namespace MiteVel.CRMAgentService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UFDWriteAction", Namespace="http://schemas.datacontract.org/2004/07/PELVOVANRecoveryMedia")]
    public enum UFDWriteAction {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoWriteMessage = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BootConfiguring = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Formatting = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Copyingfiles = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WritingBootFiles = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Verifying = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed = 6,
    }
}
