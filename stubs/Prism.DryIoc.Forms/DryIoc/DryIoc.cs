// Stands in for the few DryIoc members App.xaml.cs calls on the raw container (IContainer,
// Register, RegisterMany, Reuse, Setup) and for Prism.DryIoc's GetContainer(). The container
// is the same Unity-backed one that IContainerRegistry fills.
using Prism.Ioc;

namespace DryIoc
{
    public interface IContainer
    {
        /// <summary>Registers TService as itself; transient unless reuse is Reuse.Singleton.</summary>
        void Register<TService>(Reuse reuse = null, Setup setup = null);

        /// <summary>Registers TImplementation under itself and under each of its interfaces.</summary>
        void RegisterMany<TImplementation>(Reuse reuse = null);
    }

    /// <summary>How long a registered object lives; no reuse given means a new one each time.</summary>
    public sealed class Reuse
    {
        private Reuse()
        {
        }

        public static readonly Reuse Singleton = new Reuse();
    }

    /// <summary>
    /// DryIoc's registration options. The two the app asks for need no work here: Unity builds
    /// each dependency with its own resolution, and it keeps no track of transients, so a
    /// disposable transient is always allowed and disposing it is up to whoever resolved it.
    /// </summary>
    public sealed class Setup
    {
        private Setup()
        {
        }

        public static Setup With(bool asResolutionCall = false, bool allowDisposableTransient = false) => new Setup();
    }

    internal sealed class ContainerAdapter : IContainer
    {
        private readonly ContainerExtension _container;

        internal ContainerAdapter(ContainerExtension container) => _container = container;

        public void Register<TService>(Reuse reuse = null, Setup setup = null) =>
            _container.Add(typeof(TService), typeof(TService), reuse == Reuse.Singleton);

        public void RegisterMany<TImplementation>(Reuse reuse = null) =>
            _container.AddMany(typeof(TImplementation), reuse == Reuse.Singleton);
    }
}

namespace Prism.DryIoc
{
    public static class ContainerRegistryExtensions
    {
        /// <summary>The container behind the registry, for DryIoc's own registration calls.</summary>
        public static global::DryIoc.IContainer GetContainer(this IContainerRegistry containerRegistry) =>
            new global::DryIoc.ContainerAdapter((ContainerExtension)containerRegistry);
    }
}
