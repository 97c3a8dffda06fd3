/*
 * Loads the page's XAML at runtime and binds each named element to a typed field for the rest of
 * the partial class.
 */
using velterio.Common.UI.Pages;
using Prism.Navigation;

using Xamarin.Forms;

namespace velterio.Views
{
    public partial class ResultsView : SafeAreaAwarePageBase, IDestructible
    {
        // The named elements; InitializeComponent (ResultsView.xaml.cs) builds them in code.
        private SafeAreaAwarePageBase FilePage;
        private SearchBar searchBar;
        private Button sort;
        private ListView listView;
        private velterio.CheckBox editBox;

        void __InitComponentRuntime()
        {

            // Must precede the lookups, since FindByName finds nothing until the XAML tree exists.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ResultsView));
            // A missing name leaves its field null, and an element of another type makes the cast
            // throw.
            FilePage = (global::velterio.Common.UI.Pages.SafeAreaAwarePageBase)this.FindByName("FilePage");
            searchBar = (global::Xamarin.Forms.SearchBar)this.FindByName("searchBar");
            sort = (global::Xamarin.Forms.Button)this.FindByName("sort");
            listView = (global::Xamarin.Forms.ListView)this.FindByName("listView");
            editBox = (global::velterio.CheckBox)this.FindByName("editBox");
        }
    }
}
