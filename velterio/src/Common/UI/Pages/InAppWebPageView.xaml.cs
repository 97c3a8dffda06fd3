/*
 * Shows a web page inside the app: navigation passes a URL under "navdata", Initialize loads it
 * into the WebView, and tapping back returns to the previous page.
 */
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace velterio.Common.UI.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InAppWebPageView : SafeAreaAwarePageBase, Prism.Navigation.IInitialize {
        public InAppWebPageView() {
            InitializeComponent();
        }

        public void Initialize(Prism.Navigation.INavigationParameters parameters) {
            // If no "navdata" value is present, the WebView's source is left as it is.
            if (parameters.TryGetValue("navdata", out string url)) {
                this.WebView.Source = new UrlWebViewSource { Url = url};
            }
        }

        async void OnBackTapped(object sender, System.EventArgs e) {
            // The navigation service is resolved from the app container on each tap, not kept in a
            // field.
            await App.Current.Container.Resolve<Prism.Navigation.INavigationService>().GoBackAsync();
        }
    }
}
