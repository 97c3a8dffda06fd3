// Stands in for Prism.Mvvm's ViewModelLocator: a page whose XAML sets AutowireViewModel gets the
// view model registered for it as its BindingContext there and then, while its XAML loads, as in
// Prism. Pages that don't set it get theirs from navigation, after their constructor.
using Prism.Ioc;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached(
            "AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is true && bindable is Page page && ContainerLocator.Container is ContainerExtension container)
                container.Autowire(page);
        }
    }
}
