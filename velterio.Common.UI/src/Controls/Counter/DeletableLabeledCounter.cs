/*
 * Builds one deletable counter row as a three-column grid: a delete image button, a title label
 * and a counter control. When the binding context is a CounterRow, the label's text and the
 * counter's count are bound to that row's Model. Tapping delete while the row sits directly inside
 * a Counter hands this row, its CounterRow and a binding-removal callback to that Counter's
 * RemoveItemAsync. Font changes on the counter are copied onto the label, so the label's font
 * follows the counter's. Icon size and colours come from services that the constructor resolves
 * through the Prism application's container.
 */
using System;
using System.ComponentModel;
using Prism.Ioc;
using velterio.Common.UI.Services;
using Xamarin.Forms;

namespace velterio.Common.UI.Controls.Counter
{
    public class DeletableLabeledCounter : Grid
    {
        /// <summary>
        /// Resolved on the first read of Value, which happens in the constructor, so creating the
        /// row needs a running Prism application whose container can supply this service.
        /// </summary>
        private readonly Lazy<IIconSizeAccessor> _iconSizeAccessor = new Lazy<IIconSizeAccessor>(() =>
            Prism.PrismApplicationBase.Current.Container.Resolve<IIconSizeAccessor>());

        private readonly Lazy<IColorAccessor> _colorAccessor = new Lazy<IColorAccessor>(() =>
            Prism.PrismApplicationBase.Current.Container.Resolve<IColorAccessor>());

        private readonly CounterControl _counter;
        private readonly Label _label;
        private readonly ImageButton _deleteButton;

        public DeletableLabeledCounter()
        {
            // Star widths are proportional: on a 400-unit-wide row the columns get 40, 180 and 180
            // units.
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition
                {
                    Width = new GridLength(0.1, GridUnitType.Star),
                },
                new ColumnDefinition
                {
                    Width = new GridLength(0.45, GridUnitType.Star),
                },
                new ColumnDefinition
                {
                    Width = new GridLength(0.45, GridUnitType.Star),
                }
            };

            _deleteButton = new ImageButton()
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = _iconSizeAccessor.Value.StandardIconSize,
                WidthRequest = _iconSizeAccessor.Value.StandardIconSize,
                Source = ImageSource.FromFile("delete.png"),
            };
            _deleteButton.SetValue(ColumnProperty, 0);

            _label = new Label()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
            };
            _label.SetValue(ColumnProperty, 1);

            // Font values start as the label's own defaults so both columns match before any later
            // change is mirrored back by OnCounterPropertyChanged.
            _counter = new CounterControl()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = _label.FontSize,
                FontAttributes = _label.FontAttributes,
                FontFamily = _label.FontFamily,
                ButtonColor = _colorAccessor.Value.ToolbarColor,
            };
            // Subscribed only after the initializer has set the fonts, so those initial
            // assignments do not reach the handler.
            _counter.PropertyChanged += OnCounterPropertyChanged;
            _counter.SetValue(ColumnProperty, 2);

            Children.Add(_deleteButton);
            Children.Add(_label);
            Children.Add(_counter);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // A null Parent means the row has left the visual tree, so its handlers are detached
            // and the removed row no longer handles its own events.
            if (Parent == null)
            {
                _deleteButton.Clicked -= OnDeleteTapped;
                _counter.PropertyChanged -= OnCounterPropertyChanged;
            }
            else
            {
                _deleteButton.Clicked += OnDeleteTapped;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other kind of binding context leaves the existing bindings in place.
            if (!(BindingContext is CounterRow model))
                return;

            // Both children bind against the row's Model rather than the CounterRow, so the paths
            // "Title" and "Count" resolve on Model.
            _label.BindingContext = model.Model;
            _counter.BindingContext = model.Model;

            _label.SetBinding(Label.TextProperty, "Title", BindingMode.OneWay);
            // Two-way, so a change made with the counter is written back to Model's Count.
            _counter.SetBinding(CounterControl.CountProperty, nameof(_counter.Count), BindingMode.TwoWay);
        }

        private async void OnDeleteTapped(object sender, EventArgs e)
        {
            // Nothing happens unless the direct parent is a Counter and the binding context is a
            // CounterRow.
            if (!(Parent is Counter counter))
                return;

            if (BindingContext is CounterRow model)
            {
                // The callback drops both bindings; when it runs is decided by RemoveItemAsync.
                await counter.RemoveItemAsync(this, model, () =>
                {
                    _label.RemoveBinding(Label.TextProperty);
                    _counter.RemoveBinding(CounterControl.CountProperty);
                });
            }
        }

        /// <summary>
        /// Only these three font properties are copied; every other property change on the counter
        /// is ignored.
        /// </summary>
        void OnCounterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CounterControl.FontAttributes):
                    _label.FontAttributes = _counter.FontAttributes;
                    break;

                case nameof(CounterControl.FontFamily):
                    _label.FontFamily = _counter.FontFamily;
                    break;

                case nameof(CounterControl.FontSize):
                    _label.FontSize = _counter.FontSize;
                    break;
            }
        }
    }
}
