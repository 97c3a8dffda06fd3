/*
 * Draws a selection view model's options as check boxes or radio buttons, either stacked or in a
 * horizontal scroll. The base class rebuilds the option views whenever the bound view model raises
 * a change of Items, and it wires each view's tap to Toggle. Subclasses only choose the control
 * for each option. The view model holds the selection, and the controls only mirror each
 * SelectableItem's IsSelected.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace sysaVia.UI.SelectionList
{
    /// <summary>
    /// Shows the options of the SelectionViewModelBase it is bound to (a search bar above them
    /// when the question asks for one), and hands each tap to the view model, unless read only.
    /// </summary>
    public abstract class SelectionLayoutBase : StackLayout
    {
        private readonly bool _readOnly;
        private readonly StackLayout _options;
        private SelectionViewModelBase _viewModel;

        protected SelectionLayoutBase(bool readOnly, StackOrientation orientation)
        {
            _readOnly = readOnly;
            _options = new StackLayout { Orientation = orientation, Spacing = 10 };
            // This binding resolves against whatever view model later becomes the BindingContext.
            this.SetBinding(IsVisibleProperty, nameof(SelectionViewModelBase.IsVisible));
            // A horizontal row is wrapped in a ScrollView so that options wider than the screen
            // can scroll sideways. A vertical stack is added as it is.
            Children.Add(orientation == StackOrientation.Horizontal
                ? new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = _options }
                : (View)_options);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Unhooking the previous view model stops its Items changes from rebuilding this
            // layout.
            if (_viewModel != null) _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            _viewModel = BindingContext as SelectionViewModelBase;
            if (_viewModel == null) return;

            // HasSearchBar is read only here, when the context is set. The search bar goes in at
            // index 0, above the options. Its text drives SearchText, whose change refilters Items
            // and so calls ShowOptions.
            if (_viewModel.HasSearchBar)
            {
                var searchBar = new SearchBar { Placeholder = "Search" };
                searchBar.SetBinding(SearchBar.TextProperty, nameof(SelectionViewModelBase.SearchText));
                Children.Insert(0, searchBar);
            }
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            ShowOptions();
        }

        /// <summary>The view of one option; its state follows the item.</summary>
        protected abstract View CreateOptionView(SelectableItem item);

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectionViewModelBase.Items)) ShowOptions();
        }

        private void ShowOptions()
        {
            // Every rebuild discards all option views and creates new ones from the current Items.
            _options.Children.Clear();
            foreach (var item in _viewModel.Items)
            {
                var view = CreateOptionView(item);
                // Any recognizers on the view itself are removed before the tap handler is added.
                view.GestureRecognizers.Clear();
                if (!_readOnly)
                {
                    // The view model is captured at build time, so a tap on this view reaches the
                    // view model it was built from.
                    var viewModel = _viewModel;
                    view.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => viewModel.Toggle(item)) });
                }
                _options.Children.Add(view);
            }
        }
    }

    public class VerticalCheckboxLayout : SelectionLayoutBase
    {
        public VerticalCheckboxLayout(bool readOnly) : base(readOnly, StackOrientation.Vertical)
        {
        }

        // Category 10 puts each caption beside its box.
        protected override View CreateOptionView(SelectableItem item) => CheckBoxFor(item, 10);

        internal static View CheckBoxFor(SelectableItem item, int categoryType)
        {
            // The item becomes the check box's binding context. IsChecked follows IsSelected one
            // way only, so a change of selection goes through Toggle and the view model.
            var checkBox = new velterio.LabeledCheckBox(item.Name, categoryType, item.Item.Score, item.Item.Code) { BindingContext = item };
            checkBox.SetBinding(velterio.LabeledCheckBox.IsCheckedProperty, nameof(SelectableItem.IsSelected), BindingMode.OneWay);
            return checkBox;
        }
    }

    public class HorizontalCheckboxLayout : SelectionLayoutBase
    {
        public HorizontalCheckboxLayout(bool readOnly) : base(readOnly, StackOrientation.Horizontal)
        {
        }

        /// <summary>
        /// This layout passes category 0 where the vertical layout passes 10.
        /// </summary>
        protected override View CreateOptionView(SelectableItem item) => VerticalCheckboxLayout.CheckBoxFor(item, 0);
    }

    public class VerticalRadioBoxLayout : SelectionLayoutBase
    {
        public VerticalRadioBoxLayout(bool readOnly) : base(readOnly, StackOrientation.Vertical)
        {
        }

        // Category 12 puts each caption beside its button.
        protected override View CreateOptionView(SelectableItem item) => RadioButtonFor(item, 12);

        internal static View RadioButtonFor(SelectableItem item, int categoryType)
        {
            var button = new velterio.radioButton(item.Name, categoryType, item.Item.Score, item.Item.Code);
            // The radio button takes no binding, so its state is set here and then kept in step by
            // the handler below.
            button.setIsChecked(item.IsSelected);
            item.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(SelectableItem.IsSelected)) button.setIsChecked(item.IsSelected);
            };
            return button;
        }
    }

    public class HorizontalRadioBoxLayout : SelectionLayoutBase
    {
        public HorizontalRadioBoxLayout(bool readOnly) : base(readOnly, StackOrientation.Horizontal)
        {
        }

        /// <summary>
        /// This layout passes category 0 where the vertical layout passes 12.
        /// </summary>
        protected override View CreateOptionView(SelectableItem item) => VerticalRadioBoxLayout.RadioButtonFor(item, 0);
    }
}
