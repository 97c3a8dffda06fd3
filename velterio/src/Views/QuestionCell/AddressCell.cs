/*
 * Builds an address question cell: a single row holds a map image, a free-text entry bound to the
 * answer's Data.Text, and the auto-location and clear buttons. The entry is created in the
 * constructor and saves its text whenever it loses focus, and Dispose removes that handler.
 * AddDataEntryField lays out the controls and, only when the cell is editable, attaches the tap
 * commands. The auto-location command swaps the row for a spinner, gets the device position, turns
 * it into an address and coordinate text, and saves both.
 */
using System;
using static velterio.App;
using velterio.Common.UI.Services;
using alveTo;
using Prism.Events;
using CSharpFunctionalExtensions;
using sysaVia.Files;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    //mapcell
    public class AddressCell : MapCellBase
    {
        readonly IGetGeoService _getGeoService;
        readonly IGeoAddressConverter _geoAddressConverter;
        readonly Entry _freeText;

        public AddressCell(IEventAggregator eventAggregator, IGetGeoService getGeoService, IGeoAddressConverter geoAddressConverter, IColorAccessor colorAccessor) : base(eventAggregator, colorAccessor)
        {
            _getGeoService = getGeoService;
            _geoAddressConverter = geoAddressConverter;
            // The entry is created here rather than in AddDataEntryField so that Dispose can
            // always unhook it. If the answer or its data is not yet set, its initial Text is
            // null.
            _freeText = GetAddressEntry();
        }

        public override void Dispose()
        {
            // Unhooks the Unfocused handler added in GetAddressEntry before the base class is
            // disposed.
            if (_freeText != null) _freeText.Unfocused -= SaveEvent;

            base.Dispose();
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            var autoButton = GetAutoLocationButton();
            var clearButton = GetDeleteButton();

            AddBorder(_freeText, false);
            var mapPageImage = GetMapPageImage();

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

            horizontalLayout.Children.Add(mapPageImage, 0, 0);
            horizontalLayout.Children.Add(_freeText, 1, 0);
            // The auto button and the clear button share the third column. The clear button is
            // added last, so it is drawn on top in that cell.
            if (Settings.HasAutoButton)
            {
                horizontalLayout.Children.Add(autoButton, 2, 0);
            }
            horizontalLayout.Children.Add(clearButton, 2, 0);

            Children.Add(horizontalLayout);

            // The indicator starts hidden but already running, so the auto command only has to
            // toggle IsVisible.
            var activityIndicator = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = true
            };
            Children.Add(activityIndicator);
            _freeText.BindingContext = _answer;
            AddBinding(_freeText, Entry.TextProperty, nameof(Answer.Data) + "." + nameof(AnswerData.Text));

            // A read-only cell disables the entry and returns before any tap command is attached.
            // Its buttons then do nothing, and automatic location never starts.
            _freeText.IsEnabled = !isReadOnly;
            if (isReadOnly) return;
            clearButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = GetDeleteCommand() });
            mapPageImage.GestureRecognizers.Add(new TapGestureRecognizer { Command = GetMapCommand() });
            var automaticLocationCommand = GetAutoCommand(horizontalLayout, activityIndicator);
            autoButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = automaticLocationCommand });
            // Location is filled in without a tap only when the answer still holds
            // AnswerData.Empty and the settings ask for automatic mode, so an existing answer is
            // never overwritten.
            if (_answer.Data == AnswerData.Empty && Settings.IsAutomatic)
            {
                automaticLocationCommand.Execute(null);
            }
        }

        Command GetAutoCommand(Grid horizontalLayout, ActivityIndicator ai)
        {
            return new Command(async () =>
            {
                // The finally block brings the row back and hides the spinner even if GetGeoAsync
                // or the address conversion throws.
                try
                {
                    horizontalLayout.IsVisible = false;
                    ai.IsVisible = true;

                    var geo = await _getGeoService.GetGeoAsync(true);
                    // Compensate turns a failure into a success that carries the error text, so
                    // reading .Value below never fails. If the position lookup fails, both
                    // location and coords hold that same error text. If only the address
                    // conversion fails, location holds its error while coords still holds the
                    // formatted position.
                    var location = await geo.Bind(x => _geoAddressConverter.GetAddressFromPosition(x))
                        .Compensate(error => Result.Success(error));
                    var coords = geo.Map(x => x.GetFormattedStringWithAccuracy())
                        .Compensate(error => Result.Success(error));

                    SaveAnswerAddress(location.Value, coords.Value);
                }
                finally
                {
                    horizontalLayout.IsVisible = true;
                    ai.IsVisible = false;
                }
            });
        }

        //entry
        Entry GetAddressEntry()
        {
            var freeText = new Entry
            {
                TextColor = Layouts.AnswerTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = Layouts.SearchBarWidth,

                Text = _answer?.Data?.Text
            };
            freeText.Unfocused += SaveEvent;
            return freeText;
        }

        /// <summary>
        /// Fires when the entry loses focus and saves whatever text it holds at that moment.
        /// </summary>
        void SaveEvent(object sender, FocusEventArgs e)
        {
            SaveAnswer(_freeText.Text);
        }

        protected override void SpecificResetAnswer()
        {
        }
    }
}
