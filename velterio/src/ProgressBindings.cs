/*
 * Holds download progress for data binding: overall and per-file progress, the name of the file
 * being handled and the number of updates available to download. Each setter raises
 * PropertyChanged by name, even when the value has not changed. ResetProgressBindings clears the
 * first three values through those same setters, so bound views refresh.
 */
using System;
using System.ComponentModel;
using velterio.Helpers;



namespace velterio
{
    using System;

    public class ProgressBindings : INotifyPropertyChanged
    {

        /// <summary>
        /// This is a public field, not a property, so changing it raises no change notification.
        /// </summary>
        public bool catalogsBeenUpdated = false;
    
        double updateSliderStepSize;

 

    private double _overallProgress;
    private double _fileProgress;
    private string _currentFileName;

    private int _numDownloadableUpdates;

        #region Properties

        public double OverallProgress
            {
            get
            {
                return _overallProgress;
            }
            set
            {
                _overallProgress = value;
                OnPropertyChanged("OverallProgress");
            }
        }

        public double FileProgress
        {
            get
            {
                return _fileProgress;
            }
            set
            {
                _fileProgress = value;
                OnPropertyChanged("FileProgress");
            }
        }   
        
        public string CurrentFileName
        {
            get
            {
                return _currentFileName;
            }
            set
            {

                _currentFileName = value;
                // Non-null names are also written to the console; the empty string set by
                // ResetProgressBindings counts as non-null, so it prints a blank line.
                if(value != null)
                {
                    Console.WriteLine(value);
                }

                OnPropertyChanged("CurrentFileName");
            }
        }

        public int NumDownloadableUpdates
        {
            get
            {
                return _numDownloadableUpdates;
            }
            set
            {
                _numDownloadableUpdates = value;
                OnPropertyChanged("NumDownloadableUpdates");
            }
        }

        /// <summary>
        /// NumDownloadableUpdates and catalogsBeenUpdated keep their values.
        /// </summary>
        public void ResetProgressBindings()
        {
          OverallProgress = 0;
          FileProgress = 0;
          CurrentFileName = "";
        }

        #endregion


        public void OnPropertyChanged(string propertyName)
        {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
