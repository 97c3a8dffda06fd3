using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace velterio.Helpers
{
    public static class RemoveFromOC
    {
        /// <summary>
        /// Extension of standard observable collection Remove method.
        /// </summary>
        /// <typeparam name="T">Object Type</typeparam>
        /// <param name="coll">Collection the method is being called from.</param>
        /// <param name="condition">Condition objects will be removed due to.</param>
        /// <returns>Number of objects removed.</returns>
        public static int Remove<T>(this ObservableCollection<T> coll, Func<T, bool> condition)
        {
            // Matches are copied to a list first, because removing from coll while still
            // enumerating the Where query would throw for a modified collection.
            var itemsToRemove = coll.Where(condition).ToList();

            foreach (var _item in itemsToRemove)
            {
                // Each Remove raises its own CollectionChanged notification, one per removed item.
                coll.Remove(_item);
            }
            return itemsToRemove.Count;
        }
    }
}
