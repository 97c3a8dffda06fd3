/*
 * Central source of icon sizes and ready-made Xamarin.Forms Image and Label controls for the app's
 * pages. The constructor calls SetIconSize, which reads the saved size from GlobalSettings, clamps
 * it to at least 20 and passes it through the StandardIconSize setter. That setter writes the size
 * back to GlobalSettings, replaces the shared "standardImageStyle" resource and raises
 * PropertyChanged. SetIconSize then derives the arrow, row, form-image and catalog sizes. Each Get
 * method builds a new control from the current values, so controls created earlier keep their old
 * height.
 */
using System;
using Xamarin.Forms;
using System.ComponentModel;
using velterio.Helpers;

namespace velterio
{
    /// <summary>
    /// Only StandardIconSize raises PropertyChanged; the other size properties are plain
    /// auto-properties, so bindings to them do not see later changes.
    /// </summary>
    public class BaseImages : INotifyPropertyChanged
    {

         #region StandardIconSize

        /// <summary>
        /// Backing field for StandardIconSize; it starts at 0, so the first assignment of any
        /// nonzero size always passes the equality check below.
        /// </summary>
        double _standardIconSize;
        public double StandardIconSize
        {
            get { return _standardIconSize; }
            set
          
            {
                // Skipping an equal value avoids rebuilding the style and raising a change event
                // for nothing.
                if(_standardIconSize == value) return;
                _standardIconSize = value;
                // standardIconSize is a separate auto-property read by SetIconSize and the Get
                // methods, so it has to be kept in step with the backing field here.
                standardIconSize = value;
                GlobalSettings.StandardIconSize = value;
                OnPropertyChanged("StandardIconSize");


                // A new Style object is built on every change and swapped into the application
                // resources under the same key, so Application.Current must exist whenever the
                // size is set.
                Style BigStyle = new Style(typeof(Image))
                {
                    Setters = {
                     new Setter {
                    Property = Image.IsOpaqueProperty,
                    Value = true,
                }, new Setter
                    {
                    Property = Image.HeightRequestProperty,
                    Value = standardIconSize
                }
                  }
                };
                Application.Current.Resources["standardImageStyle"] = BigStyle;

                // Row height is the icon size plus 20, capped at 90, with the fraction dropped:
                // 30.7 gives 50. SetIconSize overwrites this value with a cap of 120 instead.
                RowHeight = Math.Min((int)value + 20, 90);


            }
        }

        public void SetIconSize()
        {
            // The cast truncates before clamping, so a stored 19.9 becomes 20 and 32.6 becomes 32;
            // because the setter writes back to GlobalSettings, the clamped value is what gets
            // saved.
            StandardIconSize = Math.Max(20, (int)GlobalSettings.StandardIconSize);
            // Arrow icons are half the standard size: 32 gives 16.
            arrowIconSize = standardIconSize / 2;

            // With a size of 32 this gives RowHeight 52 and FormImageWidth 42; with 110 it gives
            // min(130, 120) = 120, although the setter alone would have left 90.
            RowHeight = Math.Min((int)StandardIconSize + 20, 120);
            FormImageWidth = RowHeight - 10;
       

            // Catalog sizes depend on the screen's shorter side, not on the icon size. A
            // DisplayMinLength of 360 gives 90, then homePageImageSize 60 and spacingSize 10.
            catalogImageSize = 45 + (App.DisplayMinLength / 8);

            homePageImageSize = (catalogImageSize * 2) / 3;
            spacingSize = homePageImageSize / 6;
        }
        public double standardIconSize { get; set; }

        #endregion
        public int RowHeight { get; set; }
        //icon width

        public int FormImageWidth { get; set; }
        public double arrowIconSize {get; set;}
        
        public double catalogImageSize { get; set; }

        public double homePageImageSize { get; set; }
        public double spacingSize { get; set; }

        /// <summary>
        /// Every icon getter reads standardIconSize when it is called. Back and SaveExit also set
        /// IsOpaque, which matches the shared style; most of the others do not.
        /// </summary>
        public Image GetBackImage()
        {
            Image Back = new Image { Source = ImageSource.FromFile("back.png"), HorizontalOptions = LayoutOptions.Start };
            Back.HeightRequest = standardIconSize;
            Back.IsOpaque = true;
            return Back;
        }
        public Image GetSaveExitImage()
        {
            Image Back = new Image { Source = ImageSource.FromFile("SaveExit.png"), HorizontalOptions = LayoutOptions.Start };
            Back.HeightRequest = standardIconSize;
            Back.IsOpaque = true;
            return Back;
        }

        public Image GetForwardImage()
            {
                Image Forward = new Image { Source = ImageSource.FromFile("forward.png"), HorizontalOptions = LayoutOptions.End };
                Forward.HeightRequest = standardIconSize;
                Forward.IsOpaque = true;
                return Forward;
            }

        public Image GetSyncImage()
        {
            Image Sync = new Image { Source = ImageSource.FromFile("sync.png"), HorizontalOptions = LayoutOptions.End };
            Sync.HeightRequest = standardIconSize;
            return Sync;
        }

        public Image GetMenuImage(){
                Image Menu = new Image { Source = ImageSource.FromFile("menu.png"), HorizontalOptions = LayoutOptions.End };
                Menu.HeightRequest = standardIconSize;
                return Menu;
            }
        
