/*
 * Catalog page whose Prism teardown drops its visual content, queues a garbage collection on the
 * main thread, and passes teardown on to a CatalogViewModel binding context.
 */
using System.Threading.Tasks;
using velterio.Common.UI.Pages;
using velterio.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace velterio.Views
{    
    public partial class CatalogView : SafeAreaAwarePageBase, Prism.Navigation.IDestructible   
    {
        
        public void Destroy()
        {
            Content = null;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Yielding first makes the collection run in a later continuation, after the
                // current main-thread work.
                await Task.Delay(1);
                System.GC.Collect();
            });

            // A null binding context, or one of another type, is skipped.
            if (this.BindingContext is CatalogViewModel bindingContext)
            {
                bindingContext.Destroy();
            }            
        }

        public CatalogView()
        {
            InitializeComponent();
        }
    }
}
