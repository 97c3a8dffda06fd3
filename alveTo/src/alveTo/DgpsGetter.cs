/*
 * Start opens the Bluetooth stream and wraps it in a reader. Each GetGeolocationOnTimeout call
 * then reads lines until one parses as a GGA position with a fix, or until the deadline passes.
 * Stop disposes the reader and disconnects. IsConnected tells only whether a reader is held.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;

namespace alveTo
{
    /// <summary>
    /// Reads the receiver's NMEA sentences and takes the position from the first GGA sentence
    /// that has a fix (quality 1 GPS, 2 DGPS and so on).
    /// </summary>
    public class DgpsGetter : IDgpsInputHandler
    {
        private readonly IGpsBluetoothService _bluetoothService;
        private StreamReader _reader;

        public DgpsGetter(IGpsBluetoothService bluetoothService)
        {
            _bluetoothService = bluetoothService;
        }

        public bool IsConnected => _reader != null;

        public async Task<Result> Start()
        {
            var stream = await _bluetoothService.ConnectAsync();
            if (stream.IsSuccess)
            {
                _reader = new StreamReader(stream.Value);
            }
            // The Result<Stream> is returned as a plain Result, so a failed connection's error
            // reaches the caller.
            return stream;
        }

        public Maybe<Geolocation> GetGeolocationOnTimeout(int timeoutMilliseconds)
        {
            // One deadline covers every line read in this call, so sentences that are skipped use
            // up the same time.
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            // The loop also ends if Stop has cleared the reader.
            while (_reader != null)
            {
                var line = _reader.ReadLineAsync();
                var left = deadline - DateTime.UtcNow;
                // Returns none if the time is up, if the line did not arrive within the time left,
                // or if the stream has ended (a null line).
                if (left <= TimeSpan.Zero || !line.Wait(left) || line.Result == null)
                {
                    return Maybe<Geolocation>.None;
                }

                var position = FromGga(line.Result);
                if (position.HasValue)
                {
                    return position;
                }
            }
            return Maybe<Geolocation>.None;
        }

        public void Stop()
        {
            _reader?.Dispose();
            _reader = null;
            _bluetoothService.Disconnect();
        }

        /// <summary>
        /// "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,..." gives 48.1173, 11.5167.
        /// GGA carries no accuracy in metres, so the accuracy is left at 0.
        /// </summary>
        private static Maybe<Geolocation> FromGga(string sentence)
        {
            // The checksum after '*' is dropped. After splitting, field 0 is the sentence type, 2
            // and 4 are the latitude and longitude, 3 and 5 their hemispheres, and 6 the fix
            // quality; an empty quality or 0 means no fix.
            var fields = sentence.Split('*')[0].Split(',');
            if (fields.Length < 7 || !fields[0].EndsWith("GGA") || fields[6] == "" || fields[6] == "0"
                || !TryDegrees(fields[2], 2, out var latitude) || !TryDegrees(fields[4], 3, out var longitude))
            {
                return Maybe<Geolocation>.None;
            }

            // S and W make the value negative; any other letter leaves it positive.
            return new Geolocation(fields[3] == "S" ? -latitude : latitude, fields[5] == "W" ? -longitude : longitude, 0, DateTime.UtcNow);
        }

        /// <summary>
        /// NMEA writes degrees and minutes together: "4807.038" with two degree digits is 48° 7.038'.
        /// </summary>
        private static bool TryDegrees(string text, int degreeDigits, out double degrees)
        {
            degrees = 0;
            // Example: the longitude "01131.000" with three degree digits gives whole = 11 and
            // minutes = 31.000, so 11 + 31/60 = 11.5167. NumberStyles.None rejects a sign or
            // spaces in the degree digits.
            if (text.Length <= degreeDigits
                || !int.TryParse(text.Substring(0, degreeDigits), NumberStyles.None, CultureInfo.InvariantCulture, out var whole)
                || !double.TryParse(text.Substring(degreeDigits), NumberStyles.Float, CultureInfo.InvariantCulture, out var minutes))
            {
                return false;
            }
            degrees = whole + minutes / 60;
            return true;
        }
    }
}
