using ValmeRa.Services.Connected_Services.VelteRioService27;

namespace psonline27 {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PSServiceClient : System.ServiceModel.ClientBase<IPSService>, IExtendedPSService, IPSService {
        
        public PSServiceClient() {
        }
        
        public PSServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PSServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PSServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PSServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GetSystemInfo(string code) {
            return base.Channel.GetSystemInfo(code);
        }
        
        public System.Threading.Tasks.Task<string> GetSystemInfoAsync(string code) {
            return base.Channel.GetSystemInfoAsync(code);
        }
        
        public string GetSysConfig(string user_login, string user_password, string device_unique, string key, string xcfg) {
            return base.Channel.GetSysConfig(user_login, user_password, device_unique, key, xcfg);
        }
        
        public System.Threading.Tasks.Task<string> GetSysConfigAsync(string user_login, string user_password, string device_unique, string key, string xcfg) {
            return base.Channel.GetSysConfigAsync(user_login, user_password, device_unique, key, xcfg);
        }
        
        public string HelpDesk(int device_id, string type, string message) {
            return base.Channel.HelpDesk(device_id, type, message);
        }
        
        public System.Threading.Tasks.Task<string> HelpDeskAsync(int device_id, string type, string message) {
            return base.Channel.HelpDeskAsync(device_id, type, message);
        }
        
        public string MagicBoxCall(int user_id, int device_id, string access_key, string code, string type, string data) {
            return base.Channel.MagicBoxCall(user_id, device_id, access_key, code, type, data);
        }
        
        public System.Threading.Tasks.Task<string> MagicBoxCallAsync(int user_id, int device_id, string access_key, string code, string type, string data) {
            return base.Channel.MagicBoxCallAsync(user_id, device_id, access_key, code, type, data);
        }
        
        public string HelpDebug(int device_id, string type, string message) {
            return base.Channel.HelpDebug(device_id, type, message);
        }
        
        public System.Threading.Tasks.Task<string> HelpDebugAsync(int device_id, string type, string message) {
            return base.Channel.HelpDebugAsync(device_id, type, message);
        }
        
