/*
 * Backs a catalog screen. It keeps the catalog's form headers in _allForms and shows a filtered,
 * sorted copy of them in the bound Forms collection. Setting Catalog, usually from the "navdata"
 * parameter in Initialize, reloads the headers from the repository and then runs the search. Later
 * SearchText or SortBy changes only re-filter the headers already in memory. The commands open
 * action sheets for sorting, uploading updated result files and toggling favourites, and picking a
 * form opens ResultsView while SyncLock is held.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CSharpFunctionalExtensions;
using Prism.Navigation;
using velterio.AppServices;
using velterio.Services.Dialog;
using velterio.ViewModels.Base;
using dalvaNex.Accounts;
using dalvaNex.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace velterio.ViewModels
{
    public class CatalogViewModel : ViewModelBase, IInitialize
    {
        /// <summary>
        /// LoadAllForms handles these two catalog ids on their own: they read every account form
        /// rather than one catalog's membership.
        /// </summary>
        const int FavouritesCatalogId = 2;
        const int AllFormsCatalogId = 5;

        readonly AccountRepository _accountRepository;
        readonly FormReadRepository _formReadRepository;
        readonly IDialogService _dialogService;
        string _navigation;
        string _searchText;
        string _loadingMessage;
        FormDefinition _selectedForm;
        FormCatalog _catalog;
        /// <summary>
        /// Holds the unfiltered headers of the current catalog. LoadAllForms replaces its contents
        /// and SearchCatalog only reads it.
        /// </summary>
        readonly List<FormDefinition> _allForms = new List<FormDefinition>();
        /// <summary>
        /// The filtered, sorted view exposed as Forms. It is cleared and refilled in place, so
        /// bindings keep the same instance.
        /// </summary>
        readonly ObservableCollection<FormDefinition> _forms = new ObservableCollection<FormDefinition>();
        /// <summary>
        /// Must equal one of the four keys in SearchCatalog's switch, or no ordering is applied.
        /// </summary>
        string _sortBy = Helpers.GlobalSettings.SortFormsBy;

        public CatalogViewModel(
            INavigationService navigationService,
            AccountRepository accountRepository,
            FormReadRepository formReadRepository,
            IDialogService dialogService)
            : base(navigationService)
        {
            _accountRepository = accountRepository;
            _formReadRepository = formReadRepository;
            _dialogService = dialogService;
            Init();
        }

        FormCatalog Catalog
        {
            get => _catalog;
            set
            {
                // SetProperty returns true only on a real change, so assigning the same catalog
                // again does not reload the forms.
                if (SetProperty(ref _catalog, value))
                {
                    UpdateState();
                }
            }
        }

        public ObservableCollection<FormDefinition> Forms => _forms;

        public FormDefinition SelectedForm
        {
            get => _selectedForm;
            set
            {
                if (SetProperty(ref _selectedForm, value))
                {
                    // Runs fire-and-forget, so the setter returns before navigation starts.
                    // NavigateToDetailAsync clears SelectedForm, which re-enters this setter, and
                    // that second run returns at once on the null check.
                    Task.Run(NavigateToDetailAsync);
                }
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                if (SetProperty(ref _searchText, value))
                {
                    // Each keystroke re-filters the whole of _allForms but does not query the
                    // repository.
                    SearchCatalog();
                }
            }
        }

        public string SortBy
        {
            get => _sortBy;
            set
            {
                if (SetProperty(ref _sortBy, value))
                {
                    SearchCatalog();
                }
            }
        }

        public string LoadingMessage
        {
            get => _loadingMessage;
            private set => SetProperty(ref _loadingMessage, value);
        }

        public string Navigation
        {
            get => _navigation;
            private set => SetProperty(ref _navigation, value);
        }

        public bool ShowCatalogNumber => Helpers.GlobalSettings.ShowNumbers;

        public ICommand SyncCommand { get; private set; }

        public ICommand MenuCommand { get; private set; }

        public ICommand SearchCommand { get; private set; }

        public ICommand SortCommand { get; private set; }

        public Command<FormDefinition> FavouriteCommand { get; private set; }

        public Command<FormDefinition> CellMenuCommand { get; private set; }

        public void Initialize(INavigationParameters parameters)
        {
            // Empty parameters mean no new catalog was passed in, so the current Catalog's headers
            // are reloaded from the repository.
            if (parameters.Any() == false)
            {
                RefreshForms();
                return;
            }

            // Only a FormCatalog under "navdata" is used. Any other parameters are ignored.
            if (parameters["navdata"] is FormCatalog navData)
            {
                Catalog = navData;
            }
        }

        public override void RefreshEvent()
        {
            // Only re-filters the in-memory headers. Reloading happens through RefreshForms or a
            // Catalog change.
            SearchCatalog();
            base.RefreshEvent();
        }

        public override void Destroy()
        {
            // Setting Catalog to null makes UpdateState return early, so nothing reloads during
            // teardown.
            Catalog = null;
            SelectedForm = null;
            Forms.Clear();

            base.Destroy();
        }

        private void LoadAllForms()
        {
            // Headers with Status_Id 0 are dropped in every branch. For example, with id 2 and
            // favourites {7, 9}, only active headers 7 and 9 are kept. Id 5 keeps every active
            // header, and any other id asks for that catalog's members.
            var savedForms = Catalog.Id switch
            {
                AllFormsCatalogId =>
                _formReadRepository.GetAllFormHeadersForAccount(Account.Id)
                .Where(x => x.Status_Id != 0)
                .ToList(),

                FavouritesCatalogId =>
                _formReadRepository.GetAllFormHeadersForAccount(Account.Id)
                .Where(x => x.Status_Id != 0)
                .Where(x => Account.FavouriteFormIds.Contains(x.Id))
                .ToList(),

                _ =>
                _formReadRepository.GetFormHeadersInCatalogForAccount(Account.Id, _catalog.Id)
                .Where(x => x.Status_Id != 0)
                .ToList(),
            };
            // Clear then AddRange keeps the same list instance that SearchCatalog reads.
            _allForms.Clear();
            _allForms.AddRange(savedForms);
        }

        private void UpdateState()
        {
            if (Catalog == null)
            {
                return;
            }

            Navigation = Catalog.Catalog_Name;
            // Stores the name in App.globCatName as well as in the bound Navigation property.
            App.globCatName = Catalog.Catalog_Name;
            LoadAllForms();
            SearchCatalog();
        }

        private void RefreshForms()
        {
            LoadAllForms();
            SearchCatalog();
        }

        private void SearchCatalog()
        {
            // Where and OrderBy are deferred, so the filter and sort actually run at ToArray in
            // the finally block.
            Forms.Clear();
            IEnumerable<FormDefinition> searchResults = null;
            try
            {
                // A null or empty search shows every loaded header.
                if (string.IsNullOrEmpty(SearchText))
                {
                    searchResults = _allForms;
                }
                else
                {
                    // Matches a case-insensitive substring: "inv" matches "Site Invoice".
                    searchResults = _allForms.Where(x => x.Form_Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0);
                }

                switch (SortBy)
                {
                    case "Index":
                        searchResults = searchResults.OrderBy(formDefinition => formDefinition.Id);
                        break;
                    case "Name":
                        searchResults = searchResults.OrderBy(formDefinition => formDefinition.Form_Name);
                        break;
                    case "Status":
                        searchResults = searchResults.OrderBy(formDefinition => formDefinition.Status_Id);
                        break;
                    case "Last Used":
                        // Sorts descending, so the most recently used form comes first. Any SortBy
                        // outside these four cases keeps the repository order.
                        searchResults = searchResults.OrderByDescending(formDefinition => formDefinition.Last_Used);
                        break;
                }
            }
            finally
            {
                if (searchResults is not null)
                {
                    // The array snapshot is taken before Forms changes, and each Add raises its
                    // own collection notification.
                    foreach (var item in searchResults.ToArray())
                    {
                        Forms.Add(item);
                    }
                }
            }
        }

        private void Init()
        {
            MenuCommand = new Command(
                MenuEvent,
                () => !IsLoading && !IsInitialising);
            SyncCommand = new Command(async () => await SyncAllAsync());
            SearchCommand = new Command(SearchCatalog);
            SortCommand = new Command(SortEvent);
            FavouriteCommand = new Command<FormDefinition>(FavouriteForm);
            CellMenuCommand = new Command<FormDefinition>(ShowMenu);
        }

        private async Task NavigateToDetailAsync()
        {
            if (SelectedForm == null)
            {
                return;
            }
            // Captures the id now, because SelectedForm is cleared before the inner task runs.
            var selectedFormId = SelectedForm.Id;
            // Not awaited. Navigation waits for SyncLock, which puts it in line with other holders
            // of the lock, and meanwhile the method goes on.
            Task.Run(async () =>
            {
                await SyncLock.WaitAsync();
                try
                {
                    // The task runs on a pool thread, so navigation is marshalled back to the main
                    // thread.
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                        await NavigationService.NavigateAsync(
                            "ResultsView",
                            NavigationParametersCreator.Create(selectedFormId)));
                }
                finally
                {
                    SyncLock.Release();
                }
            });
            // Clearing the selection lets the same form be tapped again and trigger navigation
            // again.
            SelectedForm = null;
        }

        private async void SortEvent()
        {
            var action = await Application.Current.MainPage.DisplayActionSheet(
                "Sort By:", "Cancel", null, "Index", "Name", "Status", "Last Used");
            // Any other reply is one of the four sort keys, and assigning it re-runs the search.
            if (action != "Cancel")
            {
                SortBy = action;
            }
        }

        private async Task SyncAllAsync()
        {
            // Goes on only when the confirmation alert returns true.
            if (await Strings.UploadAllFilesInCatalogAlert())
            {
                LoadingMessage = Strings.syncingResultsInCatalog;
                IsLoading = true;
                // The database query and the upload run off the UI thread. A failed result is
                // shown with its error text, and a success shows no message.
                await Task.Run(async () =>
                {
                    var updatedFiles = App.Database.GetUpdatedResultFilesInCatalog(Catalog.Id, Account.Id);
                    var Ids = updatedFiles.Select(x => x.Id);
                    var result = await App.Resolve<IUploadAppService>().SendFilesToServer(Account, Ids);
                    if (result.IsFailure)
                    {
                        await _dialogService.ShowAlertAsync("Upload Failed", result.Error, "Okay");
                    }
                });
                // Re-filters the in-memory headers without reloading them from the repository.
                SearchCatalog();
                IsLoading = false;
            }
        }

        private async void MenuEvent()
        {
            var menu = new[]
            {
                "Upload All Files In Catalog"
            };
            var result = await Application.Current.MainPage.DisplayActionSheet(
                "Menu for " + Catalog.Catalog_Name + ":", "Cancel", null, menu);
            // The menu has a single entry, so this is the only action.
            if (result == menu[0])
            {
                await SyncAllAsync();
            }
        }

        private void FavouriteForm(FormDefinition form)
        {
            // The toggle is saved before RefreshForms runs, so a favourites catalog drops or gains
            // the form at once.
            Account.ToggleFavourite(form.Id);
            _accountRepository.SaveAccount(Account);
            RefreshForms();
        }

        private async void ShowMenu(FormDefinition form)
        {
            // A null account or favourites list counts as not a favourite.
            var isFavourite = Account?.FavouriteFormIds?.Contains(form.Id) ?? false;
            var toggleFavourite = isFavourite
                ? "Remove from Favourites"
                : "Add to Favourites";
            var menu = new[]
            {
                toggleFavourite
            };
            var result = await Application.Current.MainPage.DisplayActionSheet(
                "Menu for " + form.Form_Name + ":", "Cancel", null, menu);
            // Cancel returns a different string, so nothing changes.
            if (result == toggleFavourite)
            {
                FavouriteForm(form);
            }
        }
    }
}
