/*
 * Registers the Android implementations of the app's shared service interfaces with the Prism
 * container during platform start-up. Register maps each interface to a concrete type built by the
 * container on resolve, while RegisterInstance binds an existing object. The last three
 * registrations bind the same GetGeo.Current object to three geolocation interfaces.
 */
using velterio.Android.Services;
using velterio.Common.UI.Services;
using alveTo;
using valmeRa.Network;
using valmeRa.Wcf;
using Prism;
using Prism.Ioc;
using velterio.Services;
using velterio.Services.PDF;
using miroTro;
using Xamarin.Forms.Internals;

namespace velterio.Android
{
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<IPDFSaveAndOpen, PDFSaveAndOpen>();
            containerRegistry.Register<IGpsBluetoothService, AndroidGpsBluetoothService>();
            containerRegistry.Register<IUserAgentProvider, AndroidUserAgentProvider>();
            containerRegistry.Register<IWcfProxyFactory, WcfProxyFactory>();
            containerRegistry.Register<INotificationService, Services.Notifications.AndroidNotificationService>();
            containerRegistry.Register<IDirectoryManager, AndroidDirectoryManager>();
            containerRegistry.Register<ISafeAreaInsetProvider, SafeAreaInsetProvider>();
            containerRegistry.Register<IKeyboardService, Services.Keyboard.AndroidKeyboardService>();
            containerRegistry.Register<Common.Services.Device.IDevice, Services.Device.AndroidDevice>();
            containerRegistry.Register<IGalleryService, Services.Gallery.AndroidGalleryService>();
            // All three geo interfaces resolve to this one object, so state it holds is shared
            // across them.
            containerRegistry.RegisterInstance<IGetGeoService>(GetGeo.Current);
            containerRegistry.RegisterInstance<ILastKnownGeo>(GetGeo.Current);
            containerRegistry.RegisterInstance<IGeoAddressConverter>(GetGeo.Current);
        }
    }
}
