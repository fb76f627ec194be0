using System.Runtime.Serialization;

// The recovery service sends the library's enums by name in the namespace its clients know.
[assembly: ContractNamespace("http://schemas.datacontract.org/2004/07/PELVOVANRecoveryMedia", ClrNamespace = "ValreRen")]
