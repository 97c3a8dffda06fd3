/*
 * Reports each evaluation outcome to the callback as FilterInfo: the stored filter key with the
 * evaluated value, a failure holding the failed expression, or FilterInfo.None when answers are
 * missing.
 */
using sysaVia;
using sysaVia.Files;
using System;

namespace valdeLio.Automations
{
    public class FilterThingDoer : IThingDoer
    {
        private Action<FilterInfo> _action;
        private readonly string _filterKey;
        public FilterThingDoer(Action<FilterInfo> action, string filterKey)
        {
            _action = action;
            _filterKey = filterKey;
        }

        

        public void OnDidEvaluate(string evaluated)
        {
            var filterInfo = new FilterInfo(_filterKey, evaluated);
            _action(filterInfo);
        }

        public void OnFailToEvaluate(string failedExpression)
        {
            // The filter key is not passed on failure; only the expression text is.
            var filterInfo = FilterInfo.Failure(failedExpression);
            _action(filterInfo);
        }

        public void OnIncomplete()
        {
            var filterInfo = FilterInfo.None;
            _action(filterInfo);
        }
    }
}
