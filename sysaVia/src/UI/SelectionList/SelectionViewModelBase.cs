using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Mvvm;
using sysaVia.Lists;

namespace sysaVia.UI.SelectionList
{
    /// <summary>One option of a list, with whether it is chosen.</summary>
    public class SelectableItem : BindableBase
    {
        private bool _isSelected;

        public SelectableItem(SelectionItem item)
        {
            Item = item;
        }

        public SelectionItem Item { get; }

        public string Name => Item.Name;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }

    /// <summary>
    /// The options of a list question: those the question's filter lets through and the search
    /// text matches are shown; a change of the chosen ones raises SelectedItemsChanged with all
    /// chosen, in list order.
    /// </summary>
    public abstract class SelectionViewModelBase : BindableBase
    {
        private readonly List<SelectableItem> _allItems;
        private Func<SelectionItem, bool> _filter;
        private bool _isVisible = true;
        private bool _hasSearchBar;
        private string _searchText = "";
        private List<SelectableItem> _items;

        protected SelectionViewModelBase(IEnumerable<SelectionItem> items, Func<SelectionItem, bool> filter)
        {
            _allItems = (items ?? Enumerable.Empty<SelectionItem>()).Select(x => new SelectableItem(x)).ToList();
            _filter = filter ?? (x => true);
            UpdateItems();
        }

        public event EventHandler<SelectionItem[]> SelectedItemsChanged;

        /// <summary>The options shown.</summary>
        public List<SelectableItem> Items
        {
            get => _items;
            private set => SetProperty(ref _items, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public bool HasSearchBar
        {
            get => _hasSearchBar;
            set => SetProperty(ref _hasSearchBar, value);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                if (SetProperty(ref _searchText, value ?? "")) UpdateItems();
            }
        }

        /// <summary>Chooses the options of these names (and no other); names no option has are dropped.</summary>
        public void SetSelection(string[] names)
        {
            var chosen = new HashSet<string>(names ?? new string[0]);
            foreach (var item in _allItems)
                item.IsSelected = chosen.Contains(item.Name) && _filter(item.Item);
            RaiseSelectionChanged();
        }

        public SelectionItem[] GetSelectedItems()
        {
            return _allItems.Where(x => x.IsSelected).Select(x => x.Item).ToArray();
        }

        /// <summary>A new filter: options it no longer lets through are no longer chosen.</summary>
        public void FilterItems(Func<SelectionItem, bool> filter)
        {
            _filter = filter ?? (x => true);
            var dropped = _allItems.Where(x => x.IsSelected && !_filter(x.Item)).ToList();
            dropped.ForEach(x => x.IsSelected = false);
            UpdateItems();
            if (dropped.Any()) RaiseSelectionChanged();
        }

        /// <summary>The user tapped an option.</summary>
        public void Toggle(SelectableItem item)
        {
            ApplyTap(item, _allItems);
            RaiseSelectionChanged();
        }

        protected abstract void ApplyTap(SelectableItem tapped, List<SelectableItem> allItems);

        protected void SelectAllShown(bool isSelected)
        {
            foreach (var item in Items)
                item.IsSelected = isSelected;
            RaiseSelectionChanged();
        }

        private void RaiseSelectionChanged()
        {
            SelectedItemsChanged?.Invoke(this, GetSelectedItems());
        }

        private void UpdateItems()
        {
            Items = _allItems
                .Where(x => _filter(x.Item))
                .Where(x => string.IsNullOrWhiteSpace(_searchText) ||
                            (x.Name ?? "").IndexOf(_searchText.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();
        }
    }

    /// <summary>Check boxes: each tap flips its option.</summary>
    public class MultiSelectViewModel : SelectionViewModelBase
    {
        public MultiSelectViewModel(IEnumerable<SelectionItem> items, Func<SelectionItem, bool> filter) : base(items, filter)
        {
        }

        public void SelectAll() => SelectAllShown(true);

        public void DeselectAll() => SelectAllShown(false);

        protected override void ApplyTap(SelectableItem tapped, List<SelectableItem> allItems)
        {
            tapped.IsSelected = !tapped.IsSelected;
        }
    }

    /// <summary>Radio boxes: a tap chooses its option alone; tapping the chosen one clears it.</summary>
    public class SingleSelectViewModel : SelectionViewModelBase
    {
        public SingleSelectViewModel(IEnumerable<SelectionItem> items, Func<SelectionItem, bool> filter) : base(items, filter)
        {
        }

        protected override void ApplyTap(SelectableItem tapped, List<SelectableItem> allItems)
        {
            var select = !tapped.IsSelected;
            allItems.ForEach(x => x.IsSelected = false);
            tapped.IsSelected = select;
        }
    }
}
