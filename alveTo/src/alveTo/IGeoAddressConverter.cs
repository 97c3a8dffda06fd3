/*
 * Converts addresses to positions and back; either direction may fail with an error.
 */
using System.Threading.Tasks;
using CSharpFunctionalExtensions;

namespace alveTo
{
    public interface IGeoAddressConverter
    {
        Task<Result<Geolocation>> GetPositionFromAddress(string address);

        Task<Result<string>> GetAddressFromPosition(Geolocation position);
    }
}
