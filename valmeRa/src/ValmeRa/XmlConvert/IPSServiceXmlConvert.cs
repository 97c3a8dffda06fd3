using System;
using PSWCF27;

namespace valmeRa.XmlConvert
{
    /// <summary>
    /// Mirrors the server's SOAP operations one to one. Nearly every call passes the user's login,
    /// password and device key, and ends with an xcfg string of extra settings.
    /// </summary>
    public interface IPSServiceXmlConvert
    {
        #region System

        /// <summary>
        /// Plain system calls whose replies come back as raw strings.
        /// </summary>
        string GetSystemInfo(string code);
        string GetSysConfig(string user_login, string user_password, string device_unique, string key, string xcfg);
        string HelpDesk(int device_id, string type, string message);
        /// <summary>
        /// Sends a coded request of some type with a data payload for a user and device.
        /// </summary>
        string MagicBoxCall(int user_id, int device_id, string access_key, string code, string type, string data);
        string HelpDebug(int device_id, string type, string message);

        #endregion

        #region System/Account

        /// <summary>
        ///     Validates the account.
        /// </summary>
        /// <param name="user_login">The user_login.</param>
        /// <param name="user_password">The user_password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Account ValidateAccount(string user_login, string user_password, string device_unique, string xcfg);

        /// <summary>
        /// Creates a new account on the server for this device and returns it, just as sign-in
        /// does.
        /// </summary>
        Account RegisterAccount(string user_login, string user_password, string device_unique, string email,
            string business, string extra, string xcfg);

        /// <summary>
        /// Gets the latest reading of the given type for one device.
        /// </summary>
        string GetLastReading(string user_login, string user_password, string device_unique, int device_id, string type,
            string xcfg);

        #endregion

        #region System/Catalog

        /// <summary>
        ///     Gets a specific catalog using the system catalog database schematics and returns the data via an array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="catalog_id">The catalog_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Catalog GetCatalog(string user, string pwd, string device_unique, int catalog_id, string xcfg);

        /// <summary>
        ///     Gets all catalogs using the system catalog database schematics and returns the data via an array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="last_request">The last_request.</param>
        /// <param name="search">The search.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Catalog[] GetCatalogs(string user, string pwd, string device_unique, DateTime last_request, string search,
            string xcfg);

        /// <summary>
        /// Takes the local version info as a single string and returns the ids of catalogs changed
        /// since last_request.
        /// </summary>
        int[] GetCatalogsNewInspect(string user, string pwd, string device_unique, DateTime last_request, string search,
            string inspect, string xcfg);

