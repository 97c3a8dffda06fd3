/*
 * Allows only ASCII digits 0 to 9, and because of the *, trimmed empty text also passes.
 */
using System.Text.RegularExpressions;

namespace valdeLio.Validations
{
    public class OnlyNumbersValidation : RegexValidationBase
    {
        protected override Regex Condition => new Regex("^[0-9]*$");
        protected override string ErrorMessage => "Answer must contain only numbers";
    }
}
