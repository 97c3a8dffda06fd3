/*
 * Page that, when Prism calls Destroy, drops its content, schedules a garbage collection and
 * passes Destroy on to its view model.
 */
using velterio.ViewModels;

using Prism.Navigation;

using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace velterio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeveloperMenuView : ContentPage, IDestructible
    {
        public void Destroy()
        {
            Content = null;

            // The 1 ms await defers the collection until after Destroy returns and the content has
            // been detached.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(1);

                System.GC.Collect();
            });

            (BindingContext as DeveloperMenuViewModel)?.Destroy();
        }

        public DeveloperMenuView()
        {
            InitializeComponent();
        }
    }
}
