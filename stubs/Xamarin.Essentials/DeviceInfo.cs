// Stand-in for Xamarin.Essentials.DeviceInfo: the version of this machine's operating system.
using System;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static Version Version => Environment.OSVersion.Version;
    }
}
