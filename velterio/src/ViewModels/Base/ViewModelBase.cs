using System.Threading;
using Prism.Navigation;
using velterio.AppServices;
using sysaVia.Authentication;

namespace velterio.ViewModels.Base
{
    /// <summary>
    /// Base for the app's page view models: the map pages' base with the signed-in account, a lock
    /// for work that must not overlap, and a hook the pages call to refresh.
    /// </summary>
    public class ViewModelBase : alveTo.UI.ViewModels.ViewModelBase
    {
        // The app's pages read no UI facade from their view model.
        public ViewModelBase(INavigationService navigationService) : base(navigationService, null)
        {
        }

        public Account Account => App.Resolve<LoginAppService>().CurrentLogin;

        protected SemaphoreSlim SyncLock { get; } = new SemaphoreSlim(1, 1);

        public virtual void RefreshEvent()
        {
        }
    }
}
