/*
 * Drives the login page. Username and Password each carry a not-empty rule. LoginAsync validates
 * both, calls LoginAppService with the trimmed user name, the password and the device key, and on
 * success clears the password and moves to HomeView. RegisterAsync syncs the registration form for
 * the system guest account, switches to the guest login, creates a file from that form and opens
 * it on FormPage. The Login and Register commands check IsLoading before they can run, and
 * LoadingMessage names the step that is in progress.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CSharpFunctionalExtensions;
using Prism.Navigation;
using velterio.AppServices;
using velterio.Common.Services.Device;
using velterio.Helpers;
using velterio.Models;
using velterio.Services.Dialog;
using velterio.Validation;
using velterio.ViewModels.Base;
using velterio.ViewModels.Navigation;
using Xamarin.Forms;

namespace velterio.ViewModels
{
    /// <summary>
    /// The login page: user name and password, log in (online, or offline against a stored
    /// account), register through the registration form as the guest account, and lost password.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// The page at this address opens in the in-app web page through RecoverPasswordCommand.
        /// </summary>
        private const string LostPasswordUrl = "http://www.vendor.example/lostpassword.html";

        private readonly LoginAppService _loginAppService;
        private readonly DownloadAppService _downloadAppService;
        private readonly CreateFileAppService _createFileAppService;
        private readonly IDevice _device;
        private readonly IDialogService _dialogService;
        private string _loadingMessage;

        public LoginViewModel(INavigationService navigationService,
            LoginAppService loginAppService,
            DownloadAppService downloadAppService,
            CreateFileAppService createFileAppService,
            IDevice device,
            IDialogService dialogService) : base(navigationService)
        {
            _loginAppService = loginAppService;
            _downloadAppService = downloadAppService;
            _createFileAppService = createFileAppService;
            _device = device;
            _dialogService = dialogService;

            Username.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A username is required" });
            Password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A password is required" });

            // Login can run only when no login or registration is loading.
            LoginCommand = new Command(async () => await LoginAsync(), () => !IsLoading);
            // The server's "[RegFormOff]" switch turns registration off.
            RegisterCommand = new Command(async () => await RegisterAsync(), () => !IsLoading && !GlobalSettings.DisableRegForm);
            // The address is passed under the navdata key that every page reads.
            RecoverPasswordCommand = new Command(async () =>
                await NavigationService.NavigateAsync("InAppWebPageView", NavigationParametersCreator.Create(LostPasswordUrl)));
        }

        public ValidatableObject<string> Username { get; } = new ValidatableObject<string>();

        public ValidatableObject<string> Password { get; } = new ValidatableObject<string>();

        public ICommand LoginCommand { get; }
        public ICommand RegisterCommand { get; }
        public ICommand RecoverPasswordCommand { get; }

        public string LoadingMessage
        {
            get => _loadingMessage;
            set => SetProperty(ref _loadingMessage, value);
        }

        private async Task LoginAsync()
        {
            // Both are validated, so each entry gets its state.
            var usernameValid = Username.Validate();
            // If either field is empty, the method stops here with an alert before anything is
            // sent.
            if (!Password.Validate() || !usernameValid)
            {
                Strings.UserPassEmptyAlert();
                return;
            }

            Result result;
            IsLoading = true;
            LoadingMessage = "Logging in...";
            try
            {
                // Only the user name is trimmed, so any spaces in the password are sent as typed.
                result = await _loginAppService.Login(Username.Value.Trim(), Password.Value, _device.UniqueDeviceKey);
            }
            finally
            {
                // IsLoading is reset even if Login throws, so an error does not leave the page in
                // its loading state. The exception still propagates.
                IsLoading = false;
            }

            if (result.IsFailure)
            {
                await ShowLoginFailureAsync(result.Error);
                return;
            }

            // The password is cleared only after a successful login, so after a failed attempt it
            // is still in the entry.
            Password.Value = string.Empty;
            // The leading slash makes this an absolute Prism navigation, which replaces the page
            // stack with NavigationPage and HomeView.
            await NavigationService.NavigateAsync("/NavigationPage/HomeView");
        }

        /// <summary>
        /// A failure made of two messages (joined by the separator App sets) is a title and its
        /// text; a single message gets a plain title.
        /// </summary>
        private async Task ShowLoginFailureAsync(string error)
        {
            // The error is split into at most two parts. "Locked" plus the separator plus "Call
            // support" gives the title "Locked" and the text "Call support". Without a separator,
            // the whole error is the text under "Login Failed", and any further separators stay in
            // the text.
            var parts = error.Split(new[] { Result.Configuration.ErrorMessagesSeparator }, 2, StringSplitOptions.None);
            var title = parts.Length == 2 ? parts[0] : "Login Failed";
            await _dialogService.ShowAlertAsync(title, parts[parts.Length - 1], "Okay");
        }

        private async Task RegisterAsync()
        {
            // The registration file is filled in and sent as the guest account, once its form is
            // on the device.
            var guest = _loginAppService.GetSysAccount();
            var formId = (int)StandardForms.Registration;

            IsLoading = true;
            LoadingMessage = "Loading the registration form...";
            int fileId;
            try
            {
                // The form has to be on the device for the guest account before a file can be
                // created from it. On failure the alert is shown, and the finally still clears
                // IsLoading.
                var synced = await _downloadAppService.SyncForm(guest, formId);
                if (synced.IsFailure)
                {
                    await _dialogService.ShowAlertAsync("Registration", synced.Error, "Okay");
                    return;
                }
                // GuestLogin is called only after a successful sync, so a failed sync leaves the
                // current login untouched.
                _loginAppService.GuestLogin();
                // The file is created on a worker thread, and only the new file's id is kept for
                // navigation.
                fileId = await Task.Run(() => _createFileAppService.CreateFile(formId, guest.Id).Id);
            }
            finally
            {
                IsLoading = false;
            }

            // Navigation comes after the finally, so the loading state is already off when
            // FormPage opens.
            await NavigationService.NavigateAsync("FormPage",
                NavigationParametersCreator.Create(new FormPageNavData { FormId = formId, FileId = fileId }));
        }
    }
}
