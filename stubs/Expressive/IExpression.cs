// Stand-in for the Expressive library (not served here): one argument of a function call,
// evaluated when the function asks for it.
using System.Collections.Generic;

namespace Expressive.Expressions
{
    public interface IExpression
    {
        object Evaluate(IDictionary<string, object> variables);
    }
}
