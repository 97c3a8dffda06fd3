namespace velterio.Common.Models
{
    /// <summary>
    /// What a sketch, photo or signature page gives back: the image file, its bytes and where it
    /// was taken. NoChanges means the page closed without a new image.
    /// </summary>
    public class SketchInfo
    {
        public SketchInfo(string filePath, byte[] image, string geo)
        {
            FilePath = filePath;
            Image = image;
            Geo = geo;
        }

        public string FilePath { get; }
        public byte[] Image { get; }
        public string Geo { get; }

        public static SketchInfo NoChanges { get; } = new SketchInfo("", new byte[0], "");
    }
}
