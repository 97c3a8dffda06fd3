/*
 * SQLite row for one answer, with an auto-assigned Id. Data_File_Id and Data_Section_Id link the
 * answer to its root file and section rows. Extra holds the encoded codes, scores, geo and flags.
 * IsDirty is not stored.
 */
using System;
using SQLite;

namespace dalvaNex.Files
{
    [Serializable]
    public class ResultAnswer
    {
        /// <summary>
        /// 0 means not synced. FileRepository._FlagImageSynced sets it to 1.
        /// </summary>
        public int ServerSync { get; set; }
        [Indexed]
        public int Data_File_Id { get; set; }
        public int serverAnswerId { get; set; }
        public string Answer { get; set; }
        public string Answer2 { get; set; }
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public byte[] Answer_Image { get; set; }
        [Indexed]
        public int Data_Section_Id { get; set; }
        public string Extra { get; set; }
        [Indexed]
        public int Question_Id { get; set; }
        public int Status_Id { get; set; }
        public DateTime Time_Finished { get; set; }
        [Ignore]
        public Boolean IsDirty { get; set; }

    }
}
