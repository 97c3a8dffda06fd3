/*
 * A tappable check box built as a stack of a title label and a 35-unit image, plus the converter
 * that turns its boolean state into the checked or unchecked picture. The image's Source is bound
 * to the box's own Checked property, so each tap flips Checked and the picture follows with no
 * further code. Title, Score and Code ride along as plain data for callers.
 */
using System;
using Xamarin.Forms;

namespace velterio
{
    public class LabeledCheckBox : StackLayout
    {
        public string Title;
        public double Score;
        public string Code;
        Label titleLabel;
        Image pickedLabel;
        public TapGestureRecognizer gestureRecognizer = new TapGestureRecognizer();

        /// <summary>
        /// Leaves the box empty, with no children and no tap handling.
        /// </summary>
        public LabeledCheckBox()
        {

        }

        /// <summary>
        /// categoryType 10 puts the title beside the image, and any other value stacks the image
        /// above the title; score is -999 when not given.
        /// </summary>
        public LabeledCheckBox(string title, int categoryType, double score = -999, string code = "")
        {
            gestureRecognizer = new TapGestureRecognizer();
            this.Title = title;
            this.Score = score;
            this.Code = code;

            this.VerticalOptions = LayoutOptions.EndAndExpand;
            this.titleLabel = new Label { Text = title, TextColor = App.Layouts.QuestionTextColor, VerticalOptions = LayoutOptions.Center };
            this.pickedLabel = new Image
            {
                HeightRequest = 35,
                WidthRequest = 35
            };
            // The box is its own binding context, so the path "Checked" resolves to the bindable
            // property below, whose registered name must stay "Checked".
            this.pickedLabel.BindingContext = this;
            this.pickedLabel.SetBinding(Image.SourceProperty, "Checked", converter: new CheckBoxImageConverter());

            this.gestureRecognizer.Tapped += (s, e) =>
            {
                CheckboxTappedEvent();
            };
            this.GestureRecognizers.Add(gestureRecognizer);
            if (categoryType == 10)
            {
                this.Orientation = StackOrientation.Horizontal;
                this.Children.Add(this.titleLabel);
                this.Children.Add(this.pickedLabel);
            }
            else
            {
                this.Orientation = StackOrientation.Vertical;
                this.Children.Add(this.pickedLabel);
                this.Children.Add(this.titleLabel);
            }
        }

        private void ta(object s, EventArgs e)
        {
            CheckboxTappedEvent();
        }

        public void setIsChecked(bool check)
        {
            Checked = check;
        }

        public void CheckboxTappedEvent()
        {
            this.Checked = !this.Checked;
        }

        /// <summary>
        /// Defaults to false and binds two-way by default, so setIsChecked, a tap or a bound source
        /// can each change it.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(propertyName: "Checked",
                returnType: typeof(bool),
                declaringType: typeof(LabeledCheckBox),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay);

        public bool Checked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
        
    }

    public class CheckBoxImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (((bool)value) == true)
            {
                return ImageSource.FromFile("checked.png");
            }
            else
            {
                return ImageSource.FromFile("unchecked.png");
            }
        }

        /// <summary>
        /// The image binding only converts from Checked to an image source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
