/*
 * Models a single answer inside a data section: its answer data, visibility, dummy flag and filter
 * info, each raising property-change notifications when set. UpdateData dispatches on the input's
 * runtime type and returns true only when a stored value actually changed. Changing values that
 * way does not mark the answer dirty; FlagPath does that and stamps TimeFinished with the current
 * UTC time, while Unflag or SetDataFromOldFile clear the flag. CountsTowardsProgress combines
 * visibility and the dummy flag for the owning section's counts.
 */
using System;
using System.ComponentModel;
using CSharpFunctionalExtensions;
using velterio.Common;

namespace sysaVia.Files
{
    public class Answer : Entity, INotifyPropertyChanged
    {
        private AnswerData _data;
        public int ServerId { get; private set; }
        public bool IsDirty { get; private set; }
        public AnswerPath Path { get; }
        public int QuestionId { get; }

        public AnswerData Data
        {
            // Substitutes AnswerData.Empty for a null backing field, so callers and IsComplete
            // never see null before data is assigned.
            get => _data ?? AnswerData.Empty;
            private set
            {
                _data         = value;
                OnPropertyChanged("Data");
                // IsComplete is derived from Data, so listeners bound to it must be told it
                // changed too.
                OnPropertyChanged("IsComplete");
            }
        }

        private bool _isVisible = true;

        public bool IsVisible
        {
            get => _isVisible;
            private set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public bool IsDummy { get; private set; }

        public  bool     IsComplete =>
            Data.IsComplete;

        public DateTime TimeFinished { get; private set; }

        /// <summary>
        /// An answer counts only when visible and not a dummy; a hidden dummy, for instance, is
        /// already excluded by the first check.
        /// </summary>
        internal bool CountsTowardsProgress
        {
            get
            {
                if (IsVisible == false)
                    return false;
                if (IsDummy)
                    return false;
                return true;
            }
        }

        public Answer(int id, int questionId, DataSectionPath parentPath) : base(id)
        {
            QuestionId   = questionId;
            Path         = new AnswerPath(id, parentPath);
            TimeFinished = DateTime.UtcNow;
            // A new answer starts dirty and stays so until SetDataFromOldFile or Unflag clears the
            // flag.
            IsDirty      = true;
        }

        /// <summary>
        /// Restores state loaded from an existing file, so the answer ends clean rather than dirty.
        /// </summary>
        public void SetDataFromOldFile(AnswerData data, bool isVisible, bool isDummy,
                                       DateTime  timeFinished, int serverId)
        {
            Data            = data;
            IsVisible       = isVisible;
            IsDummy         = isDummy;
            TimeFinished    = timeFinished;
            ServerId        = serverId;
            IsDirty         = false;
        }

        private void OnValueChanged()
        {
            TimeFinished = DateTime.UtcNow;
            IsDirty      = true;
        }

        /// <summary>
        /// Unrecognised input types are ignored and report no change.
        /// </summary>
        internal bool UpdateData(IAnswerInput input)
        {
            switch (input)
            {
                case AnswerData x:
                    return UpdateData(x);
                case VisibilityInput x:
                    return UpdateVisibility(x);
                case FilterInfo x:
                    return UpdateFilterInfo(x);
                default:
                    return false;
            }
        }

        private FilterInfo _filterInfo;

        public FilterInfo FilterInfo
        {
            get => _filterInfo ?? sysaVia.FilterInfo.None;
            set
            {
                _filterInfo   = value;
                OnPropertyChanged("FilterInfo");
            }
        }

        private bool UpdateFilterInfo(FilterInfo filterInfo)
        {
            // Compared through the getter, so a null field behaves as FilterInfo.None here.
            if (FilterInfo == filterInfo)
                return false;

            FilterInfo = filterInfo;
            return true;
        }

        private bool UpdateVisibility(VisibilityInput input)
        {
            if (IsVisible == input.Value)
                return false;
            IsVisible = input.Value;
            return true;
        }

        private bool UpdateData(AnswerData data)
        {
            if (data == Data)
                return false;
            Data = data;
            return true;
        }

        internal void Unflag()
        {
            IsDirty = false;
        }

        /// <summary>
        /// The path is not consulted; any call marks this answer changed.
        /// </summary>
        internal void FlagPath(FilePath path)
        {
            OnValueChanged();
        }

        internal Result CanUpdate(FilePath path) => Result.Success();

        internal void SetIsDummy(bool isDummy)
        {
            IsDummy = isDummy;
        }

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
