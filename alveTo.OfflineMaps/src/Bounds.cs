using System;

namespace alveTo.OfflineMaps
{
    public class Bounds
    {
        /// <summary>
        /// Takes two latitudes and two longitudes in either order: the larger latitude is the top
        /// and the larger longitude the right.
        /// </summary>
        public Bounds(double latitude1, double longitude1, double longitude2, double latitude2)
        {
            Top = Math.Max(latitude1, latitude2);
            Bottom = Math.Min(latitude1, latitude2);
            Right = Math.Max(longitude1, longitude2);
            Left = Math.Min(longitude1, longitude2);
        }

        public double Top { get; }
        public double Right { get; }
        public double Left { get; }
        public double Bottom { get; }
    }
}
