/*
 * Shows the answer's text as a large label, placed between an optional front label and an optional
 * back label from the settings. The cell has no input controls, so it builds the same layout
 * whether or not it is read-only.
 */
using alveTo;
using static velterio.App;
using velterio.Common.UI.Services;
using Prism.Events;
using sysaVia.Files;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class AutomaticCell : QuestionCellBase
    {
        public AutomaticCell(IEventAggregator eventAggregator, IColorAccessor colorAccessor) : base(eventAggregator, colorAccessor)
        {
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            // Three columns: auto width, star width, auto width. An outer column with no label
            // gets no width, so the answer label takes the remaining space.
            var horizontalLayout = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition{Width = GridLength.Auto},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = GridLength.Auto}
                }
            };


            var limitLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
            };
            AddBorder(limitLabel, false);
            // The label reads Data.Text from the answer through its binding, so it updates
            // whenever that text changes.
            limitLabel.BindingContext = _answer;
            AddBinding(limitLabel, Label.TextProperty, nameof(Answer.Data) + "." + nameof(AnswerData.Text));

            // A front label is added only when its text is not null, empty or whitespace.
            // Otherwise column 0 stays empty.
            if (!string.IsNullOrWhiteSpace(Settings.FrontLabelText))
            {
                var frontLabel = new Label
                {
                    Text = Settings.FrontLabelText,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Layouts.AnswerTextColor,
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                };
                horizontalLayout.Children.Add(frontLabel, 0, 0);
            }

            // A back label follows the same rule for column 2.
            if (!string.IsNullOrWhiteSpace(Settings.BackLabelText))
            {
            var backLabel = new Label
            {
                Text = Settings.BackLabelText,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Layouts.AnswerTextColor,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
            };
                horizontalLayout.Children.Add(backLabel, 2, 0);
            }

            // The grid positions children by row and column, so adding the answer label after the
            // optional labels does not change where it appears.
            horizontalLayout.Children.Add(limitLabel, 1, 0);


            Children.Add(horizontalLayout);
        }

        protected override void SpecificResetAnswer()
        {
        }
    }
}
