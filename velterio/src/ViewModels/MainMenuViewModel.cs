/*
 * Backs the settings and about screen: it shows device, version and user labels, mirrors four
 * toggles into GlobalSettings, and exposes commands that download catalogue updates, upload
 * changed results, switch colour scheme, log out, open web pages and start a feedback form. The
 * constructor stores the injected services and then calls Init, which seeds the toggles from
 * GlobalSettings, builds every command and decides whether the feedback button shows. The
 * long-running commands set IsLoading and LoadingMessage around work pushed to a background task
 * and reset both in a finally block. Feedback uses one fixed form id both for the button icon and
 * for the result file it opens.
 */
using Acr.UserDialogs;
using CSharpFunctionalExtensions;
using Prism.Commands;
using Prism.Navigation;
using velterio.AppServices;
using velterio.Helpers;
using velterio.Models;
using velterio.Services.Clipboard;
using velterio.Services.Dialog;
using velterio.ViewModels.Base;
using velterio.ViewModels.Navigation;
using dalvaNex.Forms;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace velterio.ViewModels
{
    public class MainMenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Form id shared by SetFeedbackIconState and SendFeedbackAsync; changing it moves both the
        /// icon lookup and the file opened for feedback.
        /// </summary>
        private const int FeedbackFormId = 33;

        /// <summary>
        /// The download and upload services are wrapped in Lazy, so neither is built until a sync
        /// command first reads Value.
        /// </summary>
        private readonly Lazy<DownloadAppService> _downloadAppService;
        private readonly Lazy<IUploadAppService> _uploadService;
        private readonly LoginAppService _loginAppService;
        private readonly IDialogService _dialogService;
        private readonly IClipboardService _clipboard;
        private readonly velterio.Common.Services.Device.IDevice _device;
        private readonly FormReadRepository _formReadRepository;
        private readonly CreateFileAppService _createFileAppService;

        /// <summary>
        /// Taps counted by NavigateToDeveloperMenuAsync; it is reset only after the hidden page has
        /// been opened.
        /// </summary>
        private int _developerMenuCounter;

        private string _title;
        private string _loadingMessage;
        private string _deviceKey;
        private string _userName;

        private bool _feedbackVisible;
        private bool _externalGpsAvailable;
        private bool _showHiddenCatalogs;
        private bool _ignoreVelteRioUpdates;
        private bool _showNumbers;

        private ImageSource _feedbackButtonSource;

        public MainMenuViewModel(
            INavigationService navigationService,
            Lazy<DownloadAppService> downloadAppService,
            Lazy<IUploadAppService> uploadService,
            IClipboardService clipboard,
            LoginAppService loginAppService,
            IDialogService dialogService,
            velterio.Common.Services.Device.IDevice device,
            FormReadRepository formReadRepository,
            CreateFileAppService createFileAppService)
            : base(navigationService)
        {
            _downloadAppService = downloadAppService;
            _uploadService = uploadService;
            _loginAppService = loginAppService;
            _dialogService = dialogService;
            _clipboard = clipboard;
            _device = device;
            _formReadRepository = formReadRepository;
            _createFileAppService = createFileAppService;
            // Init runs last because it reads _device, _formReadRepository and the other fields
            // assigned just above.
            Init();
        }

        public bool ShowHiddenCatalogs
        {
            get => _showHiddenCatalogs;
            set
            {
                // SetProperty returns true only when the value actually changed, so GlobalSettings
                // and App.Bind.catalogsBeenUpdated are written only on a real change.
                if (SetProperty(ref _showHiddenCatalogs, value))
                {
                    GlobalSettings.ShowHiddenCatalogs = value;
                    App.Bind.catalogsBeenUpdated = true;
                }
            }
        }

        public bool IgnoreVelteRioUpdates
        {
            get => _ignoreVelteRioUpdates;
            set
            {
                if (SetProperty(ref _ignoreVelteRioUpdates, value))
                {
                    GlobalSettings.IgnoreUpdates = value;
                }
            }
        }

        public bool ExternalGpsAvailable
        {
            get => _externalGpsAvailable;
            set
            {
                if (SetProperty(ref _externalGpsAvailable, value))
                {
                    GlobalSettings.ExternalGPS = value;
                }
            }
        }

        public bool ShowNumbers
        {
            get => _showNumbers;
            set
            {
                if (SetProperty(ref _showNumbers, value))
                {
                    GlobalSettings.ShowNumbers = value;
                }
            }
        }

        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }

        public string LoadingMessage
        {
            get => _loadingMessage;
            private set => SetProperty(ref _loadingMessage, value);
        }

        public string Username
        {
            get => _userName;
            private set => SetProperty(ref _userName, value);
        }

        public string DeviceKey
        {
            get => _deviceKey;
            private set => SetProperty(ref _deviceKey, value);
        }

        public ImageSource FeedbackButtonSource
        {
            get => _feedbackButtonSource;
            private set => SetProperty(ref _feedbackButtonSource, value);
        }

        public bool FeedbackVisible
        {
            get => _feedbackVisible;
            private set => SetProperty(ref _feedbackVisible, value);
        }

        public ICommand DeveloperMenuCommand { get; private set; }
        public ICommand OnlineInfoCommand { get; private set; }
        public ICommand AutoLoginInfoCommand { get; private set; }
        public ICommand Allow3GInfoCommand { get; private set; }
        public ICommand FatFingersInfoCommand { get; private set; }
        public ICommand CheckUpdatesCommand { get; private set; }
        public ICommand SyncAllCommand { get; private set; }
        public ICommand ThemeCommand { get; private set; }
        public ICommand AboutCommand { get; private set; }
        public ICommand TermsCommand { get; private set; }
        public ICommand PrivacyCommand { get; private set; }
        public ICommand MainWebsiteCommand { get; private set; }
        public ICommand ViewAllResultsCommand { get; private set; }
        public ICommand HelpCommand { get; private set; }
        public ICommand LogOutCommand { get; private set; }
        public ICommand CopyDeviceIdCommand { get; private set; }
        public ICommand FeedbackCommand { get; private set; }

        private void Init()
        {
            // The labels are built once at construction and are not refreshed later in this class.
            DeviceKey = "Help ID: " + _device.UniqueDeviceKey;
            Title = "About and Settings: " + _device.AppVersion;
            Username = "Username: " + Account.User_Login;

            // Seeding goes through the public setters, so a stored true differs from the false
            // default and is written back to GlobalSettings; for ShowHiddenCatalogs that also sets
            // App.Bind.catalogsBeenUpdated every time the screen is built with the setting on. A
            // stored false changes nothing.
            ShowHiddenCatalogs = GlobalSettings.ShowHiddenCatalogs;
            IgnoreVelteRioUpdates = GlobalSettings.IgnoreUpdates;
            ExternalGpsAvailable = GlobalSettings.ExternalGPS;
            ShowNumbers = GlobalSettings.ShowNumbers;

            // Most commands get a CanExecute predicate tied to IsLoading; ViewAllResultsCommand
            // and the web link commands have none.
            DeveloperMenuCommand = new Command(async () => await NavigateToDeveloperMenuAsync(),
                () => !IsLoading);

            CheckUpdatesCommand = new Command(async () => await CheckUpdatesAsync(),
                () => !IsLoading);

            SyncAllCommand = new Command(async () => await SyncAllResultsAsync(),
                () => !IsLoading);

            ThemeCommand = new Command(async () => await ChangeThemeAsync(),
                () => !IsLoading);

            LogOutCommand = new Command(async () => await LogoutAsync(),
                () => !IsLoading);

            FeedbackCommand = new Command(async () => await SendFeedbackAsync(), () => !IsLoading);

            ViewAllResultsCommand = new Command(async () => await NavigateToResultsAsync());

            // The info commands take the Strings alert methods directly as their Execute action.
            OnlineInfoCommand = new Command(
                Strings.OnlineToggleInfoAlert,
                () => !IsLoading);

            AutoLoginInfoCommand = new Command(
                Strings.AutoLoginInfoAlert,
                () => !IsLoading);

            Allow3GInfoCommand = new Command(
                Strings.Allow3GInfoAlert,
                () => !IsLoading);

            FatFingersInfoCommand = new Command(
                Strings.FatFingersInfoAlert,
                () => !IsLoading);

            CopyDeviceIdCommand = new DelegateCommand(
                CopyDeviceIdToClipboard,
                () => !IsLoading);

            // WEBSITE LINKS
            AboutCommand = new Command(() => Launcher.OpenAsync(
                new Uri("http://www.vendor.example/about.html")));

            TermsCommand = new Command(() => Launcher.OpenAsync(
                new Uri("http://www.vendor.example/terms.html")));

            PrivacyCommand = new Command(() => Launcher.OpenAsync(
                new Uri("http://www.vendor.example/privacy.html")));

            MainWebsiteCommand = new Command(() => Launcher.OpenAsync(
                new Uri("http://www.vendor.example")));

            HelpCommand = new Command(() => Launcher.OpenAsync(
                new Uri("http://www.vendor.example/help.html")));

            // Runs after all commands exist and reads the feedback form from the repository on
            // every construction.
            SetFeedbackIconState();
        }

        private async Task NavigateToResultsAsync()
        {
            await NavigationService.NavigateAsync("AllResultsView");
        }

        // Code to disguise Developer Menu
        private async Task NavigateToDeveloperMenuAsync()
        {
            // Worked example: taps one to five only increment the counter and return; the sixth
            // tap navigates.
            _developerMenuCounter++;

            if (_developerMenuCounter <= 5)
            {
                return;
            }

            await NavigationService.NavigateAsync("DeveloperMenuView");
            // The count goes back to 0 only after navigation completes, so the next visit again
            // needs six taps.
            _developerMenuCounter = 0;
        }

        /// <summary>
        /// Copies the raw key, without the label prefix shown in DeviceKey.
        /// </summary>
        private void CopyDeviceIdToClipboard()
        {
            _clipboard.CopyToClipboard(_device.UniqueDeviceKey);
        }

        private async Task CheckUpdatesAsync()
        {
            try
            {
                // The flags are set before the background work so the screen shows the message
                // while SyncAllData runs off the main thread.
                IsLoading = true;
                LoadingMessage = Strings.downloadingAllCatalogs;

                await Task.Run(async () =>
                {
                    // On failure TapError passes the error text to the alert; the alert task is
                    // not awaited, so the loading state is cleared without waiting for the user to
                    // dismiss it.
                    await _downloadAppService.Value.SyncAllData(Account).TapError(
                        x => { _dialogService.ShowAlertAsync("Could Not Download Updates", x, "Okay"); });
                });
            }
            finally
            {
                // Runs on success, failure or exception, so the screen does not stay in the
                // loading state.
                IsLoading = false;
                LoadingMessage = "";
            }
        }

        private async Task SyncAllResultsAsync()
        {
            // Confirmation comes before the loading flags, so declining leaves the screen
            // untouched.
            if (!await Strings.ConfirmUploadAllFilesAlert())
            {
                return;
            }

            LoadingMessage = Strings.syncingAllResults;
            IsLoading = true;

            try
            {
                await Task.Run(async () =>
                {
                    // Collects the ids of this account's result files reported as updated; an
                    // empty set is still passed on to SendFilesToServer.
                    var uploadable = App.Database.GetUpdatedResultFiles(Account.Id).Select(x => x.Id);
                    var result = await _uploadService.Value.SendFilesToServer(Account, uploadable);

                    // A failed Result shows its error text; a successful one shows nothing.
                    if (result.IsFailure)
                    {
                        await _dialogService.ShowAlertAsync("Upload Failed", result.Error, "Okay");
                    }
                });
            }
            finally
            {
                LoadingMessage = "";
                IsLoading = false;
            }
        }

        private async Task ChangeThemeAsync()
        {
            // Offers the layout profile names; only the Cancel answer is ignored, and any other
            // returned string is applied as the colour scheme.
            var result = await Application.Current.MainPage.DisplayActionSheet(
                "", "Cancel", null, App.Layouts.ProfileOptions);

            if (result != "Cancel")
            {
                App.Layouts.SetColourScheme(result);
            }
        }

        private async Task LogoutAsync()
        {
            // Logout runs before navigating; the leading slash gives Prism an absolute path, which
            // replaces the navigation stack with LoginView.
            if (await Strings.ConfirmLogoutAlert())
            {
                _loginAppService.Logout();

                await NavigationService.NavigateAsync("/LoginView");
            }
        }

        private void SetFeedbackIconState()
        {
            FormDefinition feedbackForm = _formReadRepository.GetLegacyForm(FeedbackFormId);

            // A missing form or a form with no image hides the feedback button.
            if (feedbackForm?.Form_Image != null)
            {
                // FromStream takes a factory, and each call builds a fresh MemoryStream over the
                // stored bytes, so the image can be loaded more than once without reusing a
                // consumed stream.
                FeedbackButtonSource = ImageSource.FromStream(() =>
                {
                    var ms = new MemoryStream(feedbackForm.Form_Image);
                    if (ms.CanSeek)
                    {
                        ms.Seek(0, SeekOrigin.Begin);
                    }

                    return ms;
                });

                FeedbackVisible = true;
            }
            else
            {
                FeedbackVisible = false;
            }
        }

        private async Task SendFeedbackAsync()
        {
            int formFileId = await Task.Run(() =>
            {
                FormDefinition feedbackForm = _formReadRepository.GetLegacyForm(FeedbackFormId);
                // Feedback files for this account whose Updated value is 0 are fully deleted
                // first; files with any other Updated value survive and can be reopened.
                var feedbackFileCol = App.Database.GetResultFilesInForm(FeedbackFormId, Account.Id).Where(x => x.Updated == 0)
                    .ToList();
                feedbackFileCol.ForEach(x => App.Database.FullDeleteResultFile(x.Id));
                // Yields the id of the first remaining feedback file for this account. A file is
                // created only when none remain.
                var createdFiles = App.Database.GetResultFilesInForm(FeedbackFormId, Account.Id)
                    .Select(x => x.Id).FirstOrDefault();
                // Example: with files 7 (Updated 0) and 9 (Updated 1), file 7 is deleted and 9 is
                // reopened; with only file 7, it is deleted, FirstOrDefault yields 0 and a new
                // file is created. An id of 0 therefore counts as no file.
                return createdFiles != 0 ? createdFiles : _createFileAppService.CreateFile(FeedbackFormId, Account.Id).Id;
            });

            // The fixed form id and the chosen file id are packed into navigation parameters for
            // FormPage.
            var navdata = new FormPageNavData { FormId = FeedbackFormId, FileId = formFileId};

            // The file work ran on a background thread, so navigation is sent back to the main
            // thread.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await NavigationService.NavigateAsync("FormPage", NavigationParametersCreator.Create(navdata));
            });
        }
    }
}
