/*
 * Contract whose decoded result maps a string to a SelectionItem predicate.
 */
namespace sysaVia.Lists
{
    using System;

    public interface IListFilterDecoder
    {
        Func<string, Func<SelectionItem, bool>> Decode(string s);
    }
}
