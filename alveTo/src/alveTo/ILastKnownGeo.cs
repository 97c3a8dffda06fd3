namespace alveTo
{
    public interface ILastKnownGeo
    {
        /// <summary>
        /// The last position the device reported, or Geolocation.Unknown before the first.
        /// </summary>
        Geolocation LastKnownGeo { get; }
    }
}
