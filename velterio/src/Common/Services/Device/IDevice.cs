namespace velterio.Common.Services.Device
{
    /// <summary>
    /// What the app reads of the device it runs on.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// The folder the app keeps its own files in.
        /// </summary>
        string AppPath { get; }

        /// <summary>
        /// Identifies this device to the server.
        /// </summary>
        string UniqueDeviceKey { get; }

        string AppVersion { get; }
    }
}
