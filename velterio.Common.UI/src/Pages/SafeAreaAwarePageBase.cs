/*
 * An abstract content page that exposes the device's safe-area insets as Thickness values for
 * layout. The inset provider is resolved lazily from the Prism container the first time an inset
 * is read. Each padding property builds a fresh Thickness from the current insets on every read
 * and raises no change notification.
 */
using Prism.Ioc;
using Prism;
using Prism.Navigation;
using velterio.Common.UI.Services;
using System;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace velterio.Common.UI.Pages
{
    public abstract class SafeAreaAwarePageBase : ContentPage
    {
        private readonly Lazy<ISafeAreaInsetProvider> _safeAreaInsets =
            new Lazy<ISafeAreaInsetProvider>(() => PrismApplicationBase.Current.Container.Resolve<ISafeAreaInsetProvider>());  

        protected float TopMargin => _safeAreaInsets.Value.TopInset;

        protected float BottomMargin => _safeAreaInsets.Value.BottomInset;

        public Thickness BottomPadding => new Thickness(0, 0, 0, BottomMargin);

        public Thickness TopPadding => new Thickness(0, TopMargin, 0, 0);

        public Thickness TopAndBottomPadding => new Thickness(0, TopMargin, 0, BottomMargin);
    }
}
