/*
 * Login page which, on Prism destroy, clears its content, queues a garbage collection and passes
 * the destroy on to a LoginViewModel binding context.
 */
using velterio.Common.UI.Pages;
using velterio.ViewModels;
using System;
using System.Threading.Tasks;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace velterio.Views
{
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : SafeAreaAwarePageBase, IDestructible
    {
        public void Destroy()
        {
            Content = null;
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Awaiting first moves GC.Collect past the end of Destroy, even when the lambda
                // starts at once on the main thread.
                await Task.Delay(1);
                GC.Collect();
            });
            if (this.BindingContext is LoginViewModel viewModel)
            {
                viewModel.Destroy();
            }
        }
        public LoginView()
        {
            InitializeComponent();
        }

   }
}
