/*
 * Xamarin.Forms page that passes list selections to its DropdownViewModel and, when Prism destroys
 * it, clears its content, queues a garbage collection and destroys the view model.
 */
using System;
using Prism.Navigation;
using velterio.ViewModels;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace velterio.Views
{
    public partial class DropdownView: ContentPage, IDestructible
    {
        public DropdownView()
        {
            InitializeComponent();
        }
        public void Destroy()
        {

            Content = null;
            // The awaited delay lets Destroy carry on before GC.Collect runs.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(1);
                GC.Collect();
            });
            if (BindingContext is DropdownViewModel viewModel)
            {
                viewModel.Destroy();
            }
        }


        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            if (BindingContext is DropdownViewModel viewModel)
            {
                // Only the selected index is passed, not the item; nothing happens without a
                // DropdownViewModel context.
                viewModel.ItemSelected(e.SelectedItemIndex);
            }
        }
    }
}
