/*
 * Time-of-day question cell built on a picker with a nullable time. An auto button fills in the
 * current local time and a delete button clears it; the two share one grid cell and have opposite
 * visibility bindings on Data.IsComplete. The saved answer is restored by parsing Data.Text as a
 * TimeSpan. A picker property handler saves the time when the picker loses focus with no value
 * set, or when its Time changes to something that differs from the stored text.
 */
using velterio.Common.UI.Converters;
using velterio.Common.UI.Services;
using velterio.Controls;
using velterio.Helpers;
using Prism.Events;
using System;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class TimePickerCell : QuestionCellBase
    {
        private readonly MyTimePicker _timePicker;

        public TimePickerCell(IEventAggregator eventAggregator, IColorAccessor colorAccessor) : base(eventAggregator, colorAccessor)
        {
            // The T format shows the long time pattern, and NullableTime starts as null so the
            // picker begins with no value until AddDataEntryField or a reset sets one.
            _timePicker = new MyTimePicker
            {
                Format = "T",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = App.Layouts.AnswerTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = true,
                NullableTime = null,
            };
        }

        public override void Dispose()
        {
            if (_timePicker != null)
            {
                // Removes the save handler attached at the end of AddDataEntryField.
                _timePicker.PropertyChanged -= SaveEvent;
            }
            base.Dispose();
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            AddBorder(_timePicker, false);
            var autoButton = App.Images.GetAutoButton();
            var deleteTimebutton = App.Images.GetDeleteImage();
            deleteTimebutton.BindingContext = _answer;
            autoButton.BindingContext = _answer;
            AddBinding(deleteTimebutton, IsVisibleProperty, $"{nameof(_answer.Data)}.{nameof(_answer.Data.IsComplete)}");
            // The delete button shows while the data is complete and the auto button while it is
            // not, so only one of them is visible at a time.
            AddBinding(autoButton, IsVisibleProperty, $"{nameof(_answer.Data)}.{nameof(_answer.Data.IsComplete)}", converter: new InverseBooleanConverter());

            var grid = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The picker takes all remaining width in the star column, and the buttons' column is
            // only as wide as its content.
            grid.ColumnDefinitions.Add(new ColumnDefinition(){ Width = new GridLength(1, GridUnitType.Star)});
            grid.ColumnDefinitions.Add(new ColumnDefinition(){ Width = GridLength.Auto });

            grid.Children.Add(_timePicker, 0, 0);
            if (Settings.HasAutoButton)
            {
                grid.Children.Add(autoButton, 1, 0);
            }

            // The delete button goes into the same cell as the auto button; their opposite
            // visibility bindings keep them from showing together.
            grid.Children.Add(deleteTimebutton, 1, 0);

            Children.Add(grid);

            // Text that does not parse as a TimeSpan, including an empty answer, leaves the picker
            // with no value.
            if (TimeSpan.TryParse(_answer.Data.Text, out TimeSpan ts))
            {
                _timePicker.NullableTime = ts;
            }

            // Read-only cells stop here, so the buttons and the picker get no handlers and nothing
            // is saved from this cell.
            if (isReadOnly) { return; }

            autoButton.GestureRecognizers
                    .Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // The time from StaticTimeService is converted to local time and only
                            // its time of day is kept, so a value of 13:05:30 UTC would show as
                            // 14:05:30 in a UTC+1 zone.
                            _timePicker.NullableTime = StaticTimeService.GetTime().ToLocalTime().TimeOfDay;
                        })
                    });

            deleteTimebutton.GestureRecognizers
                    .Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            _timePicker.NullableTime = null;
                        })
                    });

            _timePicker.PropertyChanged += SaveEvent;
        }

        private void SaveEvent(object sender, PropertyChangedEventArgs e)
        {
            // Losing focus with no value set takes the picker's underlying Time, so closing the
            // picker without a change still saves the time it showed.
            if (e.PropertyName == nameof(_timePicker.IsFocused) && !((MyTimePicker)sender).IsFocused)
            {
                if (!_timePicker.NullableTime.HasValue)
                {
                    _timePicker.NullableTime = _timePicker.Time;

                    // The text passes through TruncateLongString with a length of 8, the same form
                    // used for the comparison below; TimeSpan text such as 14:05:30 is 8
                    // characters long.
                    SaveAnswer(StringTruncator.TruncateLongString(_timePicker.NullableTime.ToString(), 8));
                }
            } else if (e.PropertyName == nameof(_timePicker.Time))
            {
                _timePicker.NullableTime = _timePicker.Time;

                // Saving only when the text differs from the stored answer avoids re-saving the
                // same value, for example when a reset writes the stored time back into the
                // picker.
                if (StringTruncator.TruncateLongString(_timePicker.NullableTime.ToString(), 8) !=
                    _answer.Data.Text)
                {
                    SaveAnswer(StringTruncator.TruncateLongString(_timePicker.NullableTime.ToString(), 8));
                }
            }
        }

        protected override void SpecificResetAnswer()
        {
            if (_timePicker == null) { return; }

            // Unparseable or empty stored text clears the picker, so a reset of a blank answer
            // leaves no time showing.
            if (TimeSpan.TryParse(_answer.Data.Text, out TimeSpan ts))
            {
                _timePicker.NullableTime = ts;
            }
            else
            {
                _timePicker.NullableTime = null;
            }
        }
    }
}
