/*
 * Backs a page that lists the account's result files, with search, sort, per-file menus, and
 * multi-select lock, delete and upload. Files are read from the repository into _allFiles on each
 * navigation to the page and after every edit or upload. FilteredFiles is recomputed from that
 * list, the search text and the sort key whenever it is read, so a change to any of them only
 * raises its PropertyChanged. Upload progress arrives through an event aggregator subscription
 * made in Init and released in Destroy.
 */
using velterio.AppServices;
using velterio.Services.Dialog;
using velterio.ViewModels.Base;
using dalvaNex.Files;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Prism.Events;
using Prism.Navigation;
using velterio.Helpers;
using velterio.Common;
using valmeRa.Events;

namespace velterio.ViewModels
{
    public class AllResultsViewModel : ViewModelBase
    {
        private readonly FileRepository _fileRepository;
        private readonly UploadAppService _uploadAppService;
        private readonly IDialogService _dialogService;
        private readonly IEventAggregator _eventAggregator;
        private readonly EditFileAppService _editFileAppService;

        /// <summary>
        /// Unfiltered list of the account's files. It is cleared and refilled in place, so
        /// FilteredFiles always reads the latest load.
        /// </summary>
        private readonly List<ResultFile> _allFiles = new List<ResultFile>();
        private string _loadingMessage;
        private bool _isEditMode;
        /// <summary>
        /// Starts from the persisted sort key, and SortBy writes later changes back to
        /// GlobalSettings.
        /// </summary>
        private string _sortBy = GlobalSettings.SortResultsBy;
        private string _searchText = string.Empty;
        private string _syncMessage;
        private float _syncProgress = 0;
        private bool _editAllBoxChecked;

        public AllResultsViewModel(INavigationService navigationService,
            FileRepository fileRepository,
            UploadAppService uploadAppService,
            IDialogService dialogService,
            IEventAggregator eventAggregator,
            EditFileAppService editFileAppService) : base(navigationService)
        {
            _fileRepository = fileRepository;
            _uploadAppService = uploadAppService;
            _dialogService = dialogService;
            _eventAggregator = eventAggregator;
            _editFileAppService = editFileAppService;

            Init();
        }

        /// <summary>
        /// Case-insensitive substring match on the file name, so a search for "rep" matches
        /// "Report.csv". Empty search text matches every file because IndexOf of an empty string
        /// returns 0. The query runs again on every read.
        /// </summary>
        public IEnumerable<ResultFile> FilteredFiles => _allFiles
            .Where(x => x.File_Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0)
            .SortBy(SortBy);

        public string SearchText
        {
            get => _searchText; set
            {
                // Null becomes empty so the IndexOf filter never receives null.
                if (value == null) { value = string.Empty; }
                // SetProperty returns true only when the value actually changed, so the list is
                // refreshed only then.
                if (SetProperty(ref _searchText, value)) { RaisePropertyChanged(nameof(FilteredFiles)); }
            }
        }

        public string SortBy
        {
            get => _sortBy; set
            {
                if (SetProperty(ref _sortBy, value))
                {
                    // Persists the choice so the next instance starts with the same order.
                    GlobalSettings.SortResultsBy = value;
                    RaisePropertyChanged(nameof(FilteredFiles));
                }
            }
        }

        public string LoadingMessage { get => _loadingMessage; private set => SetProperty(ref _loadingMessage, value); }
        public bool IsEditMode { get => _isEditMode; private set => SetProperty(ref _isEditMode, value); }
        public string SyncMessage { get => _syncMessage; private set => SetProperty(ref _syncMessage, value); }
        public float SyncProgress { get => _syncProgress; private set => SetProperty(ref _syncProgress, value); }
        public bool EditAllBoxChecked
        {
            get => _editAllBoxChecked; set
            {
                // Copies the header box state onto every file that passes the current search.
                // Files hidden by the search keep their own tick.
                if (SetProperty(ref _editAllBoxChecked, value)) { UpdateCheckedStatus(); }
            }
        }

        /// <summary>
        /// Only ticked files that pass the current search count, so ticked but hidden files are
        /// left out of multi-lock and multi-delete.
        /// </summary>
        private IEnumerable<int> TickedFileIds => FilteredFiles?.Where(x => x.EditBoxChecked)
            .Select(x => x.Id) ?? Array.Empty<int>();

        public Command<ResultFile> IndividualSyncCommand { get; private set; }

        public Command<ResultFile> IndividualMenuCommand { get; private set; }

        public System.Windows.Input.ICommand MenuCommand { get; private set; }

        public string Navigation => "All Files";

        public System.Windows.Input.ICommand SearchCommand { get; private set; }

        public System.Windows.Input.ICommand SortCommand { get; private set; }

        public System.Windows.Input.ICommand MultiLockCommand { get; private set; }

        public System.Windows.Input.ICommand MultiDeleteCommand { get; private set; }

        public System.Windows.Input.ICommand MultiSyncCommand { get; private set; }

        public override void Destroy()
        {
            // Releases the subscription made in Init, so progress stops being delivered to this
            // view model.
            _eventAggregator.GetEvent<UploadFileProgressEvent>().Unsubscribe(OnUploadFileProgress);

            base.Destroy();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Reloads on every arrival at the page, so changes made elsewhere show up.
            FetchFilesFromDatabase();
            base.OnNavigatedTo(parameters);
        }

