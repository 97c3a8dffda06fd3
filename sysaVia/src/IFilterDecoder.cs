/*
 * Contract turning a filter string into a predicate over SelectionItem values.
 */
namespace sysaVia
{
    using Lists;
    using System;

    public interface IFilterDecoder
    {
        Func<SelectionItem, bool> DecodeString(string filter);
    }
}
