/*
 * Shows a repeatable section as one tappable row holding the section name, a record count and a
 * forward arrow; tapping it opens "Cat3SubFormPage" with the section and parent file. Load wires
 * everything up: it drops the old bindings, finds the section's file container, makes it the
 * binding context, builds the row and attaches the tap gesture. When the container implements
 * IFilesChanged, the cell listens for FilesChanged and rebuilds the row on the main thread.
 * Dispose must be called to detach that handler and the bindings.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using FileBase = sysaVia.Files.FileBase;
using velterio.Common;
using velterio.Extensions;
using velterio.ViewModels.Base;
using velterio.ViewModels.Navigation;
using sysaVia.Events;
using sysaVia.Files;
using sysaVia.Forms;

namespace velterio.Views.ViewCells
{
    public class Cat3SubformCell : SubformCellBase
    {
        private FileContainer _fileContainer;

        #region Load

        public Cat3SubformCell()
        {
            // A barely visible black tint (alpha 0.02) sets the row apart from plain question
            // cells.
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.02);
            Spacing = 5;
            Padding = new Thickness(5);
            Orientation = StackOrientation.Vertical;
            HeightRequest = App.Images.standardIconSize;
        }

        private FileBase File { get; set; }

        private RepeatableSection Section { get; set; }

        #endregion

        /// <summary>
        /// The setter moves the FilesChanged subscription from the old container to the new one.
        /// Assigning the same container returns early, so the handler is never attached twice.
        /// </summary>
        private FileContainer FileContainer
        {
            get => _fileContainer;

            set
            {
                if (_fileContainer == value)
                {
                    return;
                }
                if (_fileContainer is IFilesChanged filesChanged)
                {
                    filesChanged.FilesChanged -= OnFilesChanged;
                }
                _fileContainer = value;
                if (_fileContainer is IFilesChanged addedFilesChanged)
                {
                    addedFilesChanged.FilesChanged += OnFilesChanged;
                }
            }
        }

        public override void Dispose()
        {
            RemoveBindings();
            // Setting null runs the setter, which unsubscribes OnFilesChanged, so the container
            // stops holding a reference to this cell.
            FileContainer = null;
            base.Dispose();
        }

        public void Load(RepeatableSection section, FileBase parentFile)
        {
            // Bindings from an earlier Load are removed first, so reloading the cell leaves no
            // stale bindings.
            RemoveBindings();
            Section = section;
            File = parentFile;
            // Load assumes the file has a container for this section id.
            FileContainer = File.TryGetContainerForSection(Section.Id).Value;
            BindingContext = FileContainer;
            // The cell's own IsVisible is bound two-way to the IsVisible property of the
            // container, which is the binding context here.
            AddBinding(this, IsVisibleProperty, nameof(IsVisible), BindingMode.TwoWay);
            // Clearing first keeps a repeated Load from stacking a second grid.
            Children.Clear();
            SetContent();
            AddGesture();
        }

        private void SetContent()
        {
            // The count is read only when the row is built; the label changes only when
            // RefreshContent rebuilds it.
            var count = FileContainer.Count;
            // The star column takes the remaining width for the section name, and the two auto
            // columns size to the count label and the arrow.
            var grid = new Grid { ColumnSpacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Children.Add(
                new Label
                {
                    Text = Section.Name,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                },
                0, 0);
            grid.Children.Add(
                new Label
                {
                    Text = $"Records - {count} ",
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black
                }, 1, 0);
            grid.Children.Add(App.Images.GetForwardImage(), 2, 0);
            Children.Add(grid);
        }

        public override void RefreshContent()
        {
            // The rebuild is queued to the UI thread, whichever thread raised FilesChanged.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Children.Clear();
                SetContent();
            });
        }

        private void AddGesture()
        {
            // Clearing keeps a repeated Load from adding a second tap recognizer, which would
            // navigate twice per tap.
            GestureRecognizers.Clear();
            async void Command()
            {
                // Section and File are read when the user taps, so the values come from the latest
                // Load.
                var navParams = new Cat3SubformPageNavData { Section = Section, File = File };
                // NavigationService is resolved from the hosting page's view model at tap time.
                await NavigationService.NavigateAsync("Cat3SubFormPage", navParams.Create());
            }

            GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() => Command())
                });
        }

        private void OnFilesChanged(object sender, FileChangedEventArgs e) => RefreshContent();
    }
}
