namespace ValmeRa.Services.Connected_Services.VelteRioService27 {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="www.velterio.com.au/API27/", ConfigurationName="IPSService")]
    public interface IPSService {
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSystemInfo", ReplyAction="www.velterio.com.au/API27/IPSService/GetSystemInfoResponse")]
        string GetSystemInfo(string code);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSystemInfo", ReplyAction="www.velterio.com.au/API27/IPSService/GetSystemInfoResponse")]
        System.Threading.Tasks.Task<string> GetSystemInfoAsync(string code);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSysConfig", ReplyAction="www.velterio.com.au/API27/IPSService/GetSysConfigResponse")]
        string GetSysConfig(string user_login, string user_password, string device_unique, string key, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSysConfig", ReplyAction="www.velterio.com.au/API27/IPSService/GetSysConfigResponse")]
        System.Threading.Tasks.Task<string> GetSysConfigAsync(string user_login, string user_password, string device_unique, string key, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/HelpDesk", ReplyAction="www.velterio.com.au/API27/IPSService/HelpDeskResponse")]
        string HelpDesk(int device_id, string type, string message);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/HelpDesk", ReplyAction="www.velterio.com.au/API27/IPSService/HelpDeskResponse")]
        System.Threading.Tasks.Task<string> HelpDeskAsync(int device_id, string type, string message);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/MagicBoxCall", ReplyAction="www.velterio.com.au/API27/IPSService/MagicBoxCallResponse")]
        string MagicBoxCall(int user_id, int device_id, string access_key, string code, string type, string data);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/MagicBoxCall", ReplyAction="www.velterio.com.au/API27/IPSService/MagicBoxCallResponse")]
        System.Threading.Tasks.Task<string> MagicBoxCallAsync(int user_id, int device_id, string access_key, string code, string type, string data);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/HelpDebug", ReplyAction="www.velterio.com.au/API27/IPSService/HelpDebugResponse")]
        string HelpDebug(int device_id, string type, string message);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/HelpDebug", ReplyAction="www.velterio.com.au/API27/IPSService/HelpDebugResponse")]
        System.Threading.Tasks.Task<string> HelpDebugAsync(int device_id, string type, string message);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/ValidateAccount", ReplyAction="www.velterio.com.au/API27/IPSService/ValidateAccountResponse")]
        PSWCF27.Account ValidateAccount(string user_login, string user_password, string device_unique, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/ValidateAccount", ReplyAction="www.velterio.com.au/API27/IPSService/ValidateAccountResponse")]
        System.Threading.Tasks.Task<PSWCF27.Account> ValidateAccountAsync(string user_login, string user_password, string device_unique, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/RegisterAccount", ReplyAction="www.velterio.com.au/API27/IPSService/RegisterAccountResponse")]
        PSWCF27.Account RegisterAccount(string user_login, string user_password, string device_unique, string email, string business, string extra, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/RegisterAccount", ReplyAction="www.velterio.com.au/API27/IPSService/RegisterAccountResponse")]
        System.Threading.Tasks.Task<PSWCF27.Account> RegisterAccountAsync(string user_login, string user_password, string device_unique, string email, string business, string extra, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetLastReading", ReplyAction="www.velterio.com.au/API27/IPSService/GetLastReadingResponse")]
        string GetLastReading(string user_login, string user_password, string device_unique, int device_id, string type, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetLastReading", ReplyAction="www.velterio.com.au/API27/IPSService/GetLastReadingResponse")]
        System.Threading.Tasks.Task<string> GetLastReadingAsync(string user_login, string user_password, string device_unique, int device_id, string type, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetCatalog", ReplyAction="www.velterio.com.au/API27/IPSService/GetCatalogResponse")]
        PSWCF27.Form_Catalog GetCatalog(string user, string pwd, string device_unique, int catalog_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetCatalog", ReplyAction="www.velterio.com.au/API27/IPSService/GetCatalogResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Catalog> GetCatalogAsync(string user, string pwd, string device_unique, int catalog_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetCatalogs", ReplyAction="www.velterio.com.au/API27/IPSService/GetCatalogsResponse")]
        PSWCF27.Form_Catalog[] GetCatalogs(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetCatalogs", ReplyAction="www.velterio.com.au/API27/IPSService/GetCatalogsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Catalog[]> GetCatalogsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetCatalogsNewInspect", ReplyAction="www.velterio.com.au/API27/IPSService/GetCatalogsNewInspectResponse")]
        int[] GetCatalogsNewInspect(string user, string pwd, string device_unique, System.DateTime last_request, string search, string inspect, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetCatalogsNewInspect", ReplyAction="www.velterio.com.au/API27/IPSService/GetCatalogsNewInspectResponse")]
        System.Threading.Tasks.Task<int[]> GetCatalogsNewInspectAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string inspect, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindCatalogs", ReplyAction="www.velterio.com.au/API27/IPSService/FindCatalogsResponse")]
        PSWCF27.Form_Catalog[] FindCatalogs(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindCatalogs", ReplyAction="www.velterio.com.au/API27/IPSService/FindCatalogsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Catalog[]> FindCatalogsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetCatalogsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetCatalogsIfNew_IDSResponse")]
        int[] GetCatalogsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetCatalogsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetCatalogsIfNew_IDSResponse")]
        System.Threading.Tasks.Task<int[]> GetCatalogsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSysCatalogs", ReplyAction="www.velterio.com.au/API27/IPSService/GetSysCatalogsResponse")]
        PSWCF27.Form_Catalog[] GetSysCatalogs(string user, string pwd, string device_unique, System.DateTime last_request, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSysCatalogs", ReplyAction="www.velterio.com.au/API27/IPSService/GetSysCatalogsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Catalog[]> GetSysCatalogsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetForm", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormResponse")]
        PSWCF27.Form_Definition GetForm(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetForm", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Definition> GetFormAsync(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetForms", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormsResponse")]
        PSWCF27.Form_Definition[] GetForms(string user, string pwd, string device_unique, System.DateTime last_request, string search, int catalog_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetForms", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Definition[]> GetFormsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, int catalog_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSysForms", ReplyAction="www.velterio.com.au/API27/IPSService/GetSysFormsResponse")]
        PSWCF27.Form_Definition[] GetSysForms(string user, string pwd, string device_unique, System.DateTime last_request, int catalog_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSysForms", ReplyAction="www.velterio.com.au/API27/IPSService/GetSysFormsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Definition[]> GetSysFormsAsync(string user, string pwd, string device_unique, System.DateTime last_request, int catalog_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFormNewInspect", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormNewInspectResponse")]
        int[] GetFormNewInspect(string user, string pwd, string device_unique, System.DateTime last_request, string search, string inspect, int catalog_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFormNewInspect", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormNewInspectResponse")]
        System.Threading.Tasks.Task<int[]> GetFormNewInspectAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string inspect, int catalog_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindForms", ReplyAction="www.velterio.com.au/API27/IPSService/FindFormsResponse")]
        PSWCF27.Form_Definition[] FindForms(string user, string pwd, string device_unique, System.DateTime last_request, string search, int catalog_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindForms", ReplyAction="www.velterio.com.au/API27/IPSService/FindFormsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Definition[]> FindFormsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, int catalog_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFormsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormsIfNew_IDSResponse")]
        int[] GetFormsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int catalog_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFormsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormsIfNew_IDSResponse")]
        System.Threading.Tasks.Task<int[]> GetFormsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int catalog_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetAttachment", ReplyAction="www.velterio.com.au/API27/IPSService/GetAttachmentResponse")]
        PSWCF27.Form_Attachment GetAttachment(string user, string pwd, string device_unique, int form_id, int Attachment_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetAttachment", ReplyAction="www.velterio.com.au/API27/IPSService/GetAttachmentResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Attachment> GetAttachmentAsync(string user, string pwd, string device_unique, int form_id, int Attachment_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetAttachments", ReplyAction="www.velterio.com.au/API27/IPSService/GetAttachmentsResponse")]
        PSWCF27.Form_Attachment[] GetAttachments(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetAttachments", ReplyAction="www.velterio.com.au/API27/IPSService/GetAttachmentsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Attachment[]> GetAttachmentsAsync(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindAttachments", ReplyAction="www.velterio.com.au/API27/IPSService/FindAttachmentsResponse")]
        PSWCF27.Form_Attachment[] FindAttachments(string user, string pwd, string device_unique, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindAttachments", ReplyAction="www.velterio.com.au/API27/IPSService/FindAttachmentsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Attachment[]> FindAttachmentsAsync(string user, string pwd, string device_unique, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSection", ReplyAction="www.velterio.com.au/API27/IPSService/GetSectionResponse")]
        PSWCF27.Form_Section GetSection(string user, string pwd, string device_unique, int form_id, int section_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSection", ReplyAction="www.velterio.com.au/API27/IPSService/GetSectionResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Section> GetSectionAsync(string user, string pwd, string device_unique, int form_id, int section_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSections", ReplyAction="www.velterio.com.au/API27/IPSService/GetSectionsResponse")]
        PSWCF27.Form_Section[] GetSections(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSections", ReplyAction="www.velterio.com.au/API27/IPSService/GetSectionsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Section[]> GetSectionsAsync(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSectionAttachments", ReplyAction="www.velterio.com.au/API27/IPSService/GetSectionAttachmentsResponse")]
        PSWCF27.Form_Attachment[] GetSectionAttachments(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetSectionAttachments", ReplyAction="www.velterio.com.au/API27/IPSService/GetSectionAttachmentsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Attachment[]> GetSectionAttachmentsAsync(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetQuestion", ReplyAction="www.velterio.com.au/API27/IPSService/GetQuestionResponse")]
        PSWCF27.Form_Question GetQuestion(string user, string pwd, string device_unique, int question_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetQuestion", ReplyAction="www.velterio.com.au/API27/IPSService/GetQuestionResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Question> GetQuestionAsync(string user, string pwd, string device_unique, int question_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetQuestions", ReplyAction="www.velterio.com.au/API27/IPSService/GetQuestionsResponse")]
        PSWCF27.Form_Question[] GetQuestions(string user, string pwd, string device_unique, int section_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetQuestions", ReplyAction="www.velterio.com.au/API27/IPSService/GetQuestionsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Question[]> GetQuestionsAsync(string user, string pwd, string device_unique, int section_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetQuestionAttachments", ReplyAction="www.velterio.com.au/API27/IPSService/GetQuestionAttachmentsResponse")]
        PSWCF27.Form_Attachment[] GetQuestionAttachments(string user, string pwd, string device_unique, int question_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetQuestionAttachments", ReplyAction="www.velterio.com.au/API27/IPSService/GetQuestionAttachmentsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Attachment[]> GetQuestionAttachmentsAsync(string user, string pwd, string device_unique, int question_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetOptionList", ReplyAction="www.velterio.com.au/API27/IPSService/GetOptionListResponse")]
        PSWCF27.Form_Option_List GetOptionList(string user, string pwd, string device_unique, int option_list_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetOptionList", ReplyAction="www.velterio.com.au/API27/IPSService/GetOptionListResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Option_List> GetOptionListAsync(string user, string pwd, string device_unique, int option_list_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetOptionLists", ReplyAction="www.velterio.com.au/API27/IPSService/GetOptionListsResponse")]
        PSWCF27.Form_Option_List[] GetOptionLists(string user, string pwd, string device_unique, int option_list_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetOptionLists", ReplyAction="www.velterio.com.au/API27/IPSService/GetOptionListsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Option_List[]> GetOptionListsAsync(string user, string pwd, string device_unique, int option_list_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetOptionListItem", ReplyAction="www.velterio.com.au/API27/IPSService/GetOptionListItemResponse")]
        PSWCF27.Form_Option_List_Item GetOptionListItem(string user, string pwd, string device_unique, int option_list_id, int option_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetOptionListItem", ReplyAction="www.velterio.com.au/API27/IPSService/GetOptionListItemResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Option_List_Item> GetOptionListItemAsync(string user, string pwd, string device_unique, int option_list_id, int option_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetOptionListItems", ReplyAction="www.velterio.com.au/API27/IPSService/GetOptionListItemsResponse")]
        PSWCF27.Form_Option_List_Item[] GetOptionListItems(string user, string pwd, string device_unique, int option_list_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetOptionListItems", ReplyAction="www.velterio.com.au/API27/IPSService/GetOptionListItemsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Option_List_Item[]> GetOptionListItemsAsync(string user, string pwd, string device_unique, int option_list_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFormOptionLists", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormOptionListsResponse")]
        PSWCF27.Form_Option_List[] GetFormOptionLists(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFormOptionLists", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormOptionListsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Option_List[]> GetFormOptionListsAsync(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFormOptionListsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormOptionListsIfNew_IDSResponse")]
        int[] GetFormOptionListsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFormOptionListsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormOptionListsIfNew_IDSResponse")]
        System.Threading.Tasks.Task<int[]> GetFormOptionListsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetList", ReplyAction="www.velterio.com.au/API27/IPSService/GetListResponse")]
        PSWCF27.Option_List GetList(string user, string pwd, string device_unique, int option_list_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetList", ReplyAction="www.velterio.com.au/API27/IPSService/GetListResponse")]
        System.Threading.Tasks.Task<PSWCF27.Option_List> GetListAsync(string user, string pwd, string device_unique, int option_list_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetLists", ReplyAction="www.velterio.com.au/API27/IPSService/GetListsResponse")]
        PSWCF27.Option_List[] GetLists(string user, string pwd, string device_unique, int option_list_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetLists", ReplyAction="www.velterio.com.au/API27/IPSService/GetListsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Option_List[]> GetListsAsync(string user, string pwd, string device_unique, int option_list_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetListItem", ReplyAction="www.velterio.com.au/API27/IPSService/GetListItemResponse")]
        PSWCF27.Option_Item GetListItem(string user, string pwd, string device_unique, int option_list_id, int option_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetListItem", ReplyAction="www.velterio.com.au/API27/IPSService/GetListItemResponse")]
        System.Threading.Tasks.Task<PSWCF27.Option_Item> GetListItemAsync(string user, string pwd, string device_unique, int option_list_id, int option_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetListItems", ReplyAction="www.velterio.com.au/API27/IPSService/GetListItemsResponse")]
        PSWCF27.Option_Item[] GetListItems(string user, string pwd, string device_unique, int option_list_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetListItems", ReplyAction="www.velterio.com.au/API27/IPSService/GetListItemsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Option_Item[]> GetListItemsAsync(string user, string pwd, string device_unique, int option_list_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFormLists", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormListsResponse")]
        PSWCF27.Option_List[] GetFormLists(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFormLists", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormListsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Option_List[]> GetFormListsAsync(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetListsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetListsIfNew_IDSResponse")]
        int[] GetListsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetListsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetListsIfNew_IDSResponse")]
        System.Threading.Tasks.Task<int[]> GetListsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetLookupData", ReplyAction="www.velterio.com.au/API27/IPSService/GetLookupDataResponse")]
        PSWCF27.Option_List GetLookupData(string user, string pwd, string device_unique, string cat, string code, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetLookupData", ReplyAction="www.velterio.com.au/API27/IPSService/GetLookupDataResponse")]
        System.Threading.Tasks.Task<PSWCF27.Option_List> GetLookupDataAsync(string user, string pwd, string device_unique, string cat, string code, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFile", ReplyAction="www.velterio.com.au/API27/IPSService/GetFileResponse")]
        PSWCF27.Form_Attachment GetFile(string user, string pwd, string device_unique, int file_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFile", ReplyAction="www.velterio.com.au/API27/IPSService/GetFileResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Attachment> GetFileAsync(string user, string pwd, string device_unique, int file_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFiles", ReplyAction="www.velterio.com.au/API27/IPSService/GetFilesResponse")]
        PSWCF27.Form_Attachment[] GetFiles(string user, string pwd, string device_unique, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFiles", ReplyAction="www.velterio.com.au/API27/IPSService/GetFilesResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Attachment[]> GetFilesAsync(string user, string pwd, string device_unique, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindFiles", ReplyAction="www.velterio.com.au/API27/IPSService/FindFilesResponse")]
        PSWCF27.Form_Attachment[] FindFiles(string user, string pwd, string device_unique, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindFiles", ReplyAction="www.velterio.com.au/API27/IPSService/FindFilesResponse")]
        System.Threading.Tasks.Task<PSWCF27.Form_Attachment[]> FindFilesAsync(string user, string pwd, string device_unique, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/OpenResultFile", ReplyAction="www.velterio.com.au/API27/IPSService/OpenResultFileResponse")]
        int OpenResultFile(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/OpenResultFile", ReplyAction="www.velterio.com.au/API27/IPSService/OpenResultFileResponse")]
        System.Threading.Tasks.Task<int> OpenResultFileAsync(string user, string pwd, string device_unique, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/CloseResultFile", ReplyAction="www.velterio.com.au/API27/IPSService/CloseResultFileResponse")]
        int CloseResultFile(string user, string pwd, string device_unique, int file_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/CloseResultFile", ReplyAction="www.velterio.com.au/API27/IPSService/CloseResultFileResponse")]
        System.Threading.Tasks.Task<int> CloseResultFileAsync(string user, string pwd, string device_unique, int file_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetResultFile", ReplyAction="www.velterio.com.au/API27/IPSService/SetResultFileResponse")]
        PSWCF27.Data_Id_Bag[] SetResultFile(string user, string pwd, string device_unique, string xcfg, PSWCF27.Result_File @file);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetResultFile", ReplyAction="www.velterio.com.au/API27/IPSService/SetResultFileResponse")]
        System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetResultFileAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Result_File @file);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultFile", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultFileResponse")]
        PSWCF27.Result_File GetResultFile(string user, string pwd, string device_unique, int file_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultFile", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultFileResponse")]
        System.Threading.Tasks.Task<PSWCF27.Result_File> GetResultFileAsync(string user, string pwd, string device_unique, int file_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultFileReport", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultFileReportResponse")]
        PSWCF27.Result_File_Report GetResultFileReport(string user, string pwd, string device_unique, int file_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultFileReport", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultFileReportResponse")]
        System.Threading.Tasks.Task<PSWCF27.Result_File_Report> GetResultFileReportAsync(string user, string pwd, string device_unique, int file_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultFiles", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultFilesResponse")]
        PSWCF27.Result_File[] GetResultFiles(string user, string pwd, string device_unique, int form_id, System.DateTime date_from, System.DateTime date_to, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultFiles", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultFilesResponse")]
        System.Threading.Tasks.Task<PSWCF27.Result_File[]> GetResultFilesAsync(string user, string pwd, string device_unique, int form_id, System.DateTime date_from, System.DateTime date_to, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindResultFiles", ReplyAction="www.velterio.com.au/API27/IPSService/FindResultFilesResponse")]
        PSWCF27.Result_File[] FindResultFiles(string user, string pwd, string device_unique, int form_id, System.DateTime date_from, System.DateTime date_to, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindResultFiles", ReplyAction="www.velterio.com.au/API27/IPSService/FindResultFilesResponse")]
        System.Threading.Tasks.Task<PSWCF27.Result_File[]> FindResultFilesAsync(string user, string pwd, string device_unique, int form_id, System.DateTime date_from, System.DateTime date_to, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultFilesInspect", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultFilesInspectResponse")]
        int[] GetResultFilesInspect(string user, string pwd, string device_unique, System.DateTime last_request, string search, string inspect, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultFilesInspect", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultFilesInspectResponse")]
        System.Threading.Tasks.Task<int[]> GetResultFilesInspectAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string inspect, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultFilesIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultFilesIfNew_IDSResponse")]
        int[] GetResultFilesIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultFilesIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultFilesIfNew_IDSResponse")]
        System.Threading.Tasks.Task<int[]> GetResultFilesIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int form_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultSection", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultSectionResponse")]
        PSWCF27.Result_Section GetResultSection(string user, string pwd, string device_unique, int data_file_id, int data_section_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultSection", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultSectionResponse")]
        System.Threading.Tasks.Task<PSWCF27.Result_Section> GetResultSectionAsync(string user, string pwd, string device_unique, int data_file_id, int data_section_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultSections", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultSectionsResponse")]
        PSWCF27.Result_Section[] GetResultSections(string user, string pwd, string device_unique, int file_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultSections", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultSectionsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Result_Section[]> GetResultSectionsAsync(string user, string pwd, string device_unique, int file_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetResultSection", ReplyAction="www.velterio.com.au/API27/IPSService/SetResultSectionResponse")]
        PSWCF27.Data_Id_Bag[] SetResultSection(string user, string pwd, string device_unique, string xcfg, PSWCF27.Result_Section section);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetResultSection", ReplyAction="www.velterio.com.au/API27/IPSService/SetResultSectionResponse")]
        System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetResultSectionAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Result_Section section);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultAnswer", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultAnswerResponse")]
        PSWCF27.Result_Answer GetResultAnswer(string user, string pwd, string device_unique, int data_section_id, int answer_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultAnswer", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultAnswerResponse")]
        System.Threading.Tasks.Task<PSWCF27.Result_Answer> GetResultAnswerAsync(string user, string pwd, string device_unique, int data_section_id, int answer_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultAnswers", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultAnswersResponse")]
        PSWCF27.Result_Answer[] GetResultAnswers(string user, string pwd, string device_unique, int section_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetResultAnswers", ReplyAction="www.velterio.com.au/API27/IPSService/GetResultAnswersResponse")]
        System.Threading.Tasks.Task<PSWCF27.Result_Answer[]> GetResultAnswersAsync(string user, string pwd, string device_unique, int section_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetResultAnswer", ReplyAction="www.velterio.com.au/API27/IPSService/SetResultAnswerResponse")]
        PSWCF27.Data_Id_Bag[] SetResultAnswer(string user, string pwd, string device_unique, string xcfg, PSWCF27.Result_Answer answer);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetResultAnswer", ReplyAction="www.velterio.com.au/API27/IPSService/SetResultAnswerResponse")]
        System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetResultAnswerAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Result_Answer answer);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/ProofDOCS_File_Search", ReplyAction="www.velterio.com.au/API27/IPSService/ProofDOCS_File_SearchResponse")]
        PSWCF27.ProofDocs_Result_File[] ProofDOCS_File_Search(string user, string pwd, string device_unique, int form_id, string email, string search, System.DateTime date_from, System.DateTime date_to, string cfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/ProofDOCS_File_Search", ReplyAction="www.velterio.com.au/API27/IPSService/ProofDOCS_File_SearchResponse")]
        System.Threading.Tasks.Task<PSWCF27.ProofDocs_Result_File[]> ProofDOCS_File_SearchAsync(string user, string pwd, string device_unique, int form_id, string email, string search, System.DateTime date_from, System.DateTime date_to, string cfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFormFlags", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormFlagsResponse")]
        PSWCF27.Data_Flag[] GetFormFlags(string user, string pwd, string device_unique, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetFormFlags", ReplyAction="www.velterio.com.au/API27/IPSService/GetFormFlagsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Data_Flag[]> GetFormFlagsAsync(string user, string pwd, string device_unique, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetBusinesses", ReplyAction="www.velterio.com.au/API27/IPSService/GetBusinessesResponse")]
        PSWCF27.Business[] GetBusinesses(string user, string pwd, string device_unique, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetBusinesses", ReplyAction="www.velterio.com.au/API27/IPSService/GetBusinessesResponse")]
        System.Threading.Tasks.Task<PSWCF27.Business[]> GetBusinessesAsync(string user, string pwd, string device_unique, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindBusinesses", ReplyAction="www.velterio.com.au/API27/IPSService/FindBusinessesResponse")]
        PSWCF27.Business[] FindBusinesses(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindBusinesses", ReplyAction="www.velterio.com.au/API27/IPSService/FindBusinessesResponse")]
        System.Threading.Tasks.Task<PSWCF27.Business[]> FindBusinessesAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetBusiness", ReplyAction="www.velterio.com.au/API27/IPSService/SetBusinessResponse")]
        PSWCF27.Data_Id_Bag[] SetBusiness(string user, string pwd, string device_unique, string xcfg, PSWCF27.Business business);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetBusiness", ReplyAction="www.velterio.com.au/API27/IPSService/SetBusinessResponse")]
        System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetBusinessAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Business business);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetBusinesses", ReplyAction="www.velterio.com.au/API27/IPSService/SetBusinessesResponse")]
        PSWCF27.Data_Id_Bag[] SetBusinesses(string user, string pwd, string device_unique, string xcfg, PSWCF27.Business[] businesses);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetBusinesses", ReplyAction="www.velterio.com.au/API27/IPSService/SetBusinessesResponse")]
        System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetBusinessesAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Business[] businesses);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetBusinessesIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetBusinessesIfNew_IDSResponse")]
        int[] GetBusinessesIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetBusinessesIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetBusinessesIfNew_IDSResponse")]
        System.Threading.Tasks.Task<int[]> GetBusinessesIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetAssets", ReplyAction="www.velterio.com.au/API27/IPSService/GetAssetsResponse")]
        PSWCF27.Asset[] GetAssets(string user, string pwd, string device_unique, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetAssets", ReplyAction="www.velterio.com.au/API27/IPSService/GetAssetsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Asset[]> GetAssetsAsync(string user, string pwd, string device_unique, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindAssets", ReplyAction="www.velterio.com.au/API27/IPSService/FindAssetsResponse")]
        PSWCF27.Asset[] FindAssets(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindAssets", ReplyAction="www.velterio.com.au/API27/IPSService/FindAssetsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Asset[]> FindAssetsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetAsset", ReplyAction="www.velterio.com.au/API27/IPSService/SetAssetResponse")]
        PSWCF27.Data_Id_Bag[] SetAsset(string user, string pwd, string device_unique, string xcfg, PSWCF27.Asset asset);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetAsset", ReplyAction="www.velterio.com.au/API27/IPSService/SetAssetResponse")]
        System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetAssetAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Asset asset);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetAssets", ReplyAction="www.velterio.com.au/API27/IPSService/SetAssetsResponse")]
        PSWCF27.Data_Id_Bag[] SetAssets(string user, string pwd, string device_unique, string xcfg, PSWCF27.Asset[] assets);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetAssets", ReplyAction="www.velterio.com.au/API27/IPSService/SetAssetsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetAssetsAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Asset[] assets);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetAssetsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetAssetsIfNew_IDSResponse")]
        int[] GetAssetsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetAssetsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetAssetsIfNew_IDSResponse")]
        System.Threading.Tasks.Task<int[]> GetAssetsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetProjects", ReplyAction="www.velterio.com.au/API27/IPSService/GetProjectsResponse")]
        PSWCF27.Project[] GetProjects(string user, string pwd, string device_unique, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetProjects", ReplyAction="www.velterio.com.au/API27/IPSService/GetProjectsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Project[]> GetProjectsAsync(string user, string pwd, string device_unique, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindProjects", ReplyAction="www.velterio.com.au/API27/IPSService/FindProjectsResponse")]
        PSWCF27.Project[] FindProjects(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindProjects", ReplyAction="www.velterio.com.au/API27/IPSService/FindProjectsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Project[]> FindProjectsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetProject", ReplyAction="www.velterio.com.au/API27/IPSService/SetProjectResponse")]
        PSWCF27.Data_Id_Bag[] SetProject(string user, string pwd, string device_unique, string xcfg, PSWCF27.Project project);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetProject", ReplyAction="www.velterio.com.au/API27/IPSService/SetProjectResponse")]
        System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetProjectAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Project project);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetProjects", ReplyAction="www.velterio.com.au/API27/IPSService/SetProjectsResponse")]
        PSWCF27.Data_Id_Bag[] SetProjects(string user, string pwd, string device_unique, string xcfg, PSWCF27.Project[] projects);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetProjects", ReplyAction="www.velterio.com.au/API27/IPSService/SetProjectsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetProjectsAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Project[] projects);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetProjectsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetProjectsIfNew_IDSResponse")]
        int[] GetProjectsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetProjectsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetProjectsIfNew_IDSResponse")]
        System.Threading.Tasks.Task<int[]> GetProjectsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetJobs", ReplyAction="www.velterio.com.au/API27/IPSService/GetJobsResponse")]
        PSWCF27.Job[] GetJobs(string user, string pwd, string device_unique, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetJobs", ReplyAction="www.velterio.com.au/API27/IPSService/GetJobsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Job[]> GetJobsAsync(string user, string pwd, string device_unique, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindJobs", ReplyAction="www.velterio.com.au/API27/IPSService/FindJobsResponse")]
        PSWCF27.Job[] FindJobs(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/FindJobs", ReplyAction="www.velterio.com.au/API27/IPSService/FindJobsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Job[]> FindJobsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetJob", ReplyAction="www.velterio.com.au/API27/IPSService/SetJobResponse")]
        PSWCF27.Data_Id_Bag[] SetJob(string user, string pwd, string device_unique, string xcfg, PSWCF27.Job job);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetJob", ReplyAction="www.velterio.com.au/API27/IPSService/SetJobResponse")]
        System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetJobAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Job job);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetJobs", ReplyAction="www.velterio.com.au/API27/IPSService/SetJobsResponse")]
        PSWCF27.Data_Id_Bag[] SetJobs(string user, string pwd, string device_unique, string xcfg, PSWCF27.Job[] jobs);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/SetJobs", ReplyAction="www.velterio.com.au/API27/IPSService/SetJobsResponse")]
        System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetJobsAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Job[] jobs);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetJobsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetJobsIfNew_IDSResponse")]
        int[] GetJobsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int project_id, string xcfg);
        
        [System.ServiceModel.OperationContractAttribute(Action="www.velterio.com.au/API27/IPSService/GetJobsIfNew_IDS", ReplyAction="www.velterio.com.au/API27/IPSService/GetJobsIfNew_IDSResponse")]
        System.Threading.Tasks.Task<int[]> GetJobsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int project_id, string xcfg);
    }
}
