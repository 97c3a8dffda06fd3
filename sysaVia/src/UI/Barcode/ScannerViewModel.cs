using System.Windows.Input;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace sysaVia.UI.Barcode
{
    /// <summary>
    /// The barcode page's view model. No camera scanner is had here, so the code is typed in;
    /// Done sends it under the message key the barcode cell passed, then goes back.
    /// </summary>
    public class ScannerViewModel : BindableBase, IInitialize
    {
        private readonly INavigationService _navigationService;
        private string _messageKey;
        private string _code;

        public ScannerViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            DoneCommand = new Command(async () =>
            {
                MessagingCenter.Send(this, _messageKey, Code ?? "");
                await _navigationService.GoBackAsync();
            });
            CancelCommand = new Command(async () => await _navigationService.GoBackAsync());
        }

        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        public ICommand DoneCommand { get; }
        public ICommand CancelCommand { get; }

        public void Initialize(INavigationParameters parameters)
        {
            _messageKey = parameters["navdata"] as string;
        }
    }
}
