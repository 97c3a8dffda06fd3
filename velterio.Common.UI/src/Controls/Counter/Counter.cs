/*
 * Counter is a vertical stack that shows named counts through a BindableLayout bound to an
 * observable row collection, and that collection ends with an add-button row. The two-way Data
 * string holds entries such as "title=count" joined by ';'. When Data changes from empty to a
 * value, the rows are rebuilt by parsing it. Adding a row through the dialog, deleting one after
 * confirmation, or changing a row's Count serializes the rows back into Data. SetReadOnly blocks
 * adding and marks models read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using velterio.Services.Dialog;
using Prism.Ioc;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace velterio.Common.UI.Controls.Counter
{
    public class Counter : StackLayout
    {
        private const int      Margins       = 0;
        private const char     Equal         = '=';
        private const char     Delimiter     = ';';
        private const string   DataPropertyName = "Data";

        /// <summary>
        /// The change callback only rebuilds when the previous value was null or empty, so values
        /// that RaiseDataChanged writes back do not trigger a re-parse.
        /// </summary>
        public static readonly BindableProperty DataProperty = BindableProperty.Create(
            DataPropertyName,
            typeof(string),
            typeof(Counter),
            string.Empty,
            BindingMode.TwoWay,
            propertyChanged: OnValueChanged);

        private bool _isReadOnly;

        private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(newValue is string value)) return;
            if (!(bindable is Counter counter)) return;
            // The rows added by ProcessData each write the partial list into Data, for example
            // "a=1" and then "a=1;b=2". The old value is then non-empty, so the callback does not
            // re-enter.
            if (oldValue == null || (string)oldValue == string.Empty)
            {
                counter.ResetView();
                counter.ProcessData(value);
            }
        }
        
        /// <summary>
        /// The collection's order is both the display order and the serialization order.
        /// </summary>
        private readonly ObservableCollection<CounterRow> _counterModels = new ObservableCollection<CounterRow>();
        private readonly CounterItemSelector              _counterItemSelector = new CounterItemSelector();

        public Counter()
        {
            Padding     = new Thickness(Margins, Margins, Margins, Margins);
            Orientation = StackOrientation.Vertical;
            Spacing     = 5;

            SetValue(BindableLayout.ItemsSourceProperty,         _counterModels);
            SetValue(BindableLayout.ItemTemplateSelectorProperty, _counterItemSelector);
            
            // The layout starts with only the add row.
            ResetView();
        }

        /// <summary>
        /// No method clears this flag. Rows that ProcessData creates later inherit it through
        /// _isReadOnly.
        /// </summary>
        public void SetReadOnly()
        {
            _isReadOnly = true;
            foreach (var item in _counterModels.Where(x => x.Model != null))
            {
                item.Model.IsReadOnly = true;
            }
        }

        public async Task RemoveItemAsync(View view, CounterRow row, Action afterDelete)
        {
            // The add row has no Model, so this check also keeps the add button from being
            // deleted.
            if (row?.Model == null || string.IsNullOrEmpty(row.Model.Title))
            {
                return;
            }
            var answer = await ConfirmDeleteAsync(row.Model.Title);
            if (answer)
            {
                // The row is matched by Id, not by reference.
                var item = _counterModels.FirstOrDefault(x => x.Id == row.Id);
                if (item != null)
                {
                    _counterModels.Remove(item);
                    // Unhooking also re-serializes Data, so Data no longer contains the removed
                    // row.
                    RemovePropertyChangedHandler(item);
                    afterDelete();
                }
            }
        }

        /// <summary>
        /// The dialog service is resolved from the Prism container on first use.
        /// </summary>
        private readonly Lazy<IDialogService> _dialogService = new Lazy<IDialogService>(() => Prism.PrismApplicationBase.Current.Container.Resolve<IDialogService>());

        protected override void OnAdded(View view)
        {
            base.OnAdded(view);
            // The add row's template is an ImageButton, so this wires its Clicked event to OnAdd.
            // OnRemoved unhooks it so a discarded button is not left subscribed.
            if (view is ImageButton button)
            {
                button.Clicked += OnAdd;
            }
           InvalidateLayout(); 
        }

        protected override void OnRemoved(View view)
        {
            base.OnRemoved(view);
            if (view is ImageButton button)
            {
                button.Clicked -= OnAdd;
            }
        }
        
        private async Task<bool> ConfirmDeleteAsync(string itemName)
        {
            var result = await _dialogService.Value.ShowTextInputDialogAsync("Confirm Delete", $"Delete {itemName}?\nType 'd' or 'D' in the box below.", "Okay", "Cancel");
            var text   = string.IsNullOrEmpty(result) ? string.Empty : result;
            // The answer is accepted only when it is exactly one character, 'd' or 'D'. "d"
            // returns true, while "dd" or a cancelled dialog (null) returns false.
            return text.Length == 1 && text.ToLower().FirstOrDefault().Equals('d');
        }

        private async void OnAdd(object sender, EventArgs e)
        {
            if (_isReadOnly) {return;}
           string name = await _dialogService.Value.ShowTextInputDialogAsync("Type", "Name of the type", "Okay", "Cancel");
                
                // A cancelled or empty name adds nothing.
                if (string.IsNullOrEmpty(name)) {return;}
                // A new row starts at 0 and is inserted before the add row. Data is then updated.
                var row = new CounterRow
                {
                    Type = RowType.Row,
                    Model = new CounterModel { Title = name, Count = 0 }
                };
                AddItem(row);

        }

        private void ResetView()
        {
            // Handlers are detached before clearing so that discarded models no longer update
            // Data.
            foreach (var item in _counterModels)
            {
                RemovePropertyChangedHandler(item);
            }
            _counterModels.Clear();
            Children.Clear();
            _counterModels.Add(new CounterRow{Type = RowType.Add});
        }

        private void ProcessData(string data)
        {
            if (string.IsNullOrEmpty(data)) return;
            var values = data.Split(Delimiter);
            foreach (var val in values)
            {
                if (string.IsNullOrEmpty(val) || !val.Contains(Equal)) continue;
                // The text splits at the first '=' and the name is trimmed. With "apples =
                // 3;bad;pears=x;kiwi=2", only apples=3 and kiwi=2 become rows.
                var name = val.Substring(0, val.IndexOf(Equal)).Trim();
                var count = val.IndexOf(Equal) + 1;
                // Entries whose count is not an int are dropped.
                if (int.TryParse(val.Substring(count, val.Length - count), out var number))
                {
                    var row = new CounterRow
                    {
                        Type = RowType.Row,
                        Model = new CounterModel {Title = name, Count = number, IsReadOnly = _isReadOnly}
                    };
                    AddItem(row);
                }
            }
        }
        
        private void AddItem(CounterRow row)
        {
            var addItem = _counterModels.FirstOrDefault(x => x.Type == RowType.Add);
            var index = _counterModels.IndexOf(addItem);
            
            // Inserting at the add row's index keeps the add button last.
            _counterModels.Insert(index, row);
            AddPropertyChangedHandler(row);
        }
        
        private void AddPropertyChangedHandler(CounterRow item)
        {
            if (item == null || item.Type == RowType.Add) return;
            item.Model.PropertyChanged += OnItemPropertyChanged;
            RaiseDataChanged();
        }

        private void RemovePropertyChangedHandler(CounterRow item)
        {
            if (item == null || item.Type == RowType.Add) return;
            item.Model.PropertyChanged -= OnItemPropertyChanged;
            RaiseDataChanged();
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Count changes re-serialize. Title changes do not.
            if (e.PropertyName == nameof(CounterModel.Count))
            {
                RaiseDataChanged();
            }
        }
        private void RaiseDataChanged()
        {
            var result = string.Empty;
            foreach (var item in _counterModels)
            {
                if (item.Type == RowType.Add) continue;
                var str = $"{item.Model.Title}{Equal}{item.Model.Count}";
                // With rows a=1 and b=2 the result is "a=1;b=2". With no rows it stays empty.
                result = string.IsNullOrEmpty(result) ? str : $"{result}{Delimiter}{str}";
            }
            SetValue(DataProperty, result);
        }
    }
}
