/*
 * Has no anchors, so one listed symbol anywhere in the trimmed text passes, or a space, since '{
 * }' also puts a space in the class.
 */
using System.Text.RegularExpressions;

namespace valdeLio.Validations
{
    public class SpecialCharacterValidation : RegexValidationBase
    {
        protected override Regex Condition => new Regex("[!@#$%^&*(),.?\":{ }|<>]");
        protected override string ErrorMessage => "Answer does not contain special characters";
    }
}
