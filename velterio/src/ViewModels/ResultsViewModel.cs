/*
 * Lists the result files of one form for the current account, and lets the user search, sort, open
 * and create them, and lock, delete or upload single files or ticked ones. Initialize with an int
 * form id loads the form and its file headers. Every action that changes files re-reads the
 * headers through FetchFilesFromDatabase, which replaces AllFiles and hooks each file's
 * PropertyChanged so the select-all box follows individual ticks. Creating a file and opening a
 * file both hold the base SyncLock while they run. Upload progress arrives through an
 * event-aggregator subscription made in Init and removed in Destroy.
 */
using CSharpFunctionalExtensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using velterio.AppServices;
using velterio.Common;
using velterio.Helpers;
using velterio.Services.Database;
using velterio.Services.Dialog;
using velterio.ViewModels.Base;
using velterio.ViewModels.Navigation;
using dalvaNex.Files;
using dalvaNex.Forms;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace velterio.ViewModels
{
    public class ResultsViewModel : ViewModelBase, IInitialize
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;
        private readonly Lazy<WriteToFileService> _writeToFileService;
        private readonly CreateFileAppService _createFileAppService;
        private readonly EditFileAppService _editFileAppService;
        private readonly IUploadAppService _uploadService;
        private readonly FormReadRepository _formRepository;
        private readonly FileRepository _fileRepository;

        private IEnumerable<ResultFile> _allFiles;
        private bool _isEditMode;
        private bool _formHasUpdate;
        private bool _editAllBoxChecked;
        private string _syncMessage;
        private float _syncProgress;
        private ResultFile _selectedFile;
        private string _navigation = "";
        /// <summary>
        /// Starts at 1 and goes back to 1 whenever edit mode turns on. Each tap on a file in edit
        /// mode adds one, and at 3 an alert shows and the count resets. So, after a reset, the
        /// alert appears on every second tap: 1 goes to 2 with no alert, then 2 goes to 3 and the
        /// alert shows.
        /// </summary>
        private int _attemptsToOpeningEditMode = 1;
        private string _searchText = "";
        private string _loadingMessage = "";
        /// <summary>
        /// Starts from the stored setting; the SortBy setter writes each new choice back to
        /// GlobalSettings.
        /// </summary>
        private string _sortBy = GlobalSettings.SortResultsBy;

        /// <summary>
        /// Ids of ticked files among those that pass the current search, so ticked files hidden by
        /// the search are left out. The query is re-run on each enumeration and gives an empty
        /// sequence when FilteredFiles is null.
        /// </summary>
        private IEnumerable<int> TickedFileIds =>
            FilteredFiles?.Where(x => x.EditBoxChecked).Select(x => x.Id) ?? new int[0];

        public ResultsViewModel(
            INavigationService navigationService,
            IEventAggregator eventAggregator,
            IDialogService dialogService,
            IUploadAppService uploadService,
            FormReadRepository formRepository,
            Lazy<WriteToFileService> writeToFileService,
            CreateFileAppService createFileAppService,
            EditFileAppService editFileAppService,
            FileRepository fileRepository)
            : base(navigationService)
        {
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            _uploadService = uploadService;
            _formRepository = formRepository;
            _writeToFileService = writeToFileService;
            _createFileAppService = createFileAppService;
            _editFileAppService = editFileAppService;
            _fileRepository = fileRepository;
            // Runs in the constructor so the commands and the progress subscription exist before
            // Initialize is called.
            Init();
        }

        public FormDefinition Form { get; set; }

        public ResultFile SelectedFile
        {
            get { return _selectedFile; }
            set
            {
                if (SetProperty(ref _selectedFile, value))
                {
                    // NavigateToFileAsync ends by setting this back to null, which comes through
                    // here again but returns at its null check.
                    Task.Run(NavigateToFileAsync);
                }  
            }
        }

        public bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                if (SetProperty(ref _isEditMode, value))
                {
                    // A fresh edit session restarts the tap count used by NavigateToFileAsync.
                    if (IsEditMode) _attemptsToOpeningEditMode = 1;
                }
            }
        }

        public bool FormHasUpdate
        {
            get { return _formHasUpdate; }
            set { SetProperty(ref _formHasUpdate, value); }
        }

        public bool EditAllBoxChecked
        {
            get { return _editAllBoxChecked; }
            set
            {
                if (SetProperty(ref _editAllBoxChecked, value))
                {
                    // Ticks or unticks every visible file. Those changes reach
                    // OnFilePropertyChanged, which then only sets this property to the value it
                    // already has.
                    UpdateSelection(value);
                }
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (SetProperty(ref _searchText, value))
                {
                    // FilteredFiles is computed on each read, so raising its change makes bindings
                    // pick up the new filter.
                    RaisePropertyChanged(nameof(FilteredFiles));
                }
            }
        }

        public string SortBy
        {
            get { return _sortBy; }
            set
            {
                if (SetProperty(ref _sortBy, value))
                {
                    GlobalSettings.SortResultsBy = value;
                    RaisePropertyChanged(nameof(FilteredFiles));
                }
            }
        }

        public string LoadingMessage
        {
            get { return _loadingMessage; }
            set { SetProperty(ref _loadingMessage, value); }
        }


        public bool ShowFormNumber => GlobalSettings.ShowNumbers;

        private IEnumerable<ResultFile> AllFiles
        {
            get
            {
                return _allFiles;
            }

            set
            {
                // Handlers are taken off the old list before the swap so discarded files no longer
                // drive EditAllBoxChecked.
                RemovePropertyChangedHandlers(_allFiles);
                if (SetProperty(ref _allFiles, value))
                {
                    AddPropertyChangedHandlers(value);
                    RaisePropertyChanged(nameof(FilteredFiles));
                }
            }
        }

        public IEnumerable<ResultFile> FilteredFiles
        {
            get
            {
                // An empty search keeps every file. Otherwise it keeps files whose File_Name
                // contains the text in any case, so "abc" matches "Site ABC 2". The result is then
                // ordered by the current SortBy key and gives a new query on each read.
                return AllFiles?.Where(x =>
                    string.IsNullOrEmpty(SearchText) || x.File_Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0
                ).SortBy(SortBy);
            }
        }

        public string Navigation
        {
            get { return _navigation; }
            set { SetProperty(ref _navigation, value); }
        }

        public string SyncMessage
        {
            get => _syncMessage;
            private set => SetProperty(ref _syncMessage, value);
        }

        public float SyncProgress
        {
            get => _syncProgress;
            private set => SetProperty(ref _syncProgress, value);
        }

        public ICommand MenuCommand { get; private set; }
        public ICommand SortCommand { get; private set; }
        public ICommand NewResultCommand { get; private set; }
        public Command<ResultFile> IndividualSyncCommand { get; private set; }
        public Command<ResultFile> IndividualMenuCommand { get; private set; }
        public ICommand MultiLockCommand { get; private set; }
        public ICommand MultiDeleteCommand { get; private set; }
        public ICommand MultiSyncCommand { get; private set; }

        public void Initialize(INavigationParameters parameters)
        {
            // With no parameters, only the file headers for the already loaded Form are reloaded.
            if (!parameters.Any())
            {
                RefreshEvent();
                return;
            }
            var navData = parameters["navdata"];
            // Only an int navdata is used, as a form id; any other value leaves the page unloaded.
            if (navData is int)
            {
                var fId = (int)navData;

                Form = _formRepository.GetLegacyForm(fId);

                // This only ever sets the flag to true; a form with no update leaves its earlier
                // value in place.
                if (Form.hasUpdate == 1) FormHasUpdate = true;

                Navigation = App.globCatName + " > " + Form.Form_Name;

                FetchFilesFromDatabase();

                App.Database.UpdateFormLastUsed(Form.Id);
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (!parameters.Any())
            {
                RefreshEvent();
                return;
            }

            base.OnNavigatedTo(parameters);
        }

        public override void RefreshEvent()
        {
            // While this is true, the can-execute checks of MenuCommand and NewResultCommand
            // return false.
            IsInitialising = true;

            FetchFilesFromDatabase();
         
            IsInitialising = false;

            base.RefreshEvent();
        }

        public override void Destroy()
        {
            // Matches the Subscribe in Init, so the aggregator drops this handler when the page
            // goes away.
            _eventAggregator.GetEvent<valmeRa.Events.UploadFileProgressEvent>().Unsubscribe(OnUploadFileProgress);
            _allFiles = null;
            Form = null;
            SelectedFile = null;
            AllFiles = null;
            base.Destroy();
        }
        
        private void Init()
        {
            _allFiles = new List<ResultFile>();
            MenuCommand = new Command(DisplayMenu, () => !IsLoading && !IsInitialising);
            SortCommand = new Command(SortFiles);
            NewResultCommand = new DelegateCommand(StartNewResult, () => !IsLoading && !IsInitialising);
            IndividualSyncCommand = new Command<ResultFile>(SyncIndividualFile, IndividualSyncCanExecute);
            IndividualMenuCommand = new Command<ResultFile>(DisplayResultCellMenu);
            MultiLockCommand = new DelegateCommand(LockMultipleFiles);
            MultiDeleteCommand = new Command(DeleteMultipleFiles);
            MultiSyncCommand = new DelegateCommand(SyncMultipleFiles);
            _eventAggregator.GetEvent<valmeRa.Events.UploadFileProgressEvent>().Subscribe(OnUploadFileProgress);
        }

        private async Task OpenResultFileAsync(int formId, int fileId)
        {
            var navData = new FormPageNavData
            {
                FormId = formId,
                FileId = fileId
            };

            // Navigation runs on the main thread because callers such as NavigateToFileAsync start
            // on a Task.Run thread.
            await MainThread.InvokeOnMainThreadAsync(async () =>
                await NavigationService.NavigateAsync("FormPage", NavigationParametersCreator.Create(navData)));
        }

        private async void DisplayMenu()
        {
            var edit = IsEditMode ? "Stop Edit" : "Edit";

            var options = new Dictionary<string, Action>
            {
                { edit, ToggleEditMode },
                { "Export Form Test", ExportForm }
            };

            // The chosen label is looked up in the dictionary; "Cancel" is not a key, so it runs
            // nothing.
            var option = await _dialogService.ShowActionSheetAsync($"Menu for {Form.Form_Name}:", "Cancel", null,
                options.Select(x => x.Key).ToArray());
            
            if (options.TryGetValue(option, out var action)) action();
        }

        private async void ExportForm()
        {
            IsLoading = true;
            // The form is reloaded from the repository and serialized to XML under its form name.
            var form = _formRepository.GetLegacyForm(Form.Id);

            _writeToFileService.Value.SaveText($"{form.Form_Name}.xml", XMLProcessor.Serialize(form));

            await _dialogService.ShowAlertAsync("Form Exported",
                $"{form.Form_Name}.xml is available in the Velterio_Files folder",
                "Okay");
            IsLoading = false;
        }

        private void ToggleEditMode()
        {
            IsEditMode = !IsEditMode;
        }

        private async void SortFiles()
        {
            var option = await _dialogService.ShowActionSheetAsync("Sort By:", "Cancel", 
                null, "Index", "Name", "Status", "Last Used");

            if (option != "Cancel")
            {
                SortBy = option;
            }
        }

        private async void StartNewResult()
        {
            var newFileId = 0;
            var success = true;
            var progressDialog = UserDialogs.Instance.Progress(new ProgressDialogConfig { Title = "Creating File" });

            try
            {
                // SyncLock is shared with NavigateToFileAsync, so creating a file and opening a
                // file do not overlap. CreateFile runs off the UI thread.
                await SyncLock.WaitAsync();
                var file = await Task.Run(() =>
                    _createFileAppService.CreateFile(Form.Id, Account.Id));

                if (file != null)
                {
                    newFileId = file.Id;
                }
                else success = false;
            }
            catch (Exception)
            {
                // A null file and a thrown exception are handled alike: no file is opened and no
                // message is shown.
                success = false;
            }
            finally
            {
                SyncLock.Release();
                progressDialog.Hide();
                if (success)
                {
                    // Opening waits until the lock is released and the progress dialog is hidden.
                    await OpenResultFileAsync(Form.Id, newFileId);
                }
            }
        }

        private async void SyncIndividualFile(ResultFile file)
        {
            LoadingMessage = Strings.syncSingleResult;
            IsLoading = true;

            var result = await Task.Run(() => _uploadService.SendFileToServer(Account, file.Id));
            // The headers are re-read whether or not the upload succeeded, so the list shows the
            // stored status.
            FetchFilesFromDatabase();

            IsLoading = false;
            LoadingMessage = "";

            if (result.IsFailure)
            {
                await _dialogService.ShowAlertAsync("Upload Failed", result.Error, "Okay");
            }
        }

        private bool IndividualSyncCanExecute(ResultFile file)
        {
            // Only files with Updated equal to 1 can be sent singly, and never in edit mode.
            // Values of 2 or more are treated as queued in NavigateToFileAsync.
            return !IsEditMode && file.Updated == 1;
        }

        private async Task NavigateToFileAsync()
        {
            if (SelectedFile == null) return;

            var fileId = SelectedFile.Id;
            // Read before awaiting the lock, because SelectedFile can change while this waits.
            var selectedFileIsUpdated = SelectedFile.Updated >= 2;

            await SyncLock.WaitAsync();
            try
            {
                if (selectedFileIsUpdated)
                {
                    // For an Updated value of 2 or more, the user must confirm first; the value is
                    // passed to the alert and the file opens only on a true answer.
                    var request = await MainThread.InvokeOnMainThreadAsync(async () =>
                         await Strings.ConfirmEditOfQueuedFileAlert(SelectedFile.Updated));

                    if (request)
                    {
                        await OpenResultFileAsync(Form.Id, fileId);
                    }
                    
                }
                else if (IsEditMode)
                {
                     _attemptsToOpeningEditMode++;
                    if (_attemptsToOpeningEditMode > 2)
                    {
                        await MainThread.InvokeOnMainThreadAsync(Strings.CannotOpenFileInEditModeAlert);
                        _attemptsToOpeningEditMode = 1;
                    }
                }
                else
                {
                    await OpenResultFileAsync(Form.Id, fileId);
                }
            }
            finally
            {
                SyncLock.Release();
                // Clearing the selection lets the same row be tapped again, since setting an equal
                // value would not restart navigation.
                SelectedFile = null;
            }
            
        }

        private async void DisplayResultCellMenu(ResultFile file)
        {
            // Each label maps to an async edit call on this file; "Finish/Lock" passes whether
            // Status_Id is 2.
            var options = new Dictionary<string, Func<Task>>
            {
                { "Rename", () => _editFileAppService.RenameFile(file.Id, file.File_Name) },
                { "Duplicate", () => _editFileAppService.DuplicateFile(file.Id, file.File_Name) },
                { "Finish/Lock", () => _editFileAppService.LockFile(file.Id, file.File_Name, file.Status_Id == 2) },
                { "Export", () => _editFileAppService.ExportFile(file.Id) },
                { "Export Test", () => _editFileAppService.ExportFileTest(file.Id) },
                { "Delete", () => _editFileAppService.DeleteFile(file.Id, file.File_Name) }
            };

            var option = await _dialogService.ShowActionSheetAsync($"Menu for {file.File_Name}:", "Cancel", null, options.Select(x => x.Key).ToArray());

            if (options.TryGetValue(option, out var action))
            {
                await action();
                // The headers are reloaded after any chosen action so names, states and new copies
                // appear.
                FetchFilesFromDatabase();
            }
        }

        private async void LockMultipleFiles()
        {
            if (!TickedFileIds.Any())
            {
                await _dialogService.ShowAlertAsync("No Files Selected",
                    "You must click on the checkboxes to indicate which files you wish to lock.", "Okay");
                return;
            }

            // TickedFileIds is enumerated again here, so it reflects ticks at the moment of the
            // call.
            await _editFileAppService.LockFiles(TickedFileIds);
            FetchFilesFromDatabase();
        }

        private async void DeleteMultipleFiles()
        {
            if (!TickedFileIds.Any())
            {
                await _dialogService.ShowAlertAsync("No Files Selected",
                    "You must click on the checkboxes to indicate which files you wish to delete.", "Okay");
                return;
            }

            await _editFileAppService.DeleteFiles(TickedFileIds);
            // Clearing select-all unticks the old visible files before the list is replaced.
            EditAllBoxChecked = false;
            FetchFilesFromDatabase();
        }

        private async void SyncMultipleFiles()
        {
            if (!TickedFileIds.Any())
            {
                await _dialogService.ShowAlertAsync("No Files Selected",
                    "You must click on the checkboxes to indicate which files you wish to send to server.", "Okay");
                return;
            }

            LoadingMessage = "Sending selected files to server";
            IsLoading = true;
            // Edit mode is off during the upload and is turned back on afterwards in every case.
            IsEditMode = false;

            // Of the ticked files, only those with Updated equal to 1 are sent. Ticked files in
            // other states are skipped without a message, so this list can be empty even though
            // TickedFileIds was not.
            var selectedFileIds = FilteredFiles
                .Where(x => x.EditBoxChecked && x.Updated == 1)
                .Select(x => x.Id).ToList();

            var result = await Task.Run(() => _uploadService.SendFilesToServer(Account, selectedFileIds));

            if (result.IsFailure)
            {
                await _dialogService.ShowAlertAsync("Uploads Failed", result.Error, "Okay");
            }
            
            // The upload error, if any, is shown before loading ends and the list is refreshed.
            IsLoading = false;
            IsEditMode = true;
            FetchFilesFromDatabase();
        }
        
        private void UpdateSelection(bool selected)
        {
            // Only files that pass the search are changed; hidden files keep their ticks.
            foreach (var file in FilteredFiles)
            {
                file.EditBoxChecked = selected;
            }
        }

        private void OnUploadFileProgress((string message, float progress) progress)
        {
            // The message and progress come as a tuple from the upload event and feed the bound
            // sync display.
            SyncMessage = progress.message;
            SyncProgress = progress.progress;
        }

        private void FetchFilesFromDatabase()
        {
            // ToList gives a fixed set of objects, so the handlers attached in the AllFiles setter
            // and the ticks stay on the same instances each time FilteredFiles enumerates them.
            AllFiles = _fileRepository.GetFileHeadersInForm(Form.Id, Account.Id).ToList();
        }

        private void RemovePropertyChangedHandlers(IEnumerable<ResultFile> allFiles)
        {
            // A null or empty list has nothing to detach.
            if (!(allFiles?.ToArray() ?? new ResultFile[0]).Any()) return;
            foreach (var file in allFiles)
            {
                file.PropertyChanged -= OnFilePropertyChanged;
            }
        }

        private void AddPropertyChangedHandlers(IEnumerable<ResultFile> allFiles)
        {
            // A null or empty list has nothing to attach.
            if (!(allFiles?.ToArray() ?? new ResultFile[0]).Any()) return;
            foreach (var file in allFiles)
            {
                file.PropertyChanged += OnFilePropertyChanged;
            }
        }

        private void OnFilePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Keeps select-all in step with the visible files: all ticked sets it true, all
            // unticked sets it false, and a mix leaves it as it is. With three visible files and
            // two ticked, ticking the third sets it true.
            if (e.PropertyName == nameof(ResultFile.EditBoxChecked))
            {
                if (FilteredFiles.All(x => x.EditBoxChecked))
                {
                    EditAllBoxChecked = true;
                    return;
                }
                if (FilteredFiles.All(x => !x.EditBoxChecked))
                {
                    EditAllBoxChecked = false;
                }
            }
        }
    }
}
