/*
 * Exposes the Xamarin.Essentials clipboard through IClipboardService: copying sets its text, and
 * reading returns its current text asynchronously.
 */
using System.Threading.Tasks;

namespace velterio.Services.Clipboard
{
    public class ClipboardService : IClipboardService
    {
        public void CopyToClipboard(string text) => Xamarin.Essentials.Clipboard.SetTextAsync(text);

        public Task<string> GetFromClipboard() => Xamarin.Essentials.Clipboard.GetTextAsync();
    }
}
