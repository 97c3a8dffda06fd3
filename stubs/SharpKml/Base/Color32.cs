// Stand-in for SharpKml.Base.Color32: a KML colour. KML writes colours as eight hex digits in the
// order alpha, blue, green, red ("aabbggrr"), and ToString gives them back in that same order.
using System.Globalization;

namespace SharpKml.Base
{
    public struct Color32
    {
        private Color32(byte alpha, byte blue, byte green, byte red)
        {
            Alpha = alpha;
            Blue = blue;
            Green = green;
            Red = red;
        }

        public byte Alpha { get; }

        public byte Blue { get; }

        public byte Green { get; }

        public byte Red { get; }

        /// <summary>KML's own form, "aabbggrr" in lower-case hex.</summary>
        public override string ToString() => $"{Alpha:x2}{Blue:x2}{Green:x2}{Red:x2}";

        /// <summary>Reads KML's "aabbggrr" (a leading '#' is allowed); anything else is not a colour.</summary>
        internal static bool TryParse(string text, out Color32 color)
        {
            color = default;
            var hex = text?.Trim().TrimStart('#');
            if (hex == null || hex.Length != 8
                || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var value))
            {
                return false;
            }

            color = new Color32(
                alpha: (byte)(value >> 24),
                blue: (byte)(value >> 16),
                green: (byte)(value >> 8),
                red: (byte)value);
            return true;
        }
    }
}
