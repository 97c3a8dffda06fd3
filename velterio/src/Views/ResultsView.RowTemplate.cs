/*
 * Builds the list row for the results page in code, as a ViewCell holding a three-column grid: an
 * edit checkbox, a stack with the file id, the name and an iOS progress bar, and a right-hand
 * strip with an Android progress bar and the sync, menu and lock icons. Row controls bind to the
 * current item's own properties. Page-wide settings and commands bind through source: this to the
 * page's BindingContext. Converters are fetched by FindStaticResource, which checks the page's
 * resources before the application's.
 */
using Prism.Navigation;
using velterio.Common.UI.Pages;
using Xamarin.Forms;

namespace velterio.Views
{
    public partial class ResultsView : SafeAreaAwarePageBase, IDestructible
    {
        /// <summary>
        /// Each call builds a new control tree with its own bindings, so no control is shared
        /// between the cells it returns.
        /// </summary>
        private object LoadDataTemplate()
        {
            // The middle Star column takes whatever width the two Auto columns leave, so the text
            // stack shrinks and the name truncates rather than pushing the icons off the row.
            var itemGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var divBox = new velterio.CheckBox
            {
                StyleId = "editBox",
                VerticalOptions = LayoutOptions.Center
            };
            // Using source: this with a path through BindingContext reads IsEditMode from the
            // page's view model rather than from the row item, and follows a later swap of that
            // view model.
            divBox.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsEditMode", source: this));
            // Has no source, so it binds to the row item and keeps each row's checked state on
            // that item.
            divBox.SetBinding(velterio.CheckBox.CheckedProperty, new Binding("EditBoxChecked"));
            Grid.SetColumn(divBox, 0);

            itemGrid.Children.Add(divBox);

            var itemLayout = new StackLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                Spacing = 5
            };
            Grid.SetColumn(itemLayout, 1);
            {
                var divTitle = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                divTitle.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.ShowFormNumber", source: this));
                // The item's Id is put into the format string, so an Id of 42 shows as "File Id :
                // 42".
                divTitle.SetBinding(Label.TextProperty, new Binding("Id", stringFormat: "File Id : {0}"));

                itemLayout.Children.Add(divTitle);

                var divName = new Label
                {
                    StyleId = "name",
                    TextColor = Color.Black,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                divName.SetBinding(Label.TextProperty, new Binding("File_Name"));
                itemLayout.Children.Add(divName);

                // This bar and the one in the right-hand strip both bind to "progress". Each is
                // wrapped in an OnPlatform that sets only one platform, so iOS shows it under the
                // name and Android shows it in the icon strip.
                var iosProgress = new ProgressBar
                {
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 150,
                    ProgressColor = Color.Black
                };
                iosProgress.SetBinding(ProgressBar.ProgressProperty, new Binding("progress"));

                var divSyncProgress = new ContentView
                {
                    Content = new OnPlatform<View>
                    {
                        iOS = iosProgress
                    }
                };
                itemLayout.Children.Add(divSyncProgress);
            }

            itemGrid.Children.Add(itemLayout);

            var divSync = new StackLayout
            {
                Padding = new Thickness(0, 5),
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            Grid.SetColumn(divSync, 2);
            {
                var androidProgress = new ProgressBar
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    ProgressColor = Color.Black
                };
                androidProgress.SetBinding(ProgressBar.ProgressProperty, new Binding("progress"));

                divSync.Children.Add(new ContentView
                {
                    Content = new OnPlatform<View>
                    {
                        Android = androidProgress
                    }
                });

                var syncButton = new Image
                {
                    StyleId = "syncButton",
                    HorizontalOptions = LayoutOptions.End
                };
                // The converter maps the item's Updated value to the icon image. The cast throws
                // if the resource found under that key is not an IValueConverter.
                syncButton.SetBinding(Image.SourceProperty, new Binding("Updated", converter: (IValueConverter)FindStaticResource("SyncImageConverter")));
                // All three icons take their height from the same App.Images value, which keeps
                // them the same size.
                syncButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("standardIconSize", source: App.Images));

                var syncTap = new TapGestureRecognizer();
                syncTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.IndividualSyncCommand", source: this));
                // The "." path passes the row item itself as the parameter, so the page-level
                // command knows which file was tapped.
                syncTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                syncButton.GestureRecognizers.Add(syncTap);

                divSync.Children.Add(syncButton);

                var menuButton = new Image
                {
                    StyleId = "menuButton",
                    Source = "menu.png",
                    IsOpaque = true
                };
                menuButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("standardIconSize", source: App.Images));
                // The inverse converter makes the menu icon visible exactly when the checkbox is
                // hidden, so a row never shows both.
                menuButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsEditMode", converter: (IValueConverter)FindStaticResource("InverseBooleanConverter"), source: this));

                var menuTap = new TapGestureRecognizer();
                menuTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.IndividualMenuCommand", source: this));
                menuTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                menuButton.GestureRecognizers.Add(menuTap);

                divSync.Children.Add(menuButton);

                var lockImage = new Image
                {
                    Source = "lock.png",
                    HorizontalOptions = LayoutOptions.End
                };
                // The lock icon's visibility comes from the item's Status_Id through the
                // converter, not from a boolean on the item.
                lockImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("Status_Id", converter: (IValueConverter)FindStaticResource("StatusIdLockedConverter")));
                lockImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("standardIconSize", source: App.Images));

                divSync.Children.Add(lockImage);
            }
            itemGrid.Children.Add(divSync);

            var itemCell = new ViewCell
            {
                View = itemGrid
            };

            return itemCell;
        }

        /// <summary>
        /// Looks in the page's own Resources first. If they are null or lack the key, it falls back
        /// to the application resources, whose indexer throws when the key is absent there too.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
