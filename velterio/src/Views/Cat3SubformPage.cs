/*
 * A page that shows one Cat2 subform cell for the view model's section and file inside a scroll
 * view, under a toolbar with a save-and-exit button and the file name. The content is rebuilt from
 * scratch each time the view model's File or Section changes, using the injected factory for a
 * fresh cell on every rebuild. While the page is visible it listens to the view model's RefreshAll
 * event. Every refresh, including the one on each appearance, asks the subform cells in the
 * section stack to refresh their content.
 */
using System;
using static velterio.App;
using velterio.ViewModels;
using velterio.Views.ViewCells;
using Xamarin.Forms;

namespace velterio.Views
{
    public class Cat3SubFormPage : ViewModelPage<Cat3SubformPageViewModel>
    {
        /// <summary>
        /// Invoked once per SetContent, so each rebuild gets a new cell instead of moving the
        /// previous one to a new parent.
        /// </summary>
        private readonly Func<Cat2SubformCell> _createCat2Subform;

        /// <summary>
        /// Holds the subform cell and a bottom spacer; it is the scroll view's content and the
        /// layout that RefreshEvent walks.
        /// </summary>
        private readonly StackLayout _allSections = new StackLayout { Spacing = 5, Padding = 5, VerticalOptions = LayoutOptions.Center };
        /// <summary>
        /// Root of the page content: the toolbar first, then the scroll view, stacked with no gap
        /// between them.
        /// </summary>
        private readonly StackLayout _combined = new StackLayout { Spacing = 0, BackgroundColor = Layouts.SeperatorLineColor };

        public Cat3SubFormPage(Func<Cat2SubformCell> createCat2Subform)
        {
            _createCat2Subform = createCat2Subform;

            SetupView();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // ViewModel stays null until a binding context of the matching type is set, so the
            // subscription is skipped before then.
            if (ViewModel != null)
            {
                ViewModel.RefreshAll += OnRefreshAll;
            }
            // Runs on every appearance, so the subform cells refresh their content even when no
            // RefreshAll event has fired.
            RefreshEvent();
        }

        protected override void OnDisappearing()
        {
            if (ViewModel != null)
            {
                // Pairs with the += in OnAppearing; without it each appearance would add another
                // handler and one RefreshAll would refresh several times.
                ViewModel.RefreshAll -= OnRefreshAll;
            }
            base.OnDisappearing();
        }

        protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnViewModelPropertyChanged(sender, e);

            // A change to either File or Section rebuilds the whole content.
            if (e.PropertyName == nameof(Cat3SubformPageViewModel.File))
            {
                SetContent();
            }
            else if (e.PropertyName == nameof(Cat3SubformPageViewModel.Section))
            {
                SetContent();
            }
        }

        protected override void RefreshEvent()
        {
            // Only direct children of _allSections that are SubformCellBase are refreshed; the
            // spacer is skipped.
            _allSections?.RefreshChildSubformCells();
            base.RefreshEvent();
        }

        private void SetupView()
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void SetContent()
        {
            // With no file nothing is rebuilt, and whatever content was there stays.
            if (ViewModel.File == null) return;

            _allSections.Children.Clear();
            _combined.Children.Clear();
            // Content is detached first and set again only after both layouts have been refilled.
            Content = null;

            AddNavigationBar();

            var cat2Subform = _createCat2Subform();
            cat2Subform.Load(ViewModel.Section, ViewModel.File, 10);
            // The cell is loaded with the current section and file before it is added to the
            // stack.
            _allSections.Children.Add(cat2Subform);

            // Transparent 350-unit spacer below the form, so the end of the form can scroll up
            // from the bottom of the screen.
            _allSections.Children.Add(new StackLayout { HeightRequest = 350, BackgroundColor = Color.FromRgba(0, 0, 0, 0) });

            // A new ScrollView is created on every rebuild, and each one takes _allSections as its
            // content.
            var questionScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                IsClippedToBounds = true,
                Content = _allSections
            };
            _combined.Children.Add(questionScroll);

            Content = _combined;
        }

        private void AddNavigationBar()
        {
            var saveExitImage = Images.GetSaveExitImage();
            // Tapping runs the same BackCommand that the hardware back button runs through
            // ViewModelPage.OnBackButtonPressed.
            saveExitImage.GestureRecognizers.Add(new TapGestureRecognizer { Command = ViewModel.BackCommand });

            var navToolbar = Layouts.GetNavToolbar();
            navToolbar.Children.Add(saveExitImage); //CANCEL EDITS AND EXIT

            navToolbar.Children.Add(new Label
            {
                Text = ViewModel.File?.FileName ?? "",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            });

            // SetContent calls this before it adds the scroll view, so the toolbar is the first
            // child and sits above the form.
            _combined.Children.Add(navToolbar);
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
