/*
 * Base for question cells whose answer is a map location or address, with pieces that subclasses
 * assemble into their layout. The map command subscribes to a MessagingCenter reply keyed by the
 * answer's id, then publishes OpenMapRequested with the answer and question. When a
 * MapPageViewModel sends MapData back under that key, the handler unsubscribes itself and saves
 * either address plus geo or geo alone. The label and the paired auto and delete images all bind
 * to the answer's Data.Text.
 */
using velterio.ViewModels;
using velterio.Common.UI.Services;
using Prism.Events;
using sysaVia.Forms;
using System;
using Xamarin.Forms;
using sysaVia.Files;
using velterio.Events;
using velterio.Common;

namespace velterio.Views.QuestionCell
{
    public abstract class MapCellBase : QuestionCellBase
    {
        /// <summary>
        /// Holds the key of the last map subscription so Dispose can remove it; it keeps its
        /// initial value until the map command has run.
        /// </summary>
        private string _subscribeString = "error";

        public MapCellBase(IEventAggregator eventAggregator, IColorAccessor colorAccessor) : base(eventAggregator, colorAccessor)
        {
        }

        public override void Dispose()
        {
            MessagingCenter.Unsubscribe<MapPageViewModel, MapData>(this, _subscribeString);
            base.Dispose();
        }

        protected Command GetMapCommand()
        {
            return new Command(async () =>
            {
                // Stops here when the location permission check returns false, so no subscription
                // is made and no map is opened.
                if (!await Strings.CheckLocationPermissionAlert())
                {
                    return;
                }

                _subscribeString = _answer.Id.ToString();
                // Removing any earlier subscription under the same key first keeps repeated taps
                // from stacking several handlers that would each save the result.
                MessagingCenter.Unsubscribe<MapPageViewModel, MapData>(this, _subscribeString);
                MessagingCenter.Subscribe<MapPageViewModel, MapData>(
                    this,
                    _subscribeString,
                    (MapPageViewModel sender, MapData arg) =>
                    {
                        // The handler removes itself on its first reply, so each map opening saves
                        // at most one result.
                        MessagingCenter.Unsubscribe<MapPageViewModel, MapData>(this, _subscribeString);
                        // MapData.None means the map page came back without a location, and the
                        // stored answer is left as it was.
                        if (arg == MapData.None)
                        {
                            return;
                        }

                        // Only a BasicAddress question keeps the address text as well as the
                        // coordinates; every other type saves the geo value alone.
                        if (Settings.Type == QuestionType.BasicAddress)
                        {
                            SaveAnswerAddress(arg.Address, arg.Geo);
                        }
                        else
                        {
                            SaveAnswer(arg.Geo);
                        }
                    });

                // Publishing comes after subscribing so that a reply sent back from the map page
                // has a listener waiting.
                _eventAggregator
                   .GetEvent<OpenMapRequested>()
                   .Publish((_answer, _question));
            });
        }

        protected Image GetMapPageImage()
        {
            var img = new Image
            {
                Source = ImageSource.FromFile($"map.png"),

                HeightRequest = App.Images.standardIconSize,
                WidthRequest = App.Images.standardIconSize,

                HorizontalOptions = LayoutOptions.End
            };

            return img;
        }

        protected Label GetGPSLabel()
        {
            var label = new Label
            {
                TextColor = App.Layouts.AnswerTextColor,
                Margin = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "",
                VerticalOptions = LayoutOptions.Center
            };
            label.BindingContext = _answer;
            AddBinding(label, Label.TextProperty, "Data.Text");
            AddBorder(label, false);
            return label;
        }

        protected Image GetAutoLocationButton()
        {
            // The visibility converter here is the inverse of the one on the delete image, so the
            // same Data.Text drives the two images in opposite ways.
            var autoButton = App.Images.GetAutoButton();

            autoButton.BindingContext = _answer;
            AddBinding(autoButton, IsVisibleProperty, "Data.Text", converter: new InverseStringToBoolConverter());
            return autoButton;
        }

        protected Image GetDeleteButton()
        {
            var delete = App.Images.GetDeleteImage();

            delete.VerticalOptions = LayoutOptions.Start;
            delete.BindingContext = _answer;
            AddBinding(delete, IsVisibleProperty, "Data.Text", converter: new StringToBoolConverter());
            return delete;
        }

        protected Command GetDeleteCommand()
        {
            // Deleting stores AnswerData.Empty through InternalSaveAnswer, replacing the whole
            // answer rather than only its text.
            return new Command(() => InternalSaveAnswer(AnswerData.Empty));
        }
    }
}
