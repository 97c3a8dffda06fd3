/*
 * A tappable StackLayout that pairs a text label with a checked or unchecked radio image. It also
 * carries a title, score and code for callers. A tap toggles its own state, and setIsChecked sets
 * the state directly. The class does not clear other buttons, so grouping is left to callers.
 */
using Xamarin.Forms;
using velterio.Models;
using Acr.UserDialogs;
using velterio.Services.Database;
using velterio.Helpers;

namespace velterio
{
	public class radioButton : StackLayout
	{
		public bool isChecked;
		public string Title;
		public double Score;
		public string Code;

		Label titleLabel;
		Image pickedLabel; 
		/// <summary>
		/// Every button starts unchecked, and the starting image below matches that state.
		/// </summary>
		public radioButton(string title, int categoryType, double score = -999, string code = "")
		{
			this.isChecked = false;
			this.Title = title;
			this.Score = score;
			this.Code = code;


			VerticalOptions = LayoutOptions.EndAndExpand;
			titleLabel = new Label
			{
				Text = title,
				TextColor = App.Layouts.QuestionTextColor,
				VerticalOptions = LayoutOptions.Center
			};
			pickedLabel = new Image
			{
				Source = ImageSource.FromFile("radioUnchecked.png"),
				HeightRequest = 35,
				WidthRequest = 35
			};

			// The gestureRecognizer field initializer runs before this constructor body, so the
			// field is already non-null here.
			gestureRecognizer.Tapped += (s, e) => {
				RadioButtonTappedEvent();
			};
			GestureRecognizers.Add(gestureRecognizer);

			// For categoryType 12 the label sits left of the image in a row; any other value puts
			// the image above the label.
			if (categoryType == 12)
			{
				this.Orientation = StackOrientation.Horizontal;
				this.Children.Add(titleLabel);
				this.Children.Add(pickedLabel);
			}
			else {
				this.Orientation = StackOrientation.Vertical;
				this.Children.Add(pickedLabel);
				this.Children.Add(titleLabel); 
			}
		}

		public TapGestureRecognizer gestureRecognizer = new TapGestureRecognizer();
		/// <summary>
		/// Sets the state to the given value, no matter what it was before.
		/// </summary>
		public void setIsChecked(bool check){
			this.isChecked = check;
			if (this.isChecked){
				this.pickedLabel.Source = ImageSource.FromFile("radioChecked.png");
			}
			else {
				this.pickedLabel.Source = ImageSource.FromFile("radioUnchecked.png");
			}
		}

		public void RadioButtonTappedEvent(){
			// A tap inverts the state, so tapping a checked button unchecks it.
			this.isChecked = !this.isChecked;
			if (this.isChecked){
				this.pickedLabel.Source = ImageSource.FromFile("radioChecked.png");
			}
			else {
				this.pickedLabel.Source = ImageSource.FromFile("radioUnchecked.png");
			}
		}

	}
}
