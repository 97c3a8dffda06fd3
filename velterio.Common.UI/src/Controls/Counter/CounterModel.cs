/*
 * Holds a counter's title, count and read-only flag and raises PropertyChanged for each real
 * change, so bound views refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace velterio.Common.UI.Controls.Counter
{
    /// <summary>
    /// One named count of a Counter.
    /// </summary>
    public class CounterModel : INotifyPropertyChanged
    {
        private string _title;
        private int _count;
        private bool _isReadOnly;

        public string Title { get => _title; set => Set(ref _title, value); }
        public int Count { get => _count; set => Set(ref _count, value); }
        public bool IsReadOnly { get => _isReadOnly; set => Set(ref _isReadOnly, value); }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name; an equal value returns early, so
        /// setting Count from 3 to 3 raises no event.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
