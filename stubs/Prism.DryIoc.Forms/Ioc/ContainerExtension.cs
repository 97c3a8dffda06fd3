// Stands in for Prism.DryIoc's container extension: the one object behind IContainerRegistry,
// IContainerProvider and GetContainer(). The work is handed on to Unity 5.11, which, like the
// DryIoc set-up Prism uses, builds unregistered concrete classes and supplies Lazy<T> and Func<T>.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Prism.Mvvm;
using Prism.Navigation;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Ioc
{
    internal sealed class ContainerExtension : IContainerRegistry, IContainerProvider
    {
        private readonly IUnityContainer _unity = new UnityContainer();

        // Navigation name (the view's type name) -> view type and its view-model type (or null).
        private readonly Dictionary<string, (Type View, Type ViewModel)> _pages =
            new Dictionary<string, (Type View, Type ViewModel)>();

        public void Register<TFrom, TTo>() where TTo : TFrom => Add(typeof(TFrom), typeof(TTo), false);

        public void Register<T>() => Add(typeof(T), typeof(T), false);

        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom => Add(typeof(TFrom), typeof(TTo), true);

        public void RegisterSingleton<T>() => Add(typeof(T), typeof(T), true);

        public void RegisterInstance<T>(T instance) =>
            _unity.RegisterInstance(typeof(T), null, instance, new ContainerControlledLifetimeManager());

        public void RegisterForNavigation<TView>() where TView : Page => AddPage(typeof(TView), null);

        public void RegisterForNavigation<TView, TViewModel>() where TView : Page =>
            AddPage(typeof(TView), typeof(TViewModel));

        public T Resolve<T>() => (T)_unity.Resolve(typeof(T));

        /// <summary>
        /// Registers the implementation under the service type. Unity picks the longest
        /// constructor whose parameters look buildable, and counts any concrete class as
        /// buildable: NavigationPage would get a blank Page as its root. So a class with several
        /// public constructors is built here instead (see Construct).
        /// </summary>
        internal void Add(Type service, Type implementation, bool singleton)
        {
            if (implementation.GetConstructors().Length > 1)
            {
                IFactoryLifetimeManager lifetime = singleton
                    ? new ContainerControlledLifetimeManager()
                    : (IFactoryLifetimeManager)new TransientLifetimeManager();
                _unity.RegisterFactory(service, null, (c, t, n) => Construct(implementation), lifetime);
            }
            else
            {
                ITypeLifetimeManager lifetime = singleton
                    ? new ContainerControlledLifetimeManager()
                    : (ITypeLifetimeManager)new TransientLifetimeManager();
                _unity.RegisterType(service, implementation, null, lifetime);
            }
        }

        /// <summary>
        /// DryIoc's RegisterMany: the class itself, plus each of its interfaces (leaving out the
        /// System ones such as IDisposable), all handing out the class's own registration.
        /// </summary>
        internal void AddMany(Type implementation, bool singleton)
        {
            Add(implementation, implementation, singleton);
            foreach (var service in implementation.GetInterfaces())
            {
                if (service.Namespace != null && service.Namespace.StartsWith("System")) continue;
                _unity.RegisterFactory(service, null, (c, t, n) => c.Resolve(implementation, null),
                    new TransientLifetimeManager());
            }
        }

        /// <summary>INavigationService resolved from the container is bound to no page.</summary>
        internal void RegisterNavigationService() =>
            _unity.RegisterFactory(typeof(INavigationService), null,
                (c, t, n) => new PageNavigationService(this, null), new TransientLifetimeManager());

        /// <summary>
        /// Makes the page registered under the name, through the container, and its view model,
        /// whose INavigationService (and any its dependencies take) is bound to that page.
        /// </summary>
        internal Page CreatePage(string name)
        {
            if (!_pages.TryGetValue(name, out var entry))
                throw new InvalidOperationException($"No page is registered for navigation as '{name}'.");

            var page = (Page)_unity.Resolve(entry.View, null);
            if (ViewModelLocator.GetAutowireViewModel(page) != true)
                Autowire(page);
            return page;
        }

        /// <summary>Sets the view model registered with the page's type, if any, as its BindingContext.</summary>
        internal void Autowire(Page page)
        {
            var viewModel = _pages.Values.FirstOrDefault(x => x.View == page.GetType()).ViewModel;
            if (viewModel != null)
            {
                var navigation = new PageNavigationService(this, page);
                page.BindingContext = _unity.Resolve(viewModel, null,
                    new DependencyOverride(typeof(INavigationService), navigation));
            }
        }

        private void AddPage(Type view, Type viewModel)
        {
            Add(view, view, false);
            _pages[view.Name] = (view, viewModel);
        }

        /// <summary>
        /// The longest public constructor whose parameters are all registered (or are Lazy/Func,
        /// which the container always supplies); with none such, the shortest one.
        /// </summary>
        private object Construct(Type type)
        {
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToList();
            var chosen = constructors.FirstOrDefault(c => c.GetParameters().All(p => CanSupply(p.ParameterType)))
                         ?? constructors.Last();
            var arguments = chosen.GetParameters().Select(p => _unity.Resolve(p.ParameterType, null)).ToArray();
            try
            {
                return chosen.Invoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private bool CanSupply(Type type)
        {
            if (_unity.IsRegistered(type, null)) return true;
            if (!type.IsGenericType) return false;
            var definition = type.GetGenericTypeDefinition();
            return definition == typeof(Lazy<>) || definition == typeof(Func<>);
        }
    }
}