        public Image GetNewResultImage()
            {
                Image NewResult = new Image { Source = ImageSource.FromFile("newResult.png")};
                NewResult.HeightRequest = standardIconSize;
                NewResult.HorizontalOptions = LayoutOptions.End;

                return NewResult;
            }


        /// <summary>
        /// Unlike the other icon getters, no Source is set here. It expands to fill toward the end
        /// of its row.
        /// </summary>
        public Image GetFavouriteImage()
        
        {
            Image favButton = new Image();
            favButton.HeightRequest = standardIconSize;
            favButton.HorizontalOptions = LayoutOptions.EndAndExpand;
            return favButton;
        }



        /// <summary>
        /// Fixed at 90 by 90 with no Source, independent of both the icon size and
        /// catalogImageSize.
        /// </summary>
        public Image GetCatalogImage()
            {
                Image narrowImage = new Image { };
                narrowImage.HeightRequest = 90;
                narrowImage.WidthRequest = 90;
                narrowImage.HorizontalOptions = LayoutOptions.Center;
                narrowImage.VerticalOptions = LayoutOptions.CenterAndExpand;
                return narrowImage;
            }

            /// <summary>
            /// Uses the same 90 by 90 footprint as GetCatalogImage, so it can stand in that image's
            /// place in a layout.
            /// </summary>
            public Label GetNoCatalogImage()
            {
             
                Label noCatalogImage = new Label
                {
                    Text = "NO IMAGE",
                    BackgroundColor = Color.White,
                    TextColor = Color.Black,
                    HeightRequest = 90,
                    WidthRequest = 90,
                };

                return noCatalogImage;
            }

            /// <summary>
            /// Also fixed at 90 by 90, the same size as the catalog tiles rather than the standard
            /// icon.
            /// </summary>
            public Image GetDownloadCatalogsImage()
            {
                Image narrowImage = new Image { Source = ImageSource.FromFile("download.png") };
                narrowImage.HeightRequest = 90;
                narrowImage.WidthRequest = 90;
                narrowImage.HorizontalOptions = LayoutOptions.Center;
                narrowImage.VerticalOptions = LayoutOptions.CenterAndExpand;


                return narrowImage;
            }

       


   





            public Image GetSaveImage()
            {
                Image Save = new Image { Source = ImageSource.FromFile("save.png"), HorizontalOptions = LayoutOptions.End };
                Save.HeightRequest = standardIconSize;
                return Save;
            }

            public Image GetDuplicateImage()
            {
                Image Duplicate = new Image { Source = ImageSource.FromFile("duplicate.png"), HorizontalOptions = LayoutOptions.End };
                Duplicate.HeightRequest = standardIconSize;
                return Duplicate;
            }



            /// <summary>
            /// The expand and dismiss arrows use arrowIconSize, so they stay at 0 height unless
            /// SetIconSize has run.
            /// </summary>
            public Image GetExpandImage()
            {
                Image Expand = new Image
                {
                    Source = ImageSource.FromFile("collasped.png"),
                    HeightRequest = arrowIconSize,
                    VerticalOptions = LayoutOptions.Start

                };
                return Expand;
            }
            public Image GetDismissImage()
            {
                Image Dismiss = new Image
                {
                         Source = ImageSource.FromFile("expanded.png"),
                    HeightRequest = arrowIconSize
                };
                        return Dismiss;
             }

            public Image GetInfoButton()
            {
                Image infoButton = new Image
                {
                    Source = ImageSource.FromFile("info.png"),
                    HeightRequest = standardIconSize,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                return infoButton;
            }

            public Image GetAutoButton()
            {
              Image  autoButton = new Image {
                  Source = ImageSource.FromFile("auto.png"), 
                  HeightRequest=standardIconSize, 
                  HorizontalOptions =LayoutOptions.End,
                   VerticalOptions = LayoutOptions.Center
                };
                return autoButton;
            }

            public Image GetPlayButton()
            {
                Image playButton = new Image
                {
                    Source = ImageSource.FromFile("play.png"),
                    HeightRequest = standardIconSize,
                    HorizontalOptions = LayoutOptions.End,
                   VerticalOptions = LayoutOptions.Center
                };
                return playButton;
            }


            public Image GetLockImage()
            {
                Image Lock = new Image { Source = ImageSource.FromFile("lock.png"), HorizontalOptions = LayoutOptions.End };
                Lock.HeightRequest = standardIconSize;
                return Lock;
            }

            public Image GetDeleteImage()
            {
                Image Delete = new Image { Source = ImageSource.FromFile("delete.png"), HorizontalOptions = LayoutOptions.End };
                Delete.HeightRequest = standardIconSize;
                return Delete;
            }

            public Image GetStopImage()
            {
                Image Stop = new Image { Source = ImageSource.FromFile("stop.png"), HorizontalOptions = LayoutOptions.End };
                Stop.HeightRequest = standardIconSize;
                return Stop;
            }

            /// <summary>
            /// Running SetIconSize here means every instance starts with its derived sizes filled
            /// in and the shared image style already registered.
            /// </summary>
            public BaseImages()

            {




                SetIconSize();


            }

        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check lets the event be raised safely when nothing is subscribed.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
