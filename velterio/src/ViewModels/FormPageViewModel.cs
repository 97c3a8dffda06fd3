/*
 * Acts as the view model behind a page that edits one filled-in file of a form, with its sub files
 * and attachments. Initialize takes the navigation data and loads the file, the form and the
 * form's attachments off the UI thread. It then pushes File and Form onto the main thread, where
 * commands and event handlers read them. Answer edits, lookups, map requests and sub file create,
 * duplicate or delete requests arrive as aggregator events: each changes File, saves it through
 * the repository and republishes a refresh event or navigates. Leaving the page may ask to delete
 * an empty file, warn about incomplete required answers, or upload the file before going back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using CSharpFunctionalExtensions;
using Newtonsoft.Json;
using Prism.Common;
using Prism.Events;
using Prism.Navigation;
using velterio.AppServices;
using velterio.Common.ErrorLogger;
using velterio.Events;
using velterio.Models;
using velterio.Services.Dialog;
using velterio.Services.PDF;
using velterio.ViewModels.Base;
using velterio.ViewModels.Navigation;
using velterio.Views;
using valdeLio.Automations;
using dalvaNex.Files;
using dalvaNex.Forms;
using sysaVia.FileFormServices;
using sysaVia.Files;
using sysaVia.Forms;
using sysaVia.UI.Events;
using Xamarin.Essentials;
using Xamarin.Forms;
using File = sysaVia.Files.File;
using FormAttachment = dalvaNex.Forms.FormAttachment;

namespace velterio.ViewModels
{
    /// <summary>
    /// Holds the loaded Form and File as shared state; every handler below dereferences them, so
    /// they are only usable after InitialiseFormAndFileAsync has finished and before Cleanup clears
    /// them.
    /// </summary>
    public class FormPageViewModel : ViewModelBase, IInitialize
    {
        #region Privates

        readonly IEventAggregator _eventAggregator;
        readonly FileRepository _fileRepository;
        readonly FormReadRepository _formRepository;
        readonly CreateFileService _createFileService;
        readonly IDialogService _dialogService;
        readonly CreateFileAppService _createFileAppService;
        readonly AttachmentHandler _attachmentHandler;
        readonly AutomationService _automationService;
        readonly IErrorLogger _errorLogger;
        readonly IUploadAppService _uploadAppService;
        readonly LoginAppService _accountService;
        readonly DownloadAppService _downloadAppService;
        /// <summary>
        /// Backing fields for the Form and File properties; they are set through the properties so
        /// that bindings get change notifications.
        /// </summary>
        Form _form;
        File _file;

        #endregion

        public FormPageViewModel(INavigationService navigationService
            , IEventAggregator eventAggregator
            , FileRepository fileRepository
            , FormReadRepository formRepository
            , CreateFileService createFileService
            , IDialogService dialogService
            , CreateFileAppService createFileAppService
            , AttachmentHandler attachmentHandler
            , AutomationService automationService
            , IErrorLogger errorLogger
            , IUploadAppService uploadAppService
            , LoginAppService accountService
            , DownloadAppService downloadAppService
            ) : base(navigationService)
        {
            //Prism members
            _eventAggregator = eventAggregator;

            _fileRepository = fileRepository;
            _formRepository = formRepository;
            _createFileService = createFileService;
            _dialogService = dialogService;
            _createFileAppService = createFileAppService;
            _attachmentHandler = attachmentHandler;
            _automationService = automationService;
            _errorLogger = errorLogger;
            _uploadAppService = uploadAppService;
            _accountService = accountService;
            _downloadAppService = downloadAppService;
            // Runs last so that _eventAggregator is already assigned when Init subscribes the
            // event handlers.
            Init();
        }

        #region Command Props

        public ICommand UploadAndExitCommand { get; private set; }
        public Command<DownloadAttachmentParameter> AttachFileCommand { get; private set; }
        public ICommand DuplicateCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }
        public Command<string> OpenUrlCommand { get; private set; }
        public Command<Tuple<FilePath, RepeatableSection>> CreateNewSectionCommand { get; private set; }

        #endregion
        #region Props
        public Form Form
        {
            get => _form;
            private set => SetProperty(ref _form, value);
        }

        public File File
        {
            get => _file;
            private set => SetProperty(ref _file, value);
        }

        /// <summary>
        /// Filled during loading with copies of the account's attachments for this form; it stays
        /// null when the repository returns null or loading fails.
        /// </summary>
        public IEnumerable<FormAttachment> Attachments { get; private set; }

        #endregion

        #region Events
        /// <summary>
        /// Raised by Initialize when navigation arrives without "navdata", so the view can reload
        /// what it shows instead of this view model loading again.
        /// </summary>
        public event EventHandler RefreshAll;
        #endregion

        #region Methods
        public void Initialize(INavigationParameters parameters)
        {
            //!!!! This is called every time the app resumes !!
            var data = ((IParameters)parameters)["navdata"];

            // A null entry means the page is already loaded, for example when the app resumes, so
            // only a refresh is requested.
            if (data == null) 
            {
                RefreshAll?.Invoke(this, EventArgs.Empty);
                return;
            }

            // Any other type of navigation data is a programming error and fails loudly, naming
            // the page type.
            if (!(data is FormPageNavData inputData)) //Could bypass this and pass formId and fileId directly
                throw new ArgumentException($"Incorrect navigation data for {typeof(FormPage)}");

            // Loading runs off the UI thread; InitialiseFormAndFileAsync marshals its property
            // updates, and a loading failure, back to the main thread itself.
            Task.Run(() => InitialiseFormAndFileAsync(inputData.FormId, inputData.FileId));
        }

        public override void Destroy()
        {
            // Unsubscribes before the base teardown so no aggregator event can reach this view
            // model while its Form and File are being cleared.
            Cleanup();
            base.Destroy();
        }

        public void LogError(Exception e)
        {
            _errorLogger.ReportError(e); 
        }

        #endregion

        /// <summary>
        /// Overrides back navigation with a chain of checks; only some paths reach the base
        /// implementation, and returning early keeps the user on the page or leaves navigation to
        /// the called method.
        /// </summary>
        protected override async void OnBackButtonPressed()
        {
            // A file with no answers is not saved silently: ShowDeleteConfirmationAsync either
            // deletes it or just goes back, and the base behaviour is skipped.
            if (File.IsEmpty)
            {
                await ShowDeleteConfirmationAsync();
                return;
            }

            var hasEmptyRequiredFields = HasEmptyRequiredFields();

            // Feedback and registration forms always offer to upload on exit, whether or not
            // required answers are missing; for every other form, missing required answers block
            // leaving here.
            if (Form.Id == (int) StandardForms.Feedback || Form.Id == (int) StandardForms.Registration)
            {
                await RequestSendOnExitAsync(Form.Id, hasEmptyRequiredFields);
            }
            else if (hasEmptyRequiredFields)
            {
                await ShowIncompleteFileMessageAsync();
                return;
            }
            
            // We've passed any extra checks, now let's try to save & exit.
            base.OnBackButtonPressed();
        }

        #region Private Methods

        /// <summary>
        /// Creates every command and subscribes every handler; Cleanup must undo exactly the same
        /// seven subscriptions, so a handler added here needs a matching Unsubscribe there.
        /// </summary>
        void Init()
        {
            // Commands
            DuplicateCommand = new Command(async () => await DuplicateFileAsync());
            DeleteCommand = new Command(async () => await DeleteFileAsync());
            AttachFileCommand = new Command<DownloadAttachmentParameter>(async (formAttachment) => await AttachFileAsync(formAttachment));
            UploadAndExitCommand = new Command(async () => await UploadAndExitAsync());
            OpenUrlCommand = new Command<string>(async (url) => await OpenUrlAsync(url));
            CreateNewSectionCommand = new Command<Tuple<FilePath, RepeatableSection>>(async x => await CreateNewSectionAsync(x));
            
            // Message handling
            _eventAggregator.GetEvent<AnswerUpdateAttempted>().Subscribe(AttemptAnswerUpdate);
            _eventAggregator.GetEvent<OpenMapRequested>().Subscribe(OpenMapPage);
            _eventAggregator.GetEvent<NewSubFileRequestedFromPage>().Subscribe(AttemptCreateNewSubFileFromObjectPage);
            _eventAggregator.GetEvent<NewSubFileRequested>().Subscribe(AttemptCreateNewSubFile);
            _eventAggregator.GetEvent<DeleteSubFileRequested>().Subscribe(AttemptDeleteSubFile);
            _eventAggregator.GetEvent<DuplicateSubfileRequested>().Subscribe(AttemptDuplicateSubFile);
            _eventAggregator.GetEvent<LookupResultEvent>().Subscribe(PublishLookupResult);
        }


        /// <summary>
        /// Mirrors Init one for one, then nulls Form and File so the loaded data is released with
        /// the page.
        /// </summary>
        void Cleanup()
        {
            //Clean events
            _eventAggregator.GetEvent<AnswerUpdateAttempted>().Unsubscribe(AttemptAnswerUpdate);
            _eventAggregator.GetEvent<OpenMapRequested>().Unsubscribe(OpenMapPage);
            _eventAggregator.GetEvent<NewSubFileRequestedFromPage>().Unsubscribe(AttemptCreateNewSubFileFromObjectPage);
            _eventAggregator.GetEvent<NewSubFileRequested>().Unsubscribe(AttemptCreateNewSubFile);
            _eventAggregator.GetEvent<DeleteSubFileRequested>().Unsubscribe(AttemptDeleteSubFile);
            _eventAggregator.GetEvent<DuplicateSubfileRequested>().Unsubscribe(AttemptDuplicateSubFile);
            _eventAggregator.GetEvent<LookupResultEvent>().Unsubscribe(PublishLookupResult);

            //Clean properties
            Form = null;
            File = null;
        }

        /// <summary>
        /// When the user confirms the alert, the file is deleted with showConfirmation set to false
        /// so no second prompt appears; otherwise the page is simply popped and the empty file is
        /// kept.
        /// </summary>
        async Task ShowDeleteConfirmationAsync()
        {
            //Might as well delete it if it has no answer
            if (await velterio.Strings.ShowSaveConfirmationAsync())
                await DeleteFileAsync(false);
            else
                await NavigationService.GoBackAsync();
        }

        /// <summary>
        /// Goes back only when the user accepts the incomplete-file alert; otherwise the page stays
        /// open so the missing answers can be filled in.
        /// </summary>
        async Task ShowIncompleteFileMessageAsync()
        {
            if (await velterio.Strings.IncompleteFileAlert(_file.FileName))
                await GoBackAsync();
        }

        //We have registration/feedback forms, where we know they will be sent to the server on exit
        async Task RequestSendOnExitAsync(int formId, bool hasEmptyRequiredField)
        {
            // Picks the confirmation prompt by form: registration and feedback have fixed prompts,
            // and only other forms, reached through UploadAndExitAsync, get the incomplete or
            // complete upload prompt naming the file.
            bool userConfirmedUpload;
            if (formId == (int)StandardForms.Registration)
                userConfirmedUpload = await velterio.Strings.SendRegistrationAlert();
            else if (formId == (int)StandardForms.Feedback)
                userConfirmedUpload = await velterio.Strings.SendFeedbackAlert();
            else if(hasEmptyRequiredField)
                userConfirmedUpload = await velterio.Strings.IncompleteFileConfirmUploadAlert(_file.FileName);
            else
                userConfirmedUpload = await velterio.Strings.ConfirmUploadAndExitAlert(_file.FileName);

            // Declining the prompt leaves everything unchanged and keeps the user on the page.
            if (!userConfirmedUpload) 
                return;
            
            // User has confirmed they wish to upload and exit
            
            // The registration form also prompts the user to confirm their email address. 
            // If they try to create a new account with the wrong email address, the app needs to send it as is,
            // so the server will return a failure message. We need to let the user correct their email address,
            // so the app gives them time to cancel the upload with incomplete fields. 
            //
            // If we check for empty required fields, or if we mark all registration files as complete, the app
            // will never be able to try and create an account, and the user won't see the server's failure message. 
            if (formId == (int)StandardForms.Registration && hasEmptyRequiredField)
            {
                // The alert is not awaited, and the method returns before any upload starts.
                velterio.Strings.CannotSendIncompleteFileAlert(_file.FileName);
                return;
            }
                
            
            // The dialog is created before the try block so that finally can always hide it,
            // whether or not the upload throws.
            var progressDialog = UserDialogs.Instance.Progress(new ProgressDialogConfig { Title = "Uploading File" });
            // Starts as a plain success; if the upload call throws, the catch block turns it into
            // a failure.
            var didSend = new Result();
            try
            {
                var text = formId switch
                {
                    (int)StandardForms.Feedback => "Thanks for your feedback! The form will exit once it is uploaded to the server.",
                    (int)StandardForms.Registration => "Thanks for registering! The form will exit once it is uploaded to the server.",
                    _ => $"Your file '{_file.FileName.Name}' is uploading. The form will exit once it is uploaded to the server."
                };
                // The progress dialog's title is replaced by the message for this form; for an
                // ordinary form it names the file.
                progressDialog.Title = text;
                
                // Falls back to the system account when nobody is logged in, which lets a
                // registration file be sent before an account exists.
                var account = _accountService.CurrentLogin ?? _accountService.GetSysAccount();
                didSend = await _uploadAppService.SendFileToServer(account, _file.Id);
            }
            catch (Exception e)
            {
                _errorLogger.ReportError(e);
                didSend = Result.Failure(e.Message);
            }
            finally
            {
                progressDialog.Hide();
                
                // Failure keeps the user on the page with the error text shown; success goes back,
                // and registration then also shows the confirm-email alert.
                if (didSend.IsFailure)
                    await _dialogService.ShowAlertAsync("Upload Failed", didSend.Error);
                else
                {
                    await GoBackAsync();
                    if(formId == (int)StandardForms.Registration) 
                        velterio.Strings.ConfirmEmailAlert();
                }
            }
        }

        /// <summary>
        /// Writes one looked-up text into every answer that GetRelevantAnswers returns for the
        /// question and list path. The file is saved and a refresh is published once per answer, so
        /// three matching answers mean three saves and three refresh events.
        /// </summary>
        void PublishLookupResult((int questionId, string answerText, AnswerPath listAnswerPath) obj)
        {
            foreach (Answer answer in _file.GetRelevantAnswers(obj.questionId, obj.listAnswerPath))
            {
                AnswerData newAnswerData = AnswerData.FromText(obj.answerText);

                File.UpdateAnswer(answer.Path, newAnswerData);
                _fileRepository.SaveFile(File);
                _eventAggregator.GetEvent<ShouldRefreshAnswerUIEvent>().Publish(answer.Path);

            }
        }

        /// <summary>
        /// Opens the map with the tapped answer plus the addresses already given for the same
        /// question elsewhere in the file, paired with the file names that hold them.
        /// </summary>
        async void OpenMapPage((Answer answer, Question question) obj)
        {
            //Get answers for the RELATED question on the OTHER files that all have values,
            //so we don't have to calc again + can exclude unfilled addresses
            IEnumerable<AnswerPath> includedAnswerPaths = _file.GetAnswerPathsForQuestion(obj.question.Id);

            var otherAnswers =
                new List<(string address, string filename)>(); // List of Address,Filename tuples to return to the MapPageViewModel

            // The tapped answer is excluded by path so it appears only as the current location,
            // not also among the other answers.
            foreach (var path in includedAnswerPaths.Where(x => x != obj.answer.Path))
            {
                Maybe<Answer> answerMaybe = _file.TryGetAnswer(path);
                Maybe<FileBase> fileMaybe = _file.TryGetFile(path);

                // Paths that no longer resolve to both an answer and its file are skipped rather
                // than failing the whole map.
                if (!answerMaybe.HasValue || !fileMaybe.HasValue) continue;

                //if geo append geo, if not append text
                string address = !string.IsNullOrEmpty(answerMaybe.Value.Data.Geo)
                    ? answerMaybe.Value.Data.Geo
                    : answerMaybe.Value.Data.Text;

                otherAnswers.Add((address, fileMaybe.Value.FileName));
            }

            var answerData = obj.answer.Data;
            // With Geo present, CurrentGeo takes Geo and CurrentAddress takes Text. With Geo
            // empty, Text is passed as CurrentGeo and CurrentAddress is "", so an address typed as
            // plain text is still handed over as the location.
            var navData = new MapNavigationData()
            {
                AnswerId = obj.answer.Id,
                CurrentGeo = !string.IsNullOrEmpty(answerData.Geo) ? answerData.Geo : answerData.Text,
                CurrentAddress = !string.IsNullOrEmpty(answerData.Geo) ? answerData.Text : "",
                OtherAnswers = otherAnswers
            };

            await NavigationService.NavigateAsync(nameof(MapPageView),
                NavigationParametersCreator.Create(navData));
        }

        /// <summary>
        /// Applies one input from the page to the answer at the given path; Tap saves the file only
        /// when UpdateAnswer succeeds, so a failed update never reaches the repository.
        /// </summary>
        void AttemptAnswerUpdate((AnswerPath answerPath, IAnswerInput input) obj)
        {
            var result = File
                .UpdateAnswer(obj.answerPath, obj.input)
                .Tap(_ => _fileRepository.SaveFile(File));

            // An unchanged value counts as a failure in the Result, but it is matched by its exact
            // error text and ignored; any change to that text in UpdateAnswer would turn no-op
            // edits into reported errors.
            if (result.IsFailure)
            {
                //If the answer input is the same as before, the result will be a failure.
                //We don't particularly need to do anything with that knowledge except note it isn't an issue

                if (result.Error == "Found answer but new value was the same as old value") return;

                //Otherwise, we have a data struct that we didn't provide the expected input for
                var errorList = new List<(string key, string value)>();
                var serialisedAnswerPath = JsonConvert.SerializeObject(obj.answerPath);
                var serialisedInput = JsonConvert.SerializeObject(obj.input);
                errorList.Add(("Returned Error", result.Error));
                errorList.Add(("AnswerPath", serialisedAnswerPath));
                errorList.Add(("Answer", serialisedInput));
                // The serialised path and input travel with the report, so the data that could not
                // be applied can be rebuilt from the logged error.
                _errorLogger.ReportError(new ArgumentException("Couldn't update answer"),errorList.ToArray());
                
                // Show an error message - there's nothing else we can do really, the answer didn't update
                _dialogService.ShowAlertAsync("Could Not Update Answer", result.Error);

                // Publishing a refresh for the path makes the answer's UI read the stored value
                // again, since the input the user entered was not kept.
                _eventAggregator.GetEvent<ShouldRefreshAnswerUIEvent>().Publish(obj.answerPath);
            }
        }

        /// <summary>
        /// Entry point for CreateNewSectionCommand; it unpacks the tuple and uses the same path as
        /// the aggregator event handlers.
        /// </summary>
        async Task CreateNewSectionAsync(Tuple<FilePath, RepeatableSection> obj)
        {
            await CreateAndNavigateToSubPageAsync(obj.Item1, obj.Item2);
        }

        /// <summary>
        /// Handler for NewSubFileRequested; async void because the aggregator calls it
        /// synchronously and nothing awaits it.
        /// </summary>
        async void AttemptCreateNewSubFile((FilePath parentPath, RepeatableSection section) obj)
        {
            await CreateAndNavigateToSubPageAsync(obj.parentPath, obj.section);
        }

        /// <summary>
        /// Same as AttemptCreateNewSubFile, but it asks for the page below the new one to be
        /// removed, so a sub file opened from an object page replaces that page instead of stacking
        /// on it.
        /// </summary>
        async void AttemptCreateNewSubFileFromObjectPage((FilePath parentPath, RepeatableSection section) obj)
        {
            await CreateAndNavigateToSubPageAsync(obj.parentPath, obj.section, goBack: true);
        }
   
        /// <summary>
        /// Creates the sub file on a background thread, then navigates to it on success or shows
        /// the error on failure.
        /// </summary>
        async Task CreateAndNavigateToSubPageAsync(FilePath path, RepeatableSection section, bool goBack = false)
        {
            var progressDialog = UserDialogs.Instance.Progress(new ProgressDialogConfig { Title = "Creating Sub File" });
            // Starts as a failure with a generic message, so that if CreateSubFile throws, finally
            // still shows an alert rather than navigating with no value.
            Result<SubFile> result = Result.Failure<SubFile>("The sub file could not be created.");
            try
            {
                result = await Task.Run(() => CreateSubFile(path, section));
            }
            catch (Exception e)
            {
                var errorList = new List<(string key, string value)>();
                string serialisedFilePath = JsonConvert.SerializeObject(path);
                string serialisedSection = JsonConvert.SerializeObject(section);
                errorList.Add(("serialisedFilePath", serialisedFilePath));
                errorList.Add(("serialisedSection", serialisedSection));
                errorList.Add(("goBack", goBack.ToString()));
                _errorLogger.ReportError(e,errorList.ToArray());
            }
            finally
            {
                progressDialog.Hide();
                if(result.IsSuccess)
                {
                    var navData = new ObjectPageNavData()
                    {
                        SubFile = result.Value,
                        Section = section,
                    };
                    
                    await NavigationService.NavigateAsync(nameof(ObjectPage), NavigationParametersCreator.Create(navData));

                    // Removes the page just under the new ObjectPage: with a stack of Home,
                    // FormPage, old ObjectPage, new ObjectPage the count is 4, so index 2, the old
                    // ObjectPage, is removed and back goes straight to FormPage.
                    if (goBack)
                    {
                        var pages = Application.Current.MainPage.Navigation.NavigationStack;
                        var pagesCount = pages.Count;
                        var previousPage = pages.ElementAtOrDefault(pagesCount - 2);
                        Application.Current.MainPage.Navigation.RemovePage(previousPage);
                    }

                    // The new sub file is marked as not empty only after navigation has been
                    // started.
                    result.Value.SetNotEmpty();
                }
                else
                {
                    await _dialogService.ShowAlertAsync("Could Not Create Sub File", result.Error);
                }
            }
        }
        
        /// <summary>
        /// Creates a subfile & adds it to file
        /// </summary>
        /// <param name="parentPath"></param>
        Result<SubFile> CreateSubFile(FilePath parentPath, RepeatableSection section)
        {
            // Railway chain: if CanUpdateFile fails, nothing is created; Check turns a failed
            // AddSubFile into a failed result; Tap saves File only when every step succeeded. The
            // result carries the created sub file.
            return File.CanUpdateFile(parentPath) 
                .Map(() => _createFileService.CreateSubFileWithEmptyName(section, parentPath)) 
                .Check(x => File.AddSubFile(parentPath, x))
                .Tap(() => _fileRepository.SaveFile(File));
        }

        /// <summary>
        /// Duplicates a sub file into the same parent as the original and opens the copy in place
        /// of the current page.
        /// </summary>
        async void AttemptDuplicateSubFile((SubFile FileToDuplicate, RepeatableSection SectionToAddTo) obj)
        {
            var parentPath = obj.FileToDuplicate.Path.GetParentPath();

            // Checked before the progress dialog appears, so a locked parent gives an alert
            // without any background work.
            var canAddResult = File.CanUpdateFile(parentPath);
            if (canAddResult.IsFailure)
            {
                await _dialogService.ShowAlertAsync("Could Not Duplicate Sub File", canAddResult.Error);
                return;
            }

            var progressDialog = UserDialogs.Instance.Progress(new ProgressDialogConfig { Title = "Creating Sub File" });
            SubFile duplicateFile = null;
            // Stays a success unless adding fails; if the background work throws, the catch block
            // turns it into a failure.
            Result didAdd = Result.Success();
            try
            {
                // Duplicating, adding and saving run off the UI thread; the file is saved only
                // when AddSubFile succeeds.
                await Task.Run(() =>
                {
                    duplicateFile = _createFileService.DuplicateSubFile(obj.FileToDuplicate, obj.SectionToAddTo);
                    didAdd = File.AddSubFile(parentPath, duplicateFile);
                    if (didAdd.IsSuccess)
                        _fileRepository.SaveFile(File);
                });
            }
            catch (Exception e)
            {
                _errorLogger.ReportError(e);
                didAdd = Result.Failure(e.Message);
            }
            finally
            {
                progressDialog.Hide();
                // finally may resume off the UI thread after the background work, so both the
                // alert and the navigation are marshalled back to the main thread.
                if (didAdd.IsFailure) await MainThread.InvokeOnMainThreadAsync(async () => 
                    await _dialogService.ShowAlertAsync("Could Not Duplicate Sub File", didAdd.Error));
                else await MainThread.InvokeOnMainThreadAsync(
                    async ()=>
                    {
                        var navData = new ObjectPageNavData()
                        {
                            SubFile = duplicateFile,
                            Section = obj.SectionToAddTo,
                        };

                        await NavigationService.NavigateAsync(nameof(ObjectPage), NavigationParametersCreator.Create(navData));
                        
                        // Unlike creation, duplication always removes the page below the new
                        // ObjectPage, so the page the duplicate was requested from is replaced by
                        // the copy.
                        var pages = Application.Current.MainPage.Navigation.NavigationStack;
                        var pagesCount = pages.Count;
                        var previousPage = pages.ElementAtOrDefault(pagesCount - 2);
                        Application.Current.MainPage.Navigation.RemovePage(previousPage);
                    });
            }
        }

        /// <summary>
        /// Removes a sub file from the loaded File first; only if that succeeds is it deleted from
        /// the repository, the parent saved and its id published.
        /// </summary>
        void AttemptDeleteSubFile(SubFile subFile)
        {
            // Take snapshot of the id just in case it gets unloaded by CanDelete call 
            int subFileId = subFile.Id;

            var result = File.DeleteSubFile(subFile.Path);
            if (result.IsFailure)
            {
                _dialogService.ShowAlertAsync("Could Not Delete Sub File", result.Error);
                return;
            }

            _fileRepository.DeleteSubFile(subFile);
            _fileRepository.SaveFile(File);
            // The id snapshot is published instead of reading subFile.Id here, so listeners get
            // the id taken before any deletion work ran.
            _eventAggregator.GetEvent<SubFileDeletedEvent>().Publish(subFileId);
        }

        /// <summary>
        /// The form's NotDeleteable setting blocks both paths, including the unconfirmed delete
        /// used for empty files, and the method returns without navigating.
        /// </summary>
        async Task DeleteFileAsync(bool showConfirmation = true)
        {
            //check if notdeleteable:
            var notDelete = Form.Settings.NotDeleteable;
            if (notDelete)
            {
                velterio.Strings.FileNotDeleteableAlert();
                return;
            }

            // Both branches fully delete the result file by id from the database and then go back;
            // they differ only in whether the user is asked first.
            if (showConfirmation)
            {
                if (await velterio.Strings.ConfirmDeleteAlert(File.FileName, true))
                {
                    App.Database.FullDeleteResultFile(File.Id);
                    await NavigationService.GoBackAsync();
                }

            }
            else
            {
                App.Database.FullDeleteResultFile(File.Id);
                await NavigationService.GoBackAsync();
            }
        }

        /// <summary>
        /// Checks the form's NotDuplicable setting, asks the user, copies the whole file by id in
        /// the background, then leaves the page.
        /// </summary>
        async Task DuplicateFileAsync()
        {
            //check if not duplicable:
            var notDuplicate = Form.Settings.NotDuplicable;
            if (notDuplicate)
            {
                velterio.Strings.FileNotDuplicable();
                return;
            }

            bool shouldDuplicate = await velterio.Strings.ConfirmDuplicateFileAlert(File.FileName);

            if (!shouldDuplicate) return;

            var progressDialog = UserDialogs.Instance.Progress(new ProgressDialogConfig { Title = "Duplicating File" });

            await Task.Run(() => _createFileAppService.DuplicateFile(File.Id));

            progressDialog.Hide();

            await NavigationService.GoBackAsync();
        }

        /// <summary>
        /// Wraps back navigation for callers whose code may be running off the UI thread, such as
        /// after an awaited upload or during loading.
        /// </summary>
        async Task GoBackAsync()
        {
            await MainThread.InvokeOnMainThreadAsync(async () => await NavigationService.GoBackAsync());
        }

        /// <summary>
        /// Pictures open in the image viewer with a two-element list of the attachment data and its
        /// title; every other type goes to the PDF handler.
        /// </summary>
        async Task OpenAttachmentAsync(FormAttachment tappedAttachment)
        {
            if (tappedAttachment.Type_Id == (int)FileTypes.Picture)
            {
                await NavigationService.NavigateAsync(nameof(ImageViewPage),
                    NavigationParametersCreator.Create(
                        new List<object>()
                        {
                            tappedAttachment.Attachment, tappedAttachment.Attachment_Title
                        }));
            }
            else
            {
                await _attachmentHandler.OpenPdf(tappedAttachment.Attachment_Title, tappedAttachment.Attachment);
            }
        }

        /// <summary>
        /// Loads data for the page, applies automations and publishes the results on the main
        /// thread; failures are caught and rethrown there after File and Form have been set.
        /// </summary>
        async Task InitialiseFormAndFileAsync(int formId, int fileId)
        {
            var progressDialog = UserDialogs.Instance.Progress(new ProgressDialogConfig { Title = "Loading File" });
            File file = null;
            Form form = null;
            object exception = null;
            try
            {
                // Read once so the attachment query uses the same account id even though it runs
                // on another thread.
                int accountId = Account.Id;
                var fileTask = _fileRepository.GetFileByIdAsync(fileId);
                var formTask = Task.Run(() => _formRepository.GetFormById(formId));
                var formAttachmentTask = Task.Run(() => _formRepository.GetAttachmentsForAccountAndForm(accountId, formId));

                //Assign to props as appropriate 
                await Task.WhenAll(fileTask, formTask, formAttachmentTask);
                // These awaits finish at once because the tasks are already complete; they only
                // unwrap the results.
                file = await fileTask;
                form = await formTask;

                // Run for values from external sources.
                await Task.Run(() => _automationService.AutomateAll(file, form));

                var formAttachments = await formAttachmentTask;
                if (formAttachments != null)
                    Attachments = formAttachments.Select(x => new FormAttachment()
                    {
                        Id = x.Id,
                        Attachment = x.Attachment,
                        Attachment_Settings = x.Attachment_Settings,
                        Attachment_Title = x.Attachment_Title,
                        Form_Id = x.Form_Id,
                        Question_Id = x.Question_Id,
                        Status_Id = x.Status_Id,
                        Type_Id = x.Type_Id
                    }); // Clone the FormAttachment
            }
            catch (Exception e)
            {
                exception = e;
            }
            finally
            {
                // File and Form are set even after a failure, possibly to null, so the page and
                // the checks below see whatever was loaded.
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    progressDialog.Hide();
                    File = file;
                    Form = form;
                });

                // Show "updates available" notification
                var formListIds = form?.GetAllOptionListIds();
                if (Account.AvailableUpdates.DoesFormHaveUpdates(formId, formListIds))
                    await _dialogService.ShowAlertAsync("Updates Available",
                        "There are updates available for download for this form. Please go to the home page and press the 'Forms' button.",
                        "Okay");

                // Rethrow exception on main thread in case we need (file,form) objects
                if (exception != null)
                {
                    // ExceptionDispatchInfo rethrows with the original stack trace kept, and the
                    // throw happens inside the main-thread callback rather than in this background
                    // task.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (exception is Exception e)
                            ExceptionDispatchInfo.Capture(e).Throw();
                        else
                            throw (Exception)exception;
                    });
                }
            }
        }

        /// <summary>
        /// A string that is not an absolute URI, such as one missing its scheme, never reaches the
        /// launcher; either failure shows the same alert.
        /// </summary>
        private async Task OpenUrlAsync(string url)
        {
            var didConvert = Uri.TryCreate(url, UriKind.Absolute, out var uri);
            if (didConvert) didConvert = await Launcher.TryOpenAsync(uri);
            if (!didConvert) velterio.Strings.UnableToOpenWebsiteAlert();
        }
        
        /// <summary>
        /// Uses the same upload flow as back navigation, passing the current required-field check,
        /// so ordinary forms get the incomplete or confirm upload prompt.
        /// </summary>
        async Task UploadAndExitAsync()
        {
            var hasEmptyRequiredFields = HasEmptyRequiredFields();
            await RequestSendOnExitAsync(Form.Id, hasEmptyRequiredFields);
        }

        /// <summary>
        /// Ignores requests with no attachment or without both callbacks, since
        /// DownloadAttachmentAsync calls both unconditionally.
        /// </summary>
        private async Task AttachFileAsync(DownloadAttachmentParameter attachmentParameter)
        {
            if (attachmentParameter == null
                || attachmentParameter.Attachment == null
                || attachmentParameter.SuccessAction == null
                || attachmentParameter.BeforeDownloadAttachment == null)
            {
                return;
            }

            var attachment = attachmentParameter.Attachment;
            // A null Attachment means the content is not on the device yet, so the user is asked
            // to download it; content already present is opened directly.
            if (attachment.Attachment == null)
            {
                var shouldDownload = await velterio.Strings.ConfirmDownloadAttachmentAlert(attachment.Attachment_Title);
                if (!shouldDownload) return;
                await DownloadAttachmentAsync(attachmentParameter);
            }
            else await OpenAttachmentAsync(attachment);
        }

        /// <summary>
        /// Calls BeforeDownloadAttachment before the network call so the UI can show progress, and
        /// SuccessAction after the result alert whether or not the download succeeded.
        /// </summary>
        private async Task DownloadAttachmentAsync(DownloadAttachmentParameter attachmentParameter)
        {
            //prep ui
            attachmentParameter.BeforeDownloadAttachment();
            // Only the logged-in account is used here, with no fallback to the system account as
            // the upload path has.
            var account = _accountService.CurrentLogin;
            var attachmentId = attachmentParameter.Attachment.Id;
            var formId = attachmentParameter.Attachment.Form_Id;

            var result = await _downloadAppService.SyncAttachment(account, attachmentId, formId);
            if (result.IsSuccess)
            {
                velterio.Strings.AttachmentDownloadCompleteAlert(attachmentParameter.Attachment.Attachment_Title);
            }
            else
            {
                velterio.Strings.AttachmentDownloadFailedAlert(attachmentParameter.Attachment.Attachment_Title);
            }
            attachmentParameter.SuccessAction();
        }


        /// <summary>
        /// Collects question ids with setting "R" on the page and "RNS" on the whole form, with
        /// Union removing duplicates, and reports true when File does not have all of them
        /// answered.
        /// </summary>
        bool HasEmptyRequiredFields()
        {
            //Check if required fields empty on page
            IEnumerable<int> requiredQuestionIds =
                Form.GetQuestionIdsWithSettingOnPage("R")
                    .Union(Form.GetQuestionIdsWithSetting("RNS"));
            return !File.AreQuestionsComplete(requiredQuestionIds);
        }

        #endregion
        

    }
}
