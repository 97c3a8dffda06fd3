/*
 * Shows one section's questions in a vertical cell, with an optional tappable header and underline
 * that collapse or expand them. Load does all the setup: it stores the section and adds the header
 * when the section is minimisable. It then fills the question stack from the question cell factory
 * and binds the cell to the section's data. AreQuestionsVisible is the one visibility state: the
 * arrow image, the underline and the question stack all follow it, and ToggleVisibility and the
 * tap gestures change it. Dispose removes bindings, empties the question stack and disposes each
 * collected child cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpFunctionalExtensions;
using static velterio.App;
using velterio.Helpers;
using sysaVia.Files;
using sysaVia.Forms;
using Xamarin.Forms;

namespace velterio.Views.ViewCells
{
    public class Cat1SubformCell : SubformCellBase, IExpandableCell
    {
        public Cat1SubformCell()
        {
        }


        public SectionBase Section { get; private set; }

        private DataSection _mainSection = null;
        /// <summary>
        /// Holds the question cells that implement IDisposable, collected in SetQuestionLayout so
        /// Dispose can release them.
        /// </summary>
        private readonly List<IDisposable> _disposableChildren = new List<IDisposable>();

        /// <summary>
        /// Starts true so questions show for sections that are not minimisable;
        /// AddMinimiseFunctionality overwrites it from HideContent.
        /// </summary>
        private bool _areQuestionsVisible = true;

        /// <summary>
        /// Null-conditional access makes this false before Load has set Section.
        /// </summary>
        public bool CanExpand => Section?.Settings?.IsMinimisable == true;

        public bool IsExpanded => AreQuestionsVisible;
        public bool AreQuestionsVisible
        {
            get => _areQuestionsVisible;
            set
            {
                _areQuestionsVisible = value;
                // Dispose sets _questionLayout to null, so the setter must not touch it after
                // that.
                if (_questionLayout is not null)
                    _questionLayout.IsVisible = value;
                // The arrow image and underline bind to this property with the cell as their
                // binding context, so they update from this notification.
                OnPropertyChanged();
            }
        }

        private StackLayout _questionLayout = new StackLayout()
        {
            Spacing = 5,
        };

        public void Load(SectionBase section, FileBase file, QuestionCellFactory questionCellFactory, SubCellFactory subCellFactory)
        {
            Spacing = 5;

            // The header is added to Children before SetQuestionLayout adds the question stack, so
            // it appears above the questions.
            Section = section;

            // Minimise functionality
            if (Section.Settings.IsMinimisable)
                AddMinimiseFunctionality();

            // Question layout
            SetQuestionLayout(section, file, questionCellFactory, subCellFactory);

            Maybe<DataSection> mainSectionResult = file.TryGetDataForSection(
            Section.Id);

            _mainSection = mainSectionResult.Value;
            // With the section's data as binding context, the IsVisible binding below reads the
            // DataSection's IsVisible.
            BindingContext = _mainSection;

            AddBinding(this, IsVisibleProperty, nameof(IsVisible));
        }

        public override void RefreshContent()
        {
            _questionLayout?.RefreshChildSubformCells();
        }

        public override void Dispose()
        {
            RemoveBindings();
            _questionLayout?.Children?.Clear();
            _questionLayout = null;

            foreach (var child in _disposableChildren)
            {
                child?.Dispose();
            }
            _disposableChildren.Clear();

            base.Dispose();
        }

        public void ToggleVisibility(bool? newValue = null)
        {
            // A null argument flips the current state. Passing the value already in effect returns
            // early and raises no change notification.
            var toggleTo = newValue ?? !AreQuestionsVisible;
            if (toggleTo == AreQuestionsVisible)
                return;

            AreQuestionsVisible = toggleTo;
        }

        private void AddMinimiseFunctionality()
        {
            // Add Toggle button esc. tap gesture
            var arrowImageLabelStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 4,
            };

            var arrowImage = new Image
            {
                HeightRequest = App.Images.arrowIconSize,
                BindingContext = this
            };

            AddBinding(
                arrowImage,
                Image.SourceProperty,
                nameof(AreQuestionsVisible),
                new ExpandCollaspeConverter(), BindingMode.OneWay);

            var nameLabel = new Label
            {
                Text = Section.Name,
                TextColor = Color.Black,
                FontSize = (double)Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };

            // Tapping the arrow, the name or the underline flips the questions. Each view gets its
            // own recognizer from ToggleVisibilityTapped.
            arrowImageLabelStackLayout.Children.Add(arrowImage);
            arrowImageLabelStackLayout.Children.Add(nameLabel);
            arrowImage.GestureRecognizers.Add(ToggleVisibilityTapped());
            nameLabel.GestureRecognizers.Add(ToggleVisibilityTapped());

            // _questionLayout already exists from its field initializer, so this also hides the
            // stack before SetQuestionLayout adds it.
            AreQuestionsVisible = !Section.Settings.HideContent;

            Children.Add(arrowImageLabelStackLayout);

            //Underline
            var underlineStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 5,
                BackgroundColor = App.Layouts.AnsweredBackgroundColor,
                Margin = new Thickness(5, 0, 5, 0),
                BindingContext = this
            };

            // The inverse converter shows the underline only while the questions are collapsed.
            AddBinding(
                underlineStack,
                IsVisibleProperty,
                nameof(AreQuestionsVisible),
                new InverseBooleanConverter());

            underlineStack.GestureRecognizers.Add(ToggleVisibilityTapped());
            Children.Add(underlineStack);
        }

        private TapGestureRecognizer ToggleVisibilityTapped()
        {
            return new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    AreQuestionsVisible = !AreQuestionsVisible;
                })
            };
        }

        private void SetQuestionLayout(SectionBase section, FileBase file, QuestionCellFactory questionCellFactory, SubCellFactory subCellFactory)
        {
            // Always set the questions, so can be hidden.

            IEnumerable<Question> questions = section.Questions;

            foreach (Question question in questions ?? Enumerable.Empty<Question>())
            {
                var questionLayout = questionCellFactory.Make(question, section, file, subCellFactory);

                if (questionLayout is not null)
                {
                    // Id labels are added only for questions visible at build time. A question
                    // that is hidden now gets no label, even if it is shown later.
                    if(GlobalSettings.ShowNumbers && questionLayout.IsVisible)
                    {
                       var label = new Label()
                        {
                            Text = $"Question Id : {question.Id}",
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Padding = 3
                        };

                       _questionLayout.Children.Add(label);
                    }

                    _questionLayout.Children.Add(questionLayout);

                    // Only cells that implement IDisposable are tracked; the rest are just removed
                    // from the stack on Dispose.
                    if (questionLayout is IDisposable disposable)
                        _disposableChildren.Add(disposable);
                }
            }

            // The stack goes in last, below the header and underline when they exist.
            Children.Add(_questionLayout);
        }
    }
}
