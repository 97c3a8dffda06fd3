// Stands in for Prism.Ioc's IContainerRegistry, IContainerProvider and ContainerLocator
// (Prism 8): the registration and resolution calls the app makes.
using Xamarin.Forms;

namespace Prism.Ioc
{
    /// <summary>Registration calls used by App.RegisterTypes and the platform initializer.</summary>
    public interface IContainerRegistry
    {
        /// <summary>A new TTo on every resolve of TFrom.</summary>
        void Register<TFrom, TTo>() where TTo : TFrom;

        /// <summary>A new T on every resolve.</summary>
        void Register<T>();

        /// <summary>One TTo, made on the first resolve of TFrom and handed out after that.</summary>
        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        /// <summary>One T, made on its first resolve.</summary>
        void RegisterSingleton<T>();

        /// <summary>The given object for every resolve of T.</summary>
        void RegisterInstance<T>(T instance);

        /// <summary>Makes TView reachable by navigation under its type name.</summary>
        void RegisterForNavigation<TView>() where TView : Page;

        /// <summary>As above; TViewModel is made for each TView and set as its BindingContext.</summary>
        void RegisterForNavigation<TView, TViewModel>() where TView : Page;
    }

    /// <summary>Resolution, as Container.Resolve&lt;T&gt;().</summary>
    public interface IContainerProvider
    {
        T Resolve<T>();
    }

    /// <summary>The running app's container, for code that has no other way to reach it.</summary>
    public static class ContainerLocator
    {
        public static IContainerProvider Container { get; internal set; }
    }
}
