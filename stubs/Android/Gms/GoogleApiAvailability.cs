// Stand-in for Android.Gms.Common.GoogleApiAvailability and ConnectionResult
// (Xamarin.GooglePlayServices.Basement): this machine has no Google Play Services, so the check
// reports them missing.
using Android.Content;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability
    {
        private GoogleApiAvailability()
        {
        }

        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.ServiceMissing;
    }
}
