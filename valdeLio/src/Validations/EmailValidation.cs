/*
 * Requires word characters, dots or hyphens, then an @, one domain label, and then one or more
 * two- or three-character dot suffixes.
 */
using System.Text.RegularExpressions;

namespace valdeLio.Validations
{
    public class EmailValidation : RegexValidationBase
    {
        protected override Regex Condition => new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
        protected override string ErrorMessage => "Answer is not a valid email address";
    }
}
