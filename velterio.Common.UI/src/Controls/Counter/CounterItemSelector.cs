/*
 * The selector chooses a template for each row: an icon image button for the add row, or a
 * fill-width DeletableLabeledCounter for every other CounterRow. Counter hooks the button's
 * Clicked event when the layout adds it.
 */
using System;
using Xamarin.Forms;
using Prism;
using Prism.Ioc;

namespace velterio.Common.UI.Controls.Counter
{
    public class CounterItemSelector : DataTemplateSelector
    {
        private readonly DataTemplate _addItemTemplate;
        private readonly DataTemplate _counterItemTemplate;
        
        /// <summary>
        /// The icon size is resolved from the container the first time an add button is built.
        /// </summary>
        private readonly Lazy<Services.IIconSizeAccessor> _iconSizeAccessor = new Lazy<Services.IIconSizeAccessor>(()=> PrismApplicationBase.Current.Container.Resolve<Services.IIconSizeAccessor>());
        public CounterItemSelector()
        {
            
            _addItemTemplate = new DataTemplate(() =>
            {
                var template      = new ImageButton();
                template.BackgroundColor = Color.Transparent;
                template.HorizontalOptions = LayoutOptions.StartAndExpand;
                template.Padding = new Thickness(10.0, 10.0);
                template.Source   = ImageSource.FromFile("newResult.png");
                template.HeightRequest = _iconSizeAccessor.Value.StandardIconSize;
                
                return template;
            });
            
            _counterItemTemplate = new DataTemplate(() => new DeletableLabeledCounter{HorizontalOptions = LayoutOptions.FillAndExpand});
        }
        
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is CounterRow counterRow)
            {
                return counterRow.Type == RowType.Add ? _addItemTemplate : _counterItemTemplate;
            }
            // Items that are not a CounterRow get no template.
            return null;
        }
    }
}
