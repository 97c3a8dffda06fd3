/*
 * Shows a repeatable section as a header row (title, optional info button, optional add button)
 * followed by one tappable link per subfile in the section's file container. Load resolves the
 * container from the parent file, subscribes to its FilesChanged event through the FileContainer
 * property, and builds the content. A file change, RefreshContent or a tap on the "more" label
 * clears Children, and SetContent rebuilds it all. Only the last _numDisplayedSections subfiles
 * are listed until the list is expanded. The add button publishes a NewSubFileRequested event
 * instead of creating anything, and tapping a link navigates to ObjectPage.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using static velterio.App;
using velterio.Events;
using velterio.Helpers;
using velterio.ViewModels.Base;
using velterio.ViewModels.Navigation;
using sysaVia.Events;
using sysaVia.Files;
using sysaVia.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using FileBase = sysaVia.Files.FileBase;

namespace velterio.Views.ViewCells
{
    public class Cat2SubformCell : SubformCellBase
    {
        /// <summary>
        /// Set only through the FileContainer property, so the FilesChanged handler moves with the
        /// value.
        /// </summary>
        private FileContainer _fileContainer;
        /// <summary>
        /// Whether every subfile is listed. RefreshContent resets it to false, but OnFilesChanged
        /// keeps it.
        /// </summary>
        private bool _isExpanded = false;
        Image _addMoreImage = null;
        readonly Prism.Events.IEventAggregator _eventAggregator;

        public Cat2SubformCell()
        {
            // The event aggregator is taken from the Prism container once, at construction, and
            // used by CreateNewSection.
            _eventAggregator = Prism.PrismApplicationBase.Current.Container.Resolve<Prism.Events.IEventAggregator>();
        }

        FileBase File { get; set; }
        RepeatableSection Section { get; set; }

        int _numDisplayedSections = 3;

        FileContainer FileContainer
        {
            get => _fileContainer;

            // The handler is detached from the old container before it is attached to the new one.
            // The early return on an equal value prevents the same container from getting the
            // handler twice.
            set
            {
                if (_fileContainer == value)
                    return;

                if (_fileContainer is not null)
                    _fileContainer.FilesChanged -= OnFilesChanged;

                _fileContainer = value;

                if (_fileContainer is not null)
                    _fileContainer.FilesChanged += OnFilesChanged;
            }
        }

        public override void Dispose()
        {
            RemoveBindings();
            // Assigning null unsubscribes from FilesChanged, so the container stops calling back
            // into a disposed cell.
            FileContainer = null;

            base.Dispose();
        }

        public void Load(RepeatableSection section, FileBase parentFile, int numDisplayedSections = 3)
        {
            // Removing earlier bindings first keeps a reloaded cell from holding bindings from a
            // previous Load.
            RemoveBindings();

            Section = section;
            File = parentFile;
            _numDisplayedSections = numDisplayedSections;

            FileContainer = File.TryGetContainerForSection(Section.Id).Value;
            BindingContext = FileContainer;

            // Binds the cell's visibility to the container's IsVisible, since the container is the
            // binding context.
            AddBinding(this, IsVisibleProperty, nameof(IsVisible));

            SetContent();
        }

        public override void RefreshContent()
        {
            Children.Clear();

            // A refresh always returns to the collapsed list, unlike a FilesChanged rebuild.
            _isExpanded = false;

            SetContent();
        }

        private void SetContent()
        {
            Spacing = 5;
            Padding = 4;
            BackgroundColor = Color.FromRgba(0f, 0f, 0f, 0.02f);
            // The title takes the remaining width; the info button goes in column 1 and the add
            // button in column 2. An auto column with no child takes no width.
            var topLayerLayout = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = GridLength.Auto},
                    new ColumnDefinition {Width = GridLength.Auto}
                }
            };
            Children.Add(topLayerLayout);

            var titleLabel = new Label
            {
                FontSize = (double)Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = App.Layouts.QuestionTextColor,
                VerticalOptions = LayoutOptions.Center,
            };

            if (GlobalSettings.ShowNumbers)
            {
                // Format Text if we're showing numbers
                var text = new FormattedString();

                text.Spans.Add(new Span()
                {
                    Text = Section.Name,
                    FontSize = (double)Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                });

                text.Spans.Add(new Span()
                {
                    Text = $" (Id : {Section.Id})",
                    FontSize = (double)Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                });

                titleLabel.FormattedText = text;
            }
            else
            {
                titleLabel.Text = Section.Name;
            }

            topLayerLayout.Children.Add(titleLabel, 0, 0);

            AddDetails(topLayerLayout);
            AddNewSectionButton(topLayerLayout);

            int fileCount = FileContainer.Count;

            var files = FileContainer.GetFiles().ToArray();

            // The loop runs from the highest index down, so links stack with the highest index
            // first. With 5 files and 3 displayed, indices 4, 3 and 2 pass the check (index >= 2),
            // while 1 and 0 are skipped until expanded.
            for (int index = fileCount - 1; index > -1; index--)
            {
                if (_isExpanded || index >= fileCount - _numDisplayedSections)
                {
                    var file = files.ElementAtOrDefault(index);
                    CreateLink(index, file);
                }
            }

            // With 5 files and 3 displayed the label reads "Tap to see 2 more subfiles". With 3 or
            // fewer files, no label is added.
            if (_isExpanded == false && fileCount > _numDisplayedSections)
            {
                var label = new Label()
                {
                    Text = $"Tap to see {(fileCount - _numDisplayedSections).ToString()} more subfiles",
                    FontSize = (double)Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.End
                };

                label.GestureRecognizers.Clear();
                label.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() => ToggleExpand())
                });

                Children.Add(label);
            }
        }

        private void AddNewSectionButton(Grid topLayerLayout)
        {
            // Sections marked NotRepeatable get no add button in the header.
            if (Section.Settings.NotRepeatable)
            {
                return;
            }

            _addMoreImage = App.Images.GetNewResultImage();
            // When details exist the info button sits beside the add image, so the image only
            // aligns to the end instead of also expanding.
            _addMoreImage.HorizontalOptions = !string.IsNullOrEmpty(Section.Details)
                ? LayoutOptions.End
                : LayoutOptions.EndAndExpand;
            _addMoreImage.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(CreateNewSection)
            });
            topLayerLayout.Children.Add(_addMoreImage, 2, 0);
        }

        private void AddDetails(Grid containerLayout)
        {
            // Null, empty or whitespace-only details get no info button.
            if (string.IsNullOrWhiteSpace(Section.Details))
            {
                return;
            }

            Image info = App.Images.GetInfoButton();

            containerLayout.Children.Add(info, 1, 0);

            info.GestureRecognizers.Clear();
            info.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => Application.Current.MainPage.DisplayAlert("Details", Section.Details, "Okay"))
            });
        }

        private void CreateLink(int i, SubFile subFile)
        {
            // A null file name becomes empty, so the Contains check below cannot fail on null.
            string displayName = subFile.FileName ?? "";

            // Negative Hack to cover the filename with the list seperator (for array of values) instead of title property.
            if (displayName.Contains(ArrayConversionHelper.listSeperator))
            {
                // Names in list form are split, and only the last element is displayed.
                displayName = ArrayConversionHelper.convertStringToArray(displayName, "@|@").Last();
            }

            var grid = new Grid{Padding = 2};
            grid.BackgroundColor = Color.FromRgba(0f, 0f, 0f, 0.2f);
            // The height is at least 25, or two thirds of the standard icon size when that is
            // larger; an icon size of 48 gives 32.
            grid.HeightRequest = Math.Max(25, App.Images.standardIconSize*2/3);
            grid.VerticalOptions = LayoutOptions.Start;

            grid.ColumnDefinitions.Add(new ColumnDefinition
                {Width = new GridLength(1, GridUnitType.Star)});
            grid.ColumnDefinitions.Add(new ColumnDefinition
                {Width = GridLength.Auto});

            var label = new Label{
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Text = ((i + 1) + " - " + displayName),
                FontSize = (double)Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.Black,
                BindingContext = subFile,
                LineBreakMode = LineBreakMode.TailTruncation //Stop on value 15 duplicating the answers on long strings.
            };

            // The binding keeps the numbered display text, so later renames update the label.
            AddBinding(label, Label.TextProperty, nameof(SubFile.FileName), new SubFileLinkTextConverter(i + 1), BindingMode.OneWay);

            // The initial progress comes from the subfile, and the binding below keeps it current.
            var progressBar = new ProgressBar
            {
                Progress = (double)subFile.Progress,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BindingContext = subFile,
                ProgressColor = Color.Black
            };

            progressBar.SetBinding(ProgressBar.ProgressProperty, nameof(SubFile.Progress), BindingMode.OneWay);

            grid.Children.Add(label, 0, 0);
            grid.Children.Add(progressBar, 1, 0);

            grid.GestureRecognizers.Clear();
            grid.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // The subfile and its section are passed as navigation parameters to
                    // ObjectPage.
                    var obj = new ObjectPageNavData { SubFile = subFile, Section = Section};
                    await NavigationService.NavigateAsync(nameof(ObjectPage), NavigationParametersCreator.Create(obj));
                })
            });

            grid.BindingContext = subFile;
            // The link stays hidden while the subfile is flagged NewSubFile.
            AddBinding(grid, IsVisibleProperty, nameof(SubFile.NewSubFile), new InverseBooleanConverter());

            Children.Add(grid);
        }

        private void CreateNewSection()
        {
            // Publishes the parent file's path and the section. The cell itself adds nothing; its
            // list changes only when the container raises FilesChanged.
            _eventAggregator.GetEvent<NewSubFileRequested>().Publish((File.Path, Section));
        }

        private void ToggleExpand(bool expand = true)
        {
            // The spinner replaces the content first, so the user sees activity while the full
            // list is built.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Children.Clear();
                Children.Add(new ActivityIndicator()
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    IsRunning = true,
                    IsEnabled = true,
                    IsVisible = true,
                });
            });

            // The short delay on a background task queues the rebuild on the main thread after the
            // spinner posting.
            Task.Run(async () =>
            {
                await Task.Delay(TimeSpan.FromMilliseconds(15));

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Children.Clear();
                    // The flag is set on the main thread just before SetContent, so its loop lists
                    // every subfile.
                    _isExpanded = expand;
                    SetContent();
                });
            });
        }

        private void OnFilesChanged(object sender, FileChangedEventArgs e)
        {
            // The rebuild is marshalled to the main thread because Children may only be changed
            // there, whichever thread raises the event.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Children.Clear();
                SetContent();
            });
        }
    }
}
