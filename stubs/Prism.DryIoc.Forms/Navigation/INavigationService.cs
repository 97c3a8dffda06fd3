// Stands in for Prism.Navigation's INavigationService, INavigationResult and the page and
// view-model lifecycle interfaces (IInitialize, INavigationAware, IDestructible).
using System;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        /// <summary>
        /// "/A/B" replaces MainPage (A, with B pushed into A when A is a NavigationPage);
        /// "A" pushes A from the current page; "./" goes back, handing the parameters on.
        /// </summary>
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null);

        /// <summary>As above, with the path in a relative Uri.</summary>
        Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters = null);

        /// <summary>Removes the current page and returns to the one below it.</summary>
        Task<INavigationResult> GoBackAsync();
    }

    /// <summary>Navigation does not throw: a failure comes back here.</summary>
    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    /// <summary>Called on a new page, then on its view model, before the page is shown.</summary>
    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    /// <summary>Called when a page stops or starts being the current page (page, then view model).</summary>
    public interface INavigationAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    /// <summary>Called once a page has left navigation for good (page, then view model).</summary>
    public interface IDestructible
    {
        void Destroy();
    }
}
