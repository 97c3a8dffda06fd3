using System.Threading.Tasks;
using CSharpFunctionalExtensions;

namespace alveTo
{
    /// <summary>
    /// Positions from an external (D)GPS receiver: Start connects, each reading waits for the next
    /// fix, Stop disconnects.
    /// </summary>
    public interface IDgpsInputHandler
    {
        bool IsConnected { get; }

        Task<Result> Start();

        /// <summary>
        /// The next position the receiver reports, or none when no fix comes within the time.
        /// </summary>
        Maybe<Geolocation> GetGeolocationOnTimeout(int timeoutMilliseconds);

        void Stop();
    }
}
