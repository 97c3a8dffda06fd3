/*
 * Shows a date question as a picker with one icon slot beside it, and saves the chosen date as
 * answer text. The constructor only builds the picker. AddDataEntryField lays it out, loads the
 * stored answer and, unless read-only, wires the icon taps and the save on focus loss.
 */
using System;
using velterio.Common.UI.Services;
using Prism.Events;
using velterio.Controls;
using velterio.Helpers;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class DatePickerCell : QuestionCellBase
    {
        readonly MyDatePicker _datePicker;

        public DatePickerCell(IEventAggregator eventAggregator, IColorAccessor colorAccessor) : base(eventAggregator, colorAccessor)
        {
            // NullableDate starts null, so the picker shows no date until a stored answer or a tap
            // sets one.
            _datePicker = new MyDatePicker()
            {
                Format = "D",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = App.Layouts.AnswerTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                NullableDate = null,
                IsVisible = true
            };
        }

        public override void Dispose()
        {
            // Removing a handler that was never added, as in read-only mode, does nothing, so this
            // is fine either way.
            if (_datePicker != null)
            {
                _datePicker.Unfocused -= SaveEvent;
            }
            base.Dispose();
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            AddBorder(_datePicker);

            var autoImage = App.Images.GetAutoButton();
            var deleteImage = App.Images.GetDeleteImage();

            deleteImage.BindingContext = _answer;
            autoImage.BindingContext = _answer;
            // Both icons follow Data.IsComplete; the auto icon's binding runs through
            // InverseBooleanConverter, so the two track opposite states.
            AddBinding(deleteImage, IsVisibleProperty, $"{nameof(_answer.Data)}.{nameof(_answer.Data.IsComplete)}");
            AddBinding(autoImage, IsVisibleProperty, $"{nameof(_answer.Data)}.{nameof(_answer.Data.IsComplete)}", new InverseBooleanConverter());

            var grid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, ColumnSpacing = 0 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Children.Add(_datePicker, 0, 0);
            if (Settings.HasAutoButton)
            {
                grid.Children.Add(autoImage, 1, 0);
            }
            // Both icons share column 1, row 0, and their bindings decide which one shows, while
            // the picker takes the remaining star width.
            grid.Children.Add(deleteImage, 1, 0);

            Children.Add(grid);

            // Null, empty or unparseable text fails TryParse and leaves the picker empty.
            if (DateTime.TryParse(this._answer.Data.Text, out var date))
            {
                _datePicker.NullableDate = date;
            }

            //if readonly we are done
            if (isReadOnly)
            {
                return;
            }

            var todayGesture = new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    var time = StaticTimeService.GetTime().ToLocalTime().Date;
                    _datePicker.NullableDate = time;
                    // The "u" pattern gives yyyy-MM-dd HH:mm:ssZ; its first 10 characters are just
                    // the yyyy-MM-dd part.
                    var asString = time.ToString("u").Substring(0, 10);
                    SaveAnswer(asString);
                }),
            };
            autoImage.GestureRecognizers.Add(todayGesture);

            var clearGesture = new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    _datePicker.NullableDate = null;
                    // An empty answer is saved, and SpecificResetAnswer maps that back to a null
                    // picker.
                    SaveAnswer("");
                }),
            };

            deleteImage.GestureRecognizers.Add(clearGesture);

            _datePicker.Unfocused += SaveEvent;
        }

        private void SaveEvent(object sender, FocusEventArgs e)
        {
            // NullableDate?.ToString() is null only when NullableDate is null; it is then set to
            // Date so that the shown value matches the one saved below.
            if (string.IsNullOrEmpty(_datePicker.NullableDate?.ToString())) //in case datepicker was left on null value and we click on calendar
                _datePicker.NullableDate = _datePicker.Date;
            SaveAnswer(StringTruncator.TruncateLongString(_datePicker.Date.ToString("u"), 10, ""));
        }

        protected override void SpecificResetAnswer()
        {
            if (_datePicker == null)
            {
                return;
            }

            if (DateTime.TryParse(this._answer.Data.Text, out var date))
            {
                _datePicker.NullableDate = date;
            }
            else
            {
                _datePicker.NullableDate = null;
            }
        }
    }
}
