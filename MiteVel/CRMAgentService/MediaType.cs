namespace MiteVel.CRMAgentService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MediaType", Namespace="http://schemas.datacontract.org/2004/07/PELVOVANRecoveryMedia")]
    public enum MediaType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MT_Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CDRom = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DVDRom = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DVDRomDualLayer = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BDRom = 4,
    }
}
