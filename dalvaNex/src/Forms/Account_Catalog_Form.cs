/*
 * Join row linking an account to a form definition and to the catalog that holds that form.
 */
using SQLite;

namespace dalvaNex.Forms
{
    public class Account_Catalog_Form
    {

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int Account_Id { get; set; }
        public int Catalog_Id { get; set; }
        public int Form_Id { get; set; }
    }
}
