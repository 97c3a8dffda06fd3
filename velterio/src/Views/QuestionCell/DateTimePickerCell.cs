/*
 * Shows a date-and-time question as a picker with an auto-fill button and a delete icon, and
 * stores the chosen moment as formatted text. The picker is created once in the constructor and
 * saves whenever its SelectedDateTime property changes. AddDataEntryField lays out the row and
 * restores the stored text. For editable cells it also adds the auto, delete and unfocus handlers.
 * SpecificResetAnswer parses the stored text again to bring the picker back in line with the
 * answer.
 */
using System;
using System.ComponentModel;
using Prism.Events;
using velterio.Common.UI.Controls;
using velterio.Common.UI.Services;
using velterio.ViewModels.Base;
using sysaVia.Files;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class DateTimePickerCell : QuestionCellBase
    {
        private readonly DateTimePicker _datePicker;

        public DateTimePickerCell(IEventAggregator eventAggregator, IColorAccessor colorAccessor)
            : base(eventAggregator, colorAccessor)
        {
            // "f" is the standard .NET full date/time pattern with a short time, the same format
            // the auto button writes below.
            _datePicker = new DateTimePicker
            {
                DateTimeFormat = "f",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = App.Layouts.AnswerTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SelectedDateTime = null,
                IsVisible = true
            };

            _datePicker.PropertyChanged += OnDatePickerPropertyChanged;
        }

        public override void Dispose()
        {
            if (_datePicker != null)
            {
                _datePicker.Unfocused -= SaveEvent;
            }

            base.Dispose();
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            AddBorder(_datePicker, false);

            var autoButton = App.Images.GetAutoButton();
            var deleteImage = App.Images.GetDeleteImage();

            deleteImage.BindingContext = _answer;
            autoButton.BindingContext = _answer;

            // The auto button and delete icon share grid column 1. These two bindings show the
            // delete icon when the answer is complete and the auto button otherwise, so only one
            // is visible at a time.
            AddBinding(deleteImage, IsVisibleProperty, nameof(Answer.Data) + "." + nameof(Answer.Data.IsComplete));
            AddBinding(autoButton, IsVisibleProperty, nameof(Answer.Data) + "." + nameof(Answer.Data.IsComplete), new InverseBooleanConverter());

            var horSp = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Column 0 takes the remaining width for the picker; column 1 sizes to the icon placed
            // in it.
            horSp.ColumnDefinitions.Add(
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            horSp.ColumnDefinitions.Add(
                new ColumnDefinition() { Width = GridLength.Auto });

            horSp.Children.Add(_datePicker, 0, 0);
            if (Settings.HasAutoButton)
            {
                horSp.Children.Add(autoButton, 1, 0);
            }
            horSp.Children.Add(deleteImage, 1, 0);
            Children.Add(horSp);

            // Unparseable or empty text leaves the picker at the null set in the constructor.
            if (DateTime.TryParse(_answer.Data.Text, out DateTime dt))
            {
                _datePicker.SelectedDateTime = dt;
            }

            if (isReadOnly)
            {
                return;
            }

            autoButton.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    // The time from StaticTimeService is converted to local time before
                    // formatting, so the saved text and the picker show the same local moment.
                    var now = StaticTimeService.GetTime().ToLocalTime();
                    var date = now.ToString("f");
                    _datePicker.SelectedDateTime = now;

                    SaveAnswer(date);
                })
            });
            deleteImage.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    _datePicker.SelectedDateTime = null;
                    SaveAnswer("");
                })
            });

            _datePicker.Unfocused += SaveEvent;
        }

        protected override void SpecificResetAnswer()
        {
            if (_datePicker == null)
            {
                return;
            }

            // Unlike the initial load, a failed parse here clears the picker, so resetting to an
            // empty answer empties the field.
            if (DateTime.TryParse(_answer.Data.Text, out DateTime dt))
            {
                _datePicker.SelectedDateTime = dt;
            }
            else
            {
                _datePicker.SelectedDateTime = null;
            }
        }

        private void OnDatePickerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName != nameof(DateTimePicker.SelectedDateTime))
            {
                return;
            }

            SaveAnswer(_datePicker.GetFormattedText());
        }

        private void SaveEvent(object sender, FocusEventArgs e)
        {
            SaveAnswer(_datePicker.GetFormattedText());
        }
    }
}
