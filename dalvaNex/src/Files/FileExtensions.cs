/*
 * Orders result files by a column chosen by name, and accepts either of two names for each column.
 */
using System.Collections.Generic;
using System.Linq;

namespace dalvaNex.Files
{
    public static class FileExtensions
    {
        public static IEnumerable<ResultFile> SortBy(this IEnumerable<ResultFile> files, string sortBy)
        {
            if (sortBy == "Data_File_Id" ||sortBy == "Index")
            {
                return files.OrderBy(x => x.Id);
            }
            else if( sortBy == "File_Name" || sortBy == "Name")
            {
                return files.OrderBy(x => x.File_Name);
            }
            else if (sortBy == "Status_Id" || sortBy == "Status")
            {
                return files.OrderBy(x => x.Status_Id);
            }
            else
            {
                // Any other sortBy value, null included, reaches this branch and sorts by
                // Time_Finished in descending order.
                return files.OrderByDescending(x => x.Time_Finished);
            }
        }
    }
}
