/*
 * Validations that each return a Result for an answer. The regex checks share Check, which trims
 * the text and fails with the subclass's message when the pattern finds no match.
 * MaxCharValidation and MinCharValidation test length directly on the untrimmed text.
 */
using CSharpFunctionalExtensions;
using sysaVia.Files;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace valdeLio.Validations
{
    public abstract class RegexValidationBase : ValueObject, IValidation
    {
        protected abstract Regex Condition { get; }
        protected abstract string ErrorMessage { get; }

        public Result Check(AnswerData data)
        {
            // Whitespace at both ends is removed before matching, so " 123 " passes the
            // digits-only pattern.
            var trimedAnswer = data.Text.Trim();

            // Match searches the whole text, so a pattern without ^ and $ succeeds on any matching
            // substring.
            if (!Condition.Match(trimedAnswer).Success)
            {
                return Result.Failure(ErrorMessage ?? "No error message");
            }
            else
            {
                return Result.Success();
            }
        }

        protected override IEnumerable<object> GetEqualityComponents()
        {
            yield return Condition;
            yield return ErrorMessage;
        }
    }

    public class RegexValidation : RegexValidationBase
    {
        private readonly string _regex;
        private readonly Maybe<string> _error;

        public RegexValidation(string regex, Maybe<string> error)
        {
            _regex = regex;
            _error = error;
        }

        /// <summary>
        /// A new Regex is built on every access, so an invalid pattern throws ArgumentException
        /// during Check rather than in the constructor.
        /// </summary>
        protected override Regex Condition => new Regex(_regex);
        /// <summary>
        /// Without a custom error, the message quotes the pattern itself.
        /// </summary>
        protected override string ErrorMessage => _error.GetValueOrDefault($"Did not follow regex rule ({_regex})");
    }

    public class MaxCharValidation : IValidation
    {
        private readonly int _numChars;

        public MaxCharValidation(int numChars)
        {
            _numChars = numChars;
        }

        public Result Check(AnswerData data)
        {
            // The bound is exclusive: with 10, a 10-character answer fails and a 9-character one
            // passes.
            if (data.Text.Length >= _numChars)
            {
                return Result.Failure($"Answer is too long (must be less than {_numChars} chars long)");
            }
            else
            {
                return Result.Success();
            }
        }
    }

    public class MinCharValidation : IValidation
    {
        private readonly int numChars;

        public MinCharValidation(int numChars)
        {
            this.numChars = numChars;
        }

        public Result Check(AnswerData data)
        {
            // This bound is also exclusive: with 5, a 5-character answer fails and a 6-character
            // one passes.
            if (data.Text.Length <= numChars)
            {
                return Result.Failure($"Answer is too short (must be more than {numChars} chars long)");
            }
            else
            {
                return Result.Success();
            }
        }
    }
}
