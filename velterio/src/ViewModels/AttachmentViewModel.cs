/*
 * Shows a catalog's form attachments for the current account as a searchable, sortable list and
 * lets the user open or download them. OnNavigatedTo takes the FormCatalog from the "navdata"
 * parameter. After that, each change to SearchText or SortBy, each refresh and each finished
 * download rebuilds the attachments collection through SearchEvent. Tapping a row passes through
 * the SelectedAttachment setter to AttachmentTappedEvent, which downloads a missing file or opens
 * it as an image or PDF. Download progress arrives through an event aggregator subscription made
 * in the constructor and released in Destroy.
 */
using CSharpFunctionalExtensions;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using velterio.AppServices;
using dalvaNex.Forms;
using velterio.Services.Dialog;
using velterio.Services.PDF;
using velterio.ViewModels.Base;
using velterio.Views;
using valmeRa.Events;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace velterio.ViewModels
{
    public class AttachmentViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts empty rather than null because SearchEvent passes it to IndexOf, and every title
        /// contains the empty string, so the first search keeps all attachments.
        /// </summary>
        private string _searchText = "";
        /// <summary>
        /// The default "Form_Id" matches none of the sort branches in SearchEvent, so the list
        /// keeps the repository's order until the user picks a sort.
        /// </summary>
        private string _sortBy = "Form_Id";

        private DownloadAppService _downloadService;
        private readonly FormReadRepository _formReadRepository;
        private readonly AttachmentHandler _attachmentHandler;
        private readonly IDialogService _dialogService;
        private readonly IEventAggregator _eventAggregator;
        private FormAttachment _selectedAttachment;
        private string _loadingMessage;

        /// <summary>
        /// Set only in OnNavigatedTo; SearchEvent and MenuEvent read its Id, name and IsHidden, so
        /// they rely on navigation having supplied it.
        /// </summary>
        public FormCatalog catalog { get; set; }
        public FormAttachment SelectedAttachment
        {
            get => _selectedAttachment;
            set
            {
                _selectedAttachment = value;
                RaisePropertyChanged(() => SelectedAttachment);

                // The nested assignment of null below re-enters this setter and returns here, so
                // only a real tap reaches AttachmentTappedEvent and the list is left with no
                // selected row.
                if (value == null) return;

                SelectedAttachment = null;
                AttachmentTappedEvent(value);
            }
        }
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (value == _searchText) return;
                // The equality check runs on the raw value, then null is stored as an empty string
                // so the filter in SearchEvent never calls IndexOf with null.
                _searchText = value ?? "";
                RaisePropertyChanged(() => SearchText);
                SearchEvent();
            }
        }
        public string SortBy
        {
            get => _sortBy;
            set
            {
                if (value == _sortBy) return;
                _sortBy = value;
                RaisePropertyChanged(() => SortBy);
                SearchEvent();
            }
        }
        public string LoadingMessage
        {
            get => _loadingMessage;
            set
            {
                _loadingMessage = value;
                RaisePropertyChanged(() => LoadingMessage);
            }
        }
        public ObservableCollection<FormAttachment> attachments { get; set; } = new ObservableCollection<FormAttachment>();

        public string Navigation { get; set; }
        public DelegateCommand MenuCommand { get; set; }
        public DelegateCommand SortCommand { get; set; }

        public AttachmentViewModel(
            INavigationService navigationService,
            DownloadAppService downloadService,
            FormReadRepository formReadRepository,
            AttachmentHandler attachmentHandler,
            IDialogService dialogService,
            IEventAggregator eventAggregator
        )
            : base(navigationService)
        {
            // The command reports itself unavailable while IsLoading or IsInitialising is set,
            // such as during the download started from this menu.
            MenuCommand = new DelegateCommand(MenuEvent,
                () => !IsLoading && !IsInitialising
            );

            SortCommand = new DelegateCommand(
                SortEvent,
                () => true
                );
            _downloadService = downloadService;
            _formReadRepository = formReadRepository;
            _attachmentHandler = attachmentHandler;
            _dialogService = dialogService;
            _eventAggregator = eventAggregator;
            // Paired with the Unsubscribe in Destroy, so a destroyed page stops receiving progress
            // updates.
            _eventAggregator.GetEvent<DownloadProgressEvent>().Subscribe(OnMinorDownloadProgress);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Any other navdata value leaves catalog and the list untouched; a FormCatalog also
            // builds the caption, for example "Manuals (File Viewer)".
            if (parameters["navdata"] is FormCatalog)
            {
                catalog = parameters["navdata"] as FormCatalog;
                Navigation = catalog.Catalog_Name + " (File Viewer)";
                SearchEvent();
            }

            base.OnNavigatedTo(parameters);
        }

        public override void Destroy()
        {
            _eventAggregator.GetEvent<DownloadProgressEvent>().Unsubscribe(OnMinorDownloadProgress);

            base.Destroy();
        }

        private float _Progress;
        public float Progress
        {
            get => _Progress;
            set
            {
                _Progress = value;
                RaisePropertyChanged(() => Progress);
            }
        }

        public override void RefreshEvent()
        {
            SearchEvent();
            base.RefreshEvent();
        }

        private void OnMinorDownloadProgress(DownloadProgress obj)
        {
            // Overall progress events also carry a numeric Progress; any other DownloadProgress
            // only updates the message and leaves the last Progress value in place.
            if (obj is DownloadAllProgress progress)
            {
                LoadingMessage = obj.Message;
                Progress = progress.Progress;
            }
            else
            {
                LoadingMessage = obj.Message;
            }
        }

        private void SearchEvent()
        {
            // The collection is cleared and refilled rather than replaced, so bindings to this
            // same ObservableCollection see the new items.
            attachments.Clear();

            // Case-insensitive substring match on the title; with an empty SearchText every
            // attachment of the account passes.
            IEnumerable<FormAttachment> resultAttachments = _formReadRepository.GetAttachmentsForAccount(Account.Id)
                .Where(x => x.Attachment_Title.IndexOf(SearchText, System.StringComparison.OrdinalIgnoreCase) >= 0);
            // For any catalog whose Id is not 32 the results are narrowed to attachments of forms
            // in that catalog; with Id 32 all of the account's attachments stay.
            if (catalog.Id != 32)
            {
                // Materialised once so the Contains check below works on a fixed list of form ids.
                List<int> formIds = _formReadRepository
                    .GetFormHeadersInCatalogForAccount(Account.Id, catalog.Id)
                    .Select(x => x.Id)
                    .ToList();
                resultAttachments = resultAttachments
                    .Where(x => formIds.Contains(x.Form_Id))
                    .ToList();
            }

            // Sorting runs after filtering; "Name" orders titles ascending, and an unmatched value
            // such as "Form_Id" leaves the order unchanged.
            if (SortBy == "Index") resultAttachments = resultAttachments.OrderBy(x => x.Id);
            else if (SortBy == "Name") resultAttachments = resultAttachments.OrderBy(x => x.Attachment_Title);
            else if (SortBy == "Status") resultAttachments = resultAttachments.OrderBy(x => x.Status_Id);

            foreach (FormAttachment a in resultAttachments ?? Enumerable.Empty<FormAttachment>())
            {
                attachments.Add(a);
            }
        }

        private async void MenuEvent()
        {
            string hide = "Hide Catalogue";
            if (catalog.IsHidden == 1)
                hide = "Stop Hiding Catalogue";
            // The hide option's text flips with IsHidden, and the returned string is compared
            // against the same literals below, so labels and checks must change together.
            string selection = await _dialogService.ShowActionSheetAsync("Menu for " + catalog.Catalog_Name + ":", "Cancel", null, hide, "Download All Documents");

            if (selection == "Hide Catalogue")
            {
                // Hiding updates the in-memory catalog and the database, flags that catalogs
                // changed, then leaves this page; un-hiding stays on the page.
                catalog.IsHidden = 1;
                App.Database.UpdateCatalogIsHidden(catalog.Id, 1);
                App.Bind.catalogsBeenUpdated = true;
                Application.Current.MainPage.SendBackButtonPressed();
            }
            else if (selection == "Stop Hiding Catalogue")
            {
                catalog.IsHidden = 0;
                App.Database.UpdateCatalogIsHidden(catalog.Id, 0);
                App.Bind.catalogsBeenUpdated = true;
            }
            else if (selection == "Download All Documents")
            {
                IsLoading = true;
                // The sync runs on a worker thread; a failed Result has its error shown in an
                // alert through TapError.
                Result result = await Task.Run(async () =>
                    (await RequestSyncAllAttachments())
                    .TapError((error) => { _dialogService.ShowAlertAsync("Download Error", error, "Okay"); }));
                IsLoading = false;
            }
        }

        private async Task<Result> RequestSyncAllAttachments()
        {
            // With nothing left to download the user is told so and success is returned, so
            // MenuEvent shows no error.
            int numToDownload = _downloadService.GetNumAttachmentsToDownload(Account.Id);
            if (numToDownload == 0)
            {
                await _dialogService.ShowAlertAsync("All Documents Downloaded", "All documents have already been downloaded.", "Okay");
                return Result.Success();
            }

            bool wantsToDownload = await _dialogService.ShowAlertAsync("Download Documents?",
                $"Would you like to download all {numToDownload} documents?",
                "Okay", "Maybe Later");
            // Declining also counts as success, keeping the error alert for sync failures only.
            if (!wantsToDownload) return Result.Success();

            Result result = await _downloadService.SyncAllAttachments(Account);
            // The list is rebuilt after the sync whether or not it succeeded, so downloaded
            // attachments show their new state.
            SearchEvent();
            return result;
        }

        private async void SortEvent()
        {
            string selection = await _dialogService.ShowActionSheetAsync("Sort By:", "Cancel", null, new string[] { "Index", "Name", "Status" });
            // Cancel leaves SortBy as is; any other choice goes through the setter, which re-runs
            // the search only when the value differs.
            if (selection == "Cancel") return;
            SortBy = selection;
        }

        private async void AttachmentTappedEvent(FormAttachment tappedAttachment)
        {
            // A null Attachment means there is no file data yet, so the user is asked to download
            // it instead of opening it.
            if (tappedAttachment.Attachment == null)
            {
                bool wantsToDownload = await Strings.ConfirmDownloadAttachmentAlert(tappedAttachment.Attachment_Title);
                if (wantsToDownload)
                    DownloadAttachmentEvent(tappedAttachment);
            }
            else if (tappedAttachment.Type_Id == 1)
            {
                // Type_Id 1 opens in ImageViewPage with the file data and title as navigation
                // parameters; every other type goes to the PDF handler.
                await NavigationService.NavigateAsync(
                    nameof(ImageViewPage),
                    NavigationParametersCreator.Create(new List<object> {
                        tappedAttachment.Attachment,
                        tappedAttachment.Attachment_Title
                    })
                 );
            }
            else
            {
                await _attachmentHandler.OpenPdf(tappedAttachment.Attachment_Title, tappedAttachment.Attachment);
            }
        }

        private async void DownloadAttachmentEvent(FormAttachment tappedAttachment)
        {
            // IsLoading brackets only the sync; the list is refreshed before the result alert so
            // the tapped row already reflects the download.
            IsLoading = true;
            Result result = await _downloadService
                .SyncAttachment(Account, tappedAttachment.Id, tappedAttachment.Form_Id);
            IsLoading = false;
            SearchEvent();

            if (result.IsSuccess)
                Strings.AttachmentDownloadCompleteAlert(tappedAttachment.Attachment_Title);
            else
                Strings.AttachmentDownloadFailedAlert(tappedAttachment.Attachment_Title);
        }
    }
}
