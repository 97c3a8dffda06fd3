/*
 * Prism event carrying an answer path and its proposed new input.
 */
using side = sysaVia.Files;
using Prism.Events;

namespace velterio.Events
{
    public class AnswerUpdateAttempted : PubSubEvent<(side.AnswerPath answerPath, side.IAnswerInput newAnswerInput)>
    {
    }
}
