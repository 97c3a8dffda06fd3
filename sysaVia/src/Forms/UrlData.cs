namespace sysaVia.Forms
{
    /// <summary>
    /// A link shown under a question or in the form details; the text falls back to the address.
    /// </summary>
    public class UrlData
    {
        UrlData(string url, string alternateText)
        {
            Url = url;
            AlternateText = string.IsNullOrWhiteSpace(alternateText) ? url : alternateText;
        }

        public string Url { get; }
        public string AlternateText { get; }

        public static UrlData CreateUrlData(string url, string alternateText) => new UrlData(url, alternateText);
    }
}
