/*
 * Declares the dialogs the app awaits: an action sheet of options, alerts with one or two buttons,
 * a confirmation checked by a predicate on the entered text, and a text prompt. Each returns a
 * task, so callers await the user's answer.
 */
using System;
using System.Threading.Tasks;

namespace velterio.Services.Dialog
{
    public interface IDialogService
    {
        Task<string> ShowActionSheetAsync(string title, string cancel, string destruction, params string[] options);

        Task ShowAlertAsync(string title, string message);

        Task ShowAlertAsync(string title, string message, string buttonLabel);

        Task<bool> ShowAlertAsync(string title, string message, string accept, string decline);

        Task<bool> TextConfirm(string title, string message, Func<string, bool> acceptFunc);

        Task<string> ShowTextInputDialogAsync(string title, string message, string okButtonText, string cancelButtonText);
    }
}
