/*
 * Base layout for one question on a form. Load stores the question and its answer, makes the
 * answer the binding context, and then builds rows in a fixed order: header, links, image, the
 * subclass's entry field, validation label, secondary question and lookup, followed by
 * settings-driven layout and bindings. Subclasses supply the entry field and a reset step, and
 * they report edits through SaveAnswer, SaveAnswer2 or SaveAnswerAddress. Each of these builds new
 * answer data, and InternalSaveAnswer either rejects it with an alert when forced validations fail
 * or publishes it as an AnswerUpdateAttempted event instead of writing the answer itself. A
 * ShouldRefreshAnswerUIEvent for this answer's path refreshes the secondary entry and calls the
 * subclass reset, while bindings added through AddBinding are tracked per view so Dispose can
 * remove them together with handlers and children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CSharpFunctionalExtensions;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using velterio.Common.UI.Effects.BorderedEditor;
using velterio.Common.UI.Services;
using velterio.Events;
using velterio.ViewModels.Base;
using velterio.Extensions;
using valdeLio.Validations;
using sysaVia.Files;
using sysaVia.UI.Lookup;
using Xamarin.Essentials;
using xf = Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public abstract class QuestionCellBase : xf.StackLayout, IDisposable
    {
        protected const double DefaultEntryHeight = 34;
        private const float DefaultBorderWidth = 1;

        /// <summary>
        /// Created per cell in the constructor; it decides both whether the settings carry
        /// validations and whether given data passes them.
        /// </summary>
        private readonly ValidationService _validationService;
        private readonly IColorAccessor _colorAccessor;

        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Records, for each view, every property bound through AddBinding so RemoveBindings can
        /// undo each one at Dispose.
        /// </summary>
        private readonly Dictionary<xf.View, List<xf.BindableProperty>> _bindings = new Dictionary<xf.View, List<xf.BindableProperty>>();

        /// <summary>
        /// Null until Load and again after Dispose; ResetAnswer and the save methods check it so
        /// events arriving outside that window do nothing.
        /// </summary>
        protected Answer _answer;
        protected sysaVia.Forms.Question _question;

        /// <summary>
        /// Created in SetFirstRow only when the matching setting is on; no tap handling is attached
        /// in this class.
        /// </summary>
        protected xf.Image _expandCollaspeImage;
        protected velterio.LabeledCheckBox _checkBoxAll;
        protected xf.Label _questionLabel;

        /// <summary>
        /// Called by ResetAnswer after the secondary entry has been refreshed; it should reload the
        /// subclass's own control from _answer.
        /// </summary>
        protected abstract void SpecificResetAnswer();

        /// <summary>
        /// Called from Load after the header, link and image rows exist, so the field appears below
        /// them; isReadOnly is the value passed to Load.
        /// </summary>
        protected abstract void AddDataEntryField(bool isReadOnly);

        /// <summary>
        /// Italic red message under the entry; it is added to Children only when the question's
        /// settings have validations.
        /// </summary>
        xf.Label _validationLabel = new xf.Label {
            TextColor = xf.Color.Red,
            Margin = 2,
            FontAttributes = xf.FontAttributes.Italic,
            FontSize = xf.Device.GetNamedSize(xf.NamedSize.Small, typeof(xf.Label)),
        };

        public QuestionCellBase(IEventAggregator eventAggregator, IColorAccessor colorAccessor)
        {
            _eventAggregator = eventAggregator;
            _colorAccessor = colorAccessor;
            _validationService = new ValidationService(new ValidationComposer());

            // Subscribes at construction, before Load has set _answer, which is why ResetAnswer
            // tolerates a null answer; Dispose unsubscribes.
            _eventAggregator
                .GetEvent<ShouldRefreshAnswerUIEvent>()
                .Subscribe(ResetAnswer);
        }

        protected void AddBinding(xf.View view, xf.BindableProperty binding, string path) => AddBinding(view, binding, path, null);
        /// <summary>
        /// Binds a property of the view to a path on its binding context; if that view and property
        /// were bound before, the old binding is removed first, so a repeat call replaces rather
        /// than stacks.
        /// </summary>
        protected void AddBinding(xf.View view, xf.BindableProperty binding, string path, xf.IValueConverter converter)
        {
            // A view seen for the first time gets a new empty list of bound properties.
            var overridesView = _bindings.Keys.FirstOrDefault(x => x == view);

            if (overridesView == null) {
                overridesView = view;
                var bindingList = new List<xf.BindableProperty>();
                _bindings.Add(overridesView, bindingList);
            }

            var list = _bindings[overridesView];

            var overridesBinding = list.FirstOrDefault(x => x == binding);
            if (overridesBinding != null) {
                overridesView.RemoveBinding(overridesBinding);
            }

            list.Add(binding);

            if (converter == null)
            {
                xf.BindableObjectExtensions.SetBinding(view, binding, path);
            }
            else
            {
                xf.BindableObjectExtensions.SetBinding(view, binding, path, converter: converter);
            }
        }

        protected sysaVia.Forms.QuestionSettings Settings => _question.Settings;
        /// <summary>
        /// Finds the page holding this cell and takes the navigation service from its view model;
        /// null when the page's binding context is not a ViewModelBase.
        /// </summary>
        protected INavigationService NavigationService => (this.GetPage().BindingContext as ViewModelBase)?.NavigationService;

        /// <summary>
        /// hasAnswered only picks the starting colour; a caller that wants the colour to follow the
        /// answer binds BorderColorProperty afterwards, as EditorCellBase does.
        /// </summary>
        protected void AddBorder(xf.Element element, bool hasAnswered = false)
        {
            element.Effects.Add(new BorderedElementEffect());
            element.SetValue(BorderedElementEffect.BorderSizeProperty, DefaultBorderWidth);

            var borderColor = hasAnswered
                ? velterio.App.Layouts.AnsweredBorderColor
                : velterio.App.Layouts.UnAnsweredBorderColor;
            
            element.SetValue(BorderedElementEffect.BorderColorProperty, borderColor);
        }

        /// <summary>
        /// Must follow Load, because _answer is used here without a null check; handlers and
        /// subscriptions are detached before references and children are cleared.
        /// </summary>
        public virtual void Dispose()
        {
            // Removing a handler that AddValidations never attached has no effect.
            _answer.PropertyChanged -= OnDataChanged;

            _eventAggregator?.GetEvent<ShouldRefreshAnswerUIEvent>().Unsubscribe(ResetAnswer);

            this.RemoveBinding(IsVisibleProperty);
            this.RemoveBinding(BackgroundColorProperty);
            
            if(_answer2Entry != null)
            {
                _answer2Entry.TextChanged -= Answer2Changed;
                _answer2Entry = null;
            }
            
            if (_questionLabel != null)
            {
                _questionLabel.GestureRecognizers.Clear();
                _questionLabel = null;
            }

            _validationLabel = null;

            // RemoveBindings also nulls the binding context of each tracked view, including this
            // cell when it bound its own properties.
            RemoveBindings();
            BindingContext = null;
            
            this._answer = null;
            this._question = null;
            Children.Clear();
        }

        /// <summary>
        /// Set only when AddSecondaryQuestion builds the secondary question row; otherwise
        /// ResetAnswer and Dispose skip it.
        /// </summary>
        private xf.Entry _answer2Entry;

        private void Answer2Changed(object sender, xf.TextChangedEventArgs e)
        {
            SaveAnswer2(_answer2Entry.Text);
        }

        /// <summary>
        /// Expected once per cell: the call order here is the order of the rows, and every step
        /// after it reads Settings, which needs _question to be set; SetGeneralUIProperties also
        /// restyles the label made in SetFirstRow.
        /// </summary>
        public void Load(sysaVia.Forms.Question question, Answer answer, bool isReadOnly)
        {
            this._answer = answer;
            this._question = question;

            // Binding paths such as IsComplete and IsVisible used below resolve against the
            // answer.
            this.BindingContext = this._answer;

            SetFirstRow();
            DisplayLinks();
            DisplayImage();
            AddDataEntryField(isReadOnly);
            AddValidations();
            AddSecondaryQuestion();
            AddLookup();

            SetGeneralUIProperties();
        }

        private string _validationMessage;

        /// <summary>
        /// Setting a message also shows the label when the text is not blank and hides it
        /// otherwise.
        /// </summary>
        public string ValidationMessage {
            get => _validationMessage;
            set {
                this._validationMessage = value;
                _validationLabel.Text = value;
                _validationLabel.IsVisible = !string.IsNullOrWhiteSpace(value);
            }
        }

        /// <summary>
        /// With no validations configured, the label is never added and no change handler is
        /// attached.
        /// </summary>
        private void AddValidations()
        {
            if (!_validationService.HasValidations(this.Settings)) return;

            // Validates the loaded data once, so an answer that is already complete shows its
            // message straight away.
            RunValidations(_answer.Data);
            _answer.PropertyChanged += OnDataChanged;
            Children.Add(_validationLabel);
        }

        private void OnDataChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Answer.Data)) return;
            RunValidations(_answer.Data);
        }

        /// <summary>
        /// Incomplete data hides the message without validating; complete data shows the failure
        /// text or clears the message on success.
        /// </summary>
        private void RunValidations(AnswerData data)
        {
            if (!data.IsComplete) {
                _validationLabel.Text = "";
                _validationLabel.IsVisible = false;
                return;
            }

            
            _validationService
                .ValidateAnswer(Settings, data)
                .Tap(() => { ValidationMessage = ""; })
                .TapError(x => { ValidationMessage = x; });
        }

        /// <summary>
        /// Acts only on a refresh for this cell's own answer path; refreshes for other paths, or
        /// those that arrive before Load or after Dispose, are ignored.
        /// </summary>
        private void ResetAnswer(AnswerPath path)
        {
            if (_answer == null) return;
            if (path != _answer.Path) return;

            if (_answer2Entry != null) {
                _answer2Entry.Text = _answer.Data.Text2;
            }

            SpecificResetAnswer();
        }

        /// <summary>
        /// Empty text is dropped when the stored text is also null or empty, so clearing an empty
        /// field publishes nothing; for example, with stored "abc" and new "", the update still
        /// goes ahead.
        /// </summary>
        protected void SaveAnswer(string text)
        {
            if (_answer == null) {
                return;
            }

            if (string.IsNullOrEmpty(text))
            {
                if (string.IsNullOrEmpty(_answer?.Data.Text))
                {
                    return;
                }
            }

            var data = AnswerData.UpdateText(text, _answer.Data);
            
            InternalSaveAnswer(data);
        }

        /// <summary>
        /// Applies the same empty-to-empty rule as SaveAnswer, but to the secondary text.
        /// </summary>
        protected void SaveAnswer2(string text2)
        {
            if (_answer == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(text2))
            {
                if (string.IsNullOrEmpty(_answer?.Data.Text2))
                {
                    return;
                }
            }

            var data = AnswerData.UpdateText2(text2, _answer.Data);

            InternalSaveAnswer(data);
        }

        /// <summary>
        /// Unlike the text saves, an address is passed on even when both values are empty.
        /// </summary>
        protected void SaveAnswerAddress(string text, string geo)
        {
            if (_answer == null) {
                return;
            }

            var data = AnswerData.UpdateAddress(text, geo, _answer.Data);
            InternalSaveAnswer(data);
        }

        /// <summary>
        /// Does not assign _answer.Data; the path and new data are published as an
        /// AnswerUpdateAttempted event, so any change to the answer comes from whatever handles
        /// that event.
        /// </summary>
        protected void InternalSaveAnswer(AnswerData data)
        {
            if (_answer == null || data == _answer.Data) {
                return;
            }

            // A failure shows its error text in an alert and publishes nothing; the edited control
            // keeps the rejected text.
            var validationResult = RunForcedValidations(data);
            if(validationResult.IsFailure)
            {
                xf.Application.Current.MainPage.DisplayAlert("Invalid Answer", validationResult.Error, "Okay");
                return;
            }

            _eventAggregator.GetEvent<velterio.Events.AnswerUpdateAttempted>().Publish((_answer.Path, data));
        }

        /// <summary>
        /// Forced checks apply only when the settings both force validations and define some;
        /// otherwise every edit is published, even one that the displayed validation would flag.
        /// </summary>
        private Result RunForcedValidations(AnswerData data)
        {
            if (! Settings.AreValidationsForced) return Result.Success();
            if (!_validationService.HasValidations(Settings)) return Result.Success(); 

            return _validationService.ValidateAnswer(Settings, data);
        }

        /// <summary>
        /// Read by Load after all rows are built, since it may restyle the question label.
        /// </summary>
        private void SetGeneralUIProperties()
        {
            Spacing = 0;
            Padding = 3;
            VerticalOptions = xf.LayoutOptions.Center;

            SetBackgroundColor();

            Orientation = xf.StackOrientation.Vertical;
            // Hidden questions stay hidden; the others bind IsVisible to the answer so visibility
            // can change at run time.
            if (Settings.IsHidden) {
                IsVisible = false;
            } else {
                AddBinding(this, IsVisibleProperty, "IsVisible");
            }

            // Read-only, non-calculated questions are shown as a bold, centred heading on a
            // transparent background; SetBackgroundColor skips its binding in the same case, so
            // this colour stays.
            if (Settings.ReadOnly && !Settings.IsCalculated) {
                _questionLabel.FontAttributes = xf.FontAttributes.Bold;
                BackgroundColor = xf.Color.Transparent;
                _questionLabel.HorizontalOptions = xf.LayoutOptions.CenterAndExpand;
            }
        }

        /// <summary>
        /// In every other case, the background follows the answer's IsComplete through the
        /// converter.
        /// </summary>
        private void SetBackgroundColor()
        {
            if (Settings.ReadOnly && !Settings.IsCalculated) {
                return;
            }

            AddBinding(
                this,
                BackgroundColorProperty, 
                nameof(Answer.IsComplete), 
                new BoolToBackgroundColorConverter()
            );
        }

        /// <summary>
        /// Header grid: column 0 takes the remaining width and holds a row of collapse image,
        /// required star and question text, with an optional brief below it; column 1 holds the
        /// optional check-all box and column 2 the optional info button, both sized to their
        /// content.
        /// </summary>
        private void SetFirstRow()
        {
            xf.Grid grid = new xf.Grid {
                ColumnSpacing = 0,
                HorizontalOptions = xf.LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new xf.ColumnDefinition {Width = new xf.GridLength(1, xf.GridUnitType.Star)},
                    new xf.ColumnDefinition {Width = xf.GridLength.Auto},
                    new xf.ColumnDefinition {Width = xf.GridLength.Auto},
                },
            };

            var stackLayout = new xf.StackLayout {
                Spacing = 0,
                Padding = 3
            };
            grid.Children.Add(stackLayout, 0, 0);

            //left top to right top
            var stackLayout1 = new xf.StackLayout {
                Orientation = xf.StackOrientation.Horizontal, 
                VerticalOptions = xf.LayoutOptions.FillAndExpand,
                Spacing = 1, 
                Padding = 0
            };
            stackLayout.Children.Add(stackLayout1);

            if (!string.IsNullOrWhiteSpace(_question.Brief))
            {
                var questionBriefLabel = new xf.Label
                {
                    TextColor = velterio.App.Layouts.QuestionBriefColor,
                    Margin = 2,
                    FontAttributes = xf.FontAttributes.Italic,
                    FontSize = xf.Device.GetNamedSize(xf.NamedSize.Small, typeof(xf.Label)),
                    Text = _question.Brief,
                };

                stackLayout.Children.Add(questionBriefLabel);
            }

            if (Settings.HasMinimiseButton)
            {
                _expandCollaspeImage = velterio.App.Images.GetDismissImage();

                stackLayout1.Children.Add(_expandCollaspeImage);
            }

            if (Settings.IsRequired) {
                stackLayout1.Children.Add(new xf.Label {
                    VerticalOptions = xf.LayoutOptions.Start,
                    TextColor = xf.Color.Red,
                    FontSize = xf.Device.GetNamedSize(xf.NamedSize.Small, typeof(xf.Label)),
                    Text = " *",
                });
            }

            // Kept in a field because SetGeneralUIProperties restyles it and Dispose clears its
            // gestures.
            _questionLabel = new xf.Label
            {
                VerticalOptions = xf.LayoutOptions.Center,
                HorizontalOptions = xf.LayoutOptions.Start,
                FontSize = xf.Device.GetNamedSize(xf.NamedSize.Medium, typeof(xf.Label)),
                TextColor = velterio.App.Layouts.QuestionTextColor,
                LineBreakMode = xf.LineBreakMode.WordWrap,
                Text = _question.QuestionText,
            };

            stackLayout1.Children.Add(_questionLabel);

            if (Settings.HasCheckAllButton) {
                // Exposed to subclasses; this class places the box but gives it no behaviour.
                _checkBoxAll = new velterio.LabeledCheckBox("All", 9, -999, "");
                _checkBoxAll.VerticalOptions = xf.LayoutOptions.CenterAndExpand;
                _checkBoxAll.HorizontalOptions = xf.LayoutOptions.EndAndExpand;
                grid.Children.Add(_checkBoxAll, 1, 0);
            }

            // The info button appears only when there are details, and a tap shows them in an
            // alert.
            if (!string.IsNullOrWhiteSpace(_question.Details))
            {
                var infoButton = velterio.App.Images.GetInfoButton();
                infoButton.VerticalOptions = xf.LayoutOptions.Start;
                grid.Children.Add(infoButton, 2, 0);
                infoButton.GestureRecognizers.Add(new xf.TapGestureRecognizer
                {
                    Command = new xf.Command(() => {
                        xf.Application.Current.MainPage.DisplayAlert("Details", _question.Details, "Okay");
                    })
                });
            }

            Children.Add(grid);
        }

        /// <summary>
        /// The image row is added only when the question has image bytes and the setting does not
        /// hide it.
        /// </summary>
        void DisplayImage()
        {
            if (_question.Image != null && !Settings.IsImageHidden)
            {
                var imageContent = new xf.Image {
                    HorizontalOptions = xf.LayoutOptions.Center,
                    VerticalOptions = xf.LayoutOptions.CenterAndExpand,
                    Source = xf.ImageSource.FromStream(() => {
                            var streamAsync = new System.IO.MemoryStream(_question.Image);
                            streamAsync.Position = 0;
                            return streamAsync;
                        }
                    ),
                };

                imageContent.GestureRecognizers.Add(new xf.TapGestureRecognizer
                {
                    Command = new xf.Command(() => {
                        System.Console.WriteLine($"imageContent.Width: {imageContent.Width}");
                        System.Console.WriteLine($"imageContent.Height: {imageContent.Height}");

                        // A tap toggles between natural size (both requests -1) and full cell
                        // width with the height scaled to keep the aspect ratio; for example, a
                        // cell width of 360 and an image of 120x80 gives 360x240.
                        if (imageContent.WidthRequest == -1)
                        {
                            imageContent.HeightRequest = (this.Width * imageContent.Height) / imageContent.Width;
                            imageContent.WidthRequest = this.Width;
                        }
                        else
                        {
                            imageContent.HeightRequest = -1;
                            imageContent.WidthRequest = -1;
                        }
                    })
                });

                Children.Add(imageContent);
            }
        }

        /// <summary>
        /// Each configured link becomes a blue label that opens its URL when tapped; with no links,
        /// nothing is added.
        /// </summary>
        private void DisplayLinks()
        {
            var settings = Settings;
            foreach (var link in settings.UrlLinks)
            {
                // Each label's command captures its own url and label.
                var url = link.Url;
                var linkLabel = link.AlternateText;
                var labelOfLink = new xf.Label {
                    Text = linkLabel,
                    FontSize = xf.Device.GetNamedSize(xf.NamedSize.Medium, typeof(xf.Label)),
                    TextColor = xf.Color.Blue
                };

                labelOfLink.GestureRecognizers.Add(new xf.TapGestureRecognizer
                {
                    Command = new xf.Command(() => {
                        // A URL that the Uri constructor rejects throws inside the tap and is
                        // reported through the alert helper instead of escaping the command.
                        try
                        {
                            Launcher.OpenAsync(new Uri(url));
                        }
                        catch (Exception)
                        {
                            velterio.Strings.UnableToOpenWebsiteAlert();
                        }
                    })
                });

                Children.Add(labelOfLink);
            }

        }

        /// <summary>
        /// The lookup row is added only for a non-blank LookupUrl that parses as an absolute URI;
        /// blank or relative values add nothing.
        /// </summary>
        private void AddLookup()
        {
            var settings = Settings;
            if (string.IsNullOrWhiteSpace(settings.LookupUrl))
            {
                return;
            }

            //Check if it is not a valid URL
            if (!Uri.TryCreate(settings.LookupUrl, UriKind.Absolute, out var uriLink))
            {
                return;
            }

            // The view model comes from the app container and is given the URL and this cell's
            // answer, so lookups work against the same answer object.
            var viewModel = App.Resolve<LookupAppService>();
            viewModel.Initialise(settings.LookupUrl, _answer);
            var view = new LookupView
            {
                BindingContext = viewModel
            };
            Children.Add(view);
        }

        /// <summary>
        /// Shown only when there is secondary question text and the setting does not hide it.
        /// </summary>
        private void AddSecondaryQuestion()
        {
            if (string.IsNullOrWhiteSpace(_question.Question2Text) || Settings.IsSubQuestionHidden) return;

            var questionLabel = new xf.Label()
            {
                FontSize = xf.Device.GetNamedSize(xf.NamedSize.Medium, typeof(xf.Label)),
                TextColor = velterio.App.Layouts.QuestionTextColor
            };
            questionLabel.Text = _question.Question2Text;
            Children.Add(questionLabel);

            var answerEntry = new xf.Entry {
                TextColor = velterio.App.Layouts.AnswerTextColor
            };

            // Stored in a field so ResetAnswer can refresh its text and Dispose can detach its
            // handler.
            this._answer2Entry = answerEntry;

            if (Settings.IsPassword2)
            {
                _answer2Entry.IsPassword = true;
            }

            _answer2Entry.Text = _answer.Data.Text2;
            // AddBorder is called without hasAnswered, so the border starts in the unanswered
            // colour and, unlike the editor cells, is never bound to completeness.
            AddBorder(_answer2Entry);
            Children.Add(_answer2Entry);

            // Attached after the initial text is set, so seeding Text2 does not trigger a save.
            _answer2Entry.TextChanged += Answer2Changed;
        }

        /// <summary>
        /// Undoes every binding recorded by AddBinding, nulls each tracked view's binding context
        /// and then forgets them all; Dispose calls it.
        /// </summary>
        private void RemoveBindings()
        {
            foreach (var kvp in _bindings) {
                var overridesView = kvp.Key;
                foreach (var binding in _bindings[overridesView]) {
                    overridesView.RemoveBinding(binding);
                }

                overridesView.BindingContext = null;
            }

            _bindings.Clear();
        }
    }
}
