/*
 * A compiled XAML page that, when Prism destroys it, releases its content and binding context,
 * then forces a garbage collection on the main thread.
 */
using velterio.Common.Extensions;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System;
using System.Threading.Tasks;
using Prism.Navigation;

namespace velterio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuView : Common.UI.Pages.SafeAreaAwarePageBase, IDestructible
    {
        public void Destroy()
        {
            Content = null;
            BindingContext = null;

            // The collection is posted to the main thread behind a one-millisecond delay, so it
            // runs after Destroy has returned.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(1);
                GC.Collect();
            });
        }

        public MainMenuView()
        {
            InitializeComponent();
        }

    }

}
