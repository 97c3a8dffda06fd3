using System;

namespace velterio.Helpers
{
    public static class StringTruncator
	{
		/// <summary>
		/// Extension of standard String class. Will truncate any string at specified length. Use append to add to end of string if it's truncated.
		/// </summary>
		/// <returns>String Truncted</returns>
		/// <param name="str">String</param>
		/// <param name="maxLength">Max length</param>
		/// <param name="append">Append</param>
		public static string TruncateLongString(this string str, int maxLength, string append = "")
		{
			// Null and empty strings come back unchanged.
			if (string.IsNullOrEmpty(str)) return str;
			int strLength = Math.Min(str.Length, maxLength);
			// The suffix is added only when text was cut, so the result can be longer than
			// maxLength: "abcdef", 3, "..." gives "abc...".
			if (strLength != str.Length)
			{
				return str.Substring(0, strLength) + append;
			}

			return str.Substring(0, strLength);
		}
	}
}
