using System;
using System.ComponentModel;
using SQLite;

namespace dalvaNex.Files
{
    [Serializable]
    public class ResultFile : INotifyPropertyChanged
    {

        public int Updated { get; set; }
        public float progress { get; set; }
        public int LockName { get; set; }
        public int Server_Id { get; set; }
        public int Author_Id { get; set; }

        /// <summary>
        /// SQLite assigns Id on insert because of AutoIncrement, so a new instance keeps zero until
        /// it is inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string File_Name { get; set; }                                     //name of the file entered

        public int Form_Id { get; set; }                                          //id of the form used
        public string Extra { get; set; }
        public string GEO { get; set; }                                           // gps coordinates 

        /// <summary>
        /// Ignore keeps Sections out of the table's columns, so loading a row from SQLite leaves
        /// this array unset.
        /// </summary>
        [Ignore]
        public ResultSection[] Sections { get; set; }
        public int Status_Id { get; set; }                                        //current status of the form
        public DateTime Time_Finished { get; set; }                               //time form submitted 
        public DateTime Time_Started { get; set; }                                //time form started

        /// <summary>
        /// IsDirty is not persisted either, so it does not survive a save and reload.
        /// </summary>
        [Ignore]
        public bool IsDirty { get; set; }

        private bool _editBoxChecked;
        [Ignore]
        public bool EditBoxChecked
        {
            get { return _editBoxChecked; }
            set
            {
                // The setter raises PropertyChanged on every assignment, even when the value is
                // unchanged.
                _editBoxChecked = value;
                OnPropertyChanged("EditBoxChecked");
            }
        }
        /// <summary>
        /// The field target marks the event's backing delegate, so subscribed handlers are not
        /// serialized along with the object.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call does nothing when no handler is subscribed.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
