/*
 * Backs the home screen of a forms app: it loads the signed-in account's catalogs from the local
 * repository, filters and orders them for display, and routes taps on a catalog, logo or action
 * button to navigation. Downloads run through DownloadAppService, and their progress arrives as
 * aggregator events that fill the major and minor message and progress properties. The cached full
 * catalog list and the displayed collection are rebuilt only when their names change. IsLoading is
 * held during rebuilds and downloads and is read by every command's can-execute check, while the
 * base class's SyncLock keeps catalog navigations one at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Events;
using Prism.Navigation;
using velterio.AppServices;
using velterio.Events;
using velterio.ViewModels.Base;
using dalvaNex.Forms;
using sysaVia.Authentication;
using valmeRa.Events;
using Xamarin.Essentials;
using Xamarin.Forms;
using CSharpFunctionalExtensions;
using velterio.Services.Dialog;
using velterio.Helpers;

namespace velterio.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        /// <summary>
        /// Unlike the other catalog constants, this one is matched against a catalog's Id rather
        /// than its System_Type_Id.
        /// </summary>
        private const int FavouritesCatalogId = 2;
        /// <summary>
        /// Used both to look up the legacy form behind the action button and as the navigation
        /// parameter for the results view.
        /// </summary>
        private const int ActionFormId = 259;
        private const int LogOffCatalogId = 9;
        private const int MainMenuCatalogId = 8;
        private const int DocumentsCatalogId = 12;
        private const int UpdateSystemTypeId = 13;
        private const int ActionSystemTypeId = 100;
        private readonly DownloadAppService _downloadService;
        private readonly LoginAppService _loginAppService;
        private readonly UpdateCheckAppService _updateCheckAppService;
        private readonly IDialogService _dialogService;
        private readonly IEventAggregator _eventAggregator;
        private readonly FormReadRepository _formReadRepository;

        private FormCatalog _selectedCatalog;
        private ImageSource _updateButtonSource;
        private ImageSource _logoImage;
        private ImageSource _actionButtonSource;
        private bool _actionVisible;
        private string _majorMessage;
        private string _minorMessage;
        private float _minorProgress;
        private float _majorProgress;

        /// <summary>
        /// Last full list read from the repository, kept so RefreshUi can detect changes and
        /// UpdateButtonStates can find the update catalog, which the visible list filters out.
        /// </summary>
        private readonly List<FormCatalog> _allCatalogs = new List<FormCatalog>();
        private readonly ObservableCollection<FormCatalog> _catalogs = new ObservableCollection<FormCatalog>();

        public HomeViewModel(
            INavigationService navigationService,
            DownloadAppService downloadService,
            LoginAppService loginAppService,
            UpdateCheckAppService updateCheckAppService,
            IDialogService dialogService,
            IEventAggregator eventAggregator,
            FormReadRepository formReadRepository)
            : base(navigationService)
        {
            _downloadService = downloadService;
            _loginAppService = loginAppService;
            _updateCheckAppService = updateCheckAppService;
            _dialogService = dialogService;
            _eventAggregator = eventAggregator;
            _formReadRepository = formReadRepository;

            // Registers the commands and progress subscriptions, and sets the action button's
            // state once, when the view model is built.
            Init();
        }

        public ICommand LogoImageMenuCommand { get; private set; }
        public ICommand CheckUpdatesCommand { get; private set; }
        public ICommand DownloadCatalogsCommand { get; private set; }
        public ICommand ActionCommand { get; private set; }

        public ObservableCollection<FormCatalog> Catalogs => _catalogs;
        
        public FormCatalog SelectedCatalog
        {
            get => _selectedCatalog;
            set
            {
                // SetProperty returns false when the value is unchanged, so picking the same
                // catalog twice in a row does not navigate again.
                if (SetProperty(ref _selectedCatalog, value))
                {
                    // NavigateToDetailAsync resets SelectedCatalog to null, which re-enters this
                    // setter, but that second run returns at once because nothing is selected.
                    Task.Run(NavigateToDetailAsync);
                }
            }
        }

        public ImageSource UpdateButtonSource
        {
            get => _updateButtonSource;
            set => SetProperty(ref _updateButtonSource, value);
        }

        public ImageSource LogoImage
        {
            get => _logoImage;
            set => SetProperty(ref _logoImage, value);
        }

        public string MajorMessage
        {
            get => _majorMessage;
            set => SetProperty(ref _majorMessage, value);
        }
        
        public string MinorMessage
        {
            get => _minorMessage;
            set => SetProperty(ref _minorMessage, value);
        }
        
        public float MinorProgress
        {
            get => _minorProgress;
            set => SetProperty(ref _minorProgress, value);
        }

        public float MajorProgress
        {
            get => _majorProgress;
            set => SetProperty(ref _majorProgress, value);
        }

        public ImageSource ActionButtonSource
        {
            get => _actionButtonSource;
            set => SetProperty(ref _actionButtonSource, value);
        }

        public bool ActionVisible
        {
            get => _actionVisible;
            set => SetProperty(ref _actionVisible, value);
        }

        /// <summary>
        /// Raised by hand in UpdateVisibleCatalogs, since this computed property has no backing
        /// field of its own.
        /// </summary>
        public bool CatalogArrayIsEmpty => !Catalogs.Any();

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The server update check starts in the background and is not awaited, so showing the
            // screen does not wait on the network.
            Task.Run(() => _updateCheckAppService.CheckServerForUpdatesAsync(Account));
            // Button images are rebuilt here only if no catalogs are shown yet, as on a first
            // visit; later visits refresh just the catalog list.
            RefreshUi(CatalogArrayIsEmpty);
            
            base.OnNavigatedTo(parameters);
        }

        public override void Destroy()
        {
            // Removes the two handlers subscribed in Init.
            _eventAggregator.GetEvent<DownloadProgressEvent>().Unsubscribe(OnMinorDownloadProgress);
            _eventAggregator.GetEvent<MajorDownloadProgressEvent>().Unsubscribe(OnMajorDownloadProgress);

            base.Destroy();
        }
        
        private void Init()
        {
            LogoImageMenuCommand = new Command(async () => await NavigateToMenuAsync(), () => !IsLoading);
            CheckUpdatesCommand = new Command(async () => await UpdateFormsAsync(), () => !IsLoading);
            DownloadCatalogsCommand = new Command(async () => await DownloadAllAsync(), () => !IsLoading);
            ActionCommand = new Command(async () => await NavigateToResultAsync(), () => !IsLoading);

            _eventAggregator.GetEvent<DownloadProgressEvent>().Subscribe(OnMinorDownloadProgress);
            _eventAggregator.GetEvent<MajorDownloadProgressEvent>().Subscribe(OnMajorDownloadProgress);

            UpdateActionIconState();
        }

        private async Task NavigateToDetailAsync()
        {
            if (SelectedCatalog == null)
            {
                return;
            }

            // The type and parameters are read now because SelectedCatalog is cleared before the
            // background task below runs.
            var catalogTypeId = SelectedCatalog.System_Type_Id;
            var navigationParameter = NavigationParametersCreator.Create(SelectedCatalog);

            Task.Run(async () =>
            {
                // SyncLock lets only one navigation run at a time, so two quick taps queue up
                // instead of navigating at once.
                await SyncLock.WaitAsync();
                try
                {
                    switch (catalogTypeId)
                    {
                        // Log-off confirms first and marshals to the main thread itself, unlike
                        // the other cases, which only navigate.
                        case LogOffCatalogId:
                            await ConfirmAndLogOffAsync();
                            break;
                        case MainMenuCatalogId:
                            await MainThread.InvokeOnMainThreadAsync(async () => await NavigationService.NavigateAsync("MainMenuView"));
                            break;
                        case DocumentsCatalogId:
                            await MainThread.InvokeOnMainThreadAsync(async () => await NavigationService.NavigateAsync("AttachmentView", navigationParameter));
                            break;
                        default:
                            await MainThread.InvokeOnMainThreadAsync(async () => await NavigationService.NavigateAsync("CatalogView", navigationParameter));
                            break;
                    }
                }
                finally
                {
                    SyncLock.Release();
                }
            });

            // Clearing the selection lets the same catalog be tapped again right away.
            SelectedCatalog = null;
        }
        private void OnMinorDownloadProgress(DownloadProgress obj)
        {
            // Only the download-all progress type carries a fraction; other reports replace the
            // message and leave MinorProgress as it was.
            if (obj is DownloadAllProgress downloadAllProgress)
            {
                MinorMessage = downloadAllProgress.Message;
                MinorProgress = downloadAllProgress.Progress;
            }
            else
            {
                MinorMessage = obj.Message;
            }
        }

        private void OnMajorDownloadProgress(MajorDownloadProgress obj)
        {
            MajorProgress = obj.Progress;
        }

        private void RefreshUi(bool updateButtons = true)
        {
            var allCatalogs = _formReadRepository.GetCatalogsForAccount(Account.Id).ToList();
            var newCatalogs = GetVisibleCatalogs(allCatalogs);

            // Two checks are needed: the full list can change while the visible list stays the
            // same, for example when only an update-type catalog is added, and the cache must
            // still follow.
            var shouldUpdateData = HasChanged(allCatalogs, _allCatalogs);
            var shouldUpdateCatalogs = HasChanged(newCatalogs, Catalogs);

            if (shouldUpdateData || shouldUpdateCatalogs)
            {
                try
                {
                    // Rebuilding under IsLoading makes the commands' can-execute checks return
                    // false while the collection is being replaced.
                    IsLoading = true;

                    _allCatalogs.Clear();
                    _allCatalogs.AddRange(allCatalogs);

                    UpdateVisibleCatalogs();
                }
                finally
                {
                    IsLoading = false;
                }
            }

            if (updateButtons)
            {
                UpdateButtonStates();
            }
        }

        /// <summary>
        /// Two lists count as equal when they hold the same Catalog_Name values in the same order;
        /// changes to other fields are not detected here.
        /// </summary>
        private bool HasChanged(IEnumerable<FormCatalog> oldCatalogs, IEnumerable<FormCatalog> newCatalogs)
        {
            if (oldCatalogs == null && newCatalogs != null)
            {
                return true;
            }

            if (oldCatalogs != null && newCatalogs == null)
            {
                return true;
            }

            if (oldCatalogs == null)
            {
                return true;
            }
            
            var oldCatalogNames = oldCatalogs.Select(x => x.Catalog_Name).ToArray();
            var newCatalogNames = newCatalogs.Select(x => x.Catalog_Name).ToArray();
            return !oldCatalogNames.SequenceEqual(newCatalogNames);
        }

        private void UpdateVisibleCatalogs()
        {
            try
            {
                // The cache has already been replaced, so this recomputes the visible list from it
                // rather than from RefreshUi's local list.
                var allCatalogs = GetVisibleCatalogs(_allCatalogs).ToArray() ?? new FormCatalog[0];
                var oldNames = Catalogs.Select(x => x.Catalog_Name);
                
                if (!allCatalogs.Select(x => x.Catalog_Name).SequenceEqual(oldNames))
                {
                    // The bound collection is cleared and refilled only when the names differ, so
                    // an unchanged list sends the view no collection events.
                    Catalogs.Clear();
                    foreach (var catalog in allCatalogs)
                    {
                        Catalogs.Add(catalog);
                    }
                }
            }
            finally
            {
                // Runs in finally so the empty-state binding is refreshed even when nothing
                // changed or the rebuild throws.
                RaisePropertyChanged(nameof(CatalogArrayIsEmpty));
            }
        }

        private IEnumerable<FormCatalog> GetVisibleCatalogs(IEnumerable<FormCatalog> catalogs)
        {
            var hiddenTypeIds = new int[] {UpdateSystemTypeId, ActionSystemTypeId};
            // The favourites catalog is shown only when the account has at least one favourite
            // form id; a null account, a null list or an empty list hides it.
            var hiddenCatalogIds = Account?.FavouriteFormIds?.Any() == true ? new int[] { } : new int[] { FavouritesCatalogId };

            // Entries with a Status_Id of 0 are dropped. An index of 0 is sorted as 999, so
            // indexes 3, 0 and 1 display in the order 1, 3, 0, and equal keys keep their
            // repository order.
            var validCatalogs = catalogs
                .Where(x => !hiddenTypeIds.Contains(x.System_Type_Id))
                .Where(x => !hiddenCatalogIds.Contains(x.Id))
                .Where(x => x.Status_Id != 0)
                .OrderBy(x => x.Catalog_Index == 0 ? 999 : x.Catalog_Index).AsEnumerable();
            
            if(!GlobalSettings.ShowHiddenCatalogs)
            {
                // Entries whose IsHidden equals 1 are shown only when the global
                // ShowHiddenCatalogs setting is on.
                validCatalogs = validCatalogs.Where(x => !x.IsHidden.Equals(1));
            }

            return validCatalogs;
        }
        
        private void UpdateButtonStates()
        {
            // Searches the cached full list, because the update catalog's type is filtered out of
            // the visible one.
            var updateCatalog = _allCatalogs.FirstOrDefault(x => x.System_Type_Id == UpdateSystemTypeId);
            if (updateCatalog?.Catalog_Image != null)
            {
                // The factory builds a new stream over the byte array on each call, so the image
                // can be loaded more than once.
                UpdateButtonSource = ImageSource.FromStream(() =>
                {
                    var stream = new System.IO.MemoryStream(updateCatalog.Catalog_Image);
                    if (stream.CanSeek)
                    {
                        stream.Seek(0, System.IO.SeekOrigin.Begin);
                    }

                    return stream;
                });
            }
            else
            {
                // The bundled icon is used when there is no update catalog or it has no image.
                UpdateButtonSource = ImageSource.FromFile("CheckUpdates.png");
            }

            if (Account?.Photo != null)
            {
                LogoImage = ImageSource.FromStream(() =>
                {
                    var stream = new System.IO.MemoryStream(Account.Photo);
                    if (stream.CanSeek)
                    {
                        stream.Seek(0, System.IO.SeekOrigin.Begin);
                    }

                    return stream;
                });
            }
            else
            {
                LogoImage = ImageSource.FromFile("GoodVelterioLogo.png");
            }
        }

        private async Task DownloadAllAsync()
        {
            try
            {
                // IsLoading and the message are reset in finally, so a failed or throwing download
                // still re-enables the commands.
                IsLoading = true;
                MajorMessage = Strings.downloadingAllCatalogs;
                var downloadAllResult = await Task.Run(async () => 
                {
                    // Bind starts the attachment sync only if the data sync succeeded. TapError
                    // shows the error from whichever step failed.
                    return await _downloadService.SyncAllData(Account)   
                    .Bind(SyncAllAttachmentsAsync)
                    .TapError(error => { _dialogService.ShowAlertAsync("Download Error", error, "Okay"); });
                });

                if (downloadAllResult.IsSuccess)
                {
                    // The list and buttons are refreshed only after success. A declined or empty
                    // attachment step also counts as success.
                    RefreshUi(true);
                }
            }
            finally
            {
                IsLoading = false;
                MajorMessage = "";
            }
        }

        private async Task<Result> SyncAllAttachmentsAsync()
        {
            // The attachment prompt appears only after the data sync succeeded, because Bind skips
            // this step on failure.
            var numToDownload = _downloadService.GetNumAttachmentsToDownload(Account.Id);
            if (numToDownload == 0)
            {
                // With nothing to fetch, the user is not asked and the result is still success.
                return Result.Success();
            }

            var downloadAttachments = await _dialogService.ShowAlertAsync("Download Documents?", $"Would you like to download the {numToDownload} relevant documents?", "Okay", "Maybe Later");
            if (!downloadAttachments)
            {
                // Choosing the second button postpones the documents without turning the whole
                // download into a failure.
                return Result.Success();
            }
            return await _downloadService.SyncAllAttachments(Account);
        }

        private async Task UpdateFormsAsync()
        {
            // The prompt shows the account's pending update count, and declining skips the
            // download.
            var shouldDownload = await Strings.ConfirmDownloadUpdatesAlert(Account.NumUpdates);
            if (!shouldDownload)
            {
                return;
            }

            await DownloadAllAsync();
        }

        private async Task NavigateToMenuAsync()
        {
            await NavigationService.NavigateAsync("MainMenuView");
        }

        private async Task ConfirmAndLogOffAsync()
        {
            // Called from a background task in NavigateToDetailAsync, so the confirmation dialog
            // and the navigation are both marshalled to the main thread.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var logOff = await Strings.ConfirmLogoutAlert();
                if (!logOff)
                {
                    return;
                }
                _loginAppService.Logout();
                // The leading slash makes Prism navigate by absolute path, which replaces the
                // navigation stack with the login view.
                await NavigationService.NavigateAsync("/LoginView");
            });
        }
        
        private void UpdateActionIconState()
        {
            // Maybe.From gives no value when the repository returns null; that path hides the
            // action button, and a found form goes to the overload below.
            Maybe.From(_formReadRepository.GetLegacyForm(ActionFormId))
                .ToResult("Action form does not exist")
                .TapError(_ =>
                {
                    ActionVisible = false;
                })
                .Tap(x => UpdateActionIconState(x));
        }
        
        private void UpdateActionIconState(FormDefinition actionForm)
        {
            // As with the other images, each load builds a fresh stream over the form's image
            // bytes.
            ActionButtonSource = ImageSource.FromStream(() =>
            {
                var stream = new System.IO.MemoryStream(actionForm.Form_Image);
                if (stream.CanSeek)
                {
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                }

                return stream;
            });

            ActionVisible = true;
        }
        
        private async Task NavigateToResultAsync()
        {
            // Navigation runs on the main thread, and the action form id is the only parameter the
            // results view receives.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var actionParam = NavigationParametersCreator.Create(ActionFormId);
                await NavigationService.NavigateAsync("ResultsView", actionParam);
            });
        }
    }
}
