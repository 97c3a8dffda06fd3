/*
 * Records a position from a DGPS receiver reached over Bluetooth. The row shows a map image, a GPS
 * label, and a play button and clear button that share the last column. The play button's
 * visibility is bound to the answer text through InverseStringToBoolConverter. Tapping play
 * connects if needed, then waits on a background thread for a reading with 30000 as the timeout
 * argument. It saves the formatted position or shows a timeout alert, stops the getter, and
 * restores the row.
 */
using System;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using velterio.Common.UI.Services;
using alveTo;
using sysaVia.Files;
using Prism.Events;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class BluetoothGeoCell : MapCellBase
    {
        readonly DgpsGetter _dgpsGetter;

        public BluetoothGeoCell(IEventAggregator eventAggregator, DgpsGetter dgpsGetter, IColorAccessor colorAccessor) : base(eventAggregator, colorAccessor)
        {
            _dgpsGetter = dgpsGetter;
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            var playButton = App.Images.GetPlayButton();
            playButton.BindingContext = _answer;
            // Because the play button is bound to the same text as the clear button's column, the
            // two are shown according to whether an answer exists.
            AddBinding(playButton, IsVisibleProperty, nameof(Answer.Data) + "." + nameof(AnswerData.Text), new InverseStringToBoolConverter());

            var clearButton = GetDeleteButton();

            var position = GetGPSLabel();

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
            horizontalLayout.Children.Add(position, 1, 0);
            // Both buttons sit in column 2. The clear button is added last, so it is drawn above
            // the play button in that cell.
            horizontalLayout.Children.Add(playButton, 2, 0);
            horizontalLayout.Children.Add(clearButton, 2, 0);


            Children.Add(horizontalLayout);

            var activityIndicator = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = false,
            };
            Children.Add(activityIndicator);



            // In read-only mode the controls are shown but no tap commands are attached.
            if (isReadOnly) return;

            var playButtonCommand = GetPlayButtonCommand(horizontalLayout, activityIndicator);
            playButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = playButtonCommand });
            clearButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = GetDeleteCommand() });
            var mapCommand = GetMapCommand();
            mapPageImage.GestureRecognizers.Add(new TapGestureRecognizer { Command = mapCommand });

        }

        Command GetPlayButtonCommand(Grid horizontalLayout, ActivityIndicator indicator)
        {
            return new Command(async () =>
            {
                // Start is skipped when the getter already reports a connection. A failed Start
                // shows its error and leaves the row untouched.
                var result = _dgpsGetter.IsConnected ? Result.Success() : await _dgpsGetter.Start();
                if (result.IsFailure)
                {
                    await App.Current.MainPage.DisplayAlert("Could Not Connect to Bluetooth Device", result.Error, "Okay");
                }
                else
                {
                    horizontalLayout.IsVisible = false;
                    indicator.IsVisible = true;
                    // Task.Run moves the call onto the thread pool, so the UI thread is not held
                    // while waiting for a reading.
                    var maybe = await Task.Run(() => _dgpsGetter.GetGeolocationOnTimeout(30000));
                    // An empty result leaves the answer unchanged and only shows the timeout
                    // alert.
                    if (maybe.HasValue)
                    {
                        SaveAnswer(maybe.Value.GetFormattedString());
                    }
                    else
                    {
                        Strings.DGPStimeoutAlert();
                    }

                    // Stop runs after both a saved reading and a timeout, before the row comes
                    // back and the indicator is hidden.
                    _dgpsGetter.Stop();
                    horizontalLayout.IsVisible = true;
                    indicator.IsVisible = false;
                }
            });
        }

        protected override void SpecificResetAnswer()
        {
        }
    }
}
