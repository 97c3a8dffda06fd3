/*
 * A page whose whole content is an ExtMap inside a stack layout.
 */
namespace alveTo.UI.Controls.Maps
{
    using Xamarin.Forms;

    public class TestMapPage : ContentPage
    {
        public TestMapPage()
        {
            var stack = new StackLayout();
            stack.Children.Add(new ExtMap());

            Content = stack;
        }
    }
}
