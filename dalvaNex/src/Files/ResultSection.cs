/*
 * SQLite row for a plain section or a subfile entry. Parent_Data_Section_Id 0 marks a top-level
 * row, and Data_File_Id links the row to its root file. Answers, SubSections,
 * FormSectionCategoryId and IsDirty are not stored. FileRepository fills them in when loading, and
 * FileMapper fills them in when mapping.
 */
using System;
using SQLite;

namespace dalvaNex.Files
{
    [Serializable]
    public class ResultSection
    {

        /// <summary>
        /// Only set for subfile entries, where it holds the subfile's name.
        /// </summary>
        public string Name { get; set; }
        public int serverDataSectionId { get; set; }
        [Indexed]
        public int Parent_Data_Section_Id { get; set; }
        [Indexed]
        public int Data_File_Id { get; set; }
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Extra { get; set; }
        public string GEO { get; set; }
        [Indexed]
        public int Section_Id { get; set; }
        public int Status_Id { get; set; }
        public DateTime Time_Finished { get; set; }
        public DateTime Time_Started { get; set; }
        [Ignore]
        public ResultAnswer[] Answers { get; set; }
        [Ignore]
        public int FormSectionCategoryId { get; set; }
        [Ignore]
        public ResultSection[] SubSections { get; set; }
        [Ignore]
        public Boolean IsDirty { get; set; }

    }
}
