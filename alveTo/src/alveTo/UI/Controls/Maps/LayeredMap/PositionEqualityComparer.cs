/*
 * Treats two positions as equal only when latitude and longitude match exactly; the hash mixes
 * both via a multiply by 397 and XOR.
 */
using System.Collections.Generic;
using Xamarin.Forms.GoogleMaps;

namespace alveTo.UI.Controls.Maps.LayeredMap
{
    public class PositionEqualityComparer : IEqualityComparer<Position>
    {
        public bool Equals(Position x, Position y)
        {
            return x.Latitude.Equals(y.Latitude) && x.Longitude.Equals(y.Longitude);
        }

        public int GetHashCode(Position obj)
        {
            return (obj.Latitude.GetHashCode() * 397) ^ obj.Longitude.GetHashCode();
        }
    }
}
