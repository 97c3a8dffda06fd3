using CSharpFunctionalExtensions;
using sysaVia.Files;
using System.Collections.Generic;

namespace sysaVia
{
    /// <summary>
    /// Which option-list items a question shows: the filter key (Name, Code, Score, ...) and the
    /// value an automation worked out for it.
    /// </summary>
    public class FilterInfo : ValueObject, IAnswerInput
    {
        public FilterInfo(string filterKey, string compareTo)
        {
            FilterKey = filterKey;
            CompareTo = compareTo;
        }

        public string FilterKey { get; }
        public string CompareTo { get; }

        public static FilterInfo None { get; } = new FilterInfo("None", "");

        public static FilterInfo Failure(string error) => new FilterInfo("None", error);

        protected override IEnumerable<object> GetEqualityComponents()
        {
            yield return FilterKey;
            yield return CompareTo;
        }
    }
}
