using System;

namespace velterio.Services.Time
{
    /// <summary>
    /// The interface that defines how we want to handle time using a time service.
    /// </summary>
    public interface ITimeService
    {
        /// <summary>
        /// A method that returns the current device time.
        /// </summary>
        /// <returns>The device time</returns>
        DateTime GetCurrentTime();
    }
}
