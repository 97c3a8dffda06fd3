using Prism.Events;
using sysaVia.Files;

namespace sysaVia.UI.Events
{
    /// <summary>
    /// A lookup's answer for one question; the path is that of the answer whose lookup ran, so a
    /// list's answers are matched within its own entry.
    /// </summary>
    public class LookupResultEvent : PubSubEvent<(int questionId, string answerText, AnswerPath listAnswerPath)>
    {
    }
}
