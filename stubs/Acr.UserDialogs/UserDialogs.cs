// Stand-in for Acr.UserDialogs.UserDialogs and IUserDialogs: the calls the app makes, each
// handed to UserDialogs.Presenter. With no presenter set, a prompt answers as cancelled and the
// other dialogs show nothing.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        IProgressDialog Progress(ProgressDialogConfig config);
        Task<PromptResult> PromptAsync(PromptConfig config);
        Task<PromptResult> PromptAsync(string message, string title = null, string placeholder = null);
        void ShowLoading();
        void HideLoading();
        void Toast(string message, TimeSpan dismissTimer);
    }

    public static class UserDialogs
    {
        /// <summary>Set by the host: who shows the dialogs.</summary>
        public static IDialogPresenter Presenter { get; set; }

        public static IUserDialogs Instance { get; } = new Dialogs();

        private sealed class Dialogs : IUserDialogs
        {
            public IProgressDialog Progress(ProgressDialogConfig config)
            {
                if (config == null) throw new ArgumentNullException(nameof(config));
                var dialog = new ProgressDialog(config, Presenter);
                dialog.Show();
                return dialog;
            }

            public Task<PromptResult> PromptAsync(PromptConfig config)
            {
                if (config == null) throw new ArgumentNullException(nameof(config));
                var presenter = Presenter;
                // Without a presenter, this stub answers at once as cancelled with empty text,
                // whereas the library shows a native prompt and waits for the user.
                return presenter == null
                    ? Task.FromResult(new PromptResult(false, string.Empty))
                    : presenter.PromptAsync(config);
            }

            public Task<PromptResult> PromptAsync(string message, string title = null, string placeholder = null) =>
                PromptAsync(new PromptConfig { Message = message, Title = title, Placeholder = placeholder });

            public void ShowLoading() => Presenter?.ShowLoading();

            public void HideLoading() => Presenter?.HideLoading();

            public void Toast(string message, TimeSpan dismissTimer) => Presenter?.Toast(message, dismissTimer);
        }
    }
}
