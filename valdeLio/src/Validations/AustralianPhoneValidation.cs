/*
 * Requires the whole trimmed answer to fit an Australian phone format: an optional +61, an area
 * code, then eight digits with optional separators.
 */
using System.Text.RegularExpressions;

namespace valdeLio.Validations
{
    public class AustralianPhoneValidation : RegexValidationBase
    {
        protected override Regex Condition => new Regex(@"^(?:\+?(61))? ?(?:\((?=.*\)))?(0?[2-57-8])\)? ?(\d\d(?:[- ](?=\d{3})|(?!\d\d[- ]?\d[- ]))\d\d[- ]?\d[- ]?\d{3})$");
        protected override string ErrorMessage => "Answer is not a valid Australian phone number";
    }
}
