// Stand-in for Xamarin.Forms.GoogleMaps.Geocoder. No geocoding service can be reached here, so a
// position's address is its coordinates as text ("latitude, longitude", invariant culture), and
// an address that is such coordinates gives that position; any other address gives none.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class Geocoder
    {
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            var positions = new List<Position>();
            var parts = (address ?? string.Empty).Split(',');
            if (parts.Length == 2
                && TryParse(parts[0], out var latitude) && latitude >= -90 && latitude <= 90
                && TryParse(parts[1], out var longitude) && longitude >= -180 && longitude <= 180)
            {
                positions.Add(new Position(latitude, longitude));
            }

            return Task.FromResult<IEnumerable<Position>>(positions);
        }

        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            var text = string.Format(CultureInfo.InvariantCulture, "{0}, {1}", position.Latitude, position.Longitude);
            return Task.FromResult(Enumerable.Repeat(text, 1));
        }

        private static bool TryParse(string text, out double value)
            => double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
