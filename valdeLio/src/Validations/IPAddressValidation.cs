/*
 * The pattern has no ^ anchor, so Match looks anywhere for four dotted octets from 0 to 255, each
 * ending in a dot or at the end of the text.
 */
using System.Text.RegularExpressions;

namespace valdeLio.Validations
{
    public class IPAddressValidation : RegexValidationBase
    {
        protected override Regex Condition => new Regex(@"\b((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)(\.|$)){4}\b");
        protected override string ErrorMessage => "Answer is not a valid IPAddress";
    }
}
