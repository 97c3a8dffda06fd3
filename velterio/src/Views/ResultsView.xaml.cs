/*
 * Builds the results page in code, with a toolbar, a path label, search, a file list, a loading
 * panel and an edit bar. Destroy detaches the content, schedules garbage collection and then tears
 * down the view model.
 */
using System.Threading.Tasks;
using velterio.ViewModels;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace velterio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultsView : Common.UI.Pages.SafeAreaAwarePageBase, IDestructible
    {
        public ResultsView()
        {
            InitializeComponent();
        } 

        public void Destroy()
        {
            Content = null;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Yielding first means the collection runs only after Destroy, including the view
                // model teardown, has returned.
                await Task.Delay(1);
                System.GC.Collect();
            });

            if (BindingContext is ResultsViewModel viewModel)
            {
                viewModel.Destroy();
            }
        }

        /// <summary>
        /// IsLoading, through the inverse converter, hides the normal rows while the loading panel
        /// shows. IsEditMode swaps the bottom spacer for the edit bar.
        /// </summary>
        private void InitializeComponent()
        {
            var inverseBooleanConverter = new InverseBooleanConverter();
            Resources = new ResourceDictionary();
            Resources.Add("InverseBooleanConverter", inverseBooleanConverter);
            Resources.Add("SyncImageConverter", new SyncImageConverter());
            Resources.Add("StatusIdLockedConverter", new StatusIdLockedConverter());

            if (StyleId == null)
            {
                StyleId = "FilePage";
            }
            FilePage = this;
            NavigationPage.SetHasNavigationBar(this, false);
            SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor", source: App.Layouts));

            var root = new StackLayout { Spacing = 0 };

            // Top toolbar
            var toolbar = new StackLayout { Spacing = 15, Orientation = StackOrientation.Horizontal };
            toolbar.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ToolbarColor", source: App.Layouts));
            toolbar.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding("TopPadding", source: this));
            toolbar.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading", converter: inverseBooleanConverter));

            var backImage = new Image { Source = "back.png", IsOpaque = true };
            backImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("standardIconSize", source: App.Images));
            var backTap = new TapGestureRecognizer();
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, "BackCommand");
            backImage.GestureRecognizers.Add(backTap);
            toolbar.Children.Add(backImage);

            var newResultImage = new Image { Source = "newResult.png", HorizontalOptions = LayoutOptions.EndAndExpand, IsOpaque = true };
            newResultImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("standardIconSize", source: App.Images));
            var newResultTap = new TapGestureRecognizer();
            newResultTap.SetBinding(TapGestureRecognizer.CommandProperty, "NewResultCommand");
            newResultImage.GestureRecognizers.Add(newResultTap);
            toolbar.Children.Add(newResultImage);

            var menuImage = new Image { Source = "menu.png", IsOpaque = true, HorizontalOptions = LayoutOptions.End };
            menuImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("standardIconSize", source: App.Images));
            var menuTap = new TapGestureRecognizer();
            menuTap.SetBinding(TapGestureRecognizer.CommandProperty, "MenuCommand");
            menuImage.GestureRecognizers.Add(menuTap);
            toolbar.Children.Add(menuImage);

            root.Children.Add(toolbar);

            // Navigation path
            var navigationBar = new StackLayout { Orientation = StackOrientation.Horizontal };
            navigationBar.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ToolbarColor", source: App.Layouts));
            navigationBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading", converter: inverseBooleanConverter));

            var navigationLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                LineBreakMode = LineBreakMode.HeadTruncation
            };
            navigationLabel.SetBinding(Label.TextProperty, "Navigation");
            navigationBar.Children.Add(navigationLabel);

            root.Children.Add(navigationBar);

            // Search and sort
            var searchRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            searchRow.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading", converter: inverseBooleanConverter));

            searchBar = new SearchBar
            {
                StyleId = "searchBar",
                Placeholder = "   Results",
                PlaceholderColor = Color.Gray,
                CancelButtonColor = Color.Gray
            };
            searchBar.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor", source: App.Layouts));
            searchBar.SetBinding(VisualElement.WidthRequestProperty, new Binding(".", source: SizeLibrary.searchBarWidth));
            searchBar.SetBinding(SearchBar.TextProperty, "SearchText");
            searchBar.SetBinding(SearchBar.SearchCommandProperty, "SearchCommand");
            searchRow.Children.Add(searchBar);

            sort = new Button { StyleId = "sort", Text = "Sort By", HorizontalOptions = LayoutOptions.EndAndExpand };
            sort.SetBinding(Button.CommandProperty, "SortCommand");
            searchRow.Children.Add(sort);

            root.Children.Add(searchRow);

            var initialisingIndicator = new ActivityIndicator { BackgroundColor = Color.Transparent, Color = Color.Black };
            initialisingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsInitialising");
            initialisingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsInitialising");
            root.Children.Add(initialisingIndicator);

            // Result files
            listView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "listView",
                BackgroundColor = new Color(0, 0, 0, 0)
            };
            listView.SetBinding(ListView.RowHeightProperty, new Binding("RowHeight", source: App.Images));
            listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "FilteredFiles");
            listView.SetBinding(ListView.SelectedItemProperty, new Binding("SelectedFile", BindingMode.TwoWay));
            listView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading", converter: inverseBooleanConverter));
            listView.ItemTemplate = new DataTemplate(LoadDataTemplate);
            root.Children.Add(listView);

            var hintLabel = new Label
            {
                Text = "Press + to open a new file for this form",
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            hintLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading", converter: inverseBooleanConverter));
            root.Children.Add(hintLabel);

            var bottomSpacer = new StackLayout();
            bottomSpacer.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding("BottomPadding", source: this));
            bottomSpacer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEditMode", converter: inverseBooleanConverter));
            root.Children.Add(bottomSpacer);

            // Loading and sync progress
            var loadingPanel = new StackLayout();
            loadingPanel.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            loadingPanel.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding("TopPadding", source: this));

            loadingPanel.Children.Add(new ActivityIndicator { IsRunning = true });

            var loadingLabel = new Label { TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Center };
            loadingLabel.SetBinding(Label.TextProperty, "LoadingMessage");
            loadingPanel.Children.Add(loadingLabel);

            var syncLabel = new Label { TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Center };
            syncLabel.SetBinding(Label.TextProperty, "SyncMessage");
            loadingPanel.Children.Add(syncLabel);

            var syncProgressBar = new ProgressBar { ProgressColor = Color.Black };
            syncProgressBar.SetBinding(ProgressBar.ProgressProperty, "SyncProgress");
            loadingPanel.Children.Add(syncProgressBar);

            root.Children.Add(loadingPanel);

            // Edit mode bar
            var editBar = new StackLayout
            {
                Spacing = 30,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End
            };
            editBar.SetBinding(VisualElement.BackgroundColorProperty, new Binding(".", source: ColorLibrary.toolbarColor));
            editBar.SetBinding(VisualElement.IsVisibleProperty, "IsEditMode");
            editBar.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding("BottomPadding", source: this));

            editBox = new velterio.CheckBox { StyleId = "editBox", VerticalOptions = LayoutOptions.Center };
            editBox.SetBinding(velterio.CheckBox.CheckedProperty, "EditAllBoxChecked");
            editBar.Children.Add(editBox);

            var syncImage = new Image { Source = "sync.png", HorizontalOptions = LayoutOptions.EndAndExpand };
            syncImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("standardIconSize", source: App.Images));
            var syncTap = new TapGestureRecognizer();
            syncTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.MultiSyncCommand", source: this));
            syncImage.GestureRecognizers.Add(syncTap);
            editBar.Children.Add(syncImage);

            var lockImage = new Image { Source = "lock.png", HorizontalOptions = LayoutOptions.End };
            lockImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("standardIconSize", source: App.Images));
            var lockTap = new TapGestureRecognizer();
            lockTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.MultiLockCommand", source: this));
            lockImage.GestureRecognizers.Add(lockTap);
            editBar.Children.Add(lockImage);

            var deleteImage = new Image { Source = "delete.png", HorizontalOptions = LayoutOptions.End };
            deleteImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("standardIconSize", source: App.Images));
            var deleteTap = new TapGestureRecognizer();
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.MultiDeleteCommand", source: this));
            deleteImage.GestureRecognizers.Add(deleteTap);
            editBar.Children.Add(deleteImage);

            root.Children.Add(editBar);

            Content = root;
        }
    }
}
