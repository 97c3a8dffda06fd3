/*
 * Runs a picker page that receives a list of entities and a completion source through navigation,
 * filters and sorts them into an observable collection, and hands the chosen entity back to the
 * caller. Initialize must run first: it copies the items, optionally keeps only the children of a
 * parent option, and picks the sort key. Changing the search text or the sort key rebuilds Options
 * from the stored full list. Selecting, deleting or pressing back each navigate back and then
 * complete the source with the current selection; TrySetResult means a second completion is
 * ignored instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using velterio.Helpers;
using velterio.ViewModels.Base;
using dalvaNex;
using dalvaNex.Entities;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace velterio.ViewModels
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class DropdownViewModel : ViewModelBase, IInitialize
    {
        /* PUBLIC */

        public DropdownViewModel(INavigationService navigationService) : base(navigationService)
        {
            SortCommand = new Command(OnSort);
            DeleteCommand = new Command(OnDelete);
        }

        public ObservableCollection<BaseEntity> Options => _options;

        public string SearchText
        {
            get => _searchText;
            set
            {
                // Only a changed value triggers a rebuild, so setting the same text again leaves
                // Options untouched.
                if (SetProperty(ref _searchText, value))
                {
                    UpdateOptions();
                }
            }
        }
        public ICommand SortCommand { get; }
        public ICommand DeleteCommand { get; }

        /* PRIVATE */

        private TaskCompletionSource<BaseEntity> _tcs;
        private BaseEntity _selectedOption;
        private readonly ObservableCollection<BaseEntity> _options = new ObservableCollection<BaseEntity>();
        private List<BaseEntity> _allOptions = new List<BaseEntity>();
        /// <summary>
        /// This initial value stays only when Initialize returns early without navigation data;
        /// otherwise Initialize overwrites it.
        /// </summary>
        private string _sortBy = GlobalSettings.SortListsBy;
        private string _searchText = "";

        private string SortBy
        {
            get => _sortBy;
            set
            {
                // Persisting the choice makes it the sort key that Initialize later reads for
                // lists without a manual order.
                if (SetProperty(ref _sortBy, value))
                {
                    GlobalSettings.SortListsBy = value;
                    UpdateOptions();
                }
            }
        }

        /* Init */

        public void Initialize(INavigationParameters parameters)
        {
            var inputObj = parameters["navdata"];

            // With no navigation data the list stays empty and there is no completion source, so
            // saving only navigates back.
            if (inputObj == null)
            {
                return;
            }
            else if (!(inputObj is DropdownNavData))
            {
                throw new Exception($"Incorrect navigation data for {typeof(DropdownViewModel)}");
            }
            var inputData = inputObj as DropdownNavData;

            _tcs = inputData.CompletionSource;
            _allOptions = inputData.AllItems.ToList();
            if (inputData.ParentOption != null)
            {
                // Filtering runs before the sort decision below, so only the parent's children are
                // counted there.
                _allOptions = _allOptions.Where(x => x.Parent_Entity_Id == inputData.ParentOption.Id).ToList();
            }
            _selectedOption = inputData.CurrentSelection;
            // For example, indexes 0, 2 and 5 give two nonzero values, so "Index" is used; with at
            // most one nonzero index the stored setting applies.
            if (_allOptions.Count(x => x.Entity_Index != 0) > 1)
            {
                // Question drop downs should default to using its manual configured order
                _sortBy = "Index";
            }
            else
            {
                _sortBy = GlobalSettings.SortListsBy;
            }
            UpdateOptions();
        }

        /* Command Handlers */

        public void ItemSelected(int index)
        {
            // An out-of-range index yields null, which is returned to the caller just like a
            // deletion.
            _selectedOption = Options.ElementAtOrDefault(index);
            // This runs on a pool thread, which is why SaveAnswerAsync moves navigation onto the
            // main thread.
            Task.Run(SaveAnswerAsync);
        } 

        protected override async void OnBackButtonPressed()
        {
            await SaveAnswerAsync();
        }

        private async void OnDelete()
        {
            _selectedOption = null;
            await SaveAnswerAsync();
        }

        private void UpdateOptions()
        {
            Options.Clear();
            // This is a case-insensitive substring match, and an empty search text matches every
            // name because IndexOf returns 0 for it.
            var options = _allOptions.Where(x => x.Entity_Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0);
            if (_sortBy == "Name")
            {
                options = options.OrderBy(x => x.Entity_Name);
            }
            else if (_sortBy == "Score")
            {
                options = options.OrderBy(x => x.Entity_Score);
            }
            else if (_sortBy == "Id")
            {
                options = options.OrderBy(x => x.Id);
            }
            else
            {
                // Any other key, including "Index" and the action sheet's "Default", orders by
                // Entity_Index.
                options = options.OrderBy(x => x.Entity_Index);
            }
            foreach (var option in options ?? Enumerable.Empty<BaseEntity>())
            {
                Options.Add(option);
            }
        }

        private async void OnSort()
        {
            var result = await Application.Current.MainPage.DisplayActionSheet("Sort By:", "Cancel", null, "Name", "Score", "Id", "Default");
            if (result != "Cancel")
            {
                // Choosing "Default" stores that literal string in the setting; UpdateOptions then
                // treats it as Entity_Index ordering.
                SortBy = result;
            }
        }

        private async Task SaveAnswerAsync()
        {
            // The page is popped before the result is set, so the awaiting caller resumes after
            // navigation back has finished.
            await MainThread.InvokeOnMainThreadAsync(async () => { await NavigationService.GoBackAsync(); });
            _tcs?.TrySetResult(_selectedOption);
        }
    }

    /* NAV DATA */

    public class DropdownNavData
    {
        public DropdownNavData(TaskCompletionSource<BaseEntity> tcs)
        {
            // The caller keeps this source and awaits its Task to receive the picked entity, or
            // null after a delete.
            CompletionSource = tcs;
        }

        public IEnumerable<BaseEntity> AllItems { get; set; }
        public BaseEntity ParentOption { get; set; }
        public BaseEntity CurrentSelection { get; set; }

        public TaskCompletionSource<BaseEntity> CompletionSource { get; }
    }
}
