/*
 * Renders a date-and-time field on Android as a read-only EditText, and tapping it opens a date
 * dialog followed by a time dialog. Element changes and property notifications go through update
 * methods that copy font, hint, colors, alignment and letter spacing onto the native control. The
 * formatted value is written to the text when the element is attached and whenever
 * SelectedDateTime changes. The nested DatePicker class keeps its open dialogs in static fields
 * shared by every renderer instance, so starting a new selection or disposing any renderer closes
 * them. TextColorSwitcher remembers the control's original color lists so that a default color can
 * restore them.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Text.Format;
using Android.Views;
using velterio.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

namespace velterio.Android.CustomRenderers
{
    /// <summary>
    /// Owns one EditText per renderer; the element supplies the value, and the renderer never takes
    /// typed input.
    /// </summary>
    public class DateTimePickerRenderer : ViewRenderer<DateTimePicker, global::Android.Widget.EditText>
    {
        /// <summary>
        /// Created lazily by UpdatePicker from the control's own colors on first use, so they
        /// capture the platform defaults before any custom color is applied; Dispose clears them.
        /// </summary>
        private TextColorSwitcher _hintColorSwitcher;
        private TextColorSwitcher _textColorSwitcher;

        public DateTimePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DateTimePicker> e)
        {
            base.OnElementChanged(e);

            // A null new element means the renderer is being detached, so there is nothing to
            // apply.
            if (e.NewElement == null)
            {
                return;
            }

            // The native control is created and its Click hooked only the first time; a later
            // element swap reuses the same EditText and only reapplies the element's settings
            // below.
            if (Control == null)
            {
                global::Android.Widget.EditText textField = CreateNativeControl();
                textField.Click += OnClicked;
                SetNativeControl(textField);
            }

            UpdateFont();
            UpdatePicker();
            UpdateCharacterSpacing();
            UpdateGravity();

            // Text is set after the styling so it shows the element's current value as formatted
            // by GetFormattedText.
            Control.Text = Element.GetFormattedText();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Property names are matched as literal strings, so they must equal the element's
            // property names exactly; other properties are left to the base renderer.
            switch (e.PropertyName)
            {
                case "SelectedDateTime":
                    Control.Text = Element.GetFormattedText();
                    break;
                case "Placeholder":
                case "TextColor":
                case "PlaceholderColor":
                    // Hint text and both colors are reapplied together, and each color switcher
                    // skips a color that has not changed.
                    UpdatePicker();
                    break;
                case "HorizontalTextAlignment":
                case "VerticalTextAlignment":
                    UpdateGravity();
                    break;
                case "CharacterSpacing":
                    UpdateCharacterSpacing();
                    break;
                case "FontAttributes":
                case "FontFamily":
                case "FontSize":
                    UpdateFont();
                    break;
            }
        }

        /// <summary>
        /// Focusable false and a null input type keep the soft keyboard closed and prevent typing,
        /// which leaves the Click handler as the only way to change the value.
        /// </summary>
        protected override global::Android.Widget.EditText CreateNativeControl()
        {
            global::Android.Widget.EditText textField = new global::Android.Widget.EditText(Context)
            {
                Focusable = false
            };

            textField.InputType = global::Android.Text.InputTypes.Null;
            return textField;
        }

        protected override void Dispose(bool disposing)
        {
            _textColorSwitcher = null;
            _hintColorSwitcher = null;

            // The dialogs live in static fields shared by all instances, so disposing this
            // renderer cancels whatever picker is open, even one opened from another instance.
            DatePicker.DisposeAll();

            if (Control != null)
            {
                // Unhooks the handler added in OnElementChanged so the native control no longer
                // calls into this renderer.
                Control.Click -= OnClicked;
            }

            base.Dispose(disposing);
        }

        private async void OnClicked(object sender, EventArgs e)
        {
            // An explicit TwelveHour or TwentyFourHour setting wins; any other value follows the
            // device's 24-hour system setting.
            var use24Hours = Element.TwentyFourHourFormat switch
            {
                DateTimePicker.TimeFormat.TwelveHour => false,
                DateTimePicker.TimeFormat.TwentyFourHour => true,
                _ => DateFormat.Is24HourFormat(Context)
            };

            // Awaits the whole date-then-time flow; a cancel or an unchanged date gives back the
            // current value.
            var newTime = await DatePicker.SelectDateTimeAsync(Context, Element.SelectedDateTime, use24Hours);
            var changed = Element.SelectedDateTime != newTime;
            // The control text is refreshed through the SelectedDateTime case in
            // OnElementPropertyChanged, not here.
            Element.SelectedDateTime = newTime;

            // Unfocus happens only after a real change, such as picking a different day or time.
            if (changed)
            {
                ((VisualElement)Element).Unfocus();
            }
        }

        private void UpdateGravity()
        {
            // Example: Center horizontal and Start vertical alignment combine to CenterHorizontal
            // | Top.
            Control.Gravity = ToHorizontalGravityFlags(Element.HorizontalTextAlignment) | ToVerticalGravityFlags(Element.VerticalTextAlignment);
        }

        private void UpdateFont()
        {
            // The font counts as unstyled only when it has no family, no attributes and a size
            // equal to the default Label size; in that case the platform default typeface is used
            // instead of building one.
            bool empty = Element.FontFamily == null && Math.Abs(Element.FontSize - Device.GetNamedSize(NamedSize.Default, typeof(Label), true)) < float.Epsilon &&
                         Element.FontAttributes == FontAttributes.None;

            Control.Typeface = empty
                ? Typeface.Default
                : CreateTypeface(new Tuple<string, FontAttributes>(Element.FontFamily, Element.FontAttributes));

            // Size is applied in scaled pixels whichever typeface was chosen, so a FontSize of 14
            // becomes 14 sp.
            Control?.SetTextSize(global::Android.Util.ComplexUnitType.Sp, Convert.ToSingle(Element.FontSize));
        }

        private Typeface CreateTypeface(Tuple<string, FontAttributes> key)
        {
            Typeface typeface;
            string fontFamily = key.Item1;
            FontAttributes attr = key.Item2;

            // There are three routes. A blank family gives the default typeface with the requested
            // bold or italic style. A 'file.ttf#Name' or 'file.otf#Name' family loads the file
            // part from app assets. Anything else goes through the registrar and asset search in
            // ToTypeFace.
            if (string.IsNullOrWhiteSpace(fontFamily))
            {
                TypefaceStyle style = ToTypefaceStyle(attr);
                typeface = Typeface.Create(Typeface.Default, style);
            }
            else if (IsAssetFontFamily(fontFamily))
            {
                // Example: "MyFont.ttf#MyFont" loads the asset "MyFont.ttf"; bold and italic
                // attributes are not applied on this route.
                typeface = Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, FontNameToFontFile(fontFamily));
            }
            else
            {
                typeface = ToTypeFace(fontFamily, attr);
            }

            return typeface;
        }

        private bool IsAssetFontFamily(string name)
        {
            // Detects the asset form by an extension followed directly by '#', so "MyFont.ttf"
            // without the hash does not match.
            return name != null && (name.Contains(".ttf#") || name.Contains(".otf#"));
        }

        private string FontNameToFontFile(string fontFamily)
        {
            fontFamily = fontFamily ?? string.Empty;

            // Everything before the first '#' is the asset file name. A name without '#' cannot be
            // mapped and raises InvalidOperationException, which LoadTypefaceFromAsset turns into
            // a failed result.
            int indexOfHash = fontFamily.IndexOf('#');
            if (indexOfHash >= 0)
            {
                return fontFamily.Substring(0, indexOfHash);
            }

            throw new InvalidOperationException("Can't parse the fontFamily " + fontFamily);
        }

        private Typeface ToTypeFace(string fontFamily, FontAttributes attr = FontAttributes.None)
        {
            fontFamily = fontFamily ?? string.Empty;
            (bool assetLoadingSucceeded, Typeface fromAsset) fromAssets = TryGetFromAssets(fontFamily);
            // A registered or asset font wins; only when none is found is the family treated as a
            // system font name and combined with the bold or italic style.
            if (fromAssets.assetLoadingSucceeded)
            {
                return fromAssets.fromAsset;
            }

            var style = ToTypefaceStyle(attr);
            Typeface typeface = Typeface.Create(fontFamily, style);
            return typeface;
        }

        private (bool assetLoadingSucceeded, Typeface typeface) TryGetFromAssets(string fontName)
        {
            // Registered fonts come first, and an exact-name match loads the registered file
            // directly.
            var (hasFont, fileName) = Xamarin.Forms.Internals.FontRegistrar.HasFont(fontName);
            if (hasFont)
            {
                return (true, Typeface.CreateFromFile(fileName));
            }

            if (IsAssetFontFamily(fontName))
            {
                return LoadTypefaceFromAsset(fontName);
            }

            // For a name without an extension, asset paths are tried in this order: the assets
            // root, then 'Fonts/', then 'fonts/'.
            var assetPrefixes = new[] { "", "Fonts/", "fonts/" };

            var maybeFontFile = FontFile.FromString(fontName);
            // FontFile splits the name. With an extension only the registrar is consulted; without
            // one, each known extension is tried against the registrar and then against the asset
            // folders.
            if (!string.IsNullOrWhiteSpace(maybeFontFile.Extension))
            {
                // We will look for [fontName] with the given extension in our list of registered fonts
                var (assetWithExtensionHasFont, path) = Xamarin.Forms.Internals.FontRegistrar.HasFont(maybeFontFile.FileNameWithExtension());
                if (assetWithExtensionHasFont)
                {
                    return (true, Typeface.CreateFromFile(path));
                }
            }
            else
            {
                // We don't have an extension, so we need to look in the assets folder(s) for a matching font asset
                // We'll check the registrar first though, just in case we've got a font w/ an alias
                foreach (var extension in FontFile.Extensions)
                {
                    var fileName = maybeFontFile.FileNameWithExtension(extension);
                    var (registrarHasFont, path) = Xamarin.Forms.Internals.FontRegistrar.HasFont(fileName);
                    if (registrarHasFont)
                    {
                        return (true, Typeface.CreateFromFile(path));
                    }

                    foreach (var prefix in assetPrefixes)
                    {
                        // Builds an asset-style 'path#PostScriptName' name so that
                        // LoadTypefaceFromAsset can strip the part after '#'; a failed load is
                        // swallowed and the next prefix is tried.
                        fontName = prefix + maybeFontFile.FileNameWithExtension() + "#" + maybeFontFile.PostScriptName;
                        (bool fromAssetIsSuccess, Typeface fromAsset) fromAssets = LoadTypefaceFromAsset(fontName);
                        if (fromAssets.fromAssetIsSuccess)
                        {
                            return fromAssets;
                        }
                    }
                }
            }

            // Reached when neither the registrar nor any asset candidate produced a typeface;
            // ToTypeFace then falls back to a system font.
            return (false, (Typeface)null);
        }

        private (bool assetLoadingSucceeded, Typeface typeface) LoadTypefaceFromAsset(string fontFamily)
        {
            // Any exception, whether from a missing asset or a name without '#', becomes (false,
            // null) so callers can keep searching.
            try
            {
                Typeface typeface = Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, FontNameToFontFile(fontFamily));
                return (true, typeface);
            }
            catch (Exception)
            {
                return (false, (Typeface)null);
            }
        }

        private TypefaceStyle ToTypefaceStyle(FontAttributes attrs)
        {
            var style = TypefaceStyle.Normal;
            // Both flags are checked first because BoldItalic must take precedence over the
            // single-flag cases; no flags gives Normal.
            if ((attrs & (FontAttributes.Bold | FontAttributes.Italic)) == (FontAttributes.Bold | FontAttributes.Italic))
            {
                style = TypefaceStyle.BoldItalic;
            }
            else if ((attrs & FontAttributes.Bold) != 0)
            {
                style = TypefaceStyle.Bold;
            }
            else if ((attrs & FontAttributes.Italic) != 0)
            {
                style = TypefaceStyle.Italic;
            }

            return style;
        }

        private void UpdateCharacterSpacing()
        {
            // Letter spacing is set only above SDK level 21; on level 21 and below the control
            // keeps its default spacing.
            if ((int)Build.VERSION.SdkInt > 21)
            {
                Control.LetterSpacing = ToEm(Element.CharacterSpacing);
            }
        }

        private void UpdatePicker()
        {
            // Title becomes the hint that Android shows while the text is empty.
            Control.Hint = Element.Title;

            if (_hintColorSwitcher == null)
            {
                _hintColorSwitcher = new TextColorSwitcher(Control.HintTextColors);
            }

            // Hint colors go through SetHintTextColor; the text switcher below uses its default,
            // SetTextColor.
            _hintColorSwitcher.UpdateTextColor(Control, Element.TitleColor, Control.SetHintTextColor);

            if (_textColorSwitcher == null)
            {
                _textColorSwitcher = new TextColorSwitcher(Control.TextColors);
            }

            _textColorSwitcher.UpdateTextColor(Control, Element.TextColor);
        }

        private float ToEm(double pt)
        {
            // Scales the element's spacing by 0.0624; for example, a CharacterSpacing of 10
            // becomes 0.624.
            return (float)pt * 0.0624f;
        }

        private GravityFlags ToHorizontalGravityFlags(Xamarin.Forms.TextAlignment alignment)
        {
            return alignment switch
            {
                Xamarin.Forms.TextAlignment.Center => GravityFlags.CenterHorizontal,
                Xamarin.Forms.TextAlignment.End => GravityFlags.End,
                _ => GravityFlags.Start,
            };
        }

        private GravityFlags ToVerticalGravityFlags(Xamarin.Forms.TextAlignment alignment)
        {
            return alignment switch
            {
                Xamarin.Forms.TextAlignment.Start => GravityFlags.Top,
                Xamarin.Forms.TextAlignment.End => GravityFlags.Bottom,
                _ => GravityFlags.CenterVertical,
            };
        }

        /// <summary>
        /// Holds at most one date dialog and one time dialog in static fields; each
        /// SelectDateTimeAsync call first cancels and disposes any that are still referenced.
        /// </summary>
        private static class DatePicker
        {
            private static DatePickerDialog _datePickerDialog;
            private static TimePickerDialog _timePickerDialog;

            public static async Task<DateTime?> SelectDateTimeAsync(Context context, DateTime? currentValue, bool use24HoursFormat)
            {
                DisposeAll();

                // A null current value opens the dialogs at the present date and time.
                var selectedDate = currentValue ?? DateTime.Now;
                // Each completion source is finished when its dialog is dismissed, which turns the
                // callback-based dialogs into steps that can be awaited in order.
                var dateTcs = new TaskCompletionSource<bool>();
                var timeTcs = new TaskCompletionSource<bool>();

                // dateTime starts at the current value, so a dismissal without a new date reports
                // no change; time stays null until the time dialog reports a selection.
                DateTime? dateTime = currentValue;
                TimeSpan? time = null;

                void OnDialogDismissEvent(object sender, EventArgs e)
                {
                    // The sender is compared with the static fields to tell which dialog closed;
                    // after completing its source, that dialog is unhooked, disposed and its field
                    // cleared so DisposeAll skips it.
                    if (sender == _datePickerDialog)
                    {
                        try
                        {
                            // True only when a date was set that differs from currentValue;
                            // cancelling resets dateTime to currentValue, so a dismissal that
                            // follows it reports false.
                            bool hasDateTimeChanged = dateTime != currentValue;
                            dateTcs.TrySetResult(hasDateTimeChanged);
                        }
                        finally
                        {
                            _datePickerDialog.DismissEvent -= OnDialogDismissEvent;
                            _datePickerDialog.Dispose();
                            _datePickerDialog = null;
                        }
                        return;
                    }
                    if (sender == _timePickerDialog)
                    {
                        try
                        {
                            bool isTimeOk = time != null;
                            timeTcs.TrySetResult(isTimeOk);
                        }
                        finally
                        {
                            _timePickerDialog.DismissEvent -= OnDialogDismissEvent;
                            _timePickerDialog.Dispose();
                            _timePickerDialog = null;
                        }
                    }
                }

                void OnDialogCancelEvent(object sender, EventArgs e)
                {
                    try
                    {
                        // Discards any pick made before cancelling: the date reverts to
                        // currentValue and the time to null, and the handler then detaches itself
                        // from whichever dialogs are still referenced.
                        dateTime = currentValue;
                        time = null;
                    }
                    finally
                    {
                        if (_datePickerDialog != null)
                        {
                            _datePickerDialog.CancelEvent -= OnDialogCancelEvent;
                        }

                        if (_timePickerDialog != null)
                        {
                            _timePickerDialog.CancelEvent -= OnDialogCancelEvent;
                        }
                    }
                }

                void OnDateTimeSelected(object sender, DatePickerDialog.DateSetEventArgs e)
                {
                    // Android months are zero-based, so e.Month 0 becomes month 1.
                    dateTime = new DateTime(e.Year, e.Month + 1, e.DayOfMonth);
                }

                void OnTimeSelected(object sender, TimePickerDialog.TimeSetEventArgs e)
                {
                    // Example: HourOfDay 14 and Minute 30 give a span of 14:30, which is later
                    // added to the chosen day.
                    time = TimeSpan.FromHours(e.HourOfDay).Add(TimeSpan.FromMinutes(e.Minute));
                }

                // The month is turned back into a zero-based value for the dialog, the inverse of
                // OnDateTimeSelected.
                _datePickerDialog = new DatePickerDialog(context, OnDateTimeSelected, selectedDate.Year, selectedDate.Month - 1, selectedDate.Day);
                _datePickerDialog.DismissEvent += OnDialogDismissEvent;
                _datePickerDialog.CancelEvent += OnDialogCancelEvent;
                _datePickerDialog.Show();

                // When the date was cancelled or left unchanged, the flow ends here with the
                // current value and no time dialog is shown.
                if (!await dateTcs.Task)
                {
                    return currentValue;
                }

                // The time dialog starts at selectedDate's hour and minute, which is the present
                // time when currentValue was null.
                _timePickerDialog = new TimePickerDialog(context, OnTimeSelected, selectedDate.Hour, selectedDate.Minute, use24HoursFormat);
                _timePickerDialog.CancelEvent += OnDialogCancelEvent;
                _timePickerDialog.DismissEvent += OnDialogDismissEvent;
                _timePickerDialog.Show();

                await timeTcs.Task;

                if (dateTime != null)
                {
                    // dateTime here is a day at midnight from the date dialog, so the chosen time
                    // is added; a cancelled time dialog leaves time null and the result is that
                    // day at midnight.
                    return dateTime.Value.Add(time ?? TimeSpan.Zero);
                }


                return currentValue;
            }

            public static void DisposeAll()
            {
                // Cancel comes before Dispose so an open dialog goes through its cancel handling;
                // null fields are skipped.
                _datePickerDialog?.Cancel();
                _datePickerDialog?.Dispose();
                _timePickerDialog?.Cancel();
                _timePickerDialog?.Dispose();
            }
        }

        /// <summary>
        /// Applies a Forms color to one TextView color slot while keeping that slot's original
        /// ColorStateList, so the default color can restore it.
        /// </summary>
        private class TextColorSwitcher
        {
            /// <summary>
            /// There are two states, in order: enabled, then not enabled (the negated attribute);
            /// the color arrays built below must follow this order.
            /// </summary>
            private static readonly int[][] ColorStates =
            {
                new[] { global::Android.Resource.Attribute.StateEnabled },
                new[] { -global::Android.Resource.Attribute.StateEnabled }
            };

            private readonly ColorStateList _defaultTextColors;
            private readonly bool _useLegacyColorManagement;
            private Xamarin.Forms.Color _currentTextColor;

            public TextColorSwitcher(ColorStateList textColors, bool useLegacyColorManagement = true)
            {
                _defaultTextColors = textColors;
                _useLegacyColorManagement = useLegacyColorManagement;
            }

            public void UpdateTextColor(global::Android.Widget.TextView control, Xamarin.Forms.Color color, Action<ColorStateList> setColor = null)
            {
                // A repeated call with the same color does nothing, so UpdatePicker can reapply
                // colors on every relevant property change.
                if (color == _currentTextColor)
                {
                    return;
                }

                if (setColor == null)
                {
                    setColor = control.SetTextColor;
                }

                _currentTextColor = color;

                // If the Forms color is the default color, then just use the system default; otherwise use the color

                if (color.IsDefault)
                {
                    // Restores the list captured in the constructor rather than a fixed color.
                    setColor(_defaultTextColors);
                }
                else
                {
                    // Both switchers in this renderer use the constructor default, so this is the
                    // branch they take.
                    if (_useLegacyColorManagement)
                    {
                        // We enable the ColorState that appears to be used when the element is enabled, and set its color to the forms text color
                        // The other color state is set to whatever the current color is for disabled elements

                        int disabled = _defaultTextColors.GetColorForState(ColorStates[1], color.ToAndroid());
                        setColor(new ColorStateList(ColorStates, new[] { color.ToAndroid().ToArgb(), disabled }));
                    }
                    else
                    {
                        var colorInt = color.ToAndroid().ToArgb();
                        // Without legacy handling, the same color is used whether or not the
                        // control is enabled.
                        setColor(new ColorStateList(ColorStates, new[] { colorInt, colorInt }));
                    }
                }
            }
        }
    }
}