        public PSWCF27.Account ValidateAccount(string user_login, string user_password, string device_unique, string xcfg) {
            return base.Channel.ValidateAccount(user_login, user_password, device_unique, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Account> ValidateAccountAsync(string user_login, string user_password, string device_unique, string xcfg) {
            return base.Channel.ValidateAccountAsync(user_login, user_password, device_unique, xcfg);
        }
        
        public PSWCF27.Account RegisterAccount(string user_login, string user_password, string device_unique, string email, string business, string extra, string xcfg) {
            return base.Channel.RegisterAccount(user_login, user_password, device_unique, email, business, extra, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Account> RegisterAccountAsync(string user_login, string user_password, string device_unique, string email, string business, string extra, string xcfg) {
            return base.Channel.RegisterAccountAsync(user_login, user_password, device_unique, email, business, extra, xcfg);
        }
        
        public string GetLastReading(string user_login, string user_password, string device_unique, int device_id, string type, string xcfg) {
            return base.Channel.GetLastReading(user_login, user_password, device_unique, device_id, type, xcfg);
        }
        
        public System.Threading.Tasks.Task<string> GetLastReadingAsync(string user_login, string user_password, string device_unique, int device_id, string type, string xcfg) {
            return base.Channel.GetLastReadingAsync(user_login, user_password, device_unique, device_id, type, xcfg);
        }
        
        public PSWCF27.Form_Catalog GetCatalog(string user, string pwd, string device_unique, int catalog_id, string xcfg) {
            return base.Channel.GetCatalog(user, pwd, device_unique, catalog_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Catalog> GetCatalogAsync(string user, string pwd, string device_unique, int catalog_id, string xcfg) {
            return base.Channel.GetCatalogAsync(user, pwd, device_unique, catalog_id, xcfg);
        }
        
        public PSWCF27.Form_Catalog[] GetCatalogs(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg) {
            return base.Channel.GetCatalogs(user, pwd, device_unique, last_request, search, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Catalog[]> GetCatalogsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg) {
            return base.Channel.GetCatalogsAsync(user, pwd, device_unique, last_request, search, xcfg);
        }
        
        public int[] GetCatalogsNewInspect(string user, string pwd, string device_unique, System.DateTime last_request, string search, string inspect, string xcfg) {
            return base.Channel.GetCatalogsNewInspect(user, pwd, device_unique, last_request, search, inspect, xcfg);
        }
        
        public System.Threading.Tasks.Task<int[]> GetCatalogsNewInspectAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string inspect, string xcfg) {
            return base.Channel.GetCatalogsNewInspectAsync(user, pwd, device_unique, last_request, search, inspect, xcfg);
        }
        
        public PSWCF27.Form_Catalog[] FindCatalogs(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg) {
            return base.Channel.FindCatalogs(user, pwd, device_unique, last_request, search, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Catalog[]> FindCatalogsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg) {
            return base.Channel.FindCatalogsAsync(user, pwd, device_unique, last_request, search, xcfg);
        }
        
        public int[] GetCatalogsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg) {
            return base.Channel.GetCatalogsIfNew_IDS(user, pwd, device_unique, last_request, search, inspect, xcfg);
        }
        
        public System.Threading.Tasks.Task<int[]> GetCatalogsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg) {
            return base.Channel.GetCatalogsIfNew_IDSAsync(user, pwd, device_unique, last_request, search, inspect, xcfg);
        }
        
        public PSWCF27.Form_Catalog[] GetSysCatalogs(string user, string pwd, string device_unique, System.DateTime last_request, string xcfg) {
            return base.Channel.GetSysCatalogs(user, pwd, device_unique, last_request, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Catalog[]> GetSysCatalogsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string xcfg) {
            return base.Channel.GetSysCatalogsAsync(user, pwd, device_unique, last_request, xcfg);
        }
        
        public PSWCF27.Form_Definition GetForm(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.GetForm(user, pwd, device_unique, form_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Definition> GetFormAsync(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.GetFormAsync(user, pwd, device_unique, form_id, xcfg);
        }
        
        public PSWCF27.Form_Definition[] GetForms(string user, string pwd, string device_unique, System.DateTime last_request, string search, int catalog_id, string xcfg) {
            return base.Channel.GetForms(user, pwd, device_unique, last_request, search, catalog_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Definition[]> GetFormsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, int catalog_id, string xcfg) {
            return base.Channel.GetFormsAsync(user, pwd, device_unique, last_request, search, catalog_id, xcfg);
        }
        
        public PSWCF27.Form_Definition[] GetSysForms(string user, string pwd, string device_unique, System.DateTime last_request, int catalog_id, string xcfg) {
            return base.Channel.GetSysForms(user, pwd, device_unique, last_request, catalog_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Definition[]> GetSysFormsAsync(string user, string pwd, string device_unique, System.DateTime last_request, int catalog_id, string xcfg) {
            return base.Channel.GetSysFormsAsync(user, pwd, device_unique, last_request, catalog_id, xcfg);
        }
        
        public int[] GetFormNewInspect(string user, string pwd, string device_unique, System.DateTime last_request, string search, string inspect, int catalog_id, string xcfg) {
            return base.Channel.GetFormNewInspect(user, pwd, device_unique, last_request, search, inspect, catalog_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<int[]> GetFormNewInspectAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string inspect, int catalog_id, string xcfg) {
            return base.Channel.GetFormNewInspectAsync(user, pwd, device_unique, last_request, search, inspect, catalog_id, xcfg);
        }
        
        public PSWCF27.Form_Definition[] FindForms(string user, string pwd, string device_unique, System.DateTime last_request, string search, int catalog_id, string xcfg) {
            return base.Channel.FindForms(user, pwd, device_unique, last_request, search, catalog_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Definition[]> FindFormsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, int catalog_id, string xcfg) {
            return base.Channel.FindFormsAsync(user, pwd, device_unique, last_request, search, catalog_id, xcfg);
        }
        
        public int[] GetFormsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int catalog_id, string xcfg) {
            return base.Channel.GetFormsIfNew_IDS(user, pwd, device_unique, last_request, search, inspect, catalog_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<int[]> GetFormsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int catalog_id, string xcfg) {
            return base.Channel.GetFormsIfNew_IDSAsync(user, pwd, device_unique, last_request, search, inspect, catalog_id, xcfg);
        }
        
        public PSWCF27.Form_Attachment GetAttachment(string user, string pwd, string device_unique, int form_id, int Attachment_id, string xcfg) {
            return base.Channel.GetAttachment(user, pwd, device_unique, form_id, Attachment_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Attachment> GetAttachmentAsync(string user, string pwd, string device_unique, int form_id, int Attachment_id, string xcfg) {
            return base.Channel.GetAttachmentAsync(user, pwd, device_unique, form_id, Attachment_id, xcfg);
        }
        
        public PSWCF27.Form_Attachment[] GetAttachments(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.GetAttachments(user, pwd, device_unique, form_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Attachment[]> GetAttachmentsAsync(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.GetAttachmentsAsync(user, pwd, device_unique, form_id, xcfg);
        }
        
        public PSWCF27.Form_Attachment[] FindAttachments(string user, string pwd, string device_unique, string search, string xcfg) {
            return base.Channel.FindAttachments(user, pwd, device_unique, search, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Attachment[]> FindAttachmentsAsync(string user, string pwd, string device_unique, string search, string xcfg) {
            return base.Channel.FindAttachmentsAsync(user, pwd, device_unique, search, xcfg);
        }
        
        public PSWCF27.Form_Section GetSection(string user, string pwd, string device_unique, int form_id, int section_id, string xcfg) {
            return base.Channel.GetSection(user, pwd, device_unique, form_id, section_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Section> GetSectionAsync(string user, string pwd, string device_unique, int form_id, int section_id, string xcfg) {
            return base.Channel.GetSectionAsync(user, pwd, device_unique, form_id, section_id, xcfg);
        }
        
        public PSWCF27.Form_Section[] GetSections(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.GetSections(user, pwd, device_unique, form_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Section[]> GetSectionsAsync(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.GetSectionsAsync(user, pwd, device_unique, form_id, xcfg);
        }
        
        public PSWCF27.Form_Attachment[] GetSectionAttachments(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.GetSectionAttachments(user, pwd, device_unique, form_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Attachment[]> GetSectionAttachmentsAsync(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.GetSectionAttachmentsAsync(user, pwd, device_unique, form_id, xcfg);
        }
        
        public PSWCF27.Form_Question GetQuestion(string user, string pwd, string device_unique, int question_id, string xcfg) {
            return base.Channel.GetQuestion(user, pwd, device_unique, question_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Question> GetQuestionAsync(string user, string pwd, string device_unique, int question_id, string xcfg) {
            return base.Channel.GetQuestionAsync(user, pwd, device_unique, question_id, xcfg);
        }
        
        public PSWCF27.Form_Question[] GetQuestions(string user, string pwd, string device_unique, int section_id, string xcfg) {
            return base.Channel.GetQuestions(user, pwd, device_unique, section_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Question[]> GetQuestionsAsync(string user, string pwd, string device_unique, int section_id, string xcfg) {
            return base.Channel.GetQuestionsAsync(user, pwd, device_unique, section_id, xcfg);
        }
        
        public PSWCF27.Form_Attachment[] GetQuestionAttachments(string user, string pwd, string device_unique, int question_id, string xcfg) {
            return base.Channel.GetQuestionAttachments(user, pwd, device_unique, question_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Attachment[]> GetQuestionAttachmentsAsync(string user, string pwd, string device_unique, int question_id, string xcfg) {
            return base.Channel.GetQuestionAttachmentsAsync(user, pwd, device_unique, question_id, xcfg);
        }
        
        public PSWCF27.Form_Option_List GetOptionList(string user, string pwd, string device_unique, int option_list_id, string xcfg) {
            return base.Channel.GetOptionList(user, pwd, device_unique, option_list_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Option_List> GetOptionListAsync(string user, string pwd, string device_unique, int option_list_id, string xcfg) {
            return base.Channel.GetOptionListAsync(user, pwd, device_unique, option_list_id, xcfg);
        }
        
        public PSWCF27.Form_Option_List[] GetOptionLists(string user, string pwd, string device_unique, int option_list_id, string xcfg) {
            return base.Channel.GetOptionLists(user, pwd, device_unique, option_list_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Option_List[]> GetOptionListsAsync(string user, string pwd, string device_unique, int option_list_id, string xcfg) {
            return base.Channel.GetOptionListsAsync(user, pwd, device_unique, option_list_id, xcfg);
        }
        
        public PSWCF27.Form_Option_List_Item GetOptionListItem(string user, string pwd, string device_unique, int option_list_id, int option_id, string xcfg) {
            return base.Channel.GetOptionListItem(user, pwd, device_unique, option_list_id, option_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Option_List_Item> GetOptionListItemAsync(string user, string pwd, string device_unique, int option_list_id, int option_id, string xcfg) {
            return base.Channel.GetOptionListItemAsync(user, pwd, device_unique, option_list_id, option_id, xcfg);
        }
        
        public PSWCF27.Form_Option_List_Item[] GetOptionListItems(string user, string pwd, string device_unique, int option_list_id, string xcfg) {
            return base.Channel.GetOptionListItems(user, pwd, device_unique, option_list_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Option_List_Item[]> GetOptionListItemsAsync(string user, string pwd, string device_unique, int option_list_id, string xcfg) {
            return base.Channel.GetOptionListItemsAsync(user, pwd, device_unique, option_list_id, xcfg);
        }
        
        public PSWCF27.Form_Option_List[] GetFormOptionLists(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.GetFormOptionLists(user, pwd, device_unique, form_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Option_List[]> GetFormOptionListsAsync(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.GetFormOptionListsAsync(user, pwd, device_unique, form_id, xcfg);
        }
        
        public int[] GetFormOptionListsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int form_id, string xcfg) {
            return base.Channel.GetFormOptionListsIfNew_IDS(user, pwd, device_unique, last_request, search, inspect, form_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<int[]> GetFormOptionListsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int form_id, string xcfg) {
            return base.Channel.GetFormOptionListsIfNew_IDSAsync(user, pwd, device_unique, last_request, search, inspect, form_id, xcfg);
        }
        
        public PSWCF27.Option_List GetList(string user, string pwd, string device_unique, int option_list_id, string xcfg) {
            return base.Channel.GetList(user, pwd, device_unique, option_list_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Option_List> GetListAsync(string user, string pwd, string device_unique, int option_list_id, string xcfg) {
            return base.Channel.GetListAsync(user, pwd, device_unique, option_list_id, xcfg);
        }
        
        public PSWCF27.Option_List[] GetLists(string user, string pwd, string device_unique, int option_list_id, string xcfg) {
            return base.Channel.GetLists(user, pwd, device_unique, option_list_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Option_List[]> GetListsAsync(string user, string pwd, string device_unique, int option_list_id, string xcfg) {
            return base.Channel.GetListsAsync(user, pwd, device_unique, option_list_id, xcfg);
        }
        
        public PSWCF27.Option_Item GetListItem(string user, string pwd, string device_unique, int option_list_id, int option_id, string xcfg) {
            return base.Channel.GetListItem(user, pwd, device_unique, option_list_id, option_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Option_Item> GetListItemAsync(string user, string pwd, string device_unique, int option_list_id, int option_id, string xcfg) {
            return base.Channel.GetListItemAsync(user, pwd, device_unique, option_list_id, option_id, xcfg);
        }
        
        public PSWCF27.Option_Item[] GetListItems(string user, string pwd, string device_unique, int option_list_id, string xcfg) {
            return base.Channel.GetListItems(user, pwd, device_unique, option_list_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Option_Item[]> GetListItemsAsync(string user, string pwd, string device_unique, int option_list_id, string xcfg) {
            return base.Channel.GetListItemsAsync(user, pwd, device_unique, option_list_id, xcfg);
        }
        
        public PSWCF27.Option_List[] GetFormLists(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.GetFormLists(user, pwd, device_unique, form_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Option_List[]> GetFormListsAsync(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.GetFormListsAsync(user, pwd, device_unique, form_id, xcfg);
        }
        
        public int[] GetListsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int form_id, string xcfg) {
            return base.Channel.GetListsIfNew_IDS(user, pwd, device_unique, last_request, search, inspect, form_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<int[]> GetListsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int form_id, string xcfg) {
            return base.Channel.GetListsIfNew_IDSAsync(user, pwd, device_unique, last_request, search, inspect, form_id, xcfg);
        }
        
        public PSWCF27.Option_List GetLookupData(string user, string pwd, string device_unique, string cat, string code, string xcfg) {
            return base.Channel.GetLookupData(user, pwd, device_unique, cat, code, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Option_List> GetLookupDataAsync(string user, string pwd, string device_unique, string cat, string code, string xcfg) {
            return base.Channel.GetLookupDataAsync(user, pwd, device_unique, cat, code, xcfg);
        }
        
        public PSWCF27.Form_Attachment GetFile(string user, string pwd, string device_unique, int file_id, string xcfg) {
            return base.Channel.GetFile(user, pwd, device_unique, file_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Attachment> GetFileAsync(string user, string pwd, string device_unique, int file_id, string xcfg) {
            return base.Channel.GetFileAsync(user, pwd, device_unique, file_id, xcfg);
        }
        
        public PSWCF27.Form_Attachment[] GetFiles(string user, string pwd, string device_unique, string search, string xcfg) {
            return base.Channel.GetFiles(user, pwd, device_unique, search, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Attachment[]> GetFilesAsync(string user, string pwd, string device_unique, string search, string xcfg) {
            return base.Channel.GetFilesAsync(user, pwd, device_unique, search, xcfg);
        }
        
        public PSWCF27.Form_Attachment[] FindFiles(string user, string pwd, string device_unique, string search, string xcfg) {
            return base.Channel.FindFiles(user, pwd, device_unique, search, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Form_Attachment[]> FindFilesAsync(string user, string pwd, string device_unique, string search, string xcfg) {
            return base.Channel.FindFilesAsync(user, pwd, device_unique, search, xcfg);
        }
        
        public int OpenResultFile(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.OpenResultFile(user, pwd, device_unique, form_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<int> OpenResultFileAsync(string user, string pwd, string device_unique, int form_id, string xcfg) {
            return base.Channel.OpenResultFileAsync(user, pwd, device_unique, form_id, xcfg);
        }
        
        public int CloseResultFile(string user, string pwd, string device_unique, int file_id, string xcfg) {
            return base.Channel.CloseResultFile(user, pwd, device_unique, file_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<int> CloseResultFileAsync(string user, string pwd, string device_unique, int file_id, string xcfg) {
            return base.Channel.CloseResultFileAsync(user, pwd, device_unique, file_id, xcfg);
        }
        
        public PSWCF27.Data_Id_Bag[] SetResultFile(string user, string pwd, string device_unique, string xcfg, PSWCF27.Result_File file) {
            return base.Channel.SetResultFile(user, pwd, device_unique, xcfg, file);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetResultFileAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Result_File file) {
            return base.Channel.SetResultFileAsync(user, pwd, device_unique, xcfg, file);
        }
        
        public PSWCF27.Result_File GetResultFile(string user, string pwd, string device_unique, int file_id, string xcfg) {
            return base.Channel.GetResultFile(user, pwd, device_unique, file_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Result_File> GetResultFileAsync(string user, string pwd, string device_unique, int file_id, string xcfg) {
            return base.Channel.GetResultFileAsync(user, pwd, device_unique, file_id, xcfg);
        }
        
        public PSWCF27.Result_File_Report GetResultFileReport(string user, string pwd, string device_unique, int file_id, string xcfg) {
            return base.Channel.GetResultFileReport(user, pwd, device_unique, file_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Result_File_Report> GetResultFileReportAsync(string user, string pwd, string device_unique, int file_id, string xcfg) {
            return base.Channel.GetResultFileReportAsync(user, pwd, device_unique, file_id, xcfg);
        }
        
        public PSWCF27.Result_File[] GetResultFiles(string user, string pwd, string device_unique, int form_id, System.DateTime date_from, System.DateTime date_to, string search, string xcfg) {
            return base.Channel.GetResultFiles(user, pwd, device_unique, form_id, date_from, date_to, search, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Result_File[]> GetResultFilesAsync(string user, string pwd, string device_unique, int form_id, System.DateTime date_from, System.DateTime date_to, string search, string xcfg) {
            return base.Channel.GetResultFilesAsync(user, pwd, device_unique, form_id, date_from, date_to, search, xcfg);
        }
        
        public PSWCF27.Result_File[] FindResultFiles(string user, string pwd, string device_unique, int form_id, System.DateTime date_from, System.DateTime date_to, string search, string xcfg) {
            return base.Channel.FindResultFiles(user, pwd, device_unique, form_id, date_from, date_to, search, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Result_File[]> FindResultFilesAsync(string user, string pwd, string device_unique, int form_id, System.DateTime date_from, System.DateTime date_to, string search, string xcfg) {
            return base.Channel.FindResultFilesAsync(user, pwd, device_unique, form_id, date_from, date_to, search, xcfg);
        }
        
        public int[] GetResultFilesInspect(string user, string pwd, string device_unique, System.DateTime last_request, string search, string inspect, int form_id, string xcfg) {
            return base.Channel.GetResultFilesInspect(user, pwd, device_unique, last_request, search, inspect, form_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<int[]> GetResultFilesInspectAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string inspect, int form_id, string xcfg) {
            return base.Channel.GetResultFilesInspectAsync(user, pwd, device_unique, last_request, search, inspect, form_id, xcfg);
        }
        
        public int[] GetResultFilesIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int form_id, string xcfg) {
            return base.Channel.GetResultFilesIfNew_IDS(user, pwd, device_unique, last_request, search, inspect, form_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<int[]> GetResultFilesIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int form_id, string xcfg) {
            return base.Channel.GetResultFilesIfNew_IDSAsync(user, pwd, device_unique, last_request, search, inspect, form_id, xcfg);
        }
        
        public PSWCF27.Result_Section GetResultSection(string user, string pwd, string device_unique, int data_file_id, int data_section_id, string xcfg) {
            return base.Channel.GetResultSection(user, pwd, device_unique, data_file_id, data_section_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Result_Section> GetResultSectionAsync(string user, string pwd, string device_unique, int data_file_id, int data_section_id, string xcfg) {
            return base.Channel.GetResultSectionAsync(user, pwd, device_unique, data_file_id, data_section_id, xcfg);
        }
        
        public PSWCF27.Result_Section[] GetResultSections(string user, string pwd, string device_unique, int file_id, string xcfg) {
            return base.Channel.GetResultSections(user, pwd, device_unique, file_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Result_Section[]> GetResultSectionsAsync(string user, string pwd, string device_unique, int file_id, string xcfg) {
            return base.Channel.GetResultSectionsAsync(user, pwd, device_unique, file_id, xcfg);
        }
        
        public PSWCF27.Data_Id_Bag[] SetResultSection(string user, string pwd, string device_unique, string xcfg, PSWCF27.Result_Section section) {
            return base.Channel.SetResultSection(user, pwd, device_unique, xcfg, section);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetResultSectionAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Result_Section section) {
            return base.Channel.SetResultSectionAsync(user, pwd, device_unique, xcfg, section);
        }
        
        public PSWCF27.Result_Answer GetResultAnswer(string user, string pwd, string device_unique, int data_section_id, int answer_id, string xcfg) {
            return base.Channel.GetResultAnswer(user, pwd, device_unique, data_section_id, answer_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Result_Answer> GetResultAnswerAsync(string user, string pwd, string device_unique, int data_section_id, int answer_id, string xcfg) {
            return base.Channel.GetResultAnswerAsync(user, pwd, device_unique, data_section_id, answer_id, xcfg);
        }
        
        public PSWCF27.Result_Answer[] GetResultAnswers(string user, string pwd, string device_unique, int section_id, string xcfg) {
            return base.Channel.GetResultAnswers(user, pwd, device_unique, section_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Result_Answer[]> GetResultAnswersAsync(string user, string pwd, string device_unique, int section_id, string xcfg) {
            return base.Channel.GetResultAnswersAsync(user, pwd, device_unique, section_id, xcfg);
        }
        
        public PSWCF27.Data_Id_Bag[] SetResultAnswer(string user, string pwd, string device_unique, string xcfg, PSWCF27.Result_Answer answer) {
            return base.Channel.SetResultAnswer(user, pwd, device_unique, xcfg, answer);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetResultAnswerAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Result_Answer answer) {
            return base.Channel.SetResultAnswerAsync(user, pwd, device_unique, xcfg, answer);
        }
        
        public PSWCF27.ProofDocs_Result_File[] ProofDOCS_File_Search(string user, string pwd, string device_unique, int form_id, string email, string search, System.DateTime date_from, System.DateTime date_to, string cfg) {
            return base.Channel.ProofDOCS_File_Search(user, pwd, device_unique, form_id, email, search, date_from, date_to, cfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.ProofDocs_Result_File[]> ProofDOCS_File_SearchAsync(string user, string pwd, string device_unique, int form_id, string email, string search, System.DateTime date_from, System.DateTime date_to, string cfg) {
            return base.Channel.ProofDOCS_File_SearchAsync(user, pwd, device_unique, form_id, email, search, date_from, date_to, cfg);
        }
        
        public PSWCF27.Data_Flag[] GetFormFlags(string user, string pwd, string device_unique, string xcfg) {
            return base.Channel.GetFormFlags(user, pwd, device_unique, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Data_Flag[]> GetFormFlagsAsync(string user, string pwd, string device_unique, string xcfg) {
            return base.Channel.GetFormFlagsAsync(user, pwd, device_unique, xcfg);
        }
        
        public PSWCF27.Business[] GetBusinesses(string user, string pwd, string device_unique, string xcfg) {
            return base.Channel.GetBusinesses(user, pwd, device_unique, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Business[]> GetBusinessesAsync(string user, string pwd, string device_unique, string xcfg) {
            return base.Channel.GetBusinessesAsync(user, pwd, device_unique, xcfg);
        }
        
        public PSWCF27.Business[] FindBusinesses(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg) {
            return base.Channel.FindBusinesses(user, pwd, device_unique, last_request, search, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Business[]> FindBusinessesAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg) {
            return base.Channel.FindBusinessesAsync(user, pwd, device_unique, last_request, search, xcfg);
        }
        
        public PSWCF27.Data_Id_Bag[] SetBusiness(string user, string pwd, string device_unique, string xcfg, PSWCF27.Business business) {
            return base.Channel.SetBusiness(user, pwd, device_unique, xcfg, business);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetBusinessAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Business business) {
            return base.Channel.SetBusinessAsync(user, pwd, device_unique, xcfg, business);
        }
        
        public PSWCF27.Data_Id_Bag[] SetBusinesses(string user, string pwd, string device_unique, string xcfg, PSWCF27.Business[] businesses) {
            return base.Channel.SetBusinesses(user, pwd, device_unique, xcfg, businesses);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetBusinessesAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Business[] businesses) {
            return base.Channel.SetBusinessesAsync(user, pwd, device_unique, xcfg, businesses);
        }
        
        public int[] GetBusinessesIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg) {
            return base.Channel.GetBusinessesIfNew_IDS(user, pwd, device_unique, last_request, search, inspect, xcfg);
        }
        
        public System.Threading.Tasks.Task<int[]> GetBusinessesIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg) {
            return base.Channel.GetBusinessesIfNew_IDSAsync(user, pwd, device_unique, last_request, search, inspect, xcfg);
        }
        
        public PSWCF27.Asset[] GetAssets(string user, string pwd, string device_unique, string xcfg) {
            return base.Channel.GetAssets(user, pwd, device_unique, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Asset[]> GetAssetsAsync(string user, string pwd, string device_unique, string xcfg) {
            return base.Channel.GetAssetsAsync(user, pwd, device_unique, xcfg);
        }
        
        public PSWCF27.Asset[] FindAssets(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg) {
            return base.Channel.FindAssets(user, pwd, device_unique, last_request, search, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Asset[]> FindAssetsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg) {
            return base.Channel.FindAssetsAsync(user, pwd, device_unique, last_request, search, xcfg);
        }
        
        public PSWCF27.Data_Id_Bag[] SetAsset(string user, string pwd, string device_unique, string xcfg, PSWCF27.Asset asset) {
            return base.Channel.SetAsset(user, pwd, device_unique, xcfg, asset);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetAssetAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Asset asset) {
            return base.Channel.SetAssetAsync(user, pwd, device_unique, xcfg, asset);
        }
        
        public PSWCF27.Data_Id_Bag[] SetAssets(string user, string pwd, string device_unique, string xcfg, PSWCF27.Asset[] assets) {
            return base.Channel.SetAssets(user, pwd, device_unique, xcfg, assets);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetAssetsAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Asset[] assets) {
            return base.Channel.SetAssetsAsync(user, pwd, device_unique, xcfg, assets);
        }
        
        public int[] GetAssetsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg) {
            return base.Channel.GetAssetsIfNew_IDS(user, pwd, device_unique, last_request, search, inspect, xcfg);
        }
        
        public System.Threading.Tasks.Task<int[]> GetAssetsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg) {
            return base.Channel.GetAssetsIfNew_IDSAsync(user, pwd, device_unique, last_request, search, inspect, xcfg);
        }
        
        public PSWCF27.Project[] GetProjects(string user, string pwd, string device_unique, string xcfg) {
            return base.Channel.GetProjects(user, pwd, device_unique, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Project[]> GetProjectsAsync(string user, string pwd, string device_unique, string xcfg) {
            return base.Channel.GetProjectsAsync(user, pwd, device_unique, xcfg);
        }
        
        public PSWCF27.Project[] FindProjects(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg) {
            return base.Channel.FindProjects(user, pwd, device_unique, last_request, search, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Project[]> FindProjectsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg) {
            return base.Channel.FindProjectsAsync(user, pwd, device_unique, last_request, search, xcfg);
        }
        
        public PSWCF27.Data_Id_Bag[] SetProject(string user, string pwd, string device_unique, string xcfg, PSWCF27.Project project) {
            return base.Channel.SetProject(user, pwd, device_unique, xcfg, project);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetProjectAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Project project) {
            return base.Channel.SetProjectAsync(user, pwd, device_unique, xcfg, project);
        }
        
        public PSWCF27.Data_Id_Bag[] SetProjects(string user, string pwd, string device_unique, string xcfg, PSWCF27.Project[] projects) {
            return base.Channel.SetProjects(user, pwd, device_unique, xcfg, projects);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetProjectsAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Project[] projects) {
            return base.Channel.SetProjectsAsync(user, pwd, device_unique, xcfg, projects);
        }
        
        public int[] GetProjectsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg) {
            return base.Channel.GetProjectsIfNew_IDS(user, pwd, device_unique, last_request, search, inspect, xcfg);
        }
        
        public System.Threading.Tasks.Task<int[]> GetProjectsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, string xcfg) {
            return base.Channel.GetProjectsIfNew_IDSAsync(user, pwd, device_unique, last_request, search, inspect, xcfg);
        }
        
        public PSWCF27.Job[] GetJobs(string user, string pwd, string device_unique, string xcfg) {
            return base.Channel.GetJobs(user, pwd, device_unique, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Job[]> GetJobsAsync(string user, string pwd, string device_unique, string xcfg) {
            return base.Channel.GetJobsAsync(user, pwd, device_unique, xcfg);
        }
        
        public PSWCF27.Job[] FindJobs(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg) {
            return base.Channel.FindJobs(user, pwd, device_unique, last_request, search, xcfg);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Job[]> FindJobsAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, string xcfg) {
            return base.Channel.FindJobsAsync(user, pwd, device_unique, last_request, search, xcfg);
        }
        
        public PSWCF27.Data_Id_Bag[] SetJob(string user, string pwd, string device_unique, string xcfg, PSWCF27.Job job) {
            return base.Channel.SetJob(user, pwd, device_unique, xcfg, job);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetJobAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Job job) {
            return base.Channel.SetJobAsync(user, pwd, device_unique, xcfg, job);
        }
        
        public PSWCF27.Data_Id_Bag[] SetJobs(string user, string pwd, string device_unique, string xcfg, PSWCF27.Job[] jobs) {
            return base.Channel.SetJobs(user, pwd, device_unique, xcfg, jobs);
        }
        
        public System.Threading.Tasks.Task<PSWCF27.Data_Id_Bag[]> SetJobsAsync(string user, string pwd, string device_unique, string xcfg, PSWCF27.Job[] jobs) {
            return base.Channel.SetJobsAsync(user, pwd, device_unique, xcfg, jobs);
        }
        
        public int[] GetJobsIfNew_IDS(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int project_id, string xcfg) {
            return base.Channel.GetJobsIfNew_IDS(user, pwd, device_unique, last_request, search, inspect, project_id, xcfg);
        }
        
        public System.Threading.Tasks.Task<int[]> GetJobsIfNew_IDSAsync(string user, string pwd, string device_unique, System.DateTime last_request, string search, PSWCF27.Inspect_Info[] inspect, int project_id, string xcfg) {
            return base.Channel.GetJobsIfNew_IDSAsync(user, pwd, device_unique, last_request, search, inspect, project_id, xcfg);
        }
    }
}
