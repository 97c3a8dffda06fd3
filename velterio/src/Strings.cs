using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using velterio.Helpers;
using velterio.Models;
using velterio.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using velterio.Services.Dialog;
using Prism;
using Prism.Events;
using Prism.Services;
using velterio.Services;
using velterio.Services.Database;
using Prism.Common;
using DryIoc;

namespace velterio
{
	public class Strings
	{
		private static IDialogService _dialogService = App.Resolve<IDialogService>();

		public static string downloadingNewCatalogs = "Downloading, please wait.";
		public static string checkingForUpdates = "Checking for updates...";
		public static string syncingAllResults = "Sending all results on this device to the server.";
		public static string downloadingAllCatalogs = "Downloading, please wait.";
		public static string syncingResultsInCatalog = "Sending all results in catalogue";
		public static string syncResultsInForm = "Syncing all result files from this form";
		public static string updatingForm = "Updating the form";
		public static string syncSingleResult = "Sending single result file to the server.";
		public static string newResult = "Creating new result file.";
		public static string lockTitle = "File Locked";
		public static string lockMessage = "The file is locked therefore questions cannot be edited";
		public static string timeOutTitle = "Unexpected Server Error";
		public static string timeOutMessage = " has received an error from the server. This could be due to; faulty internet connection or errors in the file you are trying to download. If this error persists, please let us know.";
		public static string syncAllResultsMessage = "Are you sure you want to upload all the results on this device to the online server?\nThis may take a while.";
		public static string noUpdatesForFormMessage = "You already have the latest version of the form.";

		public static void CannotUploadFileWithRequiredQuestionsUnanswered (int numQuestions, string question)
		{
			_dialogService.ShowAlertAsync(
				"REQUIRED QUESTIONS",
				$"You cannot upload the file until {numQuestions} question(s) have been answered.\n\n"
				+ $"The first question that needs to be answered is:\n\"{StringTruncator.TruncateLongString(question, 30, "...")}\"",
				"Cancel");
		}

		public static void NoCatalogsOnDeviceAlert ()
		{
			_dialogService.ShowAlertAsync (
				"WARNING",
				"There are no forms downloaded on this device. Please login and download your forms before heading to a location without internet.\n" +
				"You will need to do this for each account you have with VelteRio",
				"Okay");
		}

