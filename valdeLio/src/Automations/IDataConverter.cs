using sysaVia.Files;

namespace valdeLio.Automations
{
    /// <summary>
    /// Converts an answer to a usable string
    /// </summary>
    public interface IDataConverter
    {
        /// <summary>
        /// Should return null or empty for "no answer", which makes the equation incomplete.
        /// </summary>
        string ConvertData(AnswerData data);
        string ConvertCodeData(AnswerData data);
    }
}
