/*
 * Question cell for photo, sketch or signature answers: a thumbnail, a capture button and a delete
 * image in one row. A tap on the button opens SketchPage with a TaskCompletionSource and waits for
 * that page to complete it with a SketchInfo, which is then saved unless it is NoChanges. Gallery
 * mode shows the image from the stored path in Data.Text and adds a path label; otherwise the
 * thumbnail comes from the stored bytes. Read-only cells show everything but attach no tap or
 * click handlers.
 */
using velterio.Common.Models;
using velterio.Common.UI.Converters;
using velterio.Common.UI.Services;
using velterio.ViewModels.Base;
using Prism.Events;
using sysaVia.Files;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class SketchCell : QuestionCellBase
    {
        private Button _photoButton;
        private Image _deleteImage;
        private Image _thumbnail;
        private Label _label;

        /// <summary>
        /// Set from the question type in AddDataEntryField and used both as the default button text
        /// and as the mode passed to the sketch page.
        /// </summary>
        private string _type;

        public SketchCell(IEventAggregator eventAggregator, IColorAccessor colorAccessor) : base(eventAggregator, colorAccessor)
        {
        }

        private void SaveAnswerImage(SketchInfo info)
        {
            var data = AnswerData.UpdateImage(info.Image, info.FilePath, info.Geo, _answer.Data);
            InternalSaveAnswer(data);
        }

        public override void Dispose()
        {
            // These are the only two handlers this cell attaches, and both are added only when the
            // cell is not read-only.
            _photoButton.Clicked -= OnPhotoButtonClicked;
            _deleteImage.GestureRecognizers.Clear();

            base.Dispose();
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            switch (Settings.Type)
            {
                // Signature and Sketch map to their own modes; every other type, including Photo,
                // falls through to Photo.
                case sysaVia.Forms.QuestionType.Signature:
                    _type = "Signature";
                    break;
                case sysaVia.Forms.QuestionType.Sketch:
                    _type = "Sketch";
                    break;
                default:
                    _type = "Photo";
                    break;
            }


            _photoButton = new Button
            {
                Text = string.IsNullOrWhiteSpace(Settings.ButtonText) ? _type : Settings.ButtonText,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = App.Images.standardIconSize
            };

            var buttonContainer = new StackLayout { Orientation = StackOrientation.Horizontal };

            _thumbnail = new Image
            {
                HeightRequest = Math.Max(60, App.Images.standardIconSize),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
            };

            _deleteImage = App.Images.GetDeleteImage();

            _deleteImage.HorizontalOptions = LayoutOptions.End;
            _deleteImage.BindingContext = _answer;
            // The delete image shows only while the answer is complete, so it appears once an
            // image has been saved.
            AddBinding(
                _deleteImage,
                IsVisibleProperty,
                nameof(_answer.IsComplete));

            _thumbnail.BindingContext = _answer;

            // In gallery mode Data.Text holds the file path and the thumbnail loads from it;
            // otherwise the image bytes in Data.Image are converted.
            if (Settings.ImageStoredInDeviceGallery)
            {
                AddBinding(
                   _thumbnail,
                   Image.SourceProperty,
                   $"{nameof(_answer.Data)}.{nameof(_answer.Data.Text)}",
                   converter: new ImageFromGalleryPathConverter());
            }
            else
            {
                AddBinding(
                    _thumbnail,
                    Image.SourceProperty,
                    $"{nameof(_answer.Data)}.{nameof(_answer.Data.Image)}",
                    converter: new ImageFromByteArrayConverter());
            }

            if (Settings.ImageStoredInDeviceGallery)
            {
                _label = new Label { TextColor = Color.Black, FontAttributes = FontAttributes.Italic };
                _label.BindingContext = _answer;
                AddBinding(
                    _label,
                    IsVisibleProperty,
                    $"Data.Text",
                    converter: new StringToBoolConverter());
                AddBinding(
                    _label,
                    Label.TextProperty,
                    $"Data.Text",
                    converter: new PrependFilePathConverter());
                // The path label is added to the cell before the button row, so it sits above the
                // row.
                Children.Add(_label);
            }

            
            buttonContainer.Children.Add(_thumbnail);
            buttonContainer.Children.Add(_photoButton);
            buttonContainer.Children.Add(_deleteImage);

            Children.Add(buttonContainer);

            // Read-only cells return here, so taps on the button and the delete image do nothing.
            if (isReadOnly) { return; }

            _deleteImage.GestureRecognizers
                .Add(new TapGestureRecognizer
                {
                    Command = new Command(async () =>
                    {
                        // Clearing happens only after the user confirms the delete alert; a
                        // refusal leaves the answer as it was.
                        if (await Strings.ConfirmDeleteAlert("this image", false))
                        {
                            InternalSaveAnswer(AnswerData.Empty);
                        }
                    })
                });

            _photoButton.Clicked += OnPhotoButtonClicked;
        }

        private async void OnPhotoButtonClicked(object sender, EventArgs e)
        {
            // The sketch page completes this source with its result, and the handler waits on it
            // after navigation returns.
            var tcs = new TaskCompletionSource<SketchInfo>();
            // The current text, bytes and geo are handed over so that the page can start from the
            // existing answer.
            var navigationData = new PhotoFormNavigationData(_type, tcs, Settings.ImageNotInDatabase, Settings.ImageStoredInDeviceGallery, Settings.MaxImageLength, _answer.Data.Text, _answer.Data.Image, _answer.Data.Geo);
            try
            {
                await NavigationService
                    .NavigateAsync(
                        "SketchPage",
                        NavigationParametersCreator.Create(navigationData));
            }
            catch(Exception)
            {
            }

            var result = await tcs.Task;

            // NoChanges means the page closed without a new image, so nothing is saved.
            if (result == SketchInfo.NoChanges) { return; }

            SaveAnswerImage(result);
            // When the image is kept out of the database, a change notification for Data is raised
            // by hand so that the bindings on Data.Text and Data.Image refresh the thumbnail and
            // label.
            if (Settings.ImageNotInDatabase)
            {
                _answer.OnPropertyChanged(nameof(_answer.Data));
            }
        }

        protected override void SpecificResetAnswer()
        {
            // Nothing to reset here, because the thumbnail, label and delete image are bound to
            // the answer and follow its data.
            return;
        }
    }
}