		public static void UserPassEmptyAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Login Error",
				"A username and password are required",
				"Okay");
		}

		public static void ValidationPendingAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Login validation",
				"Please press 'LOGIN' again - First use of the app, your account is being validated.",
				"Okay");
		}

		public static void PasswordIncorrectAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Username or Password incorrect",
				"Please check your credentials, (ensure the keypad Autofill has not added a space after your entry)",
				"Okay");
		}

		public static void ReturnedNullAccountAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Login Error",
				"Please check your internet connection and try again",
				"Okay");
		}

		public static void UnknownLoginErrorAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Login Error",
				"Our apologies, there has been a problem, please restart the app. " +
				"\nIf you have time we'd really appreciate feedback on what was happening when this error occurred",
				"Okay");
		}

		public static void UnableToOpenWebsiteAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Could not open website",
				"Do you have a browser on your device, is the website down, does it exist, is the address correct? Please double check",
				"Okay");
		}

		public static void OfflineLoginFailedAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Offline Login Failed",
				"Either your username or password are incorrect OR if this is your first use of this account on this phone you need to have internet access for initial verification.",
				"Okay");
		}

		/// <summary>
		/// Create a boolean alert that allows user to enable 3G if desired
		/// </summary>
		/// <returns><c>true</c>, if the user chose to use mobile data, <c>false</c> otherwise.</returns>
		public async static Task<bool> OfflineLoginFailedAttempt3gAlert ()
		{
			return await _dialogService.ShowAlertAsync (
				"Offline Login Failed (3G/4G Available)",
				"The first login to VelteRio, for each account, must be verified via internet. You currently do not have access to Wifi, would you like to attempt login using mobile data?",
				"Use 3G/4G", "Cancel");
		}

		public async static Task<bool> ConfirmLogoutAlert ()
		{
			
			return await _dialogService.ShowAlertAsync ("Confirm LOGOUT", "", "Okay", "Cancel");
		}

		public static void ResetAppRequiredAlert ()
		{
			_dialogService.ShowAlertAsync ("Please Restart VelteRio", 
				"A restart of VelteRio is required for ID of your device and security. To close VelteRio, hold the hardware 'menu' or 'home' button, then swipe away (iOS) or close (Android) VelteRio",
				"Okay");
		}

		static bool _isBusy = false;

		private async static Task<bool> CheckPermissionAlert<TPermission> (string permissionString) where TPermission : Xamarin.Essentials.Permissions.BasePermission, new ()
		{
			if (_isBusy)
				return await Permissions.CheckStatusAsync<TPermission> () == PermissionStatus.Granted;
			
			_isBusy = true;
			var tcs = new TaskCompletionSource<bool> ();
			MainThread.BeginInvokeOnMainThread (async delegate {
				var result = await Permissions.CheckStatusAsync<TPermission> ();
				if (result != PermissionStatus.Granted) {
					if (Device.RuntimePlatform == Device.iOS && DeviceInfo.Version.Major >= 14) {
						// iOS 14+ popups annoying, so instead of having to respond twice, check if they 
						// have answered the popup yet, then ask again, wait for popup to be answered
						//
						// so essentially, this pops up here:
						// -> Please Allow VelteRio etc...etc... Allow / Don't Allow
						// then wait for their response until continuing 

						Permissions.RequestAsync<TPermission> ();
						do {
							await Task.Delay (100);
							result = await Permissions.CheckStatusAsync<TPermission> ();
						} while (result == PermissionStatus.Unknown);

					} else {
						result = await Permissions.RequestAsync<TPermission> ();
					}

					if (result != PermissionStatus.Granted) {
						if (await Prism.PrismApplicationBase.Current.MainPage.DisplayAlert(
								permissionString + " Permission Denied",
								"Please enable the " + permissionString + " permission for VelteRio in your 'Settings' App",
								"Settings",
								"Maybe Later")) {
							AppInfo.ShowSettingsUI ();
						}
					}
				}
				tcs.SetResult (result == PermissionStatus.Granted);
			});

			var didGetPermission = await tcs.Task;
			_isBusy = false;


			return didGetPermission;
		}

		public async static Task<bool> CheckLocationPermissionAlert ()
		{
			return await CheckPermissionAlert<Permissions.LocationWhenInUse> ("Location");
		}

		public async static Task<bool> CheckStoragePermission ()
		{
			return await CheckPermissionAlert<Permissions.StorageWrite> ("Storage");
		}

		public async static Task<bool> CheckCameraPermission ()
		{
			return await CheckPermissionAlert<Permissions.Camera> ("Camera");
		}

		// when android prompts you automatically disable it for the app in question
		// (including Acr.UserDialogs sms plugin) so cannot cancel it unfortunately
		//
		public async static Task<bool> PhonePermissionRequiredAlert ()
		{
			return await CheckPermissionAlert<Permissions.Phone> ("Phone");
		}

		public static void NoInternetAlert ()
		{
			_dialogService.ShowAlertAsync (
				"No Internet Connection",
				"Please check your internet connection and try again",
				"Okay");
		}

		public static void InaccurateGPSAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Inaccurate GPS Warning",
				"Caution, the auto generated GPS coordinates may be off by >25m. Use the map / target button and zoom in to check accuracy",
				"Okay");
		}

		public static void InaccurateDGPSAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Inaccurate DGPS Warning",
				"Caution, the device generated GPS coordinates may be off by >5m. You may need to give the device a couple of minutes to locate sattelites",
				"Okay");
		}

		public static void GPSErrorAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Geolocation Error",
				"The device could not detect your GPS coordinates. Please ensure you are outdoors or connected to Wi-Fi. Please use the feedback form to let us know. This is an issue we are working on. Our apologies",
				"Okay");
		}

		public static void DGPStimeoutAlert ()
		{
			_dialogService.ShowAlertAsync (
				"DGPS timeout",
				"The GPS timedout before finding coordinates. Please ensure you selected the correct bluetooth-paired device.",
				"Okay");
		}

		public static void LoadFileErrorAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Unable to Load File",
				"Unknown error. Please ensure your form is up to date. If the issue persists please contact us.",
				"Okay");
		}

		public static void FileIsOldAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Warning: Old file",
				"The data you are editing is from a past version of the form. The form has now been changed and therefore some questions may be different.",
				"Okay");
		}

		public static void FileNotDeleteableAlert ()
		{
			_dialogService.ShowAlertAsync (
				"File Not Deletable",
				"This form has been set as 'Not Deletable'",
				"Okay");
		}

		public static void FileNotDuplicable ()
		{
			_dialogService.ShowAlertAsync (
				"File Not Duplicable",
				"This form has been set as 'Not Duplicable'",
				"Okay");
		}

		/// <summary>
		///  Returns true if user wants to delete, false otherwise
		/// </summary>
		/// <returns><c>true</c>, if delete alert was confirmed, <c>false</c> otherwise.</returns>
		public async static Task<bool> ConfirmDeleteAlert (string fileOrObjectName, bool doubleConfirm = true)
		{
			if (!doubleConfirm) {
				return await _dialogService.ShowAlertAsync (
				"Confirm DELETE",
				"Delete " + fileOrObjectName + "?",
				"Delete", "Cancel");
			}


			// else do the harder version of confirming and ask user to type letter d in the box
			// to avoid creating a popup upon popup - use a TaskCompletionSource (async function with MainThread.BeginInvoke) 
			// to return single task from inside these other functions

			var tcs = new TaskCompletionSource<bool> ();

			var alert = new PromptConfig ();
			alert.SetTitle ("Confirm Delete");
			alert.SetMessage ("Delete " + fileOrObjectName + "?\nType 'd' or 'D' in the box below.");

			MainThread.BeginInvokeOnMainThread (async delegate {
				PromptResult response = await UserDialogs.Instance.PromptAsync (alert);
				if (response.Ok) {
					var tr = response.Text.FirstOrDefault () == 'd' || response.Text.FirstOrDefault () == 'D';
					if (!tr) {
						await _dialogService.ShowAlertAsync("Confirmation Text Incorrect", "'D' or 'd' was not entered when confirming the delete, please try again", "Okay");
					}
					tcs.SetResult(tr);
				} 
				else {
					tcs.SetResult(false);
				}

			});
			return await tcs.Task;
		}

		/// <summary>
		/// Returns alert with the boolean value of whether exit was clicked
		/// If left button 'Exit' was clicked return true
		/// </summary>
		/// <returns><c>true</c>, if alert exit was clicked, <c>false</c> otherwise.</returns>
		public async static Task<bool> IncompleteFileAlert (string fileName)
		{
			return await _dialogService.ShowAlertAsync (
				"File Incomplete",
				"REQUIRED (red star) question/s have not been answered.",
				"Exit", "Stay");
		}

		public static void CannotSendIncompleteFileAlert (string fileName)
		{
			_dialogService.ShowAlertAsync(
				"File Incomplete",
				"You cannot send this form because some required (red star) questions have not been answered",
				"Okay");
		}

		public static void ConfirmEmailAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Registration Complete",
				"Please check your email, you should soon receive a validation email from VelteRio",
				"Okay");
		}

		public async static Task<bool> ShowSaveConfirmationAsync()
		{
			return await _dialogService.ShowAlertAsync (
				"Empty file",
				"Do you want to keep this empty file?",
				"No", "Yes");
		}

		/// <summary>
		/// Asks for upload confirmation even though required questions are unanswered
		/// </summary>
		/// <returns>true if yes / upload, false if no / stay</returns>
		public async static Task<bool> IncompleteFileConfirmUploadAlert (string fileName)
		{
			return await _dialogService.ShowAlertAsync (
				"File Incomplete",
			    "Some required (red star) questions have not been answered.",
				"Upload & Exit", "Stay");
		}

		public async static Task<bool> SendFeedbackAlert ()
		{
			return await _dialogService.ShowAlertAsync (
				"Send Feedback",
				"You can send this feedback now if you have coverage or a data connection, or keep it until later.",
				"Send", "Keep");
		}

		public async static Task<bool> SendRegistrationAlert ()
		{
			return await _dialogService.ShowAlertAsync (
				"Send Registration",
				"You can send your registration now if you have a data connection, or keep it until later.",
				"Send", "Keep");
		}

		public async static Task<bool> ConfirmLockAlert (string fileName = "this file")
		{
			return await _dialogService.ShowAlertAsync (
				"Confirm Lock",
				"Locking " + fileName + "? \nYou cannot edit or unlock the file after locking.",
				"Lock", "Cancel");
		}

		public async static Task<bool> ConfirmDuplicateFileAlert (string fileName = "this file")
		{
			return await _dialogService.ShowAlertAsync (
				"Duplicate File",
				"Duplicate " + fileName + "?\nYou will now be editing the new copy.",
				"Duplicate", "Cancel");
		}

		public static Task FileSaveErrorAlert (string error)
		{
			var message = "Saving to gallery has failed.";
			if (!string.IsNullOrEmpty (error)) {
				message = $"{message}\n{error}";
			}

			return _dialogService.ShowAlertAsync (
			"Error",
			message,
			"Okay");
		}

		public static void DuplicateCompleteAlert()
		{
			_dialogService.ShowAlertAsync (
				"Duplication Complete",
				"You are now editing the new copy",
				"Okay");
		}

		public static void FileNotRepeatableAlert ()
		{
			_dialogService.ShowAlertAsync (
				"File Not Repeatable",
				"This form is set to 'Not Repeatable', this can be changed by your administrator in the Form Builder",
				"Okay");
		}

		/// <summary>
		/// Alerts that they are editing a queued file, asks for confirm, and if they cancel, 
		/// it will automatically remove it from the queue
		/// </summary>
		/// <returns>
		/// <c>true</c>, if confirm then removes from queue, <c>false</c> if they stay in queue
		/// </returns>
		public async static Task<bool> ConfirmEditOfQueuedFileAlert (int priority = 2)
		{
			TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool> ();

			var title = "File Is Queued For Upload";
			var message = "This file will automatically upload when you next have a stable internet connection." +
							"\nEditing this file will remove it from the queue.";
			if (priority == 3) {
				title = "Queued For Upload - High Priority";
				message = "This file will automatically upload when you next have mobile data." +
							"\nEditing this file will remove it from the queue.";
			}
			return await  _dialogService.ShowAlertAsync (
				title,
				message,
				"Edit", "Cancel");
		}

		public static void CannotOpenFileInEditModeAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Cannot open file whilst in edit mode",
				"You have just tried to open the file (possibly you missed the little selection box). " +
				"If you do want to open the file you need to get out of 'Edit Mode' - Use the menu button (3 lines, top right) and select 'Stop editing'.",
				"Okay");
		}

		public static void FileIsLockedAlert ()
		{
			_dialogService.ShowAlertAsync (
				"File is Locked",
				"The file is locked therefore questions cannot be edited",
				"Cancel");
		}

		public static void NoUpdatesAlert (string formName = "multiple")
		{
			if (formName == "multiple") {
				_dialogService.ShowAlertAsync (
				    "No New Updates Found",
				    "All forms are up to date on your device.",
				    "Okay");
			} else {
				_dialogService.ShowAlertAsync (
				"No New Updates Found",
				"The form " + formName + " is up to date on your device.",
				"Okay");
			}
		}

		public async static Task<bool> ConfirmDownloadUpdatesAlert (int numCats, int numForms)
		{
			return await _dialogService.ShowAlertAsync (
				"Download Updates?",
				numCats.ToString() + " folder updates and " + numForms.ToString() + " form updates found.\nUpdate now?",
				"Update", "Cancel");
		}

		public async static Task<bool> ConfirmDownloadUpdatesAlert (int numUpdates)
		{
			return await _dialogService.ShowAlertAsync (
				"Download Updates?",
				"All available form updates will be downloaded from the server.",
				"Update", "Cancel");
		}

		public async static Task<bool> ConfirmUpdateSingleFormAlert (string formName)
		{
			return await _dialogService.ShowAlertAsync (
				"An Update Exists",
				"A newer version of the form " + formName + " is available.",
				"Update now", "Cancel");
		}

		public static void ImageFailedToSendAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Image Upload Error",
				"An error occurred while trying to upload one of the images in your file. Please make sure your internet connection is stable and try again.",
				"Okay");
		}


		public async static Task<bool> ConfirmUploadAllFilesAlert ()
		{
			return await _dialogService.ShowAlertAsync (
				"Upload All Results To Server?",
				"Are you sure you want to upload EVERY result on this device to the online server?\nThis may take a while.",
				"Upload", "Cancel");
		}

		public async static Task<bool> ConfirmUploadAndExitAlert (string fileName)
		{
			return await _dialogService.ShowAlertAsync (
				"Upload '" + fileName + "' and Exit?",
				"Upload this file, after this is done you will exit the form.",
				"Upload", "Cancel");
		}
		public static void FileUploadErrorAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Upload Error",
				"The server could not process the file, please retry. If it fails again use the menu next to your result and select 'Upload large file'.",
				"Okay");
		}

		public static void FileTooLargeForUploadAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Server Upload Error",
				"File may be too large, if the file contains 10 or more images please try the 'Upload Large File' option in the menu for this file. Otherwise please contact help",
				"Okay");
		}

		public static void FileQueuedAlert()
		{
			var alertString = "Your file has been queued to automatically upload when internet is next available";

			_dialogService.ShowAlertAsync (
				"No Internet Connection",
				alertString,
				"Okay");
		}

		/// <summary>
		/// Alert to avoid using up user's data, but give them option if there are settings
		/// to allow mobile data uploading if they press yes 
		/// </summary>
		public async static Task<bool> UploadUsingMobileDataConfirmationAlert ()
		{
			var text = "You have disabled Mobile Data Uploads in the VelteRio settings. " +
			           "\nWould you like to queue the file to automatically upload when you connect to Wifi or upload immediately using Mobile Data?";
			return await _dialogService.ShowAlertAsync (
				"Wifi is Unavailable",
				text,
				"Mobile Data", "Wifi");
		}

		public async static Task<bool> QueueForWifiOrMobileData ()
		{
			var text = "Would you like to this file to automatically upload as soon as Mobile Data is available? or wait for Wifi?";
			return await _dialogService.ShowAlertAsync (
				"No Internet Available",
				text,
				"Mobile Data", "Wifi");
		}

		public static void WarnThatAppMustReopen ()
		{
			_dialogService.ShowAlertAsync (
				"File Queued",
				"To trigger this automatic upload, you must open the VelteRio App when you have access to the internet.",
				"Okay");

		}

		public static void QueuedFilesSendingAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Queued Files Sending",
				"VelteRio is now uploading the queued files. Please do not edit or delete these files.",
				"Okay");
		}

		public async static Task<bool> ConfirmDownloadAttachmentAlert (string attachmentTitle)
		{
			return await _dialogService.ShowAlertAsync (
				"Download Attachment",
				"Download " + attachmentTitle + " from the webserver?",
				"Download", "Cancel");
		}

		public static void NoPdfViewerAlert (string attachmentTitle)
		{
			_dialogService.ShowAlertAsync (
				"Attachment Viewing Error",
				"This device doesn't seem to have a PDF viewer installed. To view this file you will need to go to your app store and load something like Adobe PDF Reader.",
				"Okay");
		}

		public static void AttachmentDownloadCompleteAlert (string attachmentTitle)
		{
			if (attachmentTitle == "multiple") {
				_dialogService.ShowAlertAsync (
				"Download Complete",
				"The files can now be selected and viewed",
				"Okay");
			} else {
				_dialogService.ShowAlertAsync (
				"Download Complete",
				"Please tap " + attachmentTitle + " again to view the attachment.",
				"Okay");
			}
		}

		public static void AttachmentDownloadFailedAlert (string attachmentTitle)
		{
			if (attachmentTitle == "multiple") {
				_dialogService.ShowAlertAsync (
				"Download failed",
				"Attachments failed to download, please check your internet is stable and try again",
				"Okay");
			} else {
				_dialogService.ShowAlertAsync (
				"Download failed",
				"The attachment: " + attachmentTitle + " failed to download, please check your internet and try again",
				"Okay");
			}
		}

		public async static Task<bool> ConfirmMultipleAttachmentAlert (int numAttachments)
		{
			return await _dialogService.ShowAlertAsync (
				"Download Documents?",
				"Would you like to download the " + numAttachments.ToString() + " available documents? Their download size may be large. You can download them individually in the 'Documents' folder.",
				"Download", "Cancel");
		}

		public static void ServerTimeoutAlert (string attempted_Function = "The requested action")
		{
			_dialogService.ShowAlertAsync (
				"Server Error",
				"Error communicating with server. Please check your connections. " +
				"\nIf using Wifi then that Wifi connection must be stable. ",
				"Okay");
		}

		public async static Task<bool> ConfirmFileDownloadAlert (int numFiles)
		{
			return await _dialogService.ShowAlertAsync (
				"Download Files",
				"Would you like to download " + numFiles.ToString() + " files from the server?",
				"Download", "Cancel");
		}

		#region Catalog Alerts
		public static void CatalogSetAsDefaultAlert (string catalogName)
		{
			_dialogService.ShowAlertAsync (
				catalogName + " set as default",
				"This folder will now automatically open when you login to this account on this device.\nTo change this setting, press the menu button again.",
				"Okay");
		}

		public static void CatalogDefaultRemovedAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Default Folder Removed",
				"The standard home screen will be opened by default.",
				"Okay");
		}

		public async static Task<bool> UploadAllFilesInCatalogAlert ()
		{
			return await _dialogService.ShowAlertAsync (
				"Confirm Upload",
				"Upload all the files (results) in this catalogue to the server?",
				"Upload", "Cancel");
		}
		#endregion
		#region settings Alert
		public static void OnlineToggleInfoAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Online Toggle",
				"If this feature is toggled off, the app will prevent the use of any online functions.",
				"Okay");
		}

		public static void AutoLoginInfoAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Auto Login Toggle",
				"If this feature is toggled on, the app will automatically log into this account every time it is opened.",
				"Okay");
		}

		public static void Allow3GInfoAlert ()
		{
			_dialogService.ShowAlertAsync (
				"3G Toggle",
				"If this feature is toggled off, the app will prevent the use of any 3G (roaming) data.",
				"Okay");
		}

		public static void FatFingersInfoAlert ()
		{
			_dialogService.ShowAlertAsync (
				"Fat Fingers",
				"Toggle this feature on to increase the size of icons",
				"Okay");
		}

		public async static Task<bool> NewVelterioVersionAlert (string deviceVersion, string latestVersion)
		{
			return await _dialogService.ShowAlertAsync (
				"New VelteRio Version Available",
				"A new version of VelteRio: (v" + latestVersion + ") is available for download on the google play store.\n Your current version is v" + deviceVersion,
				"Ignore", "Okay");
		}
		#endregion

		public static void FileExportedAlert (string fileName)
		{
			_dialogService.ShowAlertAsync (
				"File Saved",
				"File " + fileName + " is in the VelteRio_Files folder.",
				"Okay");
		}
	}
}
