/*
 * Shows a location question as a row with a map icon, a text label and auto/delete buttons, and
 * stores the located position as text. For editable cells, the map icon and the label share one
 * map command, and the delete button uses the base delete command. The auto button runs a command
 * that hides the row behind a spinner while IGetGeoService fetches a position. When the answer is
 * empty and the setting is automatic, that command runs at once as the cell is built.
 */
using velterio.Common.UI.Services;
using Prism.Events;
using alveTo;
using Xamarin.Forms;
using Prism.Commands;
using CSharpFunctionalExtensions;
using sysaVia.Files;

namespace velterio.Views.QuestionCell
{
    public class GeoCell : MapCellBase
    {
        private readonly IGetGeoService _getGeoService;

        public GeoCell(IEventAggregator eventAggregator, IGetGeoService getGeoService, IColorAccessor colorAccessor)
            : base(eventAggregator, colorAccessor)
        {
            _getGeoService = getGeoService;
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            var autoButton = GetAutoLocationButton();
            var deleteButton = GetDeleteButton();
            var textlabel = GetGPSLabel();
            var mapImage = GetMapPageImage();

            var horizontalLayout = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Columns 0 and 2 size to their contents and the label in column 1 takes the rest. The
            // auto and delete buttons are both placed in column 2.
            horizontalLayout.ColumnDefinitions.Add(
                new ColumnDefinition() { Width = GridLength.Auto });
            horizontalLayout.ColumnDefinitions.Add(
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            horizontalLayout.ColumnDefinitions.Add(
                new ColumnDefinition() { Width = GridLength.Auto });

            horizontalLayout.Children.Add(mapImage, 0, 0);
            horizontalLayout.Children.Add(textlabel, 1, 0);
            if (Settings.HasAutoButton)
            {
                horizontalLayout.Children.Add(autoButton, 2, 0);
            }
            horizontalLayout.Children.Add(deleteButton, 2, 0);
            Children.Add(horizontalLayout);

            // IsRunning is set once here, so the spinner animates whenever the command makes it
            // visible.
            var indicator = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = false,
            };
            Children.Add(indicator);

            if (isReadOnly)
            {
                return;
            }

            deleteButton.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = GetDeleteCommand()
            });

            var autoButtonCommand = GetAutoButtonCommand(horizontalLayout, indicator);
            autoButton.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = autoButtonCommand
            });

            var mapCommand = GetMapCommand();
            mapImage.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = mapCommand
            });
            textlabel.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = mapCommand
            });

            // Only editable cells reach this point, so automatic locating never starts for a
            // read-only cell.
            if (_answer.Data == AnswerData.Empty && Settings.IsAutomatic)
            {
                autoButtonCommand.Execute(null);
            }
        }

        private Command GetAutoButtonCommand(Grid horizontalLayout, ActivityIndicator indicator)
        {
            return new Command(async () =>
            {
                string location = string.Empty;
                try
                {
                    horizontalLayout.IsVisible = false;
                    indicator.IsVisible = true;
                    var result = await _getGeoService.GetGeoAsync(true);

                    // Compensate turns a failure into a success carrying the error value. Location
                    // therefore holds either the formatted position with accuracy or the error
                    // text, and whichever it holds is saved.
                    location = result.Map(x => x.GetFormattedStringWithAccuracy()).Compensate(error => Result.Success(error)).Value;
                    SaveAnswer(location);
                }
                finally
                {
                    // The row and spinner are restored even if GetGeoAsync throws; location is
                    // then still empty, so the alert is shown.
                    indicator.IsVisible = false;
                    horizontalLayout.IsVisible = true;

                    if (string.IsNullOrEmpty(location) || location == "//Position was cancelled")
                    {
                        Strings.GPSErrorAlert();
                    }
                }
            });
        }

        protected override void SpecificResetAnswer()
        {
        }
    }
}
