/*
 * A view of one catalog: its image, scaled to fit, above its centred name. The image and name bind
 * to the item's Catalog_Image and Catalog_Name.
 */
using Xamarin.Forms;

namespace velterio
{
    /// <summary>
    /// One catalog of the home page's grid: its image over its name.
    /// </summary>
    public class CatalogueTemplate : StackLayout
    {
        public CatalogueTemplate()
        {
            var image = new Image { Aspect = Aspect.AspectFit };
            image.SetBinding(Image.SourceProperty, "Catalog_Image", converter: new ImageConverter());
            // This binding names its own source, so the height follows catalogImageSize on
            // App.Images and not the item.
            image.SetBinding(HeightRequestProperty, new Binding("catalogImageSize", source: App.Images));
            var name = new Label { HorizontalTextAlignment = TextAlignment.Center, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            name.SetBinding(Label.TextProperty, "Catalog_Name");
            Children.Add(image);
            Children.Add(name);
        }
    }
}
