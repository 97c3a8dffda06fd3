/*
 * Supplies the current time, in UTC, through ITimeService.
 */
using System;

namespace velterio.Services.Time
{
    public class TimeService : ITimeService
    {
        public DateTime GetCurrentTime() => DateTime.UtcNow;
    }
}
