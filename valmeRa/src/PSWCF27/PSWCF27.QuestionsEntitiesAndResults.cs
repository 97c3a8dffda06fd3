namespace PSWCF27 {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Form_Question", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Form_Question : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Form_Attachment[] AttachmentsField;
        
        private int Category_IdField;
        
        private int Option_List_IdField;
        
        private string QuestionField;
        
        private string Question2Field;
        
        private string Question_BriefField;
        
        private string Question_DetailsField;
        
        private int Question_IdField;
        
        private byte[] Question_ImageField;
        
        private int Question_IndexField;
        
        private string Question_NameField;
        
        private string Question_SettingsField;
        
        private int Section_IdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Form_Attachment[] Attachments {
            get {
                return this.AttachmentsField;
            }
            set {
                this.AttachmentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Category_Id {
            get {
                return this.Category_IdField;
            }
            set {
                this.Category_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Option_List_Id {
            get {
                return this.Option_List_IdField;
            }
            set {
                this.Option_List_IdField = value;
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
        public string Question_Brief {
            get {
                return this.Question_BriefField;
            }
            set {
                this.Question_BriefField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Question_Details {
            get {
                return this.Question_DetailsField;
            }
            set {
                this.Question_DetailsField = value;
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
        public byte[] Question_Image {
            get {
                return this.Question_ImageField;
            }
            set {
                this.Question_ImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Question_Index {
            get {
                return this.Question_IndexField;
            }
            set {
                this.Question_IndexField = value;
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
        public string Question_Settings {
            get {
                return this.Question_SettingsField;
            }
            set {
                this.Question_SettingsField = value;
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
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Inspect_Info", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Inspect_Info : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int CODEField;
        
        private int IDField;
        
        private string INFOField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CODE {
            get {
                return this.CODEField;
            }
            set {
                this.CODEField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ID {
            get {
                return this.IDField;
            }
            set {
                this.IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string INFO {
            get {
                return this.INFOField;
            }
            set {
                this.INFOField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Form_Option_List", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Form_Option_List : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Form_Option_List_Item[] ItemsField;
        
        private int List_IdField;
        
        private string List_NameField;
        
        private string List_SettingsField;
        
        private Form_Option_List Parent_ListField;
        
        private int Parent_List_IdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Form_Option_List_Item[] Items {
            get {
                return this.ItemsField;
            }
            set {
                this.ItemsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int List_Id {
            get {
                return this.List_IdField;
            }
            set {
                this.List_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string List_Name {
            get {
                return this.List_NameField;
            }
            set {
                this.List_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string List_Settings {
            get {
                return this.List_SettingsField;
            }
            set {
                this.List_SettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Form_Option_List Parent_List {
            get {
                return this.Parent_ListField;
            }
            set {
                this.Parent_ListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Parent_List_Id {
            get {
                return this.Parent_List_IdField;
            }
            set {
                this.Parent_List_IdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Form_Option_List_Item", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Form_Option_List_Item : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int List_IdField;
        
        private string Option_CodeField;
        
        private int Option_IdField;
        
        private int Option_IndexField;
        
        private string Option_NameField;
        
        private double Option_ScoreField;
        
        private string Option_SettingsField;
        
        private int Parent_Option_IdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int List_Id {
            get {
                return this.List_IdField;
            }
            set {
                this.List_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Option_Code {
            get {
                return this.Option_CodeField;
            }
            set {
                this.Option_CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Option_Id {
            get {
                return this.Option_IdField;
            }
            set {
                this.Option_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Option_Index {
            get {
                return this.Option_IndexField;
            }
            set {
                this.Option_IndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Option_Name {
            get {
                return this.Option_NameField;
            }
            set {
                this.Option_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Option_Score {
            get {
                return this.Option_ScoreField;
            }
            set {
                this.Option_ScoreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Option_Settings {
            get {
                return this.Option_SettingsField;
            }
            set {
                this.Option_SettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Parent_Option_Id {
            get {
                return this.Parent_Option_IdField;
            }
            set {
                this.Parent_Option_IdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Base_Entity_Group", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Option_List))]
    public class Base_Entity_Group : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int Business_IdField;
        
        private string ExtraField;
        
        private int Flag_IdField;
        
        private int Group_IdField;
        
        private string Group_NameField;
        
        private string Group_SettingsField;
        
        private Base_Entity[] ItemsField;
        
        private Base_Entity_Group Parent_GroupField;
        
        private int Parent_Group_IdField;
        
        private int Status_IdField;
        
        private System.DateTime Time_StampField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Business_Id {
            get {
                return this.Business_IdField;
            }
            set {
                this.Business_IdField = value;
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
        public int Group_Id {
            get {
                return this.Group_IdField;
            }
            set {
                this.Group_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Group_Name {
            get {
                return this.Group_NameField;
            }
            set {
                this.Group_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Group_Settings {
            get {
                return this.Group_SettingsField;
            }
            set {
                this.Group_SettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Base_Entity[] Items {
            get {
                return this.ItemsField;
            }
            set {
                this.ItemsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Base_Entity_Group Parent_Group {
            get {
                return this.Parent_GroupField;
            }
            set {
                this.Parent_GroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Parent_Group_Id {
            get {
                return this.Parent_Group_IdField;
            }
            set {
                this.Parent_Group_IdField = value;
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
        public System.DateTime Time_Stamp {
            get {
                return this.Time_StampField;
            }
            set {
                this.Time_StampField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Base_Entity", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Option_Item))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Business))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Asset))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Project))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Job))]
    public class Base_Entity : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string Additional_AccountsField;
        
        private string Additional_BusinessesField;
        
        private int Business_IdField;
        
        private string Entity_CodeField;
        
        private string Entity_DetailsField;
        
        private int Entity_IdField;
        
        private int Entity_IndexField;
        
        private string Entity_NameField;
        
        private byte[] Entity_PhotoField;
        
        private double Entity_ScoreField;
        
        private string Entity_SettingsField;
        
        private string ExtraField;
        
        private int Flag_IdField;
        
        private int Parent_Entity_IdField;
        
        private int Project_IdField;
        
        private string Reference_NumberField;
        
        private int Status_IdField;
        
        private System.DateTime Time_StampField;
        
        private int Type_IdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Additional_Accounts {
            get {
                return this.Additional_AccountsField;
            }
            set {
                this.Additional_AccountsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Additional_Businesses {
            get {
                return this.Additional_BusinessesField;
            }
            set {
                this.Additional_BusinessesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Business_Id {
            get {
                return this.Business_IdField;
            }
            set {
                this.Business_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Entity_Code {
            get {
                return this.Entity_CodeField;
            }
            set {
                this.Entity_CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Entity_Details {
            get {
                return this.Entity_DetailsField;
            }
            set {
                this.Entity_DetailsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Entity_Id {
            get {
                return this.Entity_IdField;
            }
            set {
                this.Entity_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Entity_Index {
            get {
                return this.Entity_IndexField;
            }
            set {
                this.Entity_IndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Entity_Name {
            get {
                return this.Entity_NameField;
            }
            set {
                this.Entity_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Entity_Photo {
            get {
                return this.Entity_PhotoField;
            }
            set {
                this.Entity_PhotoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Entity_Score {
            get {
                return this.Entity_ScoreField;
            }
            set {
                this.Entity_ScoreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Entity_Settings {
            get {
                return this.Entity_SettingsField;
            }
            set {
                this.Entity_SettingsField = value;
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
        public int Parent_Entity_Id {
            get {
                return this.Parent_Entity_IdField;
            }
            set {
                this.Parent_Entity_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Project_Id {
            get {
                return this.Project_IdField;
            }
            set {
                this.Project_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Reference_Number {
            get {
                return this.Reference_NumberField;
            }
            set {
                this.Reference_NumberField = value;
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
        public System.DateTime Time_Stamp {
            get {
                return this.Time_StampField;
            }
            set {
                this.Time_StampField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Type_Id {
            get {
                return this.Type_IdField;
            }
            set {
                this.Type_IdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Result_File", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Result_File : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int Author_IdField;
        
        private int Client_Data_File_IdField;
        
        private int Data_File_IdField;
        
        private string ExtraField;
        
        private string File_NameField;
        
        private int Flag_IdField;
        
        private int Form_IdField;
        
        private string GEOField;
        
        private int Parent_Data_File_IdField;
        
        private Result_Section[] SectionsField;
        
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
        public Result_Section[] Sections {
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
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Result_Section", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Result_Section : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Result_Answer[] AnswersField;
        
        private int Author_IdField;
        
        private int Client_Data_Section_IdField;
        
        private int Data_File_IdField;
        
        private int Data_Section_IdField;
        
        private string ExtraField;
        
        private int Flag_IdField;
        
        private string GEOField;
        
        private int Parent_Data_Section_IdField;
        
        private int Section_IdField;
        
        private int Status_IdField;
        
        private Result_Section[] SubSectionsField;
        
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
        public Result_Answer[] Answers {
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
        public int Section_Id {
            get {
                return this.Section_IdField;
            }
            set {
                this.Section_IdField = value;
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
        public Result_Section[] SubSections {
            get {
                return this.SubSectionsField;
            }
            set {
                this.SubSectionsField = value;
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
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Result_Answer", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Result_Answer : object, System.Runtime.Serialization.IExtensibleDataObject {
        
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
        
        private int Question_IdField;
        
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
        public int Question_Id {
            get {
                return this.Question_IdField;
            }
            set {
                this.Question_IdField = value;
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
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Name="Data_Id_Bag", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27")]
    public class Data_Id_Bag : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int Client_IdField;
        
        private string Data_TypeField;
        
        private int Server_IdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Client_Id {
            get {
                return this.Client_IdField;
            }
            set {
                this.Client_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Data_Type {
            get {
                return this.Data_TypeField;
            }
            set {
                this.Data_TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Server_Id {
            get {
                return this.Server_IdField;
            }
            set {
                this.Server_IdField = value;
            }
        }
    }
}
