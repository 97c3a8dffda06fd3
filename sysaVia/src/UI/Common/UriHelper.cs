using System;
using Xamarin.Essentials;

namespace sysaVia.UI.Common
{
    public static class UriHelper
    {
        /// <summary>Opens the link in the device's browser.</summary>
        public static async void OpenUri(string uri)
        {
            await Launcher.OpenAsync(new Uri(uri));
        }
    }
}
