/*
 * Pickers that can show nothing. A null value blanks the text by swapping Format for a single
 * space and keeping the real format in _format; a value restores the saved format and pushes the
 * value into the base Date or Time. The date picker also copies a date the user picks back into
 * NullableDate, which binds two-way by default.
 */
using System;
using Xamarin.Forms;

namespace velterio.Controls
{
    /// <summary>
    /// A DatePicker that can show no date: with NullableDate null its text is blank.
    /// </summary>
    public class MyDatePicker : DatePicker
    {
        public static readonly BindableProperty NullableDateProperty = BindableProperty.Create(
            nameof(NullableDate), typeof(DateTime?), typeof(MyDatePicker), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((MyDatePicker)bindable).ShowNullableDate());

        /// <summary>
        /// Holds the real format only while the picker is blank; null means Format already holds
        /// it.
        /// </summary>
        private string _format;

        public DateTime? NullableDate
        {
            get => (DateTime?)GetValue(NullableDateProperty);
            set => SetValue(NullableDateProperty, value);
        }

        private void ShowNullableDate()
        {
            if (NullableDate.HasValue)
            {
                // The saved format is restored once and then cleared, so the next null saves the
                // current format again.
                if (_format != null) { Format = _format; _format = null; }
                Date = NullableDate.Value;
            }
            else if (_format == null)
            {
                // Only the first null in a row saves the format; a second null would otherwise
                // save the blank " " as the format to restore.
                _format = Format;
                Format = " ";
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Dates are copied only while a value is shown, so a blank picker does not fill
            // NullableDate. Setting NullableDate to the same date raises no change, so this does
            // not loop.
            if (propertyName == DateProperty.PropertyName && NullableDate.HasValue)
            {
                NullableDate = Date;
            }
        }
    }

    /// <summary>
    /// A TimePicker that can show no time: with NullableTime null its text is blank.
    /// </summary>
    public class MyTimePicker : TimePicker
    {
        public static readonly BindableProperty NullableTimeProperty = BindableProperty.Create(
            nameof(NullableTime), typeof(TimeSpan?), typeof(MyTimePicker), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((MyTimePicker)bindable).ShowNullableTime());

        private string _format;

        public TimeSpan? NullableTime
        {
            get => (TimeSpan?)GetValue(NullableTimeProperty);
            set => SetValue(NullableTimeProperty, value);
        }

        private void ShowNullableTime()
        {
            if (NullableTime.HasValue)
            {
                if (_format != null) { Format = _format; _format = null; }
                // Time is set after Format is restored, so the value shows in the saved format.
                Time = NullableTime.Value;
            }
            else if (_format == null)
            {
                _format = Format;
                Format = " ";
            }
        }
    }

    /// <summary>
    /// The free-text answer's editor; the border comes from the BorderedElementEffect.
    /// </summary>
    public class CustomEditor : Editor
    {
    }
}