        /// <summary>
        ///     Finds a specific catalog using the system catalog database schematics and returns the data via an array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="last_request">The last_request.</param>
        /// <param name="search">The search.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Catalog[] FindCatalogs(string user, string pwd, string device_unique, DateTime last_request, string search,
            string xcfg);

        /// <summary>
        /// Same check as GetCatalogsNewInspect, but the local versions are passed as Inspect_Info
        /// records.
        /// </summary>
        int[] GetCatalogsIfNew_IDS(string user, string pwd, string device_unique, DateTime last_request, string search,
            Inspect_Info[] inspect, string xcfg);

        /// <summary>
        ///     Gets the visible business catalogs using the system catalog database schematics and returns the data via an array
        ///     of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="last_request">The last_request.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Catalog[] GetSysCatalogs(string user, string pwd, string device_unique, DateTime last_request, string xcfg);

        #endregion

        #region System/Form

        /// <summary>
        ///     Gets a specific form definition using the system form database schematics and returns the data.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="form_id">The form_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Definition GetForm(string user, string pwd, string device_unique, int form_id, string xcfg);

        /// <summary>
        ///     Gets all form definitions using the system form database schematics and returns the data.
        /// </summary>
        /// <param name="user">User.</param>
        /// <param name="pwd">Pwd.</param>
        /// <param name="device_unique">Device_Id.</param>
        /// <param name="last_request">Last_Request.</param>
        /// <param name="search">Search.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Definition[] GetForms(string user, string pwd, string device_unique, DateTime last_request, string search,
            int catalog_id, string xcfg);

        /// <summary>
        /// Gets system forms changed since last_request, limited to one catalog.
        /// </summary>
        Form_Definition[] GetSysForms(string user, string pwd, string device_unique, DateTime last_request,
            int catalog_id, string xcfg);

        /// <summary>
        /// Takes the local version info as a string and returns the ids of changed forms in the
        /// catalog.
        /// </summary>
        int[] GetFormNewInspect(string user, string pwd, string device_unique, DateTime last_request, string search,
            string inspect, int catalog_id, string xcfg);

        /// <summary>
        ///     Search all form definitions using the system form database schematics and returns the data via byte[] array.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="last_request">The last_request.</param>
        /// <param name="search">The search.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Definition[] FindForms(string user, string pwd, string device_unique, DateTime last_request, string search,
            int catalog_id, string xcfg);

        /// <summary>
        /// Returns the ids of changed forms, comparing the server against the Inspect_Info records
        /// sent.
        /// </summary>
        int[] GetFormsIfNew_IDS(string user, string pwd, string device_unique, DateTime last_request, string search,
            Inspect_Info[] inspect, int catalog_id, string xcfg);

        #endregion

        #region System/FormAttachment

        /// <summary>
        ///     Gets a specific form attachment using the system form database schematics and returns the data via an array of
        ///     bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="form_id">The form_id.</param>
        /// <param name="Attachment_id">The attachment_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Attachment GetAttachment(string user, string pwd, string device_unique, int form_id, int Attachment_id,
            string xcfg);

        /// <summary>
        ///     Gets all form attachments using the system form database schematics and returns the data via an array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="form_id">The form_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Attachment[] GetAttachments(string user, string pwd, string device_unique, int form_id, string xcfg);

        /// <summary>
        ///     Searches for form attachments using the system form database schematics and returns the data via an array of
        ///     bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="search">The search.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Attachment[] FindAttachments(string user, string pwd, string device_unique, string search, string xcfg);

        #endregion

        #region System/FormSection

        /// <summary>
        ///     Gets a specific form section using the system form database schematics and returns the data via an array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="form_id">The form_id.</param>
        /// <param name="section_id">The section_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Section GetSection(string user, string pwd, string device_unique, int form_id, int section_id, string xcfg);

        /// <summary>
        ///     Gets all form sections using the system form database schematics and returns the data via an array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="form_id">The form_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Section[] GetSections(string user, string pwd, string device_unique, int form_id, string xcfg);

        /// <summary>
        ///     Gets the form sections attachments using the system form database schematics and returns the data via an array of
        ///     bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="form_id">The form_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Attachment[] GetSectionAttachments(string user, string pwd, string device_unique, int form_id, string xcfg);

        #endregion

        #region System/FormQuestion

        /// <summary>
        ///     Gets a specific question using the system survey database schematics and returns the data via an array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="question_id">The question_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Question GetQuestion(string user, string pwd, string device_unique, int question_id, string xcfg);

        /// <summary>
        ///     Gets a all question in a specific group using the system survey database schematics and returns the data via an
        ///     array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="section_id">The section_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Question[] GetQuestions(string user, string pwd, string device_unique, int section_id, string xcfg);

        /// <summary>
        ///     Gets a all attachments from a specific question using the system survey database schematics and returns the data
        ///     via an array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="question_id">The question_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Attachment[] GetQuestionAttachments(string user, string pwd, string device_unique, int question_id,
            string xcfg);

        #endregion

        #region System/FormOptionList

        /// <summary>
        ///     Gets a specific Survey Option List using the system Survey database schematics and returns the data via an array
        ///     of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="option_list_id">The option_list_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Option_List GetOptionList(string user, string pwd, string device_unique, int option_list_id, string xcfg);

        /// <summary>
        ///     Gets all Survey Option Lists using the system Survey database schematics and returns the data via an array of
        ///     bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
		/// <param name="option_list_id">Option List ID: -1 =  answer lists only, 0 = all, 0 > specific lists</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Option_List[] GetOptionLists(string user, string pwd, string device_unique, int option_list_id, string xcfg);

        /// <summary>
        ///     Gets a specific Survey Option List Item using the system Survey database schematics and returns the data via an
        ///     array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="option_list_id">The option_list_id.</param>
        /// <param name="option_id">The option_item_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Option_List_Item GetOptionListItem(string user, string pwd, string device_unique, int option_list_id,
            int option_id, string xcfg);

        /// <summary>
        ///     Gets all Survey Option List Items using the system Survey database schematics and returns the data via an array of
        ///     bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="option_list_id">The option_list_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Option_List_Item[] GetOptionListItems(string user, string pwd, string device_unique, int option_list_id,
            string xcfg);

        /// <summary>
        /// Gets all option lists used by one form.
        /// </summary>
        Form_Option_List[] GetFormOptionLists(string user, string pwd, string device_unique, int form_id, string xcfg);

        /// <summary>
        /// Returns the ids of a form's option lists changed since last_request, judged against the
        /// given Inspect_Info records.
        /// </summary>
        int[] GetFormOptionListsIfNew_IDS(string user, string pwd, string device_unique, DateTime last_request,
            string search, Inspect_Info[] inspect, int form_id, string xcfg);

        #endregion

        #region System/List

        /// <summary>
        ///     Gets a specific reusable Option List using the system database schematics and returns the data via an array of
        ///     bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="option_list_id">The option_list_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Option_List GetList(string user, string pwd, string device_unique, int option_list_id, string xcfg);

        /// <summary>
        ///     Gets all reusable Option Lists using the system Survey database schematics and returns the data via an array of
        ///     bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
		/// <param name="option_list_id">Option List ID: -1 = answer lists only, 0 = all, 0 > specific lists</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Option_List[] GetLists(string user, string pwd, string device_unique, int option_list_id, string xcfg);

        /// <summary>
        ///     Gets a specific reusable Option List Item using the system Survey database schematics and returns the data via an
        ///     array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="option_list_id">The option_list_id.</param>
        /// <param name="option_id">The option_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Option_Item GetListItem(string user, string pwd, string device_unique, int option_list_id, int option_id,
            string xcfg);

        /// <summary>
        ///     Gets all reusable Option List Items using the system Survey database schematics and returns the data via an array
        ///     of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="option_list_id">The option_list_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Option_Item[] GetListItems(string user, string pwd, string device_unique, int option_list_id, string xcfg);

        /// <summary>
        /// Gets the reusable lists that one form uses.
        /// </summary>
        Option_List[] GetFormLists(string user, string pwd, string device_unique, int form_id, string xcfg);

        /// <summary>
        /// Returns the ids of reusable lists changed since last_request, judged against the given
        /// Inspect_Info records.
        /// </summary>
        int[] GetListsIfNew_IDS(string user, string pwd, string device_unique, DateTime last_request, string search,
            Inspect_Info[] inspect, int form_id, string xcfg);

        /// <summary>
        ///     Gets the lookup data, and new record labels based on language the access key belongs to
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="cat">The category.</param>
        /// <param name="code">The search code.</param>
        /// <param name="xcfg">The x configuration.</param>
        Option_List GetLookupData(string user, string pwd, string device_unique, string cat, string code, string xcfg);

        #endregion

        #region System/ResultFile

        /// <summary>
        ///     Gets a specific file using the system file database schematics and returns the data via an array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="file_id">The file_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Attachment GetFile(string user, string pwd, string device_unique, int file_id, string xcfg);

        /// <summary>
        ///     Gets a multiple files using the system file database schematics and returns the data via an array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="search">The search.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Attachment[] GetFiles(string user, string pwd, string device_unique, string search, string xcfg);

        /// <summary>
        ///     Gets a multiple files using the system file database schematics and returns the data via an array of bytes.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="search">The search.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Form_Attachment[] FindFiles(string user, string pwd, string device_unique, string search, string xcfg);

        /// <summary>
        /// First upload step: opens a result file on the server for the form and returns an int for
        /// the later steps.
        /// </summary>
        int OpenResultFile(string user, string pwd, string device_unique, int form_id, string xcfg);

        /// <summary>
        /// Last upload step: closes the result file once its data has been sent.
        /// </summary>
        int CloseResultFile(string user, string pwd, string device_unique, int file_id, string xcfg);

        /// <summary>
        /// Sends the result file and gets back Data_Id_Bag entries pairing local and server ids for
        /// local records.
        /// </summary>
        Data_Id_Bag[] SetResultFile(string user, string pwd, string device_unique, string xcfg, Result_File file);

        /// <summary>
        ///     Gets the result file.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="file_id">The file_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Result_File GetResultFile(string user, string pwd, string device_unique, int file_id, string xcfg);

        /// <summary>
        ///     Gets the result file report as pdf.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pwd">The password.</param>
        /// <param name="device_unique">The device_unique.</param>
        /// <param name="file_id">The file_id.</param>
        /// <param name="xcfg">Additional (settings) to specify return data</param>
        Result_File_Report GetResultFileReport(string user, string pwd, string device_unique, int file_id, string xcfg);

        /// <summary>
        /// Gets result files for one form within a date range, narrowed by a search string.
        /// </summary>
        Result_File[] GetResultFiles(string user, string pwd, string device_unique, int form_id, DateTime date_from,
            DateTime date_to, string search, string xcfg);

        /// <summary>
        /// Searches a form's result files within a date range.
        /// </summary>
        Result_File[] FindResultFiles(string user, string pwd, string device_unique, int form_id, DateTime date_from,
            DateTime date_to, string search, string xcfg);

        /// <summary>
        /// Takes the local version info as a string and returns the ids of changed result files.
        /// </summary>
        int[] GetResultFilesInspect(string user, string pwd, string device_unique, DateTime last_request, string search,
            string inspect, int form_id, string xcfg);

        /// <summary>
        /// Returns the ids of changed result files, judged against the Inspect_Info records sent.
        /// </summary>
        int[] GetResultFilesIfNew_IDS(string user, string pwd, string device_unique, DateTime last_request,
            string search, Inspect_Info[] inspect, int form_id, string xcfg);

        /// <summary>
        /// Gets one section of a result file by its server file and section ids.
        /// </summary>
        Result_Section GetResultSection(string user, string pwd, string device_unique, int data_file_id,
            int data_section_id, string xcfg);

        /// <summary>
        /// Gets every section of one result file.
        /// </summary>
        Result_Section[] GetResultSections(string user, string pwd, string device_unique, int file_id, string xcfg);

        /// <summary>
        /// Uploads a single section and returns its id pairings so the local record can store its
        /// server id.
        /// </summary>
        Data_Id_Bag[] SetResultSection(string user, string pwd, string device_unique, string xcfg,
            Result_Section section);

        /// <summary>
        /// Gets one answer within a result section.
        /// </summary>
        Result_Answer GetResultAnswer(string user, string pwd, string device_unique, int data_section_id, int answer_id,
            string xcfg);

        /// <summary>
        /// Gets every answer in one section.
        /// </summary>
        Result_Answer[] GetResultAnswers(string user, string pwd, string device_unique, int section_id, string xcfg);

        /// <summary>
        /// Uploads a single answer and returns its id pairings, just as sections do.
        /// </summary>
        Data_Id_Bag[] SetResultAnswer(string user, string pwd, string device_unique, string xcfg, Result_Answer answer);

        /// <summary>
        ///     Gets the proofDOCS files list
        /// </summary>
        ProofDocs_Result_File[] ProofDOCS_File_Search(string user, string pwd, string device_unique, int form_id, string email, 
            string search, DateTime date_from, DateTime date_to, string cfg);

        #endregion

        #region System/ResultFlag

        /// <summary>
        /// Gets the flags defined for form results.
        /// </summary>
        Data_Flag[] GetFormFlags(string user, string pwd, string device_unique, string xcfg);

        #endregion

        #region System/Businesses

        /// <summary>
        /// Gets all businesses visible to the user.
        /// </summary>
        Business[] GetBusinesses(string user, string pwd, string device_unique, string xcfg);

        /// <summary>
        /// Searches businesses changed since last_request.
        /// </summary>
        Business[] FindBusinesses(string user, string pwd, string device_unique, DateTime last_request, string search, 
            string xcfg);

        /// <summary>
        /// Uploads one business and returns its local and server id pairings.
        /// </summary>
        Data_Id_Bag[] SetBusiness(string user, string pwd, string device_unique, string xcfg, Business business);

        /// <summary>
        /// Uploads many businesses in one call.
        /// </summary>
        Data_Id_Bag[] SetBusinesses(string user, string pwd, string device_unique, string xcfg, Business[] businesses);

        /// <summary>
        /// Returns the ids of businesses changed since last_request, judged against the
        /// Inspect_Info records sent.
        /// </summary>
        int[] GetBusinessesIfNew_IDS(string user, string pwd, string device_unique, DateTime last_request, string search,
            Inspect_Info[] inspect, string xcfg);

        #endregion

        #region System/Assets

        /// <summary>
        /// Gets all assets visible to the user.
        /// </summary>
        Asset[] GetAssets(string user, string pwd, string device_unique, string xcfg);

        /// <summary>
        /// Searches assets changed since last_request.
        /// </summary>
        Asset[] FindAssets(string user, string pwd, string device_unique, DateTime last_request, string search,
            string xcfg);

        /// <summary>
        /// Uploads one asset and returns its id pairings.
        /// </summary>
        Data_Id_Bag[] SetAsset(string user, string pwd, string device_unique, string xcfg, Asset asset);

        /// <summary>
        /// Uploads many assets in one call.
        /// </summary>
        Data_Id_Bag[] SetAssets(string user, string pwd, string device_unique, string xcfg, Asset[] assets);

        /// <summary>
        /// Returns the ids of changed assets, judged against the Inspect_Info records sent.
        /// </summary>
        int[] GetAssetsIfNew_IDS(string user, string pwd, string device_unique, DateTime last_request, string search,
            Inspect_Info[] inspect, string xcfg);

        #endregion

        #region System/Projects

        /// <summary>
        /// Gets all projects visible to the user.
        /// </summary>
        Project[] GetProjects(string user, string pwd, string device_unique, string xcfg);

        /// <summary>
        /// Searches projects changed since last_request.
        /// </summary>
        Project[] FindProjects(string user, string pwd, string device_unique, DateTime last_request, string search,
            string xcfg);

        /// <summary>
        /// Uploads one project and returns its id pairings.
        /// </summary>
        Data_Id_Bag[] SetProject(string user, string pwd, string device_unique, string xcfg, Project project);

        /// <summary>
        /// Uploads many projects in one call.
        /// </summary>
        Data_Id_Bag[] SetProjects(string user, string pwd, string device_unique, string xcfg, Project[] projects);

        /// <summary>
        /// Returns the ids of changed projects, judged against the Inspect_Info records sent.
        /// </summary>
        int[] GetProjectsIfNew_IDS(string user, string pwd, string device_unique, DateTime last_request, string search,
            Inspect_Info[] inspect, string xcfg);

        #endregion

        #region System/Jobs

        /// <summary>
        /// Gets all jobs visible to the user.
        /// </summary>
        Job[] GetJobs(string user, string pwd, string device_unique, string xcfg);

        /// <summary>
        /// Searches jobs changed since last_request.
        /// </summary>
        Job[] FindJobs(string user, string pwd, string device_unique, DateTime last_request, string search,
            string xcfg);

        /// <summary>
        /// Uploads one job and returns its id pairings.
        /// </summary>
        Data_Id_Bag[] SetJob(string user, string pwd, string device_unique, string xcfg, Job job);

        /// <summary>
        /// Uploads many jobs in one call.
        /// </summary>
        Data_Id_Bag[] SetJobs(string user, string pwd, string device_unique, string xcfg, Job[] jobs);

        /// <summary>
        /// Unlike the other record checks, this one also takes a project id.
        /// </summary>
        int[] GetJobsIfNew_IDS(string user, string pwd, string device_unique, DateTime last_request, string search,
            Inspect_Info[] inspect, int project_id, string xcfg);

        #endregion
    }
}
