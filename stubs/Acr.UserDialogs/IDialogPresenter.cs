// Part of the Acr.UserDialogs stand-in (the real package draws native dialogs): the host's
// presenter, which shows each dialog to its user (or a test's, which answers it).
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IDialogPresenter
    {
        /// <summary>Asks the user for text; answers Ok false when the user cancels.</summary>
        Task<PromptResult> PromptAsync(PromptConfig config);

        /// <summary>A progress dialog was opened.</summary>
        void ShowProgress(ProgressDialog dialog);

        /// <summary>An open progress dialog's Title or PercentComplete changed.</summary>
        void UpdateProgress(ProgressDialog dialog);

        /// <summary>A progress dialog was closed.</summary>
        void HideProgress(ProgressDialog dialog);

        void ShowLoading();

        void HideLoading();

        void Toast(string message, TimeSpan duration);
    }
}
