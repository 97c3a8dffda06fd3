/*
 * Defines the table shapes for stored entities. Assets, businesses, jobs and projects each get
 * their own table, named after the class, but all share the columns of BaseEntity. BaseEntityGroup
 * holds the columns of a named group of entities.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace dalvaNex.Entities
{
    public class Asset_ : BaseEntity
    {
    }

    public class Business_ : BaseEntity
    {
    }
    public class Job_ : BaseEntity
    {
    }
    public class Project_ : BaseEntity
    {
    }

    public class BaseEntity
    {
        public string Additional_Accounts { get; set; }
        public string Additional_Businesses { get; set; }
        public int Business_Id { get; set; }
        public string Entity_Code { get; set; }
        public string Entity_Details { get; set; }
        /// <summary>
        /// Id is a primary key without auto-increment, so ids come from the data being saved, and
        /// InsertOrReplace in the write repository overwrites any row with the same Id.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public int Entity_Index { get; set; }
        public string Entity_Name { get; set; }
        public byte[] Entity_Photo { get; set; }
        public double Entity_Score { get; set; }
        public string Entity_Settings { get; set; }
        public string Extra { get; set; }
        public int Flag_Id { get; set; }
        [Indexed]
        public int Group_Id { get; set; }
        [Indexed]
        public int Parent_Entity_Id { get; set; }
        public int Project_Id { get; set; }
        public string Reference_Number { get; set; }
        public int Status_Id { get; set; }
        public DateTime Time_Stamp { get; set; }
        public int Type_Id { get; set; }
    }

    public class BaseEntityGroup
    {
        public string Additional_Accounts { get; set; }
        public string Additional_Businesses { get; set; }
        public int Business_Id { get; set; }
        public string Extra { get; set; }
        public int Flag_Id { get; set; }
        [PrimaryKey]
        public int Id { get; set; }
        public string Group_Name { get; set; }
        public string Group_Settings { get; set; }
        /// <summary>
        /// Items and Parent_Group are marked Ignore, so they are not stored; only Parent_Group_Id
        /// persists the link, and readers must fill Items themselves.
        /// </summary>
        [Ignore]
        public List<BaseEntity> Items { get; set; }
        [Ignore()]
        public BaseEntityGroup Parent_Group { get; set; }
        public int Parent_Group_Id { get; set; }
        public int Status_Id { get; set; }
        public DateTime Time_Stamp { get; set; }
    }



}
