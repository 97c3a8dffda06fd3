using CSharpFunctionalExtensions;
using System;
using System.Text.RegularExpressions;

namespace velterio.Helpers
{
    /// <summary>
    /// Reads settings strings such as "KEY=value;" and "[KEY=value][FLAG]".
    /// </summary>
    public static class SettingsHelpers
    {
        /// <summary>
        /// The value of the first "KEY=" that starts the string or follows ';', '[' or white space,
        /// up to the next ';' or ']'; "" when the key is missing.
        /// </summary>
        public static string GetValueForKeyInString(string key, string source)
        {
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(key))
            {
                return "";
            }

            var match = Regex.Match(source, @"(?:^|[;\[\s])" + Regex.Escape(key) + @"=([^;\]]*)", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value : "";
        }

        public static Maybe<string> TryGetValueForKey(string source, string key)
        {
            var value = GetValueForKeyInString(key, source);
            return string.IsNullOrEmpty(value) ? Maybe<string>.None : Maybe<string>.From(value);
        }

        public static bool CaselessContains(string source, string value)
        {
            return (source ?? "").IndexOf(value ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }

    /// <summary>
    /// The extension forms of SettingsHelpers, for callers that read them off a string.
    /// </summary>
    public static class SettingsHelpersExtensions
    {
        public static Maybe<string> TryGetValueForKey(this string source, string key) => SettingsHelpers.TryGetValueForKey(source, key);

        public static bool CaselessContains(this string source, string value) => SettingsHelpers.CaselessContains(source, value);
    }
}
