/*
 * Converts answers to text only, ignoring scores, with the configured fallback for blank answers;
 * code answers are joined with "+" as in DefaultDataConverter.
 */
using sysaVia.Files;
using System.Linq;

namespace valdeLio.Automations
{
    public class TextDataConverter : IDataConverter
    {
        public string EmptyAnswerValue { get; }
        public TextDataConverter(string emptyAnswerValue)
        {
            EmptyAnswerValue = emptyAnswerValue ?? "";
        }

        public string ConvertData(AnswerData data)
        {
            // Text is chosen unless null or empty, so a whitespace-only Text still wins over Text2
            // and then falls through to the fallback.
            var textAnswer = string.IsNullOrEmpty(data.Text) ? data.Text2 : data.Text;

            if (!string.IsNullOrWhiteSpace(textAnswer))
            {
                return textAnswer;
            }

            return EmptyAnswerValue;
        }
        public string ConvertCodeData(AnswerData data)
        {
            var value = string.Join("+", data.Code);

            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            return EmptyAnswerValue;
        }
    }
}
