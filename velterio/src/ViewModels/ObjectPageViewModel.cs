/*
 * Backs the page that shows one sub-file of a repeatable section. Initialize takes the sub-file
 * and its section from the navdata parameter, or raises RefreshAll when there is none. The
 * commands never change the file themselves; each publishes a request event and leaves the work to
 * a subscriber. The view model listens for SubFileDeletedEvent from construction until Destroy,
 * and goes back when the sub-file it shows is reported deleted.
 */
using System;
using System.Windows.Input;
using Prism.Events;
using Prism.Navigation;
using velterio.Common.ErrorLogger;
using velterio.Events;
using velterio.ViewModels.Base;
using velterio.ViewModels.Navigation;
using sysaVia.Files;
using sysaVia.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace velterio.ViewModels
{
    /// <summary>
    /// View model for one sub-file of a repeatable section, taken from ObjectPageNavData. New,
    /// duplicate and delete are requests published to the form page's view model, which owns the
    /// file and saves it.
    /// </summary>
    public class ObjectPageViewModel : ViewModelBase, IInitialize
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IErrorLogger _errorLogger;
        private SubFile _subFile;
        private RepeatableSection _section;

        public ObjectPageViewModel(INavigationService navigationService, IEventAggregator eventAggregator, IErrorLogger errorLogger)
            : base(navigationService)
        {
            _eventAggregator = eventAggregator;
            _errorLogger = errorLogger;
            CreateNewCommand = new Command(CreateNew);
            DuplicateCommand = new Command(Duplicate);
            DeleteCommand = new Command(async () => await DeleteAsync());
            // This subscription is paired with the Unsubscribe in Destroy, which must run for this
            // handler to stop receiving deletions.
            _eventAggregator.GetEvent<SubFileDeletedEvent>().Subscribe(OnSubFileDeleted);
        }

        public SubFile SubFile
        {
            get => _subFile;
            private set => SetProperty(ref _subFile, value);
        }

        public RepeatableSection Section
        {
            get => _section;
            private set => SetProperty(ref _section, value);
        }

        public ICommand CreateNewCommand { get; }
        public ICommand DuplicateCommand { get; }
        public ICommand DeleteCommand { get; }

        public event EventHandler RefreshAll;

        public void Initialize(INavigationParameters parameters)
        {
            // With no navigation data (coming back to this page), the page reloads what it holds.
            if (!(parameters["navdata"] is ObjectPageNavData data))
            {
                RefreshAll?.Invoke(this, EventArgs.Empty);
                return;
            }

            Section = data.Section;
            SubFile = data.SubFile;
        }

        /// <summary>
        /// Lets the page report an exception through the injected error logger.
        /// </summary>
        public void LogError(Exception e)
        {
            _errorLogger.ReportError(e);
        }

        public override void Destroy()
        {
            _eventAggregator.GetEvent<SubFileDeletedEvent>().Unsubscribe(OnSubFileDeleted);
            base.Destroy();
        }

        private void CreateNew()
        {
            // A section marked NotRepeatable gets an alert instead of a request, and nothing is
            // published.
            if (Section.Settings.NotRepeatable)
            {
                Strings.FileNotRepeatableAlert();
                return;
            }
            // The new sub-file is requested under the parent of the shown sub-file's path, with
            // the section it belongs to.
            _eventAggregator.GetEvent<NewSubFileRequestedFromPage>().Publish((SubFile.Path.GetParentPath(), Section));
        }

        private void Duplicate()
        {
            if (Section.Settings.NotRepeatable)
            {
                Strings.FileNotRepeatableAlert();
                return;
            }
            // The shown sub-file itself is sent with its section, after the same NotRepeatable
            // check that CreateNew makes.
            _eventAggregator.GetEvent<DuplicateSubfileRequested>().Publish((SubFile, Section));
        }

        private async System.Threading.Tasks.Task DeleteAsync()
        {
            // A delete request is published only after the user confirms in the dialog.
            if (await Strings.ConfirmDeleteAlert(SubFile.FileName?.Name, false))
                _eventAggregator.GetEvent<DeleteSubFileRequested>().Publish(SubFile);
        }

        private void OnSubFileDeleted(int subFileId)
        {
            // Only a deletion of this page's own sub-file leaves the page, and the comparison is
            // false while SubFile is still null. GoBackAsync is dispatched onto the main thread.
            if (SubFile?.Id == subFileId)
                MainThread.BeginInvokeOnMainThread(async () => await NavigationService.GoBackAsync());
        }
    }
}
