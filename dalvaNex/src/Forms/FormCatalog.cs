/*
 * Catalog row with a caller-set Id that must be at least 1 to be saved. Forms is not stored;
 * saving a catalog writes only this row and its account join.
 */
using SQLite;

namespace dalvaNex.Forms
{
    public class FormCatalog
    {
        public int IsHidden { get; set; }

        public int Business_Id { get; set; }

        [PrimaryKey]
        public int Id { get; set; }

        public byte[] Catalog_Image { get; set; }

        public int Catalog_Index { get; set; }

        public string Catalog_Name { get; set; }

        public string Catalog_Settings { get; set; }

        [Ignore]
        public FormDefinition[] Forms { get; set; }

        public int Status_Id { get; set; }

        public int System_Type_Id { get; set; }

        public string Additional_Accounts { get; set; } = "";
    }
}
