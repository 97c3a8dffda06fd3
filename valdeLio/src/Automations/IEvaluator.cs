using CSharpFunctionalExtensions;

namespace valdeLio.Automations
{
    /// <summary>
    /// Evaluates the equation text
    /// </summary>
    public interface IEvaluator
    {
        /// <summary>
        /// Returnes a `Result` that evaluates to a string
        /// </summary>
        /// <param name="evaluateable"></param>
        /// <returns></returns>
        Result<string> Evaluate(string evaluateable);
    }
}
