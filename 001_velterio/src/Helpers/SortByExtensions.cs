using System.Collections.Generic;
using System.Linq;
using dalvaNex.Files;

namespace velterio.Helpers
{
    public static class SortByExtensions
    {
        /// <summary>
        /// The file lists' sort options: "Index" (as created), "Name", "Status" (locked last) and
        /// "Last Used" (newest first); anything else keeps creation order.
        /// </summary>
        public static IEnumerable<ResultFile> SortBy(this IEnumerable<ResultFile> files, string sortBy)
        {
            switch (sortBy)
            {
                case "Name": return files.OrderBy(x => x.File_Name);
                case "Status": return files.OrderBy(x => x.Status_Id).ThenBy(x => x.Updated);
                case "Last Used": return files.OrderByDescending(x => x.Time_Finished);
                default: return files.OrderBy(x => x.Id);
            }
        }
    }
}
