using System;

namespace valmeRa
{
    /// <summary>
    /// A required text value was null, empty or whitespace.
    /// </summary>
    public class StringNullOrEmptyException : Exception
    {
        public StringNullOrEmptyException(string message) : base(message)
        {
        }
    }
}
