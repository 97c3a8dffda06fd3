/*
 * Page that, when Prism destroys it, passes the destruction on to its bound AllResultsViewModel,
 * if one is set.
 */
using velterio.Common.UI.Pages;
using velterio.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace velterio
{
    public partial class AllResultsView : SafeAreaAwarePageBase, IDestructible
    {
        public AllResultsView()
        {
            InitializeComponent();
        }

        public void Destroy()
        {
            // The "as" cast gives null when no binding context is set or it is another type, so
            // the check below skips the call instead of throwing.
            AllResultsViewModel aRVM = this.BindingContext as AllResultsViewModel;

            if(aRVM != null)
            {
                aRVM.Destroy();
            }
        }
    }
}
