/*
 * When Prism destroys this page, it drops the page's visual tree, queues a garbage collection on
 * the main thread and forwards teardown to its view model.
 */
using System;
using System.Threading.Tasks;
using Prism.Navigation;
using velterio.Common.UI.Pages;
using velterio.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace velterio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentView : SafeAreaAwarePageBase, IDestructible
    {
        public void Destroy()
        {
            // Clearing the content releases the page's visual tree so the queued collection can
            // reclaim it.
            Content = null;
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(1);
                GC.Collect();
            });

            // A null or differently typed binding context skips view-model teardown.
            if (BindingContext is AttachmentViewModel attachmentViewModel)
            {
                attachmentViewModel.Destroy();
            }
        }

        public AttachmentView() => InitializeComponent();

    }
}
