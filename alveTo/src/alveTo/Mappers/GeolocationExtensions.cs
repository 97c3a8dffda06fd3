/*
 * Copies coordinates between the app's Geolocation and Google Maps Position.
 */
using CSharpFunctionalExtensions;
using Xamarin.Forms.GoogleMaps;

namespace alveTo.Mappers
{
    public static class GeolocationExtensions
    {
        public static Position ToGoogleMapsPosition(this Geolocation geolocation)
            => new Position(geolocation.Latitude, geolocation.Longitude);

        /// <summary>
        /// Only latitude and longitude carry over; the other two constructor arguments are set to 0
        /// and a default DateTime.
        /// </summary>
        public static Geolocation ToGeolocation(this Position googleMapsPosition)
            => new Geolocation(googleMapsPosition.Latitude, googleMapsPosition.Longitude, 0, default(System.DateTime));
    }
}
