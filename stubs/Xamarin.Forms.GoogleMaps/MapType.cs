// Stand-in for Xamarin.Forms.GoogleMaps.MapType: the map types the app names.
namespace Xamarin.Forms.GoogleMaps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }
}
