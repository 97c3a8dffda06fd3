using System.Threading.Tasks;
using CSharpFunctionalExtensions;

namespace alveTo
{
    /// <summary>
    /// The device's position. With accurate true the platform waits for a fresh fix; false takes
    /// whatever comes quickest, as the start-up call does to raise the permission prompt.
    /// </summary>
    public interface IGetGeoService
    {
        Task<Result<Geolocation>> GetGeoAsync(bool accurate);
    }
}
