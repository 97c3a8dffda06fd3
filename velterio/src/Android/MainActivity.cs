/*
 * Serves as the Android launcher activity that starts the Xamarin.Forms app and keeps the window
 * background in step with the shared layout settings. OnCreate records the screen size in
 * density-independent units on static App fields, initializes Forms and the plugins, loads the
 * App, and then paints the window with App.Layouts.BackgroundColor. Later color changes arrive
 * through a PropertyChanged handler that is attached only between OnResume and OnPause.
 * Orientation listener events are turned into the Orientation property, and callers switch the
 * listener on and off with Start and StopMonitoringOrientationChanges.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Acr.UserDialogs;
using AndroidX.Core.Content;
using velterio.And.CustomRenderers;
using velterio.Common.AppLog;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace velterio.Android
{
    [Activity(Label = "VelteRio",
              Icon = "@drawable/PSicon",
              Theme = "@style/Velterio.Theme",
              MainLauncher = true,
              ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
              LaunchMode = LaunchMode.SingleInstance,
              WindowSoftInputMode = global::Android.Views.SoftInput.AdjustResize)]
    [IntentFilter(actions: new[] { "android.intent.action.MAIN" },
                  Categories = new[] { "android.intent.category.LAUNCHER" },
                  Label = "VelteRio")]

    public class MainActivity : FormsAppCompatActivity
    {
        private readonly OrientationListener _orientationListener = new OrientationListener(global::Android.App.Application.Context);

        public SurfaceOrientation Orientation { get; private set; }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [global::Android.Runtime.GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            // Xamarin.Essentials must receive permission results so that its pending permission
            // requests can finish.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public void StartMonitoringOrientationChanges()
        {
            this._orientationListener.Enable();
        }

        public void StopMonitoringOrientationChanges()
        {
            this._orientationListener.Disable();
        }

        protected override void OnCreate(Bundle bundle)
        {
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // Runs before Forms.Init and LoadApplication so the App already has the sizes when it
            // builds its pages. For example, 1080 px at density 2.625 gives a width of about
            // 411.4.
            this.GetScreenSizeDimensions();

            Forms.Init(this, bundle);
            Xamarin.FormsGoogleMaps.Init(this, bundle);
            Xamarin.Essentials.Platform.Init(this, bundle);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);
            UserDialogs.Init(this);

            // Must come after every Init call above, because the App and its pages rely on those
            // plugins being ready.
            this.LoadApplication(new App(new AndroidInitializer()));
            ActivityContentKeyboardHandler.InitialiseKeyboardHandler(this);

            // App.Layouts is read only after LoadApplication, so the first background matches the
            // loaded app.
            var color = App.Layouts.BackgroundColor;
            this.Window?.SetBackgroundDrawable(new global::Android.Graphics.Drawables.ColorDrawable(color.ToAndroid()));

            this._orientationListener.OrientationChanged += this.OnOrientationChanged;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Subscribing here and unsubscribing in OnPause keeps one handler attached at most,
            // and only while the activity is in the foreground.
            App.Layouts.PropertyChanged += this.OnAppLayoutChanged;
        }

        protected override void OnPause()
        {
            App.Layouts.PropertyChanged -= this.OnAppLayoutChanged;

            base.OnPause();
        }

        protected override void OnDestroy()
        {
            // Sets the window back to the resource color and detaches the orientation handler that
            // OnCreate attached.
            this.Window?.SetBackgroundDrawable(ContextCompat.GetDrawable(this, Resource.Color.psPrimary));
            this._orientationListener.OrientationChanged -= this.OnOrientationChanged;

            base.OnDestroy();
        }

        private void OnOrientationChanged(object sender, int orientation)
        {
            // Degrees are bucketed into quarters centred on each rotation. For example, 300 gives
            // Rotation270 and exactly 45 gives Rotation0. Values outside 0–360, such as negatives,
            // fall to the default Rotation0.
            this.Orientation = orientation switch
            {
                var deg when deg > 315 || deg <= 45 => SurfaceOrientation.Rotation0,
                var deg when deg > 225 && deg <= 315 => SurfaceOrientation.Rotation270,
                var deg when deg > 135 && deg <= 225 => SurfaceOrientation.Rotation180,
                var deg when deg > 45 && deg <= 135 => SurfaceOrientation.Rotation90,
                _ => SurfaceOrientation.Rotation0,
            };
        }

        private void GetScreenSizeDimensions()
        {
            // Dividing pixels by density yields density-independent units, and the smaller side is
            // kept as DisplayMinLength.
            App.DisplayScreenWidth = this.Resources.DisplayMetrics.WidthPixels / this.Resources.DisplayMetrics.Density;
            App.DisplayScreenHeight = this.Resources.DisplayMetrics.HeightPixels / this.Resources.DisplayMetrics.Density;
            App.DisplayScaleFactor = this.Resources.DisplayMetrics.Density;
            App.DisplayMinLength = Math.Min(App.DisplayScreenWidth, App.DisplayScreenHeight);
        }

        private void OnAppLayoutChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any other layout property change is ignored, so the background is redrawn only when
            // the color actually changes.
            if (e.PropertyName != "BackgroundColor")
            {
                return;
            }

            var color = App.Layouts.BackgroundColor;
            this.Window?.SetBackgroundDrawable(new global::Android.Graphics.Drawables.ColorDrawable(color.ToAndroid()));
        }
    }
}
