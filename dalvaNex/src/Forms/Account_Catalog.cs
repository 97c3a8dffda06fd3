/*
 * Join row linking an account to a FormCatalog; its own Id is generated on insert.
 */
using SQLite;

namespace dalvaNex.Forms
{
    public class Account_Catalog
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int Account_Id { get; set; }
        public int Catalog_Id { get; set; }
    }
}
