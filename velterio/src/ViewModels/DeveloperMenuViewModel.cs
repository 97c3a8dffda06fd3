/*
 * Backs an Android developer tools page whose constructor reads the device's unique key into
 * Device_Id and the installed package's version name into Title. GlobalDeleteCommand asks for
 * confirmation before wiping forms and catalogs. MockReportErrorCommand provokes an exception on
 * purpose and sends it to the resolved IErrorLogger. Other handlers delete result or attachment
 * tables from App.Database, or post a test notification and report whether Google Play Services is
 * available.
 */
using AndroidX.Core.App;
using Android.Content;
using Android.Graphics;
using Prism.Commands;
using Prism.Navigation;
using velterio.Common.ErrorLogger;
using velterio.Common.Services.Device;
using velterio.Models;
using velterio.Services.Dialog;
using velterio.ViewModels.Base;
using dalvaNex.Files;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace velterio.ViewModels
{
    public class DeveloperMenuViewModel : ViewModelBase
    {
        private string _title = "Developer Menu";

        private string _loadingMessage;
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }
        public string LoadingMessage
        {
            get => _loadingMessage;
            set
            {
                _loadingMessage = value;
                RaisePropertyChanged(() => LoadingMessage);
            }
        }
        public string Username { get; set; }
        public string Device_Key { get; set; } = "Device Key: <to be implemented>";
        public string Device_Id { get; }

        public DelegateCommand GlobalDeleteCommand { get; set; }
        public DelegateCommand TriggerErrorCommand { get; set; }
        public DelegateCommand MockReportErrorCommand { get; set; }

        public DeveloperMenuViewModel(
            INavigationService navigationService,
            IDevice deviceInfoGetter
        ) : base(navigationService)
        {
            GlobalDeleteCommand = new DelegateCommand(GlobalDeleteEvent, () => true);
            TriggerErrorCommand = new DelegateCommand(MiscTestEvent, () => true);
            MockReportErrorCommand = new DelegateCommand(MockReportErrorEvent, () => true);

            Device_Id = deviceInfoGetter.UniqueDeviceKey;
            Context context = Platform.AppContext;

            // Reads the version name of this app's own package from the Android package manager
            // and appends it to the title.
            string versionName = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            Title = "Developer Menu: Android build" + versionName;
        }

        private async void GlobalDeleteEvent()
        {
            // DisplayAlert yields false for Cancel, so declining leaves the database untouched.
            if (!await Application.Current.MainPage.DisplayAlert(
                "Delete All Forms and Catalogs?",
                "Are you absolutely sure you want to do this?\n" +
                "This will not delete your results, however you will not be able to redownload the forms without access to the internet.\n" +
                "This feature should only be used if you believe the catalogs have been downloaded incorrectly.",
                "Delete",
                "Cancel"))
                return;

            // After the wipe, catalogsBeenUpdated is set to flag that catalogs changed, then the
            // page is left.
            App.Database.GlobalDelete();

            App.Bind.catalogsBeenUpdated = true;
            OnBackButtonPressed();
        }

        private void DeleteResultsEvent()
        {
            // Clears answers, sections and result files together, leaving forms and catalogs in
            // place.
            App.Database.DeleteAllItemsOfTypeT<ResultAnswer>();
            App.Database.DeleteAllItemsOfTypeT<ResultSection>();
            App.Database.DeleteAllItemsOfTypeT<ResultFile>();
        }

        private void DeleteAccountEvent()
        {
        }

        private void DeleteAttachmentsEvent()
        {
            App.Database.DeleteAllItemsOfTypeT<dalvaNex.Forms.FormAttachment>();
        }

        private void NotificationEvent()
        {
            var id = 1000;
            var notificationCount = 1;
            // Builds an auto-cancelling notification with a badge number of 1 and posts it under
            // id 1000, so posting again replaces the earlier one instead of adding another.
            NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(Platform.AppContext)
                .SetAutoCancel(true)
                .SetContentTitle("Button Clicked")
                .SetNumber(notificationCount) //Set Number of badge 
                .SetSmallIcon(Resource.Drawable.ic_notification)
                .SetContentText($"The button has been clicked {notificationCount} times.");
            global::Android.App.NotificationManager notificationManager = (global::Android.App.NotificationManager)Platform.AppContext.GetSystemService(Context.NotificationService);
            notificationManager.Notify(id, notificationBuilder.Build());

            ++notificationCount;

            // After posting, the availability of Google Play Services is checked and reported in
            // an alert either way.
            var googlePlayExists = global::Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Platform.AppContext) == global::Android.Gms.Common.ConnectionResult.Success;
            if (!googlePlayExists)
            {
                Application.Current.MainPage.DisplayAlert("Notifications Unavailable", "Google Play Services is not supported on this device", "Okay");
                return;
            }
            Application.Current.MainPage.DisplayAlert("Notifications Available", "Google Play Services is available", "Okay");
        }

        private void MiscTestEvent()
        {
        }

        private void MockReportErrorEvent()
        {
            // The logger is resolved from the app container at call time rather than injected
            // through the constructor.
            IErrorLogger errorLogger = App.Resolve<IErrorLogger>();
            // With 3 slots and 10 writes, SetValuesInArray fills indexes 0 to 2 and throws
            // IndexOutOfRangeException at index 3; the catch hands that exception to the logger,
            // tagged with the method name.
            int arraySize = 3;
            int numValuesToSet = 10;

            try
            {
                SetValuesInArray(arraySize, numValuesToSet);
            }
            catch (Exception e)
            {
                errorLogger.ReportError(e, nameof(SetValuesInArray));
            }
        }

        private object SetValuesInArray(int arraySize, int numValuesToSet)
        {
            // Writes 32 into each of the first numValuesToSet indexes, so it returns only when
            // numValuesToSet is at most arraySize.
            int[] array = new int[arraySize];

            for (int i = 0; i < numValuesToSet; i++)
            {
                array[i] = 32;
            }
            return array;
        }

        private void CheckConnectionTypeEvent()
        {

        }

        private void UpdateAccountEvent()
        {

        }

        private async void ResultFileFetchEvent()
        {
        }
    }
}
