/*
 * Reads a question's settings string and lazily yields one validation for each recognised tag or
 * key. The order is fixed: bracketed tags first, then the REGEXVALID, MAXCHAR and MINCHAR values.
 * Because the method is an iterator, nothing runs until it is enumerated, and each enumeration
 * creates new validation objects.
 */
using sysaVia.Forms;
using System.Collections.Generic;
using static velterio.Helpers.SettingsHelpers;

namespace valdeLio.Validations
{
    public class ValidationComposer : IValidationComposer
    {
        public IEnumerable<IValidation> GetValidations(QuestionSettings settings)
        {
            var baseString = settings.BaseString;

            // Each tag that is found adds its own validation, so several tags give several checks.
            if (CaselessContains(baseString, "[VALIDEMAIL]"))
            {
                yield return new EmailValidation();
            }
            if (CaselessContains(baseString, "[AUSPHONE]"))
            {
                yield return new AustralianPhoneValidation();
            }
            if (CaselessContains(baseString, "[IPADDRESS]"))
            {
                yield return new IPAddressValidation();
            }
            if (CaselessContains(baseString, "[SPECIAL]"))
            {
                yield return new SpecialCharacterValidation();
            }
            if (CaselessContains(baseString, "[NOTEMPTY]"))
            {
                yield return new NotEmptyValidation();
            }
            if (CaselessContains(baseString, "[OnlyNumbers]"))
            {
                yield return new OnlyNumbersValidation();
            }

            // A REGEXVALID value adds a custom pattern check. RegexError, when present, becomes
            // its message; otherwise the default message quotes the pattern.
            var regexValidation = GetValueForKeyInString("REGEXVALID", baseString);

            if (!string.IsNullOrWhiteSpace(regexValidation))
            { 
                yield return new RegexValidation(regexValidation, TryGetValueForKey(baseString, "RegexError"));
            }

            var maxCharSetting = GetValueForKeyInString("MAXCHAR", baseString);

            // A value such as "ten" fails int.TryParse and adds no length check.
            if (!string.IsNullOrWhiteSpace(maxCharSetting) && int.TryParse(maxCharSetting, out var maxChars))
            {
                yield return new MaxCharValidation(maxChars);
            }

            var minCharSetting = GetValueForKeyInString("MINCHAR", baseString);

            if (!string.IsNullOrWhiteSpace(minCharSetting) && int.TryParse(minCharSetting, out var minChars))
            {
                yield return new MinCharValidation(minChars);
            }
        }
    }
}
