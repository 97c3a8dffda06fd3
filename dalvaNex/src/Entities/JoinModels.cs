/*
 * Join tables that link an account to the option lists, option items and entities it can see. Each
 * row pairs an account id with a target id. Item joins also carry the list id, so the same item
 * can belong to several lists for one account.
 */
namespace dalvaNex.Entities
{
    public class Account_OptionList
    {
        /// <summary>
        /// The auto-increment Id is the only key, so nothing in the table prevents duplicate
        /// account and list pairs; the write repository deletes existing pairs before inserting new
        /// ones.
        /// </summary>
        [SQLite.PrimaryKeyAttribute(), SQLite.AutoIncrementAttribute()]
        public int Id { get; set; }

        [SQLite.IndexedAttribute()]
        public int Account_Id { get; set; }
        [SQLite.IndexedAttribute()]
        public int List_Id { get; set; }
    }

    public class Account_OptionList_OptionItem
    {
        [SQLite.PrimaryKeyAttribute(), SQLite.AutoIncrementAttribute()]
        public int Id { get; set; }

        [SQLite.IndexedAttribute()]
        public int Account_Id { get; set; }
        [SQLite.IndexedAttribute()]
        public int List_Id { get; set; }
        [SQLite.IndexedAttribute()]
        public int Item_Id { get; set; }
    }

    public class Account_Asset
    {
        [SQLite.PrimaryKeyAttribute(), SQLite.AutoIncrementAttribute()]
        public int Id { get; set; }
        public int Account_Id { get; set; }
        public int Asset_Id { get; set; }
    }
    public class Account_Job
    {
        [SQLite.PrimaryKeyAttribute(), SQLite.AutoIncrementAttribute()]
        public int Id { get; set; }
        public int Account_Id { get; set; }
        public int Job_Id { get; set; }
    }

    public class Account_Project
    {
        [SQLite.PrimaryKeyAttribute(), SQLite.AutoIncrementAttribute()]
        public int Id { get; set; }
        public int Account_Id { get; set; }
        public int Project_Id { get; set; }
    }



    public class Account_Business
    {
        [SQLite.PrimaryKeyAttribute(), SQLite.AutoIncrementAttribute()]
        public int Id { get; set; }
        public int Account_Id { get; set; }
        public int Business_Id { get; set; }
    }


}
