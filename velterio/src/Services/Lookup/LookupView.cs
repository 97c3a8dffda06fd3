using Xamarin.Forms;

namespace sysaVia.UI.Lookup
{
    /// <summary>
    /// The lookup button under a question, bound to a LookupAppService.
    /// </summary>
    public class LookupView : StackLayout
    {
        public LookupView()
        {
            var button = new Button { Text = "Lookup" };
            button.SetBinding(Button.CommandProperty, nameof(LookupAppService.LookupCommand));
            var label = new Label();
            label.SetBinding(Label.TextProperty, nameof(LookupAppService.Message));
            Children.Add(button);
            Children.Add(label);
        }
    }
}
