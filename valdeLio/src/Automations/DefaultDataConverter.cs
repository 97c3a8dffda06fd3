/*
 * Converts an answer into the text substituted for a question in an equation, preferring joined
 * scores, then the text answers, then the configured fallback for blank answers.
 */
using sysaVia.Files;
using System.Linq;

namespace valdeLio.Automations
{
    /// <summary>
    /// Converts question answer data to strings
    /// </summary>
    public class DefaultDataConverter : IDataConverter
    {
        public string EmptyAnswerValue { get;  }
        public DefaultDataConverter(string emptyAnswerValue)
        {
            EmptyAnswerValue = emptyAnswerValue ?? "";
        }

        public string ConvertData(AnswerData data)
        {
            var suggestedValue = data.Score.Where(x => !string.IsNullOrWhiteSpace(x));
            // Non-blank scores are joined with "+", so Score ["2","","3"] becomes "2+3" and adds
            // up when evaluated; with no scores Text is used unless blank, otherwise Text2.
            var value = suggestedValue.Any() ? string.Join("+", suggestedValue) : !string.IsNullOrWhiteSpace(data.Text) ? data.Text : data.Text2;

            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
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
