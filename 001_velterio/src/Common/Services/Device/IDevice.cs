namespace velterio.Common.Services.Device
{
    /// <summary>
    /// The device the app runs on, as each platform reports it.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// The key the server knows this device by.
        /// </summary>
        string UniqueDeviceKey { get; }

        string AppPath { get; }

        string AppVersion { get; }
    }
}
