/*
 * Resolves ITimeService on every call and returns its current time.
 */
using System;
using velterio.Services.Time;

namespace velterio
{
    public class StaticTimeService
    {
        public static DateTime GetTime()
        {
            return App.Resolve<ITimeService>().GetCurrentTime();
        }
    }
}
