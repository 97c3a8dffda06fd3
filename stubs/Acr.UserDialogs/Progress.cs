// Stand-in for Acr.UserDialogs' ProgressDialogConfig and IProgressDialog: a progress dialog
// that is open from Progress(...) until Hide or Dispose, and tells the presenter of each change.
using System;

namespace Acr.UserDialogs
{
    /// <summary>
    /// This stub config has only a title and the deterministic flag; the library's config also
    /// carries settings such as the cancel text.
    /// </summary>
    public class ProgressDialogConfig
    {
        public string Title { get; set; }
        public bool IsDeterministic { get; set; }
    }

    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }
        int PercentComplete { get; set; }
        void Hide();
    }

    public sealed class ProgressDialog : IProgressDialog
    {
        private readonly IDialogPresenter _presenter;
        private string _title;
        private int _percentComplete;

        internal ProgressDialog(ProgressDialogConfig config, IDialogPresenter presenter)
        {
            _title = config.Title;
            IsDeterministic = config.IsDeterministic;
            _presenter = presenter;
        }

        public bool IsDeterministic { get; }

        public bool IsShowing { get; private set; }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                if (IsShowing) _presenter?.UpdateProgress(this);
            }
        }

        public int PercentComplete
        {
            get => _percentComplete;
            set
            {
                _percentComplete = value;
                if (IsShowing) _presenter?.UpdateProgress(this);
            }
        }

        internal void Show()
        {
            IsShowing = true;
            _presenter?.ShowProgress(this);
        }

        public void Hide()
        {
            if (!IsShowing) return;
            IsShowing = false;
            _presenter?.HideProgress(this);
        }

        public void Dispose() => Hide();
    }
}
