/*
 * Builds the screen for one form file: a toolbar, a summary panel that can be expanded or
 * collapsed, every section cell, and a submit prompt, all inside a scroll view. SetContent
 * rebuilds everything whenever the view model's Form or File changes, and only once the view
 * model, Form and File are all non-null; until then an activity indicator shows. Child-added and
 * child-removed handlers on _combined and on every nested layout walk the visual tree to collect
 * expandable cells, so the toolbar's expand-all button can toggle them together. Destroy unhooks
 * these handlers, strips and disposes children, and nulls the view fields, so the page cannot be
 * rebuilt after it.
 */
using velterio.Extensions;
using velterio.Common.UI.Services;
using velterio.Helpers;
using velterio.Models;
using FormAttachment = dalvaNex.Forms.FormAttachment;
using velterio.ViewModels;
using velterio.Views.ViewCells;
using sysaVia.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace velterio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormPage : ViewModelPage<FormPageViewModel>
    {
        private readonly IIconSizeAccessor _iconSizeAccessor;
        private readonly SubCellFactory _subCellFactory;
        private readonly QuestionCellFactory _questionCellFactory;
        /// <summary>
        /// Expandable cells found under _combined. FindExpandableCells adds a cell only when
        /// CanExpand is true and the cell is not already listed. OnSectionChildRemoved removes it
        /// when it leaves a watched layout.
        /// </summary>
        private readonly List<IExpandableCell> _expandableCells = new List<IExpandableCell>();
        /// <summary>
        /// Every layout that FindExpandableCells subscribed to, recorded so Destroy can unsubscribe
        /// each one.
        /// </summary>
        private readonly List<Layout> _subFormCells = new List<Layout>();

        /// <summary>
        /// Root content once loaded, holding the toolbar and then the section scroll. Its
        /// ChildAdded handler, hooked in SetupView, starts the scan for expandable cells.
        /// </summary>
        private StackLayout _combined = new StackLayout {Spacing = 0, BackgroundColor = App.Layouts.SeperatorLineColor};
        /// <summary>
        /// Holds the summary host first, then each section cell and the trailing submit area.
        /// AddSectionScroll places it inside _sectionScroll.
        /// </summary>
        private StackLayout _allSections = new StackLayout{Spacing = 25, Padding = 0};
        /// <summary>
        /// The same two image instances are reused by every expanded or collapsed header that gets
        /// built.
        /// </summary>
        private Image _dismissFDaI = App.Images.GetDismissImage();
        private Image _expandFDaI = App.Images.GetExpandImage();

        /// <summary>
        /// SetContent sets the text of both header labels to Form.Name.
        /// </summary>
        private Label _expandFDaILabel = new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            TextColor = Color.Black,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        private Label _dismissFDaILabel = new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            TextColor = Color.Black,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };

        /// <summary>
        /// Host whose Content is swapped between the expanded and the collapsed summary panel.
        /// </summary>
        private ContentView _formSummary = new ContentView();
        /// <summary>
        /// BeforeAttachmentDownload shows it while an attachment is fetched. Each rebuild by
        /// ExpandAttachments hides it again.
        /// </summary>
        private ActivityIndicator _attachmentsDownloadingIndicator = new ActivityIndicator{IsRunning = true, HorizontalOptions = LayoutOptions.CenterAndExpand, IsVisible = false};
        /// <summary>
        /// Toggles all collected cells. AddNavigationToolbar hides it on each rebuild, and
        /// FindExpandableCells shows it once it finds an expandable cell.
        /// </summary>
        private ImageButton _expandAllButton = new ImageButton { 
            BackgroundColor = Color.Transparent,
            Source = ImageSource.FromFile("CollapseExpandButton.png"),
            Padding = new Thickness(0, 0, 10, 0),
};
        private ScrollView _sectionScroll = new ScrollView { Orientation = ScrollOrientation.Vertical, IsClippedToBounds = true };
        private StackLayout _navToolbar;
        /// <summary>
        /// Replaced on every expand or collapse, so it always refers to the panel most recently
        /// built.
        /// </summary>
        private StackLayout _formDetailsAndImage;
        /// <summary>
        /// SetContent checks this after loading to decide whether to show the old-file alert.
        /// </summary>
        private bool fileVersionIsOld;
        /// <summary>
        /// Shared expand state. It becomes true when any collected cell was expanded at discovery,
        /// and it flips on each expand-all tap.
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// Pushes one state to every cell. Example: cell A is collapsed and cell B is expanded, so
        /// discovery left _isVisible true; the first tap sets it to false and collapses both.
        /// </summary>
        private void OnExpandAllTapped(object sender, EventArgs e)
        {
            _isVisible = !_isVisible;
            foreach(var c in _expandableCells) {
                (c as IExpandableCell).ToggleVisibility(_isVisible);
            }
        }
        /// <summary>
        /// Runs before an attachment download. It hides the attachment labels in the current panel,
        /// identified by ClassId, and shows the spinner. Only direct children of the panel are
        /// searched.
        /// </summary>
        private void BeforeAttachmentDownload()
        {
            foreach (var c in _formDetailsAndImage.Children)
            {
                if(c.ClassId == "Attachment Label")
                {
                    c.IsVisible = false;
                }
            }
            _attachmentsDownloadingIndicator.IsVisible = true;
        }
        /// <summary>
        /// Builds a fresh expanded panel and swaps it into _formSummary. It is also the success
        /// callback of each attachment download, so after a download the panel is rebuilt from the
        /// current ViewModel.Attachments.
        /// </summary>
        private void ExpandAttachments()
        {
            var dismissFDaIStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 5,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start
            };
            dismissFDaIStack.Children.Add(_dismissFDaI);
            dismissFDaIStack.Children.Add(_dismissFDaILabel);
            // Tapping the header collapses the panel. Expanding and collapsing each build the
            // other's tap handler, so the two alternate.
            var dismissFDaIGesture = new TapGestureRecognizer
            {
                Command = new Command(CollapseAttachments),
            };
            dismissFDaIStack.GestureRecognizers.Add(dismissFDaIGesture);
            // Body text is two units smaller than the platform's Medium size.
            var labelFontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) - 2;
            var formDet = ViewModel.Form.Details;
            // Each marker splits on its own and empty entries are kept. For example, "Intro
            // {@IMAGE@} more [[LINK=site]]" gives "Intro ", "IMAGE", " more ", "LINK=site" and "".
            // Blank pieces are skipped below.
            var formDetSeperators = new string[] { "{@", "@}", "[[", "]]" };
            var formDetailSplit = formDet.Split(formDetSeperators, StringSplitOptions.None);
            _formDetailsAndImage = new StackLayout 
            { 
	            Padding = 5, 
	            Spacing = 5, 
	            VerticalOptions = LayoutOptions.Start, 
                BackgroundColor = App.Layouts.AnsweredBackgroundColor
            };
            _formDetailsAndImage.Children.Add(dismissFDaIStack);
            Image formImage = null;
            if (ViewModel.Form.Image != null)
            {
                // A single Image is built here. It can be placed at an IMAGE marker or after the
                // text, but never in both places.
                formImage = new Image()
                {
                    HeightRequest = 100,
                    WidthRequest = 100,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Source = ImageSource.FromStream(() =>
                    {
                        // FromStream calls this function each time the source loads, so every load
                        // gets a fresh stream over the same bytes.
                        var stream = new MemoryStream(ViewModel.Form.Image);
                        stream.Seek(0, SeekOrigin.Begin);
                        return stream;
                    })
                };
            }
            // Set only when the image was placed at an IMAGE marker, so it is not appended again
            // after the text.
            bool youtubeOrUrlUsed = false;
            foreach (var parsedDetailText in formDetailSplit)
            {
                if(!string.IsNullOrWhiteSpace(parsedDetailText))
                {
	                // The match is exact, with no trimming. " IMAGE" becomes plain text instead.
	                if(parsedDetailText == "IMAGE")
                    {
                        // Image placeholder in details string. Only add image if there is an available image.
                        if(ViewModel.Form.Image != null)
                        {
                            _formDetailsAndImage.Children.Add(formImage);
                            youtubeOrUrlUsed = true;
                        }
                    }
                    else if(StringTruncator.TruncateLongString(parsedDetailText, 5, string.Empty) == "LINK=")
                    {
                        // The characters after the five-character "LINK=" prefix are passed as the
                        // URL. The link text is looked up under LINK_TEXT in the whole details
                        // string, with the same arguments for every link.
                        var parsedUrl = parsedDetailText.Substring(5);
                        var parsedUrlText = SettingsHelpers.GetValueForKeyInString("LINK_TEXT", ViewModel.Form.Details);

                        var urlData = UrlData.CreateUrlData(parsedUrl, parsedUrlText);

                        // Shows the alternate text in blue. Tapping it sends the URL to
                        // OpenUrlCommand.
                        var allUrls = new Label()
                        {
                            Text = urlData.AlternateText,
                            FontSize = labelFontSize,
                            TextColor = Color.Blue,
                        };
                        var allUrlsSelected = new TapGestureRecognizer
                        {
                            Command = ViewModel.OpenUrlCommand,
                            CommandParameter = urlData.Url
                        };
                        allUrls.GestureRecognizers.Add(allUrlsSelected);
                        _formDetailsAndImage.Children.Add(allUrls);
                    }
                    else
                    {
                        // Any other non-blank piece is shown as plain black text, exactly as it
                        // was split.
                        _formDetailsAndImage.Children.Add(new Label()
                        {
                            Text = parsedDetailText,
                            FontSize = labelFontSize,
                            TextColor = Color.Black,
                        });
                    }
	            }
            }
            
            // With no IMAGE marker, the image is appended after the details text and before the
            // brief.
            if (ViewModel.Form.Image != null && !youtubeOrUrlUsed)  _formDetailsAndImage.Children.Add(formImage);

            _formDetailsAndImage.Children.Add(new Label()
            {
	            Text = ViewModel.Form.Brief,
                FontSize = labelFontSize,
	            TextColor = Color.Black,
            });
            // Null Attachments counts as empty. Example: a blank title with Type_Id 2 produces
            // "Untitled Attachment (pdf)" followed by a newline. Other Type_Id values get no
            // suffix.
            foreach (var attachment in ViewModel.Attachments ?? Array.Empty<FormAttachment>())
            {
                string attTitle = "Untitled Attachment";
                if(!string.IsNullOrWhiteSpace(attachment.Attachment_Title))
                {
                    attTitle = attachment.Attachment_Title;
                }
                string fileType = "";
                if(attachment.Type_Id == 1)
                {
                    fileType = " (image)";
                }
                else if(attachment.Type_Id == 2)
                {
                    fileType = " (pdf)";
                }
                var att = new Label()
                {
                    Text = attTitle + fileType + "\n",
                    FontSize = labelFontSize,
                    ClassId = "Attachment Label"
                };
                // Blue means the attachment has no content loaded yet. Green means it has content.
                if (attachment.Attachment == null)
                {
                    att.TextColor = Color.Blue;
                }
                else
                {
                    att.TextColor = Color.Green;
                }

                // The parameter carries the two callbacks, so the command can hide labels before
                // fetching and rebuild this panel afterwards.
                var openAttReco = new TapGestureRecognizer
                {
                    Command = ViewModel.AttachFileCommand,
                    CommandParameter = new DownloadAttachmentParameter { Attachment = attachment, SuccessAction = ExpandAttachments, BeforeDownloadAttachment = BeforeAttachmentDownload },
                };
                att.GestureRecognizers.Add(openAttReco);
                _formDetailsAndImage.Children.Add(att);
                // The Contains check adds the spinner only once, right after the first attachment
                // label. Later labels follow it.
                _attachmentsDownloadingIndicator.IsVisible = false;
                if (!_formDetailsAndImage.Children.Contains(_attachmentsDownloadingIndicator))
                    _formDetailsAndImage.Children.Add(_attachmentsDownloadingIndicator);
            }
            _formDetailsAndImage.Children.Add(new Label()
            {
                Text = $"Form Id: {ViewModel.Form.Id}",
                FontSize = labelFontSize,
                TextColor = Color.Black,
            });
            // The swap is posted to the main thread, so it happens there whichever thread calls
            // this method.
            MainThread.BeginInvokeOnMainThread(() => {
                _formSummary.Content = _formDetailsAndImage;
            });
        }
        /// <summary>
        /// Builds a header-only panel showing the expand image and the form name. Because
        /// _formDetailsAndImage now points to this panel, BeforeAttachmentDownload searches it
        /// until the next expand.
        /// </summary>
        private void CollapseAttachments()
        {
            var expandFDaIStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 5,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start
            };
            expandFDaIStack.Children.Add(_expandFDaI);
            expandFDaIStack.Children.Add(_expandFDaILabel);
            var expandFDaIGesture = new TapGestureRecognizer
            {
                Command = new Command(ExpandAttachments),
            };
            expandFDaIStack.GestureRecognizers.Add(expandFDaIGesture);
            _formDetailsAndImage = new StackLayout 
            { 
                Padding = 1, 
                Spacing = 5, 
                VerticalOptions = LayoutOptions.Start, 
                BackgroundColor = App.Layouts.AnsweredBackgroundColor
            };
            _formDetailsAndImage.Children.Add(expandFDaIStack);
            MainThread.BeginInvokeOnMainThread(() => {
                _formSummary.Content = _formDetailsAndImage;
            });
        }

        /// <summary>
        /// The factories must be set before SetupView runs, and the page shows only a spinner until
        /// SetContent fills it.
        /// </summary>
        public FormPage(SubCellFactory subCellFactory, QuestionCellFactory questionCellFactory, IIconSizeAccessor iconSizeAccessor)
        {
            _iconSizeAccessor = iconSizeAccessor;
            _subCellFactory = subCellFactory;
            _questionCellFactory = questionCellFactory;
            SetupView();
        }
        /// <summary>
        /// Unhooks the handlers on _allSections and on each recorded layout first, so the clears
        /// below raise no callbacks from those layouts. For each container's direct children it
        /// then drops bindings, disposes disposable ones and removes gestures. Finally it empties
        /// the containers and nulls the view fields before calling the base. After this, SetContent
        /// or the expand callbacks would reach null fields.
        /// </summary>
        public override void Destroy()
        {
            _allSections.ChildAdded -= OnSectionChildAdded;
            _allSections.ChildRemoved -= OnSectionChildRemoved;
            foreach(var p in _subFormCells)
            {
                p.ChildAdded -= OnSectionChildAdded;
                p.ChildRemoved -= OnSectionChildRemoved;
            }
            foreach(var c in _allSections.Children)
            {
                c.BindingContext = null;
                if (c is IDisposable disposable)
                {
                    disposable.Dispose();
                }
                c.GestureRecognizers.Clear();
            }
            foreach (var c in _combined.Children)
            {
                c.BindingContext = null;
                if (c is IDisposable disposable)
                {
                    disposable.Dispose();
                }
                c.GestureRecognizers.Clear();
            }
            foreach (var c in _navToolbar?.Children ?? Enumerable.Empty<View>())
            {
                c.BindingContext = null;
                if (c is IDisposable disposable)
                {
                    disposable.Dispose();
                }
                c.GestureRecognizers.Clear();
            }
            foreach (var c in _formDetailsAndImage?.Children ?? Enumerable.Empty<View>())
            {
                c.BindingContext = null;
                if (c is IDisposable disposable)
                {
                    disposable.Dispose();
                }
                c.GestureRecognizers.Clear();
            }
            // ContentView children are Elements, so gestures can only be cleared on those that are
            // Views.
            foreach (var c in _formSummary.Children)
            {
                c.BindingContext = null;
                if (c is IDisposable disposable)
                {
                    disposable.Dispose();
                }
                if (c is View view)
                {
                    view.GestureRecognizers.Clear();
                }
            }
            _expandAllButton.GestureRecognizers.Clear();
            _allSections.Children.Clear();
            _combined.Children.Clear();
            _navToolbar?.Children.Clear();
            _formDetailsAndImage?.Children.Clear();
            _subFormCells.Clear();
            _expandableCells.Clear();
            _formSummary.Content = null;
            _sectionScroll.Content = null;
            _sectionScroll.BindingContext = null;
            _combined.BindingContext = null;
            _allSections.BindingContext = null;
            if (_navToolbar != null) _navToolbar.BindingContext = null;
            _formSummary.BindingContext = null;
            if (_formDetailsAndImage != null) _formDetailsAndImage.BindingContext = null;
            _attachmentsDownloadingIndicator.BindingContext = null;
            // The field is nulled only after its children and binding have been released above.
            _formDetailsAndImage = null;
            _expandFDaI.Source = null;
            _dismissFDaI.Source = null;
            _dismissFDaILabel.BindingContext = null;
            _expandFDaILabel.BindingContext = null;
            _combined = null;
            _allSections = null;
            _dismissFDaI = null;
            _expandFDaI = null;
            _expandFDaILabel = null;
            _dismissFDaILabel = null;
            _formSummary = null;
            _attachmentsDownloadingIndicator = null;
            _expandAllButton = null;
            _sectionScroll = null;
            _navToolbar = null;
            _formDetailsAndImage = null;
            base.Destroy();
        }
        /// <summary>
        /// Only changes to Form or File trigger a full rebuild. Other property changes are ignored
        /// here.
        /// </summary>
        protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.Form) || e.PropertyName == nameof(ViewModel.File))
            {
                SetContent();
            }
        }
        /// <summary>
        /// RefreshAll and the expand-all click are hooked only while the page is showing.
        /// OnDisappearing undoes both, so repeated appearances do not stack handlers.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if(ViewModel != null)
            {
	            ViewModel.RefreshAll += OnRefreshAll;
            }
            _expandAllButton.Clicked += OnExpandAllTapped;
        }
        protected override void OnDisappearing()
        {
            if (ViewModel != null)
            {
	            ViewModel.RefreshAll -= OnRefreshAll;
            }
            _expandAllButton.Clicked -= OnExpandAllTapped;
            base.OnDisappearing();
        }
        /// <summary>
        /// Returns early once Destroy has nulled _allSections. Otherwise it refreshes the nested
        /// subform cells and then runs the base refresh.
        /// </summary>
        protected override void RefreshEvent()
        {
            var stack = _allSections;

            if (stack is null)
                return;

            stack.RefreshChildSubformCells();

            base.RefreshEvent();
        }
        /// <summary>
        /// Hides the navigation bar and shows a placeholder spinner. Hooking _combined here makes
        /// every later addition under it get scanned for expandable cells.
        /// </summary>
        private void SetupView()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = App.Layouts.BackgroundColor;
            Content = new StackLayout
            {
                Children =
                {
                    new ActivityIndicator { IsRunning = true }
                }
            };

            // Sized 10 smaller than the standard icon.
            _expandAllButton.HeightRequest = _iconSizeAccessor.StandardIconSize - 10;
            _combined.ChildAdded += OnSectionChildAdded;
            _combined.ChildRemoved += OnSectionChildRemoved;
        }
        private void OnRefreshAll(object sender, EventArgs e)
        {
            RefreshEvent();
        }
        /// <summary>
        /// Order matters: the summary must be the first child of _allSections before the sections
        /// are added, and the scroll is added after the toolbar.
        /// </summary>
        private void SetContent()
        {
            if (ViewModel == null ||ViewModel.Form == null || ViewModel.File == null)
            {
                return;
            }
            _expandFDaILabel.Text = ViewModel.Form.Name;
            _dismissFDaILabel.Text = ViewModel.Form.Name;

            // Clearing _combined raises OnSectionChildRemoved for its direct children only.
            _combined.Children.Clear();
            _allSections.Children.Clear();

            AddNavigationToolbar();
            AddFormSummary();

            // If AddAllSections throws, AddSectionScroll is skipped. The page then shows only the
            // toolbar, along with the error alert.
            try
            {
                AddAllSections();
                AddSectionScroll();
            }
            catch (Exception ex)
            {
                ViewModel.LogError(ex);
                Strings.LoadFileErrorAlert();
            }

            if (fileVersionIsOld)
            {
                Strings.FileIsOldAlert();
            }

            Content = _combined;
        }
        /// <summary>
        /// Lays out the toolbar as the exit button, the file name, then either delete or duplicate,
        /// then the hidden expand-all button.
        /// </summary>
        private void AddNavigationToolbar()
        {
            var exitPageButton = App.Images.GetSaveExitImage();

            var exitPageTapped = new TapGestureRecognizer
            {
                Command = ViewModel.BackCommand,
            };

            exitPageButton.GestureRecognizers.Add(exitPageTapped);

            var duplicatePageButton = App.Images.GetDuplicateImage();
            duplicatePageButton.HorizontalOptions = LayoutOptions.EndAndExpand;

            var duplicatePageTapped = new TapGestureRecognizer
            {
                Command = ViewModel.DuplicateCommand,
            };

            duplicatePageButton.GestureRecognizers.Add(duplicatePageTapped);

            _navToolbar = App.Layouts.GetNavToolbar();
            _navToolbar.Children.Add(exitPageButton);
            _navToolbar.Children.Add(new Label
            {
                Text = ViewModel.File.FileName,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.TailTruncation
            });

            // Form Id 33 gets a delete button in place of the duplicate button.
            if (ViewModel.Form.Id == 33)
            {
                var deleteButton = App.Images.GetDeleteImage();
                deleteButton.HorizontalOptions = LayoutOptions.EndAndExpand;
                var deleteButtonTapped = new TapGestureRecognizer
                {
                    Command = ViewModel.DeleteCommand,
                };

                deleteButton.GestureRecognizers.Add(deleteButtonTapped);
                _navToolbar.Children.Add(deleteButton);
            }
            else
            {
                _navToolbar.Children.Add(duplicatePageButton);
            }

            _navToolbar.Children.Add(_expandAllButton);
            _expandAllButton.IsVisible = false;
            // Adding the toolbar to _combined fires OnSectionChildAdded, which scans it for
            // expandable cells.
            _combined.Children.Add(_navToolbar);
        }
        /// <summary>
        /// Form.Settings.FormDetailsOpen decides whether the summary starts expanded or collapsed.
        /// </summary>
        private void AddFormSummary()
        {
            _dismissFDaI.HorizontalOptions = LayoutOptions.EndAndExpand;
            _expandFDaI.HorizontalOptions = LayoutOptions.EndAndExpand;
            if (ViewModel.Form.Settings.FormDetailsOpen)
            {
                ExpandAttachments();
            }
            else
            {
                CollapseAttachments();
            }
            _allSections.Children.Add(_formSummary);
        }
        /// <summary>
        /// Adding the scroll to _combined fires OnSectionChildAdded, starting the expandable-cell
        /// scan from the scroll view.
        /// </summary>
        private void AddSectionScroll()
        {
            _sectionScroll.Content = _allSections;
            _combined.Children.Add(_sectionScroll);
        }
        private void AddAllSections()
        {
                // Sections for which the factory returns null are skipped. Each lambda captures
                // its own subCell because foreach declares a new variable on every pass.
                foreach (var s in ViewModel.Form.AllSections)
                {
                    var subCell = _subCellFactory.Make(s, ViewModel.File, _questionCellFactory);
                    if (subCell != null)
                    {
                        // Additions are posted to the main thread in order, so the sections keep
                        // their form order ahead of the trailing submit area.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            _allSections.Children.Add(subCell);
                        });
                    }
                }
                MainThread.BeginInvokeOnMainThread(() => {
                    // Transparent spacers, 60 high above the submit prompt and 300 high below it.
                    _allSections.Children.Add(new StackLayout { HeightRequest = 60, BackgroundColor = Color.FromRgba(0, 0, 0, 0) });
                    _allSections.Children.Add(new Image
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Source = "sync.png",
                        GestureRecognizers = {
                            new TapGestureRecognizer()
                            {
                                // Tapping the sync image runs UploadAndExitCommand.
                                Command = ViewModel.UploadAndExitCommand
                            }
                        }
                    });
                    _allSections.Children.Add(new Label
                    {
                        Text = "Tap to submit",
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    });
                    _allSections.Children.Add(new StackLayout { HeightRequest = 300, BackgroundColor = Color.FromRgba(0, 0, 0, 0) });
                });
        }
        /// <summary>
        /// Only the removed element itself leaves the list. Expandable cells nested inside a
        /// removed layout stay collected.
        /// </summary>
        private void OnSectionChildRemoved(object sender, ElementEventArgs e)
        {
            if (e.Element is IExpandableCell cell)
            {
                if (_expandableCells.Contains(cell))
                {
                    _expandableCells.Remove(cell);
                }
            }
        }
        private void OnSectionChildAdded(object sender, ElementEventArgs e)
        {
            FindExpandableCells(e.Element);
        }
        /// <summary>
        /// Recursive scan. For a layout, it hooks the layout's add and remove events, recurses into
        /// child layouts, collects expandable children and records the layout. The element itself
        /// is then checked as well, and Contains keeps a cell from being listed twice when both
        /// paths reach it.
        /// </summary>
        private void FindExpandableCells(Element element)
        {
            if (element is Layout layout)
            {
                layout.ChildAdded += OnSectionChildAdded;
                layout.ChildRemoved += OnSectionChildRemoved;
                foreach (var el in layout.Children)
                {
                    if (el is Layout elLayout)
                    {
                        FindExpandableCells(elLayout);
                    }
                    if (el is IExpandableCell cell && cell.CanExpand && !_expandableCells.Contains(cell))
                    {
                        // OR-ing means one expanded cell keeps _isVisible true, so the first
                        // expand-all tap collapses every cell.
                        _isVisible = _isVisible || cell.IsExpanded;
                        _expandAllButton.IsVisible = true;
                        _expandableCells.Add(cell);
                    }
                }
                _subFormCells.Add(layout);
            }
            if (element is IExpandableCell cell1 && cell1.CanExpand && !_expandableCells.Contains(cell1))
            {
                _isVisible = _isVisible || cell1.IsExpanded;
                _expandAllButton.IsVisible = true;
                _expandableCells.Add(cell1);
            }
        }
    }
}
