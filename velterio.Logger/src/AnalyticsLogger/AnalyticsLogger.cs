/*
 * Implements IAnalyticsLogger with no-op methods, so event names and extra key/value pairs are
 * accepted and discarded.
 */
using velterio.Common.AnalyticsLogger;

namespace velterio.Logger.AnalyticsLogger
{
    public class AnalyticsLogger : IAnalyticsLogger
    {
        public void LogAnalyticsEvent(string eventName) { }

        public void LogAnalyticsEvent(string eventName, params (string, string)[] extraData) { }
    }
}
