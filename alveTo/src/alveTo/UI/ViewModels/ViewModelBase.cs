/*
 * A Prism view-model base that raises property changes through SetProperty and tracks loading and
 * initialising flags. IsInitialising starts as true, and both flags are cleared when the page is
 * navigated to. BackCommand and OnBackButtonPressed send back navigation through one overridable
 * method.
 */
using System.Windows.Input;
using Prism.Mvvm;
using Prism.Navigation;
using velterio.Common.UI.Services;
using Xamarin.Forms;

namespace alveTo.UI.ViewModels
{
    public class ViewModelBase : BindableBase, INavigationAware, IDestructible
    {
        public readonly INavigationService NavigationService;
        private bool _isLoading;
        private bool _isInitialising = true;

        protected ViewModelBase(INavigationService navigationService, GlobalUIInfoFacade uiInfo)
        {
            NavigationService = navigationService;
            UI = uiInfo;
        }

        public bool IsLoading
        {
            get => _isLoading;
            protected set => SetProperty(ref _isLoading, value);
        }

        public bool IsInitialising
        {
            get { return _isInitialising; }
            protected set { SetProperty(ref _isInitialising, value); }
        }
        
        public GlobalUIInfoFacade UI { get; }

        /// <summary>
        /// A new Command is created on each read of this property.
        /// </summary>
        public ICommand BackCommand => new Command(OnBackCommand);

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            // Overrides must call the base method, or IsInitialising stays true and IsLoading
            // keeps its value.
            IsInitialising = false;
            IsLoading = false;
        }
        public virtual void Destroy()
        {
        }

        /// <summary>
        /// Subclasses override this method to run their own steps before going back, and then call
        /// base to navigate.
        /// </summary>
        protected virtual void OnBackButtonPressed()
        {
            NavigationService.GoBackAsync();
        }

        #region private methods

        private void OnBackCommand()
        {
            OnBackButtonPressed();
        }

        #endregion
    }
}
