/*
 * Implements the dialog interface on top of the Prism application's current MainPage, and uses the
 * UserDialogs prompt for TextConfirm. Most methods marshal the dialog onto the main thread and
 * await it there. ShowTextInputDialogAsync calls DisplayPromptAsync directly on the calling
 * thread.
 */
using velterio.Services.Dialog;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Prism;
using Xamarin.Forms;
using Xamarin.Essentials;
using System;

namespace velterio.Services.Dialog
{
    public class DialogService : IDialogService
    {
        public async Task<string> ShowActionSheetAsync(string title, string cancel, string destruction,
            params string[] options)
        {
            return await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var result = await PrismApplicationBase.Current.MainPage.DisplayActionSheet(
                    title, cancel, destruction, options);
                
                // A null result is mapped to an empty string.
                return result ?? "";
            });
        }

        /// <summary>
        /// The button label defaults to OK.
        /// </summary>
        public Task ShowAlertAsync(string title, string message) => ShowAlertAsync(title, message, "OK");

        public Task ShowAlertAsync(string title, string message, string buttonLabel)
        {
            return MainThread.InvokeOnMainThreadAsync(async () =>
                await PrismApplicationBase.Current.MainPage.DisplayAlert(title, message, buttonLabel));
        }

        /// <summary>
        /// Returns true when the accept button is pressed and false for decline.
        /// </summary>
        public async Task<bool> ShowAlertAsync(string title, string message, string accept, string decline)
        {
            return await MainThread.InvokeOnMainThreadAsync(async () =>
                await PrismApplicationBase.Current.MainPage.DisplayAlert(title, message, accept, decline));
        }

        public async Task<bool> TextConfirm(string title, string message, Func<string, bool> acceptFunc)
        {
            // The prompt config is built on the calling thread; only showing the prompt runs on
            // the main thread.
            var alert = new PromptConfig();
            alert.SetTitle(title);
            alert.SetMessage(message);

            return await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var result = await UserDialogs.Instance.PromptAsync(alert);

                // acceptFunc runs only after OK, receiving the entered text, so Cancel returns
                // false without calling it. Pressing OK with text that acceptFunc rejects also
                // returns false.
                return result.Ok &&
                       acceptFunc.Invoke(result.Text);
            });
        }

        /// <summary>
        /// Unlike the other methods, this is not marshalled onto the main thread.
        /// </summary>
        public Task<string> ShowTextInputDialogAsync(string title, string message, string okButtonText, string cancelButtonText)
            => PrismApplicationBase.Current.MainPage.DisplayPromptAsync(title, message,
                okButtonText, cancelButtonText);
    }
}
