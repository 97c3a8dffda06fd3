// Stand-in for the Expressive library (not served here): a custom function registered on an
// Expression and called by name from the expression text.
using System.Collections.Generic;
using Expressive.Expressions;

namespace Expressive.Functions
{
    public interface IFunction
    {
        IDictionary<string, object> Variables { get; set; }

        string Name { get; }

        object Evaluate(IExpression[] parameters, Context context);
    }
}
