using CSharpFunctionalExtensions;

namespace valdeLio.Automations
{
    /// <summary>
    /// Just returns the text that will be evaluated. This is the same as is
    /// </summary>
    public class TextEvaluator : IEvaluator
    {
        /// <summary>
        /// Passes the substituted text through without evaluating it. It never fails.
        /// </summary>
        public Result<string> Evaluate(string evaluateable)
        {
            return Result.Success(evaluateable ?? "");
        }
    }
}
