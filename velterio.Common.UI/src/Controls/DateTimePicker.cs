/*
 * A Picker whose selection is a nullable DateTime, with the display format and a 12/24-hour choice
 * held as bindable properties. Every change to SelectedDateTime copies the raw value into the
 * Picker's SelectedItem through UpdateText. The DateTimeFormat setter does the same, but only when
 * the private SetValue helper reports a real change. GetFormattedText renders the selection as
 * text.
 */
using System;
using Xamarin.Forms;

namespace velterio.Common.UI.Controls
{
    public class DateTimePicker : Picker
    {
        /// <summary>
        /// Two-way by default, so a value changed on the control flows back to the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedDateTimeProperty =
            BindableProperty.Create(nameof(SelectedDateTime), typeof(DateTime?), typeof(DateTimePicker), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((DateTimePicker)bindable).UpdateText());

        /// <summary>
        /// The default is computed once, when the class initialises, from the culture current at
        /// that moment.
        /// </summary>
        public static readonly BindableProperty DateTimeFormatProperty =
            BindableProperty.Create(nameof(DateTimeFormat), typeof(string), typeof(DateTimePicker), GetDefaultDateTimeFormat(), BindingMode.TwoWay);

        public static readonly BindableProperty TwentyFourHourFormatProperty =
            BindableProperty.Create(nameof(TwentyFourHourFormat), typeof(TimeFormat), typeof(DateTimePicker), TimeFormat.DeviceDefault);

        private static string GetDefaultDateTimeFormat()
        {
            var dateFormat = System.Globalization.DateTimeFormatInfo.CurrentInfo?.ShortDatePattern;
            var timeFormat = System.Globalization.DateTimeFormatInfo.CurrentInfo?.ShortTimePattern;

            var dateFormatSpecifier = dateFormat;
            // Day and month are widened only when the culture pattern lacks the two-digit form:
            // "M/d/yyyy" becomes "MM/dd/yyyy", and with a short time of "h:mm tt" the default is
            // "MM/dd/yyyy h:mm tt". Both checks test the original pattern.
            if (dateFormat?.Contains("dd") == false)
            {
                dateFormatSpecifier = dateFormatSpecifier.Replace("d", "dd");
            }

            if (dateFormat?.Contains("MM") == false)
            {
                dateFormatSpecifier = dateFormatSpecifier.Replace("M", "MM");
            }

            return dateFormatSpecifier + " " + timeFormat;
        }

        public DateTime? SelectedDateTime
        {
            get => (DateTime?)GetValue(SelectedDateTimeProperty);
            // The property-changed callback runs UpdateText, for bindings and this setter alike.
            set => SetValue(SelectedDateTimeProperty, value);
        }

        public string DateTimeFormat
        {
            get => (string)GetValue(DateTimeFormatProperty);
            set
            {
                // The format property has no changed callback, so only this CLR setter refreshes
                // SelectedItem; a format applied through a binding does not.
                if (SetValue(DateTimeFormatProperty, value))
                {
                    UpdateText();
                }
            }
        }

        public TimeFormat TwentyFourHourFormat
        {
            get => (TimeFormat)GetValue(TwentyFourHourFormatProperty);
            set
            {
                SetValue(TwentyFourHourFormatProperty, value);
            }
        }

        public string GetFormattedText()
        {
            if (!SelectedDateTime.HasValue)
            {
                return string.Empty;
            }

            // Uses the thread's current culture together with the format string.
            return SelectedDateTime.Value.ToString(DateTimeFormat);
        }

        private void UpdateText()
        {
            // The format is not applied here; the Picker receives the nullable DateTime itself.
            SelectedItem = SelectedDateTime;
        }

        /// <summary>
        /// Compares the new value with the stored one using Equals, stores it through the base
        /// BindableObject.SetValue either way, and returns whether it differed.
        /// </summary>
        private bool SetValue<T>(BindableProperty property, T value)
        {
            var oldSelectedDateTime = (T)GetValue(property);
            var selectedDateTimeChanged = !value.Equals(oldSelectedDateTime);

            base.SetValue(property, value);
            return selectedDateTimeChanged;
        }

        public enum TimeFormat
        {
            DeviceDefault = 0,
            TwelveHours = 1,
            TwentyFourHours = 2
        }
    }
}
