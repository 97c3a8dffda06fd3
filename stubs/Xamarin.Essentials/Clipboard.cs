// Stand-in for Xamarin.Essentials.Clipboard: the text is kept in memory, and what is copied is
// shown on the console.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Clipboard
    {
        private static volatile string _text;

        public static Task SetTextAsync(string text)
        {
            _text = text;
            Console.WriteLine($"[Clipboard] {text}");
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync() => Task.FromResult(_text);
    }
}
