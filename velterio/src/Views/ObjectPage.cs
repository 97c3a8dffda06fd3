/*
 * A page that shows a Cat1 subform cell for the view model's section and sub-file inside a scroll
 * view, below a toolbar of buttons bound to view model commands. A spinner is shown until the
 * first change of SubFile or Section. Each such change refills _combined with a new toolbar and
 * the one shared scroll view, whose question stack is cleared and reloaded. If loading the
 * questions throws, the error is logged and an alert is shown, and the toolbar remains. Destroy
 * disposes and detaches all children and drops the layouts before the base teardown runs.
 */
using System;
using static velterio.App;
using velterio.ViewModels;
using velterio.Views.ViewCells;
using Xamarin.Forms;

namespace velterio.Views
{
    public class ObjectPage : ViewModelPage<ObjectPageViewModel>
    {
        /// <summary>
        /// Both factories are handed to Cat1SubformCell.Load on every rebuild.
        /// </summary>
        private readonly QuestionCellFactory _questionCellFactory;
        private readonly SubCellFactory _subCellFactory;

        /// <summary>
        /// Bottom padding of 325 leaves empty room below the last question, and the top padding of
        /// 25 leaves a gap under the toolbar.
        /// </summary>
        private StackLayout _allQuestions = new StackLayout { Spacing = 0, Padding = new Thickness(0, 25, 0, 325), VerticalOptions = LayoutOptions.Center };
        private StackLayout _combined = new StackLayout { Spacing = 0, BackgroundColor = Layouts.SeperatorLineColor };
        /// <summary>
        /// Created once and reused across rebuilds, so the scroll view is never duplicated.
        /// </summary>
        private ScrollView _questionScroll = new ScrollView { IsClippedToBounds = true, Orientation = ScrollOrientation.Vertical };

        /// <summary>
        /// Both flags start true, so AddNavToolbar adds the new, duplicate and delete buttons as
        /// well as save-and-exit.
        /// </summary>
        private bool _isRepeatable = true;
        private bool _isDeletable = true;

        public ObjectPage(QuestionCellFactory questionCellFactory, SubCellFactory subCellFactory)
        {
            _questionCellFactory = questionCellFactory;
            _subCellFactory = subCellFactory;

            SetupView();
        }
        /// <summary>
        /// Children are disposed and unbound before the layouts are emptied and nulled;
        /// base.Destroy then destroys the view model and walks whatever Content still holds.
        /// </summary>
        public override void Destroy()
        {
            foreach (var c in _allQuestions.Children)
            {
                (c as IDisposable)?.Dispose();
                c.BindingContext = null;
            }

            _allQuestions.Children.Clear();

            foreach (var c in _combined.Children)
            {
                (c as IDisposable)?.Dispose();
                c.BindingContext = null;
            }

            _combined.Children.Clear();
            // Detaches the question stack from the scroll view before the fields are dropped.
            _questionScroll.Content = null;

            _allQuestions.BindingContext = null;
            _combined.BindingContext = null;
            _questionScroll.BindingContext = null;

            _allQuestions = null;
            _combined = null;
            _questionScroll = null;

            base.Destroy();
        }

        protected override void RefreshEvent()
        {
            // The null-conditional covers calls made after Destroy has set _allQuestions to null.
            _allQuestions?.RefreshChildSubformCells();
            base.RefreshEvent();
        }
        protected override void OnAppearing()
        {
            if (ViewModel != null)
            {
                // The handler is attached only while the page is visible and is removed in
                // OnDisappearing.
                ViewModel.RefreshAll += OnRefreshAll;
            }
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            if (ViewModel != null)
            {
                ViewModel.RefreshAll -= OnRefreshAll;
            }
            base.OnDisappearing();
        }

        protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Either property change triggers a full rebuild of the toolbar and questions.
            if (e.PropertyName == nameof(ObjectPageViewModel.SubFile) ||
                e.PropertyName == nameof(ObjectPageViewModel.Section))
            {
                SetContent();
            }
        }

        private void SetupView()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Layouts.BackgroundColor;

            // Spinner placeholder, shown until SetContent first replaces Content.
            Content = new StackLayout
            {
                Children = { new ActivityIndicator { IsRunning = true } }
            };

            // Wired once here, so later rebuilds change only the children of _allQuestions.
            _questionScroll.Content = _allQuestions;
        }

        private void SetContent()
        {
            // With no sub-file nothing is rebuilt, and the spinner or the previous content stays.
            if (ViewModel.SubFile == null) return;

            // _combined is cleared first, so each call holds one toolbar and one scroll view;
            // the scroll view is one instance and cannot have two parents.
            _combined.Children.Clear();
            AddNavToolbar();

            try
            {
                // If Load throws, the scroll view is never added to _combined, so the page shows
                // only the toolbar.
                AddAllQuestions();
            }
            catch (Exception ex)
            {
                ViewModel.LogError(ex);
                Strings.LoadFileErrorAlert();
            }

            // Set even after a failure, so the toolbar and its exit button stay reachable.
            Content = _combined;
        }

        private void AddNavToolbar()
        {
            var saveExitImage = Images.GetSaveExitImage();
            saveExitImage.GestureRecognizers.Add(new TapGestureRecognizer { Command = ViewModel.BackCommand });

            var navToolbar = Layouts.GetNavToolbar();
            navToolbar.Children.Add(saveExitImage); //CANCEL EDITS AND EXIT

            if (_isRepeatable)
            {
                //DUPLICATE
                var newResultImage = Images.GetNewResultImage();
                // EndAndExpand pushes this button, and the buttons added after it, to the right
                // end of the toolbar.
                newResultImage.HorizontalOptions = LayoutOptions.EndAndExpand;

                newResultImage.GestureRecognizers.Add(new TapGestureRecognizer { Command = ViewModel.CreateNewCommand });
                navToolbar.Children.Add(newResultImage);

                var duplicateImage = Images.GetDuplicateImage();
                duplicateImage.GestureRecognizers.Add(new TapGestureRecognizer { Command = ViewModel.DuplicateCommand });
                navToolbar.Children.Add(duplicateImage);
            }
            if (_isDeletable)
            {
                //DELETE
                var deleteImage = Images.GetDeleteImage();
                deleteImage.GestureRecognizers.Add(new TapGestureRecognizer { Command = ViewModel.DeleteCommand });
                navToolbar.Children.Add(deleteImage);
            }
            _combined.Children.Add(navToolbar);
        }

        private void AddAllQuestions()
        {
            // Cleared on each rebuild, so the stack always holds one cell and one spacer.
            _allQuestions.Children.Clear();

            // Built directly rather than through an injected factory, then loaded with the current
            // section, sub-file and both factories.
            var cat1SubFormView = new Cat1SubformCell();
            cat1SubFormView.Load(ViewModel.Section, ViewModel.SubFile, _questionCellFactory, _subCellFactory);

            _allQuestions.Children.Add(cat1SubFormView);
            // A 60-unit spacer after the cell, in addition to the 325-unit bottom padding.
            _allQuestions.Children.Add(new StackLayout { HeightRequest = 60 });
            _combined.Children.Add(_questionScroll);
        }

        private void OnRefreshAll(object sender, System.EventArgs e)
        {
            //this resets the question scroller when the file has been updated by the endpoint
            //this is so when the job info changes, presets etc are updated
            //the structure and answers etc are all already handled when the file has been saved already
            RefreshEvent();
        }
    }
}
