/*
 * Home page whose Destroy releases its content, forces a deferred garbage collection and destroys
 * its HomeViewModel.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using velterio.Common.UI.Pages;
using Prism.Navigation;
using velterio.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;

namespace velterio.Views
{
    public partial class HomeView : SafeAreaAwarePageBase, IDestructible
    {
        public void Destroy()
        {
            Content = null;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Yields so the collection runs after Destroy returns.
                await Task.Delay(1);
                GC.Collect();
            });

            // Skipped when the binding context is null or another type.
            if (BindingContext is HomeViewModel viewModel)
            {
                viewModel.Destroy();
            }
        }

        public HomeView()
        {
            InitializeComponent();
        }
    }
}
