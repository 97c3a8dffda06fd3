using System.Runtime.Serialization;
namespace PSWCF27 {
    using System.Net.Http.Headers;
    using System.Net.Http;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Result_File_Report", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27", IsReference=true)]
    public class Result_File_Report : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int Author_IdField;
        
        private int Client_Data_File_IdField;
        
        private int Data_File_IdField;
        
        private string ExtraField;
        
        private string File_NameField;
        
        private int Flag_IdField;
        
        private int Form_IdField;
        
        private string Form_NameField;
        
        private string GEOField;
        
        private int Parent_Data_File_IdField;
        
        private Result_Section_Report[] SectionsField;
        
        private int Status_IdField;
        
        private System.DateTime Time_FinishedField;
        
        private System.DateTime Time_StartedField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Author_Id {
            get {
                return this.Author_IdField;
            }
            set {
                this.Author_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Client_Data_File_Id {
            get {
                return this.Client_Data_File_IdField;
            }
            set {
                this.Client_Data_File_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Data_File_Id {
            get {
                return this.Data_File_IdField;
            }
            set {
                this.Data_File_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Extra {
            get {
                return this.ExtraField;
            }
            set {
                this.ExtraField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string File_Name {
            get {
                return this.File_NameField;
            }
            set {
                this.File_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Flag_Id {
            get {
                return this.Flag_IdField;
            }
            set {
                this.Flag_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Form_Id {
            get {
                return this.Form_IdField;
            }
            set {
                this.Form_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Form_Name {
            get {
                return this.Form_NameField;
            }
            set {
                this.Form_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GEO {
            get {
                return this.GEOField;
            }
            set {
                this.GEOField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Parent_Data_File_Id {
            get {
                return this.Parent_Data_File_IdField;
            }
            set {
                this.Parent_Data_File_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Result_Section_Report[] Sections {
            get {
                return this.SectionsField;
            }
            set {
                this.SectionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Status_Id {
            get {
                return this.Status_IdField;
            }
            set {
                this.Status_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Time_Finished {
            get {
                return this.Time_FinishedField;
            }
            set {
                this.Time_FinishedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Time_Started {
            get {
                return this.Time_StartedField;
            }
            set {
                this.Time_StartedField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Result_Section_Report", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27", IsReference=true)]
    public class Result_Section_Report : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Result_Answer_Report[] AnswersField;
        
        private int Author_IdField;
        
        private int Client_Data_Section_IdField;
        
        private int Data_File_IdField;
        
        private int Data_Section_IdField;
        
        private string ExtraField;
        
        private int Flag_IdField;
        
        private string GEOField;
        
        private int Parent_Data_Section_IdField;
        
        private string Section_Data_NameField;
        
        private int Section_IdField;
        
        private string Section_NameField;
        
        private int Status_IdField;
        
        private System.DateTime Time_FinishedField;
        
        private System.DateTime Time_StartedField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Result_Answer_Report[] Answers {
            get {
                return this.AnswersField;
            }
            set {
                this.AnswersField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Author_Id {
            get {
                return this.Author_IdField;
            }
            set {
                this.Author_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Client_Data_Section_Id {
            get {
                return this.Client_Data_Section_IdField;
            }
            set {
                this.Client_Data_Section_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Data_File_Id {
            get {
                return this.Data_File_IdField;
            }
            set {
                this.Data_File_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Data_Section_Id {
            get {
                return this.Data_Section_IdField;
            }
            set {
                this.Data_Section_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Extra {
            get {
                return this.ExtraField;
            }
            set {
                this.ExtraField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Flag_Id {
            get {
                return this.Flag_IdField;
            }
            set {
                this.Flag_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GEO {
            get {
                return this.GEOField;
            }
            set {
                this.GEOField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Parent_Data_Section_Id {
            get {
                return this.Parent_Data_Section_IdField;
            }
            set {
                this.Parent_Data_Section_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Section_Data_Name {
            get {
                return this.Section_Data_NameField;
            }
            set {
                this.Section_Data_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Section_Id {
            get {
                return this.Section_IdField;
            }
            set {
                this.Section_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Section_Name {
            get {
                return this.Section_NameField;
            }
            set {
                this.Section_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Status_Id {
            get {
                return this.Status_IdField;
            }
            set {
                this.Status_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Time_Finished {
            get {
                return this.Time_FinishedField;
            }
            set {
                this.Time_FinishedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Time_Started {
            get {
                return this.Time_StartedField;
            }
            set {
                this.Time_StartedField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Result_Answer_Report", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27", IsReference=true)]
    public class Result_Answer_Report : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AnswerField;
        
        private string Answer2Field;
        
        private int Answer_IdField;
        
        private byte[] Answer_ImageField;
        
        private string Answer_SettingsField;
        
        private int Client_Data_Answer_IdField;
        
        private int Data_Section_IdField;
        
        private string ExtraField;
        
        private string GEOField;
        
        private int Parent_Data_Answer_IdField;
        
        private string QuestionField;
        
        private string Question2Field;
        
        private int Question_IdField;
        
        private string Question_NameField;
        
        private int Status_IdField;
        
        private System.DateTime Time_FinishedField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Answer {
            get {
                return this.AnswerField;
            }
            set {
                this.AnswerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Answer2 {
            get {
                return this.Answer2Field;
            }
            set {
                this.Answer2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Answer_Id {
            get {
                return this.Answer_IdField;
            }
            set {
                this.Answer_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Answer_Image {
            get {
                return this.Answer_ImageField;
            }
            set {
                this.Answer_ImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Answer_Settings {
            get {
                return this.Answer_SettingsField;
            }
            set {
                this.Answer_SettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Client_Data_Answer_Id {
            get {
                return this.Client_Data_Answer_IdField;
            }
            set {
                this.Client_Data_Answer_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Data_Section_Id {
            get {
                return this.Data_Section_IdField;
            }
            set {
                this.Data_Section_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Extra {
            get {
                return this.ExtraField;
            }
            set {
                this.ExtraField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GEO {
            get {
                return this.GEOField;
            }
            set {
                this.GEOField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Parent_Data_Answer_Id {
            get {
                return this.Parent_Data_Answer_IdField;
            }
            set {
                this.Parent_Data_Answer_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Question {
            get {
                return this.QuestionField;
            }
            set {
                this.QuestionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Question2 {
            get {
                return this.Question2Field;
            }
            set {
                this.Question2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Question_Id {
            get {
                return this.Question_IdField;
            }
            set {
                this.Question_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Question_Name {
            get {
                return this.Question_NameField;
            }
            set {
                this.Question_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Status_Id {
            get {
                return this.Status_IdField;
            }
            set {
                this.Status_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Time_Finished {
            get {
                return this.Time_FinishedField;
            }
            set {
                this.Time_FinishedField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProofDocs_Result_File", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27", IsReference=true)]
    public class ProofDocs_Result_File : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string Account_EmailField;
        
        private int Author_IdField;
        
        private string Data1Field;
        
        private string Data2Field;
        
        private string Data3Field;
        
        private string Data_AddressField;
        
        private int Data_File_IdField;
        
        private string File_NameField;
        
        private int Form_IdField;
        
        private string GEOField;
        
        private int Parent_Data_File_IdField;
        
        private int Status_IdField;
        
        private System.DateTime Time_FinishedField;
        
        private System.DateTime Time_StartedField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Account_Email {
            get {
                return this.Account_EmailField;
            }
            set {
                this.Account_EmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Author_Id {
            get {
                return this.Author_IdField;
            }
            set {
                this.Author_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Data1 {
            get {
                return this.Data1Field;
            }
            set {
                this.Data1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Data2 {
            get {
                return this.Data2Field;
            }
            set {
                this.Data2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Data3 {
            get {
                return this.Data3Field;
            }
            set {
                this.Data3Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Data_Address {
            get {
                return this.Data_AddressField;
            }
            set {
                this.Data_AddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Data_File_Id {
            get {
                return this.Data_File_IdField;
            }
            set {
                this.Data_File_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string File_Name {
            get {
                return this.File_NameField;
            }
            set {
                this.File_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Form_Id {
            get {
                return this.Form_IdField;
            }
            set {
                this.Form_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GEO {
            get {
                return this.GEOField;
            }
            set {
                this.GEOField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Parent_Data_File_Id {
            get {
                return this.Parent_Data_File_IdField;
            }
            set {
                this.Parent_Data_File_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Status_Id {
            get {
                return this.Status_IdField;
            }
            set {
                this.Status_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Time_Finished {
            get {
                return this.Time_FinishedField;
            }
            set {
                this.Time_FinishedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Time_Started {
            get {
                return this.Time_StartedField;
            }
            set {
                this.Time_StartedField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Data_Flag", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27", IsReference=true)]
    public class Data_Flag : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int Data_Flag_IdField;
        
        private string Data_Flag_NameField;
        
        private byte[] FlagField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Data_Flag_Id {
            get {
                return this.Data_Flag_IdField;
            }
            set {
                this.Data_Flag_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Data_Flag_Name {
            get {
                return this.Data_Flag_NameField;
            }
            set {
                this.Data_Flag_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Flag {
            get {
                return this.FlagField;
            }
            set {
                this.FlagField = value;
            }
        }
    }
}
