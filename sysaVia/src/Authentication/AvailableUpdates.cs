/*
 * Keeps seven id sequences, one per kind of item with pending updates, and answers whether there
 * is anything to update and whether a given form is affected. The constructor turns each null
 * argument into an empty array, so every property can be enumerated without null checks. Equality
 * comes from the ValueObject base, which compares the flattened id sequence that
 * GetEqualityComponents yields.
 */
namespace sysaVia.Authentication
{
    using CSharpFunctionalExtensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class AvailableUpdates : ValueObject
    {
        /// <summary>
        /// Shared instance with all seven sequences empty, so its TotalNumberOfUpdates is 0.
        /// </summary>
        public static AvailableUpdates None = new AvailableUpdates(new int[0], new int[0], new int[0], new int[0], new int[0], new int[0], new int[0]);

        public AvailableUpdates(
            IEnumerable<int> formIds,
            IEnumerable<int> catalogIds,
            IEnumerable<int> listIds,
            IEnumerable<int> assetIds,
            IEnumerable<int> businessIds,
            IEnumerable<int> jobIds,
            IEnumerable<int> projectIds)
        {
            // Null becomes an empty array here, so a caller may pass null for any category it does
            // not supply.
            FormIds = formIds ?? new int[0];
            CatalogIds = catalogIds ?? new int[0];
            ListIds = listIds ?? new int[0];
            AssetIds = assetIds ?? new int[0];
            BusinessIds = businessIds ?? new int[0];
            JobIds = jobIds ?? new int[0];
            ProjectIds = projectIds ?? new int[0];
        }

        public IEnumerable<int> FormIds { get; }
        public IEnumerable<int> CatalogIds { get; }
        public IEnumerable<int> ListIds { get; }
        public IEnumerable<int> AssetIds { get; }
        public IEnumerable<int> BusinessIds { get; }
        public IEnumerable<int> JobIds { get; }
        public IEnumerable<int> ProjectIds { get; }

        /// <summary>
        /// Enumerates every sequence on each call and counts duplicates as separate updates; for
        /// example, FormIds {4, 4} with JobIds {9} and the rest empty gives 3.
        /// </summary>
        public int TotalNumberOfUpdates => FormIds.Count()
            + CatalogIds.Count()
            + ListIds.Count()
            + AssetIds.Count()
            + BusinessIds.Count()
            + JobIds.Count()
            + ProjectIds.Count();

        /// <summary>
        /// True when the form's own id is listed, or when any of the given list ids also appears in
        /// ListIds; a null listIds makes Intersect throw.
        /// </summary>
        public bool DoesFormHaveUpdates(int formId, IEnumerable<int> listIds) => FormIds.Contains(formId) || ListIds.Intersect(listIds).Any();

        /// <summary>
        /// Yields ids category by category, in stored order within each, so the same ids held in a
        /// different order give a different component sequence.
        /// </summary>
        protected override IEnumerable<object> GetEqualityComponents()
        {
            foreach (var f in FormIds) { yield return f; }
            foreach (var c in CatalogIds) { yield return c; }
            foreach (var l in ListIds) { yield return l; }
            foreach (var a in AssetIds) { yield return a; }
            foreach (var b in BusinessIds) { yield return b; }
            foreach (var j in JobIds) { yield return j; }
            foreach (var p in ProjectIds) { yield return p; }
        }
    }
}
