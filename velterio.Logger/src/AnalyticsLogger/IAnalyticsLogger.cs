/*
 * Declares named analytics events, with or without extra pairs of text values.
 */
namespace velterio.Common.AnalyticsLogger
{
    public interface IAnalyticsLogger
    {
        void LogAnalyticsEvent(string eventName);

        void LogAnalyticsEvent(string eventName, params (string, string)[] extraData);
    }
}
