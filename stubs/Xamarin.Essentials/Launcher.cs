// Stand-in for Xamarin.Essentials.Launcher: nothing here opens another app, so each address
// handed over is kept in memory (OpenedUris) and shown on the console.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        private static readonly List<Uri> Opened = new List<Uri>();

        public static IReadOnlyList<Uri> OpenedUris
        {
            get { lock (Opened) return Opened.ToArray(); }
        }

        public static Task OpenAsync(Uri uri)
        {
            Open(uri);
            return Task.CompletedTask;
        }

        public static Task<bool> TryOpenAsync(Uri uri)
        {
            Open(uri);
            return Task.FromResult(true);
        }

        private static void Open(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            lock (Opened) Opened.Add(uri);
            Console.WriteLine($"[Launcher] open {uri}");
        }
    }
}
