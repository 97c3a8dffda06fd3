/*
 * Looks up coordinates for an address and an address for coordinates using the
 * Xamarin.Forms.GoogleMaps Geocoder. Each method creates its own Geocoder and returns a Result, so
 * a missing match and any thrown exception both come back as a failure with a message.
 */
using CSharpFunctionalExtensions;
using alveTo;
using alveTo.Mappers;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.GoogleMaps;

namespace velterio.Services.Location
{
    public class GeoAddressConverter : IGeoAddressConverter
    {
        public async Task<Result<Geolocation>> GetPositionFromAddress(string address)
        {
            var geoCoder = new Geocoder();

            try {
                // Only the first position found is used; DefaultIfEmpty turns an empty lookup into
                // the failure, so First never throws here.
                return (await geoCoder.GetPositionsForAddressAsync(address))
                    .Select(x => Result.Success(x.ToGeolocation()))
                    .DefaultIfEmpty(Result.Failure<Geolocation>("No position found for address"))
                    .First();
            } catch(Exception e) {
                return Result.Failure<Geolocation>($"Exception: {e.Message}");
            }
        }

        public async Task<Result<string>> GetAddressFromPosition(Geolocation p)
        {
            var geoCoder = new Geocoder();

            try
            {
                var res = await geoCoder.GetAddressesForPositionAsync(p.ToGoogleMapsPosition());
                // A null or empty address list is treated as not found; otherwise the first
                // address is returned.
                if (res == null || !res.Any())
                    return Result.Failure<string>("No addresses available");
                return Result.Success(res.FirstOrDefault());
            }
            catch (Exception e)
            {
                return Result.Failure<string>($"Exception: {e.Message}");
            }
        }
    }
}
