/*
 * Lays out one view per item of ItemsSource in a grid, filling each row left to right before the
 * next. Any change to the source, the template, the column count or width, or the contents of an
 * observable source rebuilds the whole grid through Build; nothing is updated in place. Each view
 * gets its item as BindingContext and a tap that writes that item into SelectedItem, which binds
 * two-way by default.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace velterio.Controls
{
    /// <summary>
    /// A grid of NumColumns columns that shows one ItemTemplate view per item of ItemsSource;
    /// tapping a view makes its item the SelectedItem.
    /// </summary>
    public class BindableGrid : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(BindableGrid), null,
            propertyChanged: (bindable, oldValue, newValue) => ((BindableGrid)bindable).OnItemsSourceChanged(oldValue as IEnumerable, newValue as IEnumerable));

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            nameof(SelectedItem), typeof(object), typeof(BindableGrid), null, BindingMode.TwoWay);

        public static readonly BindableProperty NumColumnsProperty = BindableProperty.Create(
            nameof(NumColumns), typeof(int), typeof(BindableGrid), 1,
            propertyChanged: (bindable, oldValue, newValue) => ((BindableGrid)bindable).Build());

        public static readonly BindableProperty ColumnWidthProperty = BindableProperty.Create(
            nameof(ColumnWidth), typeof(double), typeof(BindableGrid), -1d,
            propertyChanged: (bindable, oldValue, newValue) => ((BindableGrid)bindable).Build());

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(BindableGrid), null,
            propertyChanged: (bindable, oldValue, newValue) => ((BindableGrid)bindable).Build());

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public int NumColumns
        {
            get => (int)GetValue(NumColumnsProperty);
            set => SetValue(NumColumnsProperty, value);
        }

        public double ColumnWidth
        {
            get => (double)GetValue(ColumnWidthProperty);
            set => SetValue(ColumnWidthProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            // Unhooking the old collection stops a source that is no longer shown from still
            // triggering rebuilds.
            if (oldItems is INotifyCollectionChanged oldCollection) oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newItems is INotifyCollectionChanged newCollection) newCollection.CollectionChanged += OnCollectionChanged;
            Build();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Build();

        private void Build()
        {
            // Everything is cleared first, so a missing source or template leaves the grid empty.
            Children.Clear();
            ColumnDefinitions.Clear();
            if (ItemsSource == null || ItemTemplate == null) return;

            // A NumColumns below 1 counts as 1, which also keeps the modulo and division below
            // from dividing by zero.
            var columns = NumColumns < 1 ? 1 : NumColumns;
            for (var c = 0; c < columns; c++)
            {
                // A positive ColumnWidth gives fixed columns; the default -1, or any value of 0 or
                // less, shares the width equally as star columns.
                ColumnDefinitions.Add(new ColumnDefinition { Width = ColumnWidth > 0 ? new GridLength(ColumnWidth) : GridLength.Star });
            }

            var index = 0;
            foreach (var item in ItemsSource)
            {
                var content = ItemTemplate.CreateContent();
                // The template may produce a ViewCell, whose View is used, or a View itself; any
                // other content fails this cast.
                var view = content is ViewCell cell ? cell.View : (View)content;
                view.BindingContext = item;
                var tap = new TapGestureRecognizer();
                // The lambda captures this loop's item, so each tap selects its own item.
                tap.Tapped += (s, e) => SelectedItem = item;
                view.GestureRecognizers.Add(tap);
                // Item index i goes to column i % columns and row i / columns: with 3 columns the
                // fifth item, index 4, lands in column 1 of row 1.
                Children.Add(view, index % columns, index / columns);
                index++;
            }
        }
    }
}
