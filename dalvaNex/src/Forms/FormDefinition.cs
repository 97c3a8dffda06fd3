/*
 * Form header row with a caller-set Id, which must be at least 1 for the form to be saved.
 */
using SQLite;
using System;

namespace dalvaNex.Forms
{
    [Serializable]
    public class FormDefinition
    {
        public DateTime Last_Used { get; set; }

        public int isFavourite { get; set; }

        public int hasUpdate { get; set; }

        public int Catalog_Id { get; set; }

        public int Business_Id { get; set; }

        public string Form_Brief { get; set; }

        public string Form_Details { get; set; }

        [PrimaryKey]
        public int Id { get; set; }

        public byte[] Form_Image { get; set; }

        public string Form_Name { get; set; }

        public int Form_Parent_Id { get; set; }

        public string Form_Settings { get; set; }

        /// <summary>
        /// Not stored in the row. The read repository fills it from FormSection rows with a
        /// matching Form_Id, and saving a form writes each section separately.
        /// </summary>
        [Ignore]
        public FormSection[] Sections { get; set; }

        public int Status_Id { get; set; }

        public int System_Type_Id { get; set; }
        
        public string Additional_Accounts { get; set; } = "";
    }
}
