/*
 * Evaluates equation text with the Expressive library plus the custom functions, returning the
 * result as text or a failure that carries the expression.
 */
using CSharpFunctionalExtensions;
using System;
using Expressive;

namespace valdeLio.Automations
{
    /// <summary>
    /// Evaluates an expression using the Expressive library
    /// </summary>
    public class ExpressiveEvaluator : IEvaluator
    {
        public Result<string> Evaluate(string evaluateable)
        {
            var forEval = evaluateable.Replace("if(", "If(");
            var expression = new Expression(forEval, ExpressiveOptions.IgnoreCase);
            expression.AddAllFunctions();

            try
            {
                // A null result throws on ToString and, like any other exception, ends in the
                // failure below.
                return Result.Success(expression.Evaluate(null).ToString());
            }
            catch { }

            return Result.Failure<string>(forEval ?? "");

        }
    }
}
