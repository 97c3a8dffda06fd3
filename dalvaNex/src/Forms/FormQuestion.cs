/*
 * Question row with a caller-set Id, which must be at least 1 to save, belonging to the section
 * named by Section_Id.
 */
using SQLite;
using System;

namespace dalvaNex.Forms
{
    [Serializable]
    public class FormQuestion
    {
        public int Category_Id { get; set; }

        public int Option_List_Id { get; set; }

        public string Question { get; set; }

        public string Question2 { get; set;  }

        public string Question_Brief { get; set; }

        public string Question_Details { get; set; }

        [PrimaryKey]
        public int Id { get; set; }

        public byte[] Question_Image { get; set; }

        public int Question_Index { get; set; }

        public string Question_Name { get; set; }

        public string Question_Settings { get; set; }

        /// <summary>
        /// Indexed because questions are loaded and deleted per section by this value.
        /// </summary>
        [Indexed]
        public int Section_Id { get; set; }
    }
}
