/*
 * Builds the barcode page in code. It has an entry and Done and Cancel buttons whose text and
 * commands bind by name to a ScannerViewModel; the page sets no binding context itself.
 */
using Xamarin.Forms;

namespace sysaVia.UI.Barcode
{
    /// <summary>The barcode page: the code is typed into an entry and sent with Done.</summary>
    public class BarcodeScannerPage : ContentPage
    {
        public BarcodeScannerPage()
        {
            // With the navigation bar hidden, the page offers its own Cancel button to go back.
            NavigationPage.SetHasNavigationBar(this, false);
            var entry = new Entry { Placeholder = "Barcode", Keyboard = Keyboard.Plain };
            // An Entry's text binds both ways by default, so typing updates Code before
            // DoneCommand reads it.
            entry.SetBinding(Entry.TextProperty, nameof(ScannerViewModel.Code));
            var done = new Button { Text = "Done" };
            done.SetBinding(Button.CommandProperty, nameof(ScannerViewModel.DoneCommand));
            var cancel = new Button { Text = "Cancel" };
            cancel.SetBinding(Button.CommandProperty, nameof(ScannerViewModel.CancelCommand));
            Content = new StackLayout
            {
                Padding = 20,
                Spacing = 15,
                VerticalOptions = LayoutOptions.Center,
                Children = { new Label { Text = "Enter the code" }, entry, done, cancel }
            };
        }
    }
}
