using System;

namespace alveTo.Models
{
    /// <summary>
    /// One corner of a polygon drawn on the map, keyed by the Guid its pin carries in its Tag.
    /// </summary>
    public class PolygonData
    {
        public PolygonData(Geolocation location, Guid key)
        {
            Location = location;
            Key = key;
        }

        public Geolocation Location { get; }
        public Guid Key { get; }
    }
}
