namespace PSWCF27
{
    using System.Runtime.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Account", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27", IsReference=true)]
    public class Account : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int Account_IdField;
        
        private int Business_IdField;
        
        private string CFGField;
        
        private string Data_BagField;
        
        private int Device_IdField;
        
        private string Device_KeyField;
        
        private string EmailField;
        
        private byte[] LogoField;
        
        private int Manager_IdField;
        
        private string MobileField;
        
        private int Office_IdField;
        
        private byte[] PhotoField;
        
        private string Preferred_NameField;
        
        private int Role_IdField;
        
        private int Status_IdField;
        
        private string User_LoginField;
        
        private string User_PasswordField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Account_Id
        {
            get
            {
                return this.Account_IdField;
            }
            set
            {
                this.Account_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Business_Id
        {
            get
            {
                return this.Business_IdField;
            }
            set
            {
                this.Business_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CFG
        {
            get
            {
                return this.CFGField;
            }
            set
            {
                this.CFGField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Data_Bag
        {
            get
            {
                return this.Data_BagField;
            }
            set
            {
                this.Data_BagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Device_Id
        {
            get
            {
                return this.Device_IdField;
            }
            set
            {
                this.Device_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Device_Key
        {
            get
            {
                return this.Device_KeyField;
            }
            set
            {
                this.Device_KeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email
        {
            get
            {
                return this.EmailField;
            }
            set
            {
                this.EmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Logo
        {
            get
            {
                return this.LogoField;
            }
            set
            {
                this.LogoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Manager_Id
        {
            get
            {
                return this.Manager_IdField;
            }
            set
            {
                this.Manager_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Mobile
        {
            get
            {
                return this.MobileField;
            }
            set
            {
                this.MobileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Office_Id
        {
            get
            {
                return this.Office_IdField;
            }
            set
            {
                this.Office_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Photo
        {
            get
            {
                return this.PhotoField;
            }
            set
            {
                this.PhotoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Preferred_Name
        {
            get
            {
                return this.Preferred_NameField;
            }
            set
            {
                this.Preferred_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Role_Id
        {
            get
            {
                return this.Role_IdField;
            }
            set
            {
                this.Role_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Status_Id
        {
            get
            {
                return this.Status_IdField;
            }
            set
            {
                this.Status_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string User_Login
        {
            get
            {
                return this.User_LoginField;
            }
            set
            {
                this.User_LoginField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string User_Password
        {
            get
            {
                return this.User_PasswordField;
            }
            set
            {
                this.User_PasswordField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Form_Catalog", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27", IsReference=true)]
    public class Form_Catalog : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int Business_IdField;
        
        private int Catalog_IdField;
        
        private byte[] Catalog_ImageField;
        
        private int Catalog_IndexField;
        
        private string Catalog_NameField;
        
        private string Catalog_SettingsField;
        
        private Form_Definition[] FormsField;
        
        private int Status_IdField;
        
        private int System_Type_IdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Business_Id
        {
            get
            {
                return this.Business_IdField;
            }
            set
            {
                this.Business_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Catalog_Id
        {
            get
            {
                return this.Catalog_IdField;
            }
            set
            {
                this.Catalog_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Catalog_Image
        {
            get
            {
                return this.Catalog_ImageField;
            }
            set
            {
                this.Catalog_ImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Catalog_Index
        {
            get
            {
                return this.Catalog_IndexField;
            }
            set
            {
                this.Catalog_IndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Catalog_Name
        {
            get
            {
                return this.Catalog_NameField;
            }
            set
            {
                this.Catalog_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Catalog_Settings
        {
            get
            {
                return this.Catalog_SettingsField;
            }
            set
            {
                this.Catalog_SettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Form_Definition[] Forms
        {
            get
            {
                return this.FormsField;
            }
            set
            {
                this.FormsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Status_Id
        {
            get
            {
                return this.Status_IdField;
            }
            set
            {
                this.Status_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int System_Type_Id
        {
            get
            {
                return this.System_Type_IdField;
            }
            set
            {
                this.System_Type_IdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Form_Definition", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27", IsReference=true)]
    public class Form_Definition : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Form_Attachment[] AttachmentsField;
        
        private int Business_IdField;
        
        private int Catalog_IdField;
        
        private string Form_BriefField;
        
        private string Form_DetailsField;
        
        private int Form_IdField;
        
        private byte[] Form_ImageField;
        
        private string Form_NameField;
        
        private int Form_Parent_IdField;
        
        private string Form_SettingsField;
        
        private Form_Section[] SectionsField;
        
        private int Status_IdField;
        
        private int System_Type_IdField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Form_Attachment[] Attachments
        {
            get
            {
                return this.AttachmentsField;
            }
            set
            {
                this.AttachmentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Business_Id
        {
            get
            {
                return this.Business_IdField;
            }
            set
            {
                this.Business_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Catalog_Id
        {
            get
            {
                return this.Catalog_IdField;
            }
            set
            {
                this.Catalog_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Form_Brief
        {
            get
            {
                return this.Form_BriefField;
            }
            set
            {
                this.Form_BriefField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Form_Details
        {
            get
            {
                return this.Form_DetailsField;
            }
            set
            {
                this.Form_DetailsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Form_Id
        {
            get
            {
                return this.Form_IdField;
            }
            set
            {
                this.Form_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Form_Image
        {
            get
            {
                return this.Form_ImageField;
            }
            set
            {
                this.Form_ImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Form_Name
        {
            get
            {
                return this.Form_NameField;
            }
            set
            {
                this.Form_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Form_Parent_Id
        {
            get
            {
                return this.Form_Parent_IdField;
            }
            set
            {
                this.Form_Parent_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Form_Settings
        {
            get
            {
                return this.Form_SettingsField;
            }
            set
            {
                this.Form_SettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Form_Section[] Sections
        {
            get
            {
                return this.SectionsField;
            }
            set
            {
                this.SectionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Status_Id
        {
            get
            {
                return this.Status_IdField;
            }
            set
            {
                this.Status_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int System_Type_Id
        {
            get
            {
                return this.System_Type_IdField;
            }
            set
            {
                this.System_Type_IdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Form_Attachment", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27", IsReference=true)]
    public class Form_Attachment : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private byte[] AttachmentField;
        
        private int Attachment_IdField;
        
        private string Attachment_SettingsField;
        
        private string Attachment_TitleField;
        
        private int Business_IdField;
        
        private int Form_IdField;
        
        private int Question_IdField;
        
        private int Status_IdField;
        
        private int Type_IdField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Attachment
        {
            get
            {
                return this.AttachmentField;
            }
            set
            {
                this.AttachmentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Attachment_Id
        {
            get
            {
                return this.Attachment_IdField;
            }
            set
            {
                this.Attachment_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Attachment_Settings
        {
            get
            {
                return this.Attachment_SettingsField;
            }
            set
            {
                this.Attachment_SettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Attachment_Title
        {
            get
            {
                return this.Attachment_TitleField;
            }
            set
            {
                this.Attachment_TitleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Business_Id
        {
            get
            {
                return this.Business_IdField;
            }
            set
            {
                this.Business_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Form_Id
        {
            get
            {
                return this.Form_IdField;
            }
            set
            {
                this.Form_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Question_Id
        {
            get
            {
                return this.Question_IdField;
            }
            set
            {
                this.Question_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Status_Id
        {
            get
            {
                return this.Status_IdField;
            }
            set
            {
                this.Status_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Type_Id
        {
            get
            {
                return this.Type_IdField;
            }
            set
            {
                this.Type_IdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Form_Section", Namespace="http://schemas.datacontract.org/2004/07/PSWCF27", IsReference=true)]
    public class Form_Section : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Form_Attachment[] AttachmentsField;
        
        private int Category_IdField;
        
        private int Form_IdField;
        
        private Form_Question[] QuestionsField;
        
        private string Section_BriefField;
        
        private string Section_DetailsField;
        
        private int Section_IdField;
        
        private int Section_IndexField;
        
        private string Section_NameField;
        
        private string Section_SettingsField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Form_Attachment[] Attachments
        {
            get
            {
                return this.AttachmentsField;
            }
            set
            {
                this.AttachmentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Category_Id
        {
            get
            {
                return this.Category_IdField;
            }
            set
            {
                this.Category_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Form_Id
        {
            get
            {
                return this.Form_IdField;
            }
            set
            {
                this.Form_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Form_Question[] Questions
        {
            get
            {
                return this.QuestionsField;
            }
            set
            {
                this.QuestionsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Section_Brief
        {
            get
            {
                return this.Section_BriefField;
            }
            set
            {
                this.Section_BriefField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Section_Details
        {
            get
            {
                return this.Section_DetailsField;
            }
            set
            {
                this.Section_DetailsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Section_Id
        {
            get
            {
                return this.Section_IdField;
            }
            set
            {
                this.Section_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Section_Index
        {
            get
            {
                return this.Section_IndexField;
            }
            set
            {
                this.Section_IndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Section_Name
        {
            get
            {
                return this.Section_NameField;
            }
            set
            {
                this.Section_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Section_Settings
        {
            get
            {
                return this.Section_SettingsField;
            }
            set
            {
                this.Section_SettingsField = value;
            }
        }
    }
}
