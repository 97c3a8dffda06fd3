using SQLite;
using System;

namespace dalvaNex.Forms
{
    /// <summary>
    /// Section row. Questions is loaded apart from the row, by Section_Id.
    /// </summary>
    [Serializable]
    public class FormSection
    {
        public int Category_Id { get; set; }

        /// <summary>
        /// Indexed because sections are fetched and deleted by form.
        /// </summary>
        [Indexed]
        public int Form_Id { get; set; }

        [Ignore]
        public FormQuestion[] Questions { get; set; }

        public string Section_Brief { get; set; }

        public string Section_Details { get; set; }

        [PrimaryKey]
        public int Id { get; set; }

        public int Section_Index { get; set; }

        public string Section_Name { get; set; }

        public string Section_Settings { get; set; }
    }
}
