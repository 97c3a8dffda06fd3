/*
 * Join row linking an account to a FormAttachment by Id; its own Id is generated on insert.
 */
using SQLite;

namespace dalvaNex.Forms
{
    public class Account_Attachment
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int Account_Id { get; set; }
        public int Attachment_Id { get; set; }
    }
}
