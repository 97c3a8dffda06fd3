/*
 * Holds the app's day and night color schemes and exposes the active one as color properties that
 * pages bind to or read. The constructor builds both color tables, then applies the theme saved in
 * preferences, falling back to the day option. SetColourScheme copies each color from the chosen
 * table into its property through SetColor and GetColor, then records the scheme name, which saves
 * it. The Get* factory methods build fresh layouts that take the current colors at the moment they
 * are called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace velterio
{
    /// <summary>
    /// Only ToolbarColor and BackgroundColor raise PropertyChanged; the other color properties are
    /// plain auto-properties.
    /// </summary>
    public class BaseLayouts : INotifyPropertyChanged
    {
        private const string NightOption = "Night";
        private const string DayOption = "Day (default)";

        /// <summary>
        /// Scheme names offered for selection, in display order: day first, then night.
        /// </summary>
        private readonly string[] _profileOptions;
        /// <summary>
        /// Keys match the color property names exactly, because SetColor looks colors up by nameof
        /// the property. Both tables share the same eleven keys.
        /// </summary>
        private readonly Dictionary<string, Color> _dayColors;
        private readonly Dictionary<string, Color> _nightColors;
        private const string ThemeKey = "theme";
        private string _currentProfile;

        public BaseLayouts()
        {
            // The tables must exist before SetColourScheme runs below, since GetColor reads them.
            _profileOptions = new[] { DayOption, NightOption };

            _dayColors = new Dictionary<string, Color>()
            {
                {"ToolbarColor", Color.FromHex("#FFEE00")},
                {"BackgroundColor", Color.FromHex("#CACACA")},
                {"SeperatorLineColor", Color.FromHex("#FFFFFF")},
                {"UnAnsweredBackgroundColor", Color.FromHex("#EEEEEE")},
                {"UnAnsweredBorderColor", Color.FromHex("#676b65")},
                {"AnsweredBackgroundColor", Color.FromHex("#CACCC9")},
                {"AnsweredBorderColor", Color.FromHex("#555555")},
                {"AnswerTextColor", Color.Black},
                {"QuestionTextColor", Color.Black},
                {"QuestionBriefColor", Color.FromHex("#404040")},
                {"FormDetailsBackgroundColor", Color.FromRgba(0,0,0, 0.5)}
            };

            _nightColors = new Dictionary<string, Color>()
            {
                {"ToolbarColor", Color.FromHex("#FFEE00")},
                {"BackgroundColor", Color.FromRgb(.6, .59, .57)},
                {"SeperatorLineColor", Color.FromHex("#565656")},
                {"UnAnsweredBackgroundColor", Color.FromHex("#D8D8D8")},
                {"UnAnsweredBorderColor", Color.FromHex("#5b5f59")},
                {"AnsweredBackgroundColor", Color.FromHex("#9B9B9B")},
                {"AnsweredBorderColor", Color.FromHex("#333333")},
                {"AnswerTextColor", Color.Black},
                {"QuestionTextColor", Color.Black},
                {"QuestionBriefColor", Color.Black},
                {"FormDetailsBackgroundColor", Color.FromRgba(0,0,0, 0.3)}
            };

            // With no saved theme this yields the day option. Because _currentProfile is still
            // null, the call below writes the loaded value back to preferences.
            var theme = Preferences.Get(ThemeKey, DayOption);
            SetColourScheme(theme);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Seventy percent of the screen width, e.g. 400 gives 280.
        /// </summary>
        public double SearchBarWidth => App.DisplayScreenWidth * .7;

        public string[] ProfileOptions => _profileOptions;

        private Color _toolbarColor;
        public Color ToolbarColor
        {
            get => _toolbarColor;
            set
            {
                _toolbarColor = value;
                RaisePropertyChanged(nameof(ToolbarColor));
            }
        }

        private Color _backgroundColor;
        public Color BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                RaisePropertyChanged(nameof(BackgroundColor));
            }
        }
        public Color SeperatorLineColor { get; set; }
        public Color UnAnsweredBackgroundColor { get; set; }
        public Color AnsweredBackgroundColor { get; set; }
        public Color UnAnsweredBorderColor { get; set; }
        public Color AnsweredBorderColor { get; set; }
        public Color AnswerTextColor { get; set; }
        public Color QuestionTextColor { get; set; }
        public Color QuestionBriefColor { get; set; }
        public Color FormDetailsBackgroundColor { get; set; }

        /// <summary>
        /// Setting the same name again skips the preferences write.
        /// </summary>
        private string CurrentProfile
        {
            get => _currentProfile;
            set
            {
                if (string.Equals(_currentProfile, value))
                    return;

                _currentProfile = value;
                Preferences.Set(ThemeKey, value);
            }
        }

        /// <summary>
        /// Any name other than the night option picks the day colors, yet that name is still stored
        /// and persisted as the current profile. Colors are applied before the profile is saved.
        /// </summary>
        public void SetColourScheme(string schemeName)
        {
            SetColor(x => ToolbarColor = x, nameof(ToolbarColor), schemeName);
            SetColor(x => BackgroundColor = x, nameof(BackgroundColor), schemeName);
            SetColor(x => SeperatorLineColor = x, nameof(SeperatorLineColor), schemeName);
            SetColor(x => AnsweredBackgroundColor = x, nameof(AnsweredBackgroundColor), schemeName);
            SetColor(x => AnsweredBorderColor = x, nameof(AnsweredBorderColor), schemeName);
            SetColor(x => UnAnsweredBackgroundColor = x, nameof(UnAnsweredBackgroundColor), schemeName);
            SetColor(x => UnAnsweredBorderColor = x, nameof(UnAnsweredBorderColor), schemeName);
            SetColor(x => AnswerTextColor = x, nameof(AnswerTextColor), schemeName);
            SetColor(x => QuestionTextColor = x, nameof(QuestionTextColor), schemeName);
            SetColor(x => QuestionBriefColor = x, nameof(QuestionBriefColor), schemeName);
            SetColor(x => FormDetailsBackgroundColor = x, nameof(FormDetailsBackgroundColor), schemeName);

            CurrentProfile = schemeName;
        }

        /// <summary>
        /// Each call builds a new layout colored with the toolbar color at that moment; a later
        /// scheme change does not recolor layouts already built.
        /// </summary>
        public StackLayout GetNavToolbar()
        {
            return new StackLayout
            {
                BackgroundColor = ToolbarColor,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 15
            };
        }

        public StackLayout GetSpacingBar()
        {
            return new StackLayout
            {
                Padding = (Thickness)Application.Current.Resources["iosThickness"],
                Spacing = 0,
                BackgroundColor = ToolbarColor,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
        }

        public StackLayout GetInfoToolbar()
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = ToolbarColor,
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 0
            };
        }

        public StackLayout GetSearchToolbar()
        {
            // Unlike the other toolbars, no background color is set here.
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 0
            };
        }

        public RelativeLayout GetBackgroundColorLayout()
        {
            return new RelativeLayout
            {
                BackgroundColor = BackgroundColor
            };
        }

        public RelativeLayout GetFormPageBackgroundLayout()
        {
            // Uses the separator line color as the page background.
            return new RelativeLayout
            {
                BackgroundColor = SeperatorLineColor
            };
        }

        /// <summary>
        /// The setter delegate and the property name travel together, so each color property is
        /// written from the table entry of the same name.
        /// </summary>
        private void SetColor(Action<Color> setColor, string propertyName, string theme)
        {
            var colour = GetColor(theme, propertyName);
            setColor?.Invoke(colour);
        }

        private Color GetColor(string theme, string colorResourceName)
        {
            // The comparison is exact and case-sensitive. A color name missing from a table makes
            // the dictionary indexer throw KeyNotFoundException.
            return NightOption == theme ? _nightColors[colorResourceName] : _dayColors[colorResourceName];
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // The event is null when nothing has subscribed, so the conditional invoke does
            // nothing in that case.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
