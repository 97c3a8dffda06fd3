/*
 * Turns a FilterInfo into a predicate over selection items, chosen by its FilterKey. An unknown
 * key falls through to a predicate that accepts every item, and so does a score filter whose
 * CompareTo is not a number.
 */
using sysaVia;
using sysaVia.Lists;
using System;

namespace valdeLio.Filtering
{
    public class FilterConverter
    {
        public Func<SelectionItem, bool> GetFilter(FilterInfo filterInfo)
        {
            if (filterInfo == FilterInfo.None)
            {
                return x => true;
            }

            // The exact Name and Code keys compare with ==, which is case-sensitive, while the
            // Contains variants ignore case.
            if (filterInfo.FilterKey == "Name")
            {
                return x => x.Name == filterInfo.CompareTo;
            }

            if (filterInfo.FilterKey == "NameContains")
            {
                return x => x.Name.IndexOf(filterInfo.CompareTo, StringComparison.OrdinalIgnoreCase) >= 0;
            }

            if (filterInfo.FilterKey == "Code")
            {
                return x => x.Code == filterInfo.CompareTo;
            }

            if (filterInfo.FilterKey == "CodeContains")
            {
                return x => x.Code.IndexOf(filterInfo.CompareTo, StringComparison.OrdinalIgnoreCase) >= 0;
            }

            if (filterInfo.FilterKey == "Score")
            {
                // double.TryParse uses the current culture, so "2.5" may fail to parse under some
                // cultures. For example, ScoreAbove with "2.5" keeps items scoring over 2.5.
                if (double.TryParse(filterInfo.CompareTo, out var score))
                {
                    return x => x.Score == score;
                }
            }

            if (filterInfo.FilterKey == "ScoreAbove")
            {
                if (double.TryParse(filterInfo.CompareTo, out var score))
                {
                    return x => x.Score > score;
                }
            }

            if (filterInfo.FilterKey == "ScoreBelow")
            {
                if (double.TryParse(filterInfo.CompareTo, out var score))
                {
                    return x => x.Score < score;
                }
            }

            return x => true;
        }
    }
}
