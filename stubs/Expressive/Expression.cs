// Stand-in for the Expressive library (not served here): parses and evaluates an expression
// text with custom functions. The evaluation is handed on to NCalc (NCalcSync).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Expressive.Expressions;
using Expressive.Functions;
using NCalc;
using NCalc.Handlers;

namespace Expressive
{
    public class Expression
    {
        private readonly string _expression;
        private readonly ExpressiveOptions _options;
        private readonly Dictionary<string, IFunction> _functions =
            new Dictionary<string, IFunction>(StringComparer.OrdinalIgnoreCase);

        public Expression(string expression, ExpressiveOptions options = ExpressiveOptions.None)
        {
            _expression = expression;
            _options = options;
        }

        public void RegisterFunction(IFunction function)
        {
            // A name that is already registered is replaced here, whereas Expressive throws
            // FunctionNameAlreadyRegisteredException.
            _functions[function.Name] = function;
        }

        /// <summary>
        /// Parses and evaluates the text. A syntax error or an unknown function throws.
        /// </summary>
        public object Evaluate(IDictionary<string, object> variables = null)
        {
            var literals = new Dictionary<string, object>();
            var text = LiftLiterals(_expression, literals);

            var ncalcOptions = ExpressionOptions.IgnoreCaseAtBuiltInFunctions | ExpressionOptions.NoCache;
            if ((_options & ExpressiveOptions.IgnoreCase) != 0)
                ncalcOptions |= ExpressionOptions.CaseInsensitiveStringComparer;

            var ncalc = new NCalc.Expression(text, ExpressionConfiguration.FromOptions(ncalcOptions),
                null, CultureInfo.InvariantCulture);

            if (variables != null)
            {
                foreach (var variable in variables)
                    ncalc.Parameters[variable.Key] = variable.Value;
            }
            foreach (var literal in literals)
                ncalc.Parameters[literal.Key] = literal.Value;

            var context = new Context();
            ncalc.EvaluateFunction += (name, args) =>
            {
                if (!_functions.TryGetValue(name, out var function))
                    return;

                var arguments = new IExpression[args.Parameters.Count];
                for (int i = 0; i < arguments.Length; i++)
                    arguments[i] = new Argument(args.Parameters, i);

                function.Variables = variables;
                args.Result = function.Evaluate(arguments, context);
            };

            var result = ncalc.Evaluate();

            // Round to 15 significant digits, so that 0.1+0.2 shows as 0.3.
            if (result is double d)
                return double.Parse(d.ToString("G15", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            return result;
        }

        /// <summary>
        /// Moves the '...', "..." and #date# literals out of the text into parameters, so that
        /// NCalc never parses them (it rejects raw newlines in strings and most date forms).
        /// </summary>
        private static string LiftLiterals(string text, Dictionary<string, object> literals)
        {
            var result = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (c != '\'' && c != '"' && c != '#')
                {
                    result.Append(c);
                    i++;
                    continue;
                }

                int end = text.IndexOf(c, i + 1);
                if (end < 0)
                    throw new FormatException($"Missing closing {c} in: {text}");

                string content = text.Substring(i + 1, end - i - 1);
                object value = content;
                if (c == '#')
                {
                    if (!DateTime.TryParse(content, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date)
                        && !DateTime.TryParse(content, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                        throw new FormatException($"Not a date: #{content}#");
                    value = date;
                }

                string name = "expressive_literal_" + literals.Count;
                literals[name] = value;
                result.Append('[').Append(name).Append(']');
                i = end + 1;
            }
            return result.ToString();
        }

        private class Argument : IExpression
        {
            private readonly FunctionData _data;
            private readonly int _index;

            public Argument(FunctionData data, int index)
            {
                _data = data;
                _index = index;
            }

            /// <summary>
            /// The variables passed in are ignored here, because NCalc evaluates the argument with
            /// the parameters set in Evaluate; Expressive instead looks variables up in the
            /// dictionary it is given.
            /// </summary>
            public object Evaluate(IDictionary<string, object> variables)
            {
                return _data.Evaluate(_index);
            }
        }
    }
}
