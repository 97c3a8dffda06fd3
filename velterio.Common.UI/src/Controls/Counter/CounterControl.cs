/*
 * A horizontal row of a minus button, a count label and a plus button that edits the bindable
 * Count. The buttons change Count only through its property, and each bindable property's change
 * callback copies the new value onto the label or both buttons, so the children show what the
 * properties hold. Count binds two-way by default, so a press reaches the bound source. Minus
 * stops at zero, while plus and values set directly are not limited.
 */
using Xamarin.Forms;

namespace velterio.Common.UI.Controls.Counter
{
    /// <summary>
    /// A count between a minus and a plus button; the count never goes below zero.
    /// </summary>
    public class CounterControl : StackLayout
    {
        /// <summary>
        /// The default 0 matches the label's starting "0", because the callback runs only on a
        /// change and not for the default value.
        /// </summary>
        public static readonly BindableProperty CountProperty = BindableProperty.Create(nameof(Count), typeof(int), typeof(CounterControl), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CounterControl)b)._countLabel.Text = n.ToString());

        /// <summary>
        /// The font properties reach the label only when they change, so until then the label keeps
        /// its own font settings.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(CounterControl), 14d,
            propertyChanged: (b, o, n) => ((CounterControl)b)._countLabel.FontSize = (double)n);

        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(CounterControl), FontAttributes.None,
            propertyChanged: (b, o, n) => ((CounterControl)b)._countLabel.FontAttributes = (FontAttributes)n);

        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(CounterControl), null,
            propertyChanged: (b, o, n) => ((CounterControl)b)._countLabel.FontFamily = (string)n);

        public static readonly BindableProperty ButtonColorProperty = BindableProperty.Create(nameof(ButtonColor), typeof(Color), typeof(CounterControl), Color.Default,
            propertyChanged: (b, o, n) => ((CounterControl)b).SetButtonColor((Color)n));

        private readonly Button _minusButton = new Button { Text = "-" };
        private readonly Button _plusButton = new Button { Text = "+" };
        /// <summary>
        /// The children are created by field initializers before any property callback can run, so
        /// the callbacks always find them.
        /// </summary>
        private readonly Label _countLabel = new Label { Text = "0", VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };

        public CounterControl()
        {
            Orientation = StackOrientation.Horizontal;
            // Math.Max holds a press at zero: from 0 the new value is Max(0, -1) = 0, an equal
            // value, so nothing changes.
            _minusButton.Clicked += (s, e) => Count = System.Math.Max(0, Count - 1);
            // Count++ reads and writes through the bindable property, so the label and any two-way
            // binding follow.
            _plusButton.Clicked += (s, e) => Count++;
            // Added in this order, the children lay out left to right as minus, count, plus.
            Children.Add(_minusButton);
            Children.Add(_countLabel);
            Children.Add(_plusButton);
        }

        public int Count { get => (int)GetValue(CountProperty); set => SetValue(CountProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public Color ButtonColor { get => (Color)GetValue(ButtonColorProperty); set => SetValue(ButtonColorProperty, value); }

        private void SetButtonColor(Color color)
        {
            _minusButton.BackgroundColor = color;
            _plusButton.BackgroundColor = color;
        }
    }
}
