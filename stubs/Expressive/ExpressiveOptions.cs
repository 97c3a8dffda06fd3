// Stand-in for the Expressive library (not served here): the options the app passes to an Expression.
using System;

namespace Expressive
{
    [Flags]
    public enum ExpressiveOptions
    {
        None = 0,

        // Function names are always matched ignoring case here; this option also makes
        // string equality ignore case.
        IgnoreCase = 1,
    }
}
