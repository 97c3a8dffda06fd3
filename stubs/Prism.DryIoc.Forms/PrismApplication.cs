// Stands in for Prism's PrismApplicationBase and IPlatformInitializer (Prism.Forms) and
// Prism.DryIoc's PrismApplication. The container behind it is Unity (see Ioc/ContainerExtension.cs).
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>Registers the platform's own services before the app registers its types.</summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    /// <summary>
    /// A Forms Application that builds the container, registers the event aggregator and the
    /// navigation service, runs the platform's RegisterTypes, then the app's RegisterTypes, then
    /// OnInitialized, all from its constructor.
    /// </summary>
    public abstract class PrismApplicationBase : Application
    {
        protected PrismApplicationBase(IPlatformInitializer initializer)
        {
            var container = new ContainerExtension();
            Container = container;
            ContainerLocator.Container = container;

            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.RegisterNavigationService();

            initializer?.RegisterTypes(container);
            RegisterTypes(container);

            // Not bound to a page: it acts on MainPage and the page on top of it.
            NavigationService = container.Resolve<INavigationService>();
            OnInitialized();
        }

        /// <summary>The running app, as Application.Current.</summary>
        public static new PrismApplicationBase Current => Application.Current as PrismApplicationBase;

        public IContainerProvider Container { get; }

        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

namespace Prism.DryIoc
{
    /// <summary>The app's base class, as App.xaml names it.</summary>
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer initializer) : base(initializer)
        {
        }
    }
}
