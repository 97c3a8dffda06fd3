/*
 * Code-behind whose constructor loads the view's XAML-defined content.
 */
namespace velterio
{
    public partial class NotificationsView
	{
		public NotificationsView()
		{
			InitializeComponent();
		}
	}
}