        private void Init()
        {
            IndividualSyncCommand = new Command<ResultFile>(SyncEvent);
            IndividualMenuCommand = new Command<ResultFile>(IndividualMenuEvent);
            MultiLockCommand = new Command(MultiLockEvent);
            MultiSyncCommand = new Command(MultiSyncEvent);
            MultiDeleteCommand = new Command(MultiDeleteEvent);
            MenuCommand = new Command(PageMenuEvent);
            SearchCommand = new Command(() => RaisePropertyChanged(nameof(FilteredFiles)));
            SortCommand = new Command(async () =>
            {
                // Any returned label other than Cancel becomes the sort key; for example, picking
                // Name sets SortBy to "Name".
                var option = await _dialogService.ShowActionSheetAsync("Sort By:", "Cancel", null, "Index", "Name", "Status", "Last Used");
                if (option != "Cancel") SortBy = option;
            });

            _eventAggregator.GetEvent<UploadFileProgressEvent>().Subscribe(OnUploadFileProgress);
        }

        /// <summary>
        /// The payload is a (message, progress) pair, deconstructed straight into the two bound
        /// properties.
        /// </summary>
        private void OnUploadFileProgress((string, float) obj)
        {
            (SyncMessage, SyncProgress) = obj;
        }

        private void FetchFilesFromDatabase()
        {
            var allFiles = _fileRepository.GetFileHeadersInAccount(Account.Id).ToList();

            _allFiles.Clear();
            _allFiles.AddRange(allFiles);

            RaisePropertyChanged(nameof(FilteredFiles));
        }

        private async void PageMenuEvent()
        {
            // The label names what the choice will do, so it reads "Stop Edit" while editing.
            var toggleButtonText = IsEditMode ? "Stop Edit" : "Edit";
            var options = new Dictionary<string, Action> { { toggleButtonText, ToggleEditMode } };

            var choice = await _dialogService.ShowActionSheetAsync("Menu for All Results:",
                "Cancel", null, options.Select(x => x.Key).ToArray());

            // Cancel, or any label that is not a key, runs nothing.
            if (options.TryGetValue(choice, out var action))
            {
                action();
            }
        }

        private void ToggleEditMode()
        {
            IsEditMode = !IsEditMode;
        }

        private async void SyncEvent(ResultFile file)
        {
            LoadingMessage = Strings.syncSingleResult;
            IsLoading = true;

            // The upload runs on a thread-pool thread to keep the UI responsive. The list reloads
            // whether the upload succeeded or failed, and any error is shown afterward.
            var uploadResult = await Task.Run(() => _uploadAppService.SendFileToServer(Account, file.Id));
            FetchFilesFromDatabase();

            IsLoading = false;
            LoadingMessage = "";

            if (uploadResult.IsFailure)
            {
                await _dialogService.ShowAlertAsync("Upload Failed", uploadResult.Error, "Okay");
            }
        }

        private async void IndividualMenuEvent(ResultFile file)
        {
            // Maps each menu label to the edit service call it runs, and the keys double as the
            // action sheet buttons. Lock receives, as its third argument, whether Status_Id is 2.
            var options = new Dictionary<string, Func<Task>>
            {
                { "Rename", () => _editFileAppService.RenameFile(file.Id, file.File_Name) },
                { "Duplicate", () => _editFileAppService.DuplicateFile(file.Id, file.File_Name) },
                { "Finish/Lock", () => _editFileAppService.LockFile(file.Id, file.File_Name, file.Status_Id == 2) },
                { "Export", () => _editFileAppService.ExportFile(file.Id) },
                { "Export Test", () => _editFileAppService.ExportFileTest(file.Id) },
                { "Delete", () => _editFileAppService.DeleteFile(file.Id, file.File_Name) }
            };

            var choice = await _dialogService.ShowActionSheetAsync($"Menu for {file.File_Name}:",
                "Cancel", null, options.Select(x => x.Key).ToArray());

            if (options.TryGetValue(choice, out var action))
            {
                // The loading state covers both the chosen action and the reload that follows it.
                IsLoading = true;
                await action();
                FetchFilesFromDatabase();
                IsLoading = false;
            }
        }

        private async void MultiLockEvent()
        {
            // Acts on the ticked files that pass the current search, then reloads so status
            // changes appear.
            await _editFileAppService.LockFiles(TickedFileIds);
            FetchFilesFromDatabase();
        }

        private async void MultiDeleteEvent()
        {
            await _editFileAppService.DeleteFiles(TickedFileIds);
            FetchFilesFromDatabase();
        }

        private async void MultiSyncEvent()
        {
            LoadingMessage = "Sending selected files to server";
            IsLoading = true;
            // Edit mode is switched off during the upload and set back on afterward, whatever its
            // earlier state.
            IsEditMode = false;

            // Only ticked files that pass the search and have Updated equal to 1 are sent; other
            // ticked files are skipped.
            var selectedFileIds = FilteredFiles.Where(x => x.EditBoxChecked && x.Updated == 1).Select(x => x.Id);
            var uploadResult = await Task.Run(() => _uploadAppService.SendFilesToServer(Account, selectedFileIds));

            // The alert appears before the loading state is cleared, and the list reloads last in
            // every case.
            if (uploadResult.IsFailure)
            {
                await _dialogService.ShowAlertAsync("Uploads Failed", uploadResult.Error, "Okay");
            }

            IsLoading = false;
            IsEditMode = true;

            FetchFilesFromDatabase();
        }

        private void UpdateCheckedStatus()
        {
            // Sets the tick on each file that passes the current search to the header box state.
            foreach (var file in FilteredFiles)
            {
                file.EditBoxChecked = EditAllBoxChecked;
            }
        }
    }
}
