/*
 * Generic page base that exposes its binding context as a typed view model and moves the
 * PropertyChanged subscription from the old view model to the new one. Subclasses receive changes
 * through OnViewModelPropertyChanged. A binding context of another type leaves ViewModel null. The
 * back button and Destroy both go through the view model.
 */
using System.ComponentModel;
using velterio.ViewModels.Base;

namespace velterio.Views
{
    public abstract class ViewModelPage<TViewModel> : ContentPageBase where TViewModel : ViewModelBase
    {
        private TViewModel _viewModel;

        protected TViewModel ViewModel
        {
            get => _viewModel;
            private set
            {
                // Setting the same instance again returns early, so the handler is never attached
                // twice.
                if (_viewModel == value) return;

                if (_viewModel is INotifyPropertyChanged oldViewModel)
                {
                    oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
                }

                _viewModel = value;
                if (_viewModel is INotifyPropertyChanged newViewModel)
                {
                    newViewModel.PropertyChanged += OnViewModelPropertyChanged;
                }
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is null)
            {
                ViewModel = default;
                return;
            }
            // The as cast yields null for any other type, which unsubscribes from the previous
            // view model.
            ViewModel = BindingContext as TViewModel;
        }

        protected virtual void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public override void Destroy()
        {
            ViewModel.Destroy();
            ViewModel = default;

            base.Destroy();
        }

        protected override bool OnBackButtonPressed()
        {
            if (ViewModel?.BackCommand != null)
            {
                ViewModel.BackCommand.Execute(null);
                // Returning true marks back as handled, so the default pop does not happen;
                // without a BackCommand the default behaviour runs.
                return true;
            }

            return false;
        }
    }
}
