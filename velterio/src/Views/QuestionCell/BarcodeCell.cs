/*
 * Shows a scan button and a label bound to the answer's text. A click subscribes to a one-time
 * MessagingCenter message keyed by the answer Id and then navigates to the scanner page. When the
 * result message arrives, non-blank text is saved as the answer, and an absolute http or https
 * link is also opened.
 */
using System;
using System.Threading.Tasks;
using sysaVia.UI.Common;
using sysaVia.UI.Barcode;
using Prism.Events;
using sysaVia.Files;
using static velterio.App;
using velterio.Common.UI.Services;
using velterio.ViewModels.Base;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class BarcodeCell : QuestionCellBase
    {
        Button _scanButton;

        public BarcodeCell(IEventAggregator eventAggregator, IColorAccessor colorAccessor) : base(eventAggregator, colorAccessor)
        {
        }

        /// <summary>
        /// _scanButton is assigned only in AddDataEntryField, so Dispose relies on that method
        /// having run.
        /// </summary>
        public override void Dispose()
        {
            _scanButton.Clicked -= OnScanNow;
            base.Dispose();
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            _scanButton = new Button
            {
                Text = String.IsNullOrWhiteSpace(Settings.ButtonText) ? "Scan Barcode" : Settings.ButtonText,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = Images.standardIconSize
            };

            var barCodeResultLabel = new Label()
            {
                TextColor = Color.Black,
                BindingContext = _answer
            };


            // Visibility is bound to the same text through StringToBoolConverter, and the label's
            // Text is bound below.
            AddBinding(barCodeResultLabel, IsVisibleProperty, nameof(Answer.Data) + "." + nameof(AnswerData.Text), new StringToBoolConverter());
            AddBinding(barCodeResultLabel, Label.TextProperty, nameof(Answer.Data) + "." + nameof(AnswerData.Text));
            AddBorder(barCodeResultLabel, false);

            Children.Add(_scanButton);
            Children.Add(barCodeResultLabel);

            // A read-only cell still shows the button but never attaches the click handler.
            if (isReadOnly) return;
            _scanButton.Clicked += OnScanNow;
        }

        async void OnScanNow(object sender, EventArgs e)
        {
            // This await returns control to the caller before the subscription and navigation run.
            await Task.Delay(TimeSpan.FromMilliseconds(1));
            // The key includes the answer Id, so each cell reacts only to results for its own
            // answer. For example, Id 7 gives "Barcode: 7".
            var subscribeString = $"Barcode: {_answer.Id}";

            // The subscription is made before navigating so a result cannot arrive unheard. The
            // handler unsubscribes first, so even a blank result ends the wait.
            MessagingCenter.Subscribe<ScannerViewModel, string>(this, subscribeString, (a, arg) =>
            {
                MessagingCenter.Unsubscribe<ScannerViewModel, string>(this, subscribeString);

                if (string.IsNullOrWhiteSpace(arg)) return;

                SaveAnswer(arg);

                // The text is saved whatever it contains. Only absolute URIs with the http or
                // https scheme are opened as well.
                if (Uri.TryCreate(arg, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    UriHelper.OpenUri(arg);
                }
            });

            // The same key is passed to the scanner page through the navigation parameters.
            await NavigationService.NavigateAsync(
                "BarcodeScannerPage",
                NavigationParametersCreator.Create(subscribeString));
        }

        protected override void SpecificResetAnswer()
        {
        }
    }
}
