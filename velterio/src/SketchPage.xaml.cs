/*
 * Hosts a sketch pad for marking up a photo, which can come from navigation data, the device
 * camera or the gallery, and hands the finished sketch back to the page that opened it. Initialize
 * reads the navigation data, sets up the pad and decides whether OnAppearing should start the
 * camera preview. Camera mode and zoom are bindable properties. Each zoom change shows a zoom
 * label, which fades out after a delay unless a newer change cancels the pending fade. App
 * visibility events stop the preview and restart it; the constructor subscribes to them and
 * Destroy unsubscribes. Going back completes the caller's TaskCompletionSource with the sketch and
 * then navigates back.
 */
using Acr.UserDialogs;
using velterio.Android.Events;
using velterio.Common.ErrorLogger;
using velterio.Common.Models;
using velterio.Common.UI.Controls.SketchPad;
using velterio.Common.UI.Pages;
using Prism;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PermissionStatus = Xamarin.Essentials.PermissionStatus;
using MenuOption = velterio.Common.UI.Controls.SketchPad.MenuOptions;


namespace velterio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SketchPage : SafeAreaAwarePageBase, Prism.Navigation.IInitialize, Prism.Navigation.IDestructible
    {
        /// <summary>
        /// Backs InCameraMode. It defaults to false and is one-way.
        /// </summary>
        public static readonly BindableProperty CameraModeProperty = BindableProperty.Create("InCameraMode", typeof(bool), typeof(SketchPadView), false, BindingMode.OneWay);
        /// <summary>
        /// Backs CurrentZoom. It starts at 1.0, which is unzoomed.
        /// </summary>
        public static readonly BindableProperty CurrentZoomProperty = BindableProperty.Create("CurrentZoom", typeof(double), typeof(SketchPadView), 1.0, BindingMode.OneWay);
        /// <summary>
        /// GetValueAsync also compares the chosen label with this text to detect a cancel.
        /// </summary>
        private const string CancelButtonText = "Cancel";
        /// <summary>
        /// The keys are the button labels shown in the action sheet. The label the user picks is
        /// looked up here again to get the value.
        /// </summary>
        private static readonly Dictionary<string, Color> ColorOptions = new Dictionary<string, Color>
        {
            {"Black", Color.Black},
            {"Red", Color.Red},
            {"Green", Color.Green},
            {"Blue", Color.Blue},
            {"Yellow", Color.Yellow},
            {"White", Color.White}
        };

        private static readonly Dictionary<string, DrawMode> DrawModes = new Dictionary<string, DrawMode>
        {
            {"Trace", DrawMode.Trace},
            {"Arrow", DrawMode.Arrow},
            {"Circle", DrawMode.Circle}
        };

        /// <summary>
        /// In OnMenuTapped, any option other than Color, Style or Delete falls to the default
        /// branch, which saves to the gallery.
        /// </summary>
        private static readonly Dictionary<string, MenuOptions> MenuOptions = new Dictionary<string, MenuOptions>
        {
            {"Colour", MenuOption.Color},
            {"Draw Style", MenuOption.Style},
            {"Delete", MenuOption.Delete},
            {"Save To Gallery", MenuOption.Save}
        };

        /// <summary>
        /// Replaced on every zoom change. Cancelling the old source stops its pending fade-out.
        /// </summary>
        private CancellationTokenSource _cancelFadeOutTokenSource;
        /// <summary>
        /// Resolved from the container on first use rather than at construction.
        /// </summary>
        private readonly Lazy<IErrorLogger> _errorLogger = new Lazy<IErrorLogger>(PrismApplicationBase.Current.Container.Resolve<IErrorLogger>);
        private readonly Lazy<IEventAggregator> _eventAggregator = new Lazy<IEventAggregator>(PrismApplicationBase.Current.Container.Resolve<IEventAggregator>);
        /// <summary>
        /// Comes from the caller's navigation data. GoBackAsync completes it with the sketch.
        /// </summary>
        private TaskCompletionSource<SketchInfo> _tcs;
        /// <summary>
        /// Set by Initialize and read once by OnAppearing, which clears it after starting the
        /// preview.
        /// </summary>
        private bool _startCapture;
        /// <summary>
        /// Scales each pinch delta. Nothing in this page changes it from 1.
        /// </summary>
        private double _startScale = 1;

        /// <summary>
        /// Errors during setup are reported and swallowed, so the page is still created.
        /// </summary>
        public SketchPage()
        {
            try
            {
                InitializeComponent();
                _eventAggregator.Value.GetEvent<AppStateChangedEvent>().Subscribe(OnAppStateChanged);
            }
            catch (Exception exception)
            {
                _errorLogger.Value.ReportError(exception, "");
            }
        }

        public bool InCameraMode
        {
            get => (bool) GetValue(CameraModeProperty);
            set
            {
                // Leaving or entering camera mode resets the zoom, so each new preview starts
                // unzoomed.
                if (InCameraMode == value) return;
                SetValue(CameraModeProperty, value);
                CurrentZoom = 1.0;
            }
        }

        public double CurrentZoom
        {
            get => (double) GetValue(CurrentZoomProperty);
            set
            {
                // Setting the same zoom again does nothing, so the fade timer is not restarted.
                if (Math.Abs(CurrentZoom - value) < double.Epsilon) return;
                SetValue(CurrentZoomProperty, value);
                // Cancel the previous fade, then show the label at full opacity. AnimateOutAsync
                // waits 2 s and fades it over 2 s. For example, with changes 1 s apart, the first
                // fade is cancelled and the fade starts 2 s after the second change.
                _cancelFadeOutTokenSource?.Cancel();
                _cancelFadeOutTokenSource = new CancellationTokenSource();
                var token = _cancelFadeOutTokenSource.Token;
                CurrentZoomLabel.Opacity = 1;
                Task.Run(async () => await AnimateOutAsync(token), token);
            }
        }

        public void Initialize(Prism.Navigation.INavigationParameters parameters)
        {
            // Only a PhotoFormNavigationData under the "navdata" key configures the page. Any
            // other value leaves it untouched.
            if (parameters["navdata"] is PhotoFormNavigationData data)
            {
                var type = data.Type;
                var fileName = data.FileName;
                var image = data.Image;
                var imageNotInDatabase = data.ImageNotInDatabase;
                var imageStoredInDeviceGallery = data.ImageStoredInDeviceGallery;
                var maxImageLength = data.MaxImageLength;
                var geo = data.Geo;
                _tcs = data.TaskCompletionSource;
                
                SketchPad.FileName = fileName;
                SketchPad.ImageNotInDatabase = imageNotInDatabase;
                SketchPad.MaxImageLength = maxImageLength;
                SketchPad.Geo = geo;
                SketchPad.StoredInDeviceGallery = imageStoredInDeviceGallery;
                
                // A non-empty image is shown as is, and the camera is never started.
                if (image != null && image.Any())
                {
                    SketchPad.Image = image;
                    return;
                }

                // Only a "Photo" with no image may open the camera, and not when it already sits
                // in the gallery under a file name.
                if (type != "Photo") return;
                
                if (imageStoredInDeviceGallery && !string.IsNullOrEmpty(fileName)) return;
                
                _startCapture = true;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true blocks the default back navigation. The route goes through
            // GoBackAsync instead, so the sketch result reaches the caller.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await GoBackAsync();
                }
                catch (Exception exception)
                {
                    _errorLogger.Value.ReportError(exception, "");
                }
            });
            return true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs only once. New camera photos default to red strokes.
            if (_startCapture)
            {
                await StartPreviewAsync();
                SketchPad.StrokeColor = Color.Red;
                _startCapture = false;
            }
            // Sends the pad to the back of the grid so the controls stay on top of it.
            ControlsGrid.LowerChild(SketchPad);
        }

        public void Destroy()
        {
            // Pairs with the Subscribe call in the constructor.
            _eventAggregator.Value.GetEvent<AppStateChangedEvent>().Unsubscribe(OnAppStateChanged);
        }

        private void OnAppStateChanged(bool appIsVisible)
        {
            // When the app is hidden the preview always stops. It restarts on return only if the
            // page is still in camera mode.
            if (!appIsVisible)
            {
                SketchPad.EndPreview();
                return;
            }

            if (InCameraMode)
            {
                SketchPad.StartPreview();
            }
        }

        private async void OnBackTapped(object sender, EventArgs e)
        {
            await GoBackAsync();
        }

        private async Task GoBackAsync()
        {
            var navigationService = ContainerLocator.Container.Resolve<Prism.Navigation.INavigationService>();
            // The progress dialog stays up while the sketch is gathered and navigation runs. The
            // finally block hides it even if either step fails.
            var progressDialog = UserDialogs.Instance.Progress(new ProgressDialogConfig
            {
                Title = "Updating",
                IsDeterministic = false
            });
            try
            {
                var sketch = await SketchPad.GetSketchInfoAsync.Invoke();
                // A null sketch leaves the caller's task uncompleted.
                if (sketch != null)
                {
                    _tcs.TrySetResult(sketch);
                }

                // Work around a bug that stops the navigation from going back to the correct
                // page because of the task completion source we pass to it.
                await navigationService.NavigateAsync(new Uri("./", UriKind.Relative), new Prism.Navigation.NavigationParameters
                {
                    {"source", GetType().Name}
                });
            }
            finally
            {
                progressDialog.Hide();
                progressDialog.Dispose();
            }
        }

        private async void OnMenuTapped(object sender, EventArgs e)
        {
            // A null option means the menu was cancelled or dismissed, so nothing happens.
            var option = await GetValueAsync(MenuOptions, "Menu");
            if (!option.HasValue) return;

            switch (option.Value)
            {
                case MenuOption.Color:
                    // Opens a second action sheet. Cancelling it leaves the stroke colour as it
                    // was.
                    var color = await GetValueAsync(ColorOptions, "Menu");
                    if (!color.HasValue) return;

                    SketchPad.StrokeColor = color.Value;
                    break;
                case MenuOption.Style:
                    var drawMode = await GetValueAsync(DrawModes, "Menu");
                    if (!drawMode.HasValue) return;

                    SketchPad.Mode = drawMode.Value;
                    break;
                case MenuOption.Delete:
                    SketchPad.Delete();
                    break;
                default:
                    await SaveImageAsync();
                    break;
            }
        }

        private async Task SaveImageAsync()
        {
            var progressDialog = UserDialogs.Instance.Progress(new ProgressDialogConfig
            {
                Title = "Saving to gallery",
                IsDeterministic = false
            });

            // A failed save is reported and swallowed. The success toast appears only when no
            // error occurred.
            var errorOccured = false;

            try
            {
                await SketchPad.SaveImageToGalleryAsync();
            }
            catch (Exception exception)
            {
                _errorLogger.Value.ReportError(exception, "");
                errorOccured = true;
            }
            finally
            {
                progressDialog.Hide();
                progressDialog.Dispose();
                if (!errorOccured) UserDialogs.Instance.Toast("Saved to gallery", TimeSpan.FromSeconds(2));
            }
        }

        /// <summary>
        /// Returns null for cancel, an empty result or an unknown label. For example, picking "Red"
        /// from ColorOptions returns Color.Red.
        /// </summary>
        private async Task<T?> GetValueAsync<T>(Dictionary<string, T> values, string title) where T : struct
        {
            var keys = values.Keys.ToArray();
            var action = await PrismApplicationBase.Current.MainPage.DisplayActionSheet(title, CancelButtonText, null, keys);
            if (action != CancelButtonText && !string.IsNullOrEmpty(action) && values.TryGetValue(action, out var value))
            {
                return value;
            }

            return null;
        }

        private async Task StartPreviewAsync()
        {
            // Devices without capture support get an alert, and camera mode is left unchanged.
            if (!MediaPicker.IsCaptureSupported)
            {
                await PrismApplicationBase.Current.MainPage.DisplayAlert("No Camera", ":( No camera available.", "OK");
                return;
            }

            // Carries the permission outcome out of the main-thread callback so it can be awaited
            // here.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                // Permission is requested only if it is not already granted. Only Denied shows the
                // settings alert; any other non-granted status just yields false.
                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.Camera>();
                }

                if (status == PermissionStatus.Denied)
                    await PrismApplicationBase.Current.MainPage.DisplayAlert("Camera Permission Denied", "Please enable the camera permission for VelteRio in your 'Settings' App",
                        "Okay");

                tcs.TrySetResult(status == PermissionStatus.Granted);
            });

            // Camera mode is entered before the preview starts. Setting it resets the zoom to 1.
            if (await tcs.Task)
            {
                InCameraMode = true;
                SketchPad.StartPreview();
            }
        }

        private void OnUndoTapped(object sender, EventArgs e)
        {
            SketchPad.Undo();
        }

        private async void PickImage(object sender, EventArgs e)
        {
            await PickImageFromGalleryAsync();
        }

        private void OnAddTimeStampTapped(object sender, EventArgs e)
        {
            SketchPad.ToggleTimeStamp();
        }

        private async void OnStartPreview(object sender, EventArgs e)
        {
            await StartPreviewAsync();
        }

        private async Task PickImageFromGalleryAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Photos>();
            // Unlike the camera flow, a request is made only for an Unknown status. Only Denied
            // stops here; every other status goes on to the picker.
            if (status == PermissionStatus.Unknown)
            {
                status = await Permissions.RequestAsync<Permissions.Photos>();
            }

            if (status == PermissionStatus.Denied)
            {
                await PrismApplicationBase.Current.MainPage.DisplayAlert("Photo Permission Denied", "Please enable the photo permission for VelteRio in your 'Settings' App",
                    "Okay");
                return;
            }

            var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions());
            // If no photo is returned, the pad keeps its current image.
            if (photo == null) return;

            // Marks the image as coming from the gallery.
            SketchPad.ImageSource = new velterio.Common.UI.Controls.SketchPad.ImageSource { IsFromGallery = true, Image = photo };
        }

        private void OnCancelTapped(object sender, EventArgs e)
        {
            // Leaving camera mode resets the zoom, then the preview is stopped.
            InCameraMode = false;
            SketchPad.EndPreview();
        }

        private async void OnTakePhotoTapped(object sender, EventArgs e)
        {
            var progressDialog = UserDialogs.Instance.Progress(new ProgressDialogConfig
            {
                Title = string.Empty,
                IsDeterministic = false
            });
            try
            {
                // The time stamp is enabled only after a successful capture. The finally block
                // always leaves camera mode, whether or not the capture worked.
                if (await SketchPad.CapturePhotoAsync())
                {
                    SketchPad.CanAddTimeStamp = true;
                }
                
            }
            finally
            {
                progressDialog.Hide();
                progressDialog.Dispose();
                InCameraMode = false;
            }
        }

        private void OnSwapCameraTapped(object sender, EventArgs e)
        {
            // Each camera starts unzoomed after a swap.
            CurrentZoom = 1.0;
            SketchPad.RotateCamera();
        }

        private void OnFlashTapped(object sender, EventArgs e)
        {
            SketchPad.ToggleFlash();
        }

        private void OnPinched(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Running)
            {
                // Each Running update adds (Scale − 1) × _startScale. Then the zoom is clamped to
                // between 1 and MaxZoom and passed to the camera. For example, a zoom of 1.5 with
                // Scale 1.1 becomes 1.6.
                CurrentZoom += (e.Scale - 1) * _startScale;
                CurrentZoom = Math.Max(1, CurrentZoom);
                var maxZoom = SketchPad.MaxZoom;
                if (CurrentZoom > maxZoom)
                {
                    CurrentZoom = maxZoom;
                }
                SketchPad.SetCameraZoom(CurrentZoom);
            }
        }

        private async Task AnimateOutAsync(CancellationToken token)
        {
            // A cancelled delay throws before FadeTo, so a newer zoom change takes over the label.
            await Task.Delay(TimeSpan.FromSeconds(2), token);
            token.ThrowIfCancellationRequested();
            await CurrentZoomLabel.FadeTo(0, 2000);
        }
    }
}
