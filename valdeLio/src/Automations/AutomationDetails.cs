/*
 * Bundles the automations built for one file with the question ids that trigger renaming, which
 * are the DSN ids and one DFN id. Equality compares the ids and the automations element by
 * element, in order.
 */
using CSharpFunctionalExtensions;
using System.Collections.Generic;

namespace valdeLio.Automations
{
    public class AutomationDetails : ValueObject
    {
        public AutomationDetails(
            IEnumerable<int> dSNQuestionIds,
            int dFNQuestionId,
            IEnumerable<Automation> automations)
        {
            DSNQuestionIds = dSNQuestionIds;
            DFNQuestionId = dFNQuestionId;
            Automations = automations;
        }

        public IEnumerable<int> DSNQuestionIds { get; }
        public int DFNQuestionId { get; }
        public IEnumerable<Automation> Automations { get; }

        /// <summary>
        /// Order matters here, so the same ids listed in a different order give unequal components.
        /// </summary>
        protected override IEnumerable<object> GetEqualityComponents()
        {
            foreach (var id in DSNQuestionIds)
            {
                yield return id;
            }
            yield return DFNQuestionId;
            foreach (var automation in Automations)
            {
                yield return automation;
            }
        }
    }
}
