using System.IO;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;

namespace alveTo
{
    /// <summary>
    /// The link to a Bluetooth-paired GPS receiver. Connect gives the stream of NMEA sentences it
    /// sends; a failure says why no receiver could be reached.
    /// </summary>
    public interface IGpsBluetoothService
    {
        Task<Result<Stream>> ConnectAsync();

        void Disconnect();
    }
}
