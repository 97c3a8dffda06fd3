namespace PSWCF27 {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Option_List", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Option_List : PSWCF27.Base_Entity_Group {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Option_Item", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Option_Item : PSWCF27.Base_Entity {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Business", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Business : PSWCF27.Base_Entity {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Asset", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Asset : PSWCF27.Base_Entity {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Project", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Project : PSWCF27.Base_Entity {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Job", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Job : PSWCF27.Base_Entity {
    }
}
