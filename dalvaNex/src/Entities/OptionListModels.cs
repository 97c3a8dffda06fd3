/*
 * OptionList and OptionItem reuse the group and entity columns in their own tables.
 * OptionListHeader reads the same list columns without Items or Parent_Group, for queries that
 * need only the headers.
 */
using System;

namespace dalvaNex.Entities
{
    public class OptionListHeader 
    {
        public string Additional_Accounts { get; set; }
        public string Additional_Businesses { get; set; }
        public int Business_Id { get; set; }
        public string Extra { get; set; }
        public int Flag_Id { get; set; }
        [SQLite.PrimaryKeyAttribute()]
        public int Id { get; set; }
        public string Group_Name { get; set; }
        public string Group_Settings { get; set; }
        public int Parent_Group_Id { get; set; }
        public int Status_Id { get; set; }
        public DateTime Time_Stamp { get; set; }
    }

    public class OptionList : BaseEntityGroup
    {
    }

    public class OptionItem : BaseEntity
    {
    }
}
