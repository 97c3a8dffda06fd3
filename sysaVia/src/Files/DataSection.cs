/*
 * Groups the answers of one section and routes path-based operations down to them. Lookups by
 * AnswerPath search the Answers list, and FlagPath and CanUpdate forward to the matching answer
 * after handling the section itself, so the path must name an answer this section holds.
 * GetProgress and IsQuestionComplete aggregate through Answer.CountsTowardsProgress, and a hidden
 * section contributes nothing. Dirty state mirrors Answer: construction sets it, FlagPath sets it
 * again with a fresh TimeFinished, and Unflag clears the section and every answer together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CSharpFunctionalExtensions;

namespace sysaVia.Files
{
    public class DataSection : FileEntity, INotifyPropertyChanged
    {
        public bool IsDirty { get; private set; }

        public int ServerId { get; private set; }

        public DataSectionPath Path { get; }
        public int SectionId { get; }
        public List<Answer> Answers { get; }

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

        public DateTime TimeStarted { get; private set; }

        public DateTime TimeFinished { get; private set; }

        public DataSection(int id, int sectionId, FilePath parentPath): base(id)
        {
            Path = new DataSectionPath(id, parentPath);
            SectionId = sectionId;
            Answers = new List<Answer>();
            IsDirty = true;
            TimeStarted = DateTime.UtcNow;
        }

        public void SetDataFromOldFile(int serverId, bool isVisible, DateTime timeStarted, DateTime timeFinished)
        {
            ServerId = serverId;
            IsVisible  = isVisible;
            IsDirty    = false;
            TimeStarted = timeStarted;
            TimeFinished = timeFinished;
        }

        /// <summary>
        /// A hidden section returns zero for both counts. Otherwise, with three answers where one
        /// is hidden, one is a visible dummy and one is visible and complete, total is 1 and
        /// complete is 1.
        /// </summary>
        internal (int total, int complete) GetProgress()
        {
            if (CountsTowardsProgress() == false)
                return (total: 0, complete: 0);
            var total    = Answers.Count(x => x.CountsTowardsProgress);
            var complete = Answers.Count(x => x.CountsTowardsProgress && x.IsComplete);
            return (total, complete);
        }

        public bool CountsTowardsProgress()
        {
            return IsVisible;
        }

        public void AddAnswer(Answer answer)
        {
            Answers.Add(answer);
        }

        public IEnumerable<Answer> GetAllAnswers()
        {
            return Answers;
        }
        

        /// <summary>
        /// True when no counted answer for the question is incomplete, which also holds when the
        /// section has no answers for it or all of them are hidden or dummies.
        /// </summary>
        internal bool IsQuestionComplete(int questionId)
        {
            return Answers.Any(x => x.QuestionId == questionId
                                 && x.CountsTowardsProgress
                                 && x.IsComplete == false) == false;
        }

        private void OnValueChanged()
        {
            IsDirty      = true;
            TimeFinished = DateTime.UtcNow;
        }

        internal IEnumerable<AnswerPath> GetMatchingAnswers(int questionId)
        {
            return Answers.Where(x => x.QuestionId == questionId).Select(x => x.Path);
        }

        internal IEnumerable<Answer> GetRelevantAnswers(int questionId)
        {
            return Answers.Where(x => x.QuestionId == questionId);
        }

        /// <summary>
        /// FirstOrDefault yields null when nothing matches, and the implicit conversion turns that
        /// into an empty Maybe; with several answers for one question, only the first in list order
        /// is returned.
        /// </summary>
        public Maybe<Answer> TryGetAnswerForQuestion(int questionId)
        {
            return Answers.FirstOrDefault(x => x.QuestionId == questionId);
        }

        public override Maybe<Answer> TryGetAnswer(AnswerPath path)
        {
            return Answers.FirstOrDefault(x => x.Path == path);
        }

        public override Maybe<DataSection> TryGetDataSection(DataSectionPath path)
        {
            return path == Path
                       ? this
                       : Maybe<DataSection>.None;
        }

        public override Maybe<FileBase> TryGetFile(FilePath path)
        {
            return Maybe<FileBase>.None;
        }

        /// <summary>
        /// The section is marked changed for any path, but only an AnswerPath is forwarded further.
        /// Value throws on an empty Maybe, so the answer must exist in this section.
        /// </summary>
        internal override void FlagPath(FilePath path)
        {
            OnValueChanged();
            switch (path)
            {
                case AnswerPath answerPath:
                    TryGetAnswer(answerPath).Value.FlagPath(path);
                    break;
            }
        }

        internal void Unflag()
        {
            IsDirty = false;
            Answers.ForEach(x => x.Unflag());
        }

        /// <summary>
        /// Non-answer paths succeed without any check; answer paths defer to the answer, which
        /// likewise must be present.
        /// </summary>
        internal override Result CanUpdate(FilePath path)
        {
            switch (path)
            {
                case AnswerPath answerPath:
                    return TryGetAnswer(answerPath).Value.CanUpdate(path);
                default:
                    return Result.Success();
            }
        }

        /// <summary>
        /// ToList returns a snapshot, so later changes to Answers do not alter the result.
        /// </summary>
        internal IEnumerable<Answer> GetDummyAnswers(List<int> dummyQuestionIds)
            => Answers.Where(x => dummyQuestionIds.Contains(x.QuestionId)).ToList();

        /// <summary>
        /// Only a VisibilityInput whose value differs from the current one changes state; equal
        /// values and other inputs return false.
        /// </summary>
        internal bool Update(ISectionInput input)
        {
            switch (input)
            {
                case VisibilityInput x when x.Value != IsVisible:
                    IsVisible = x.Value;
                    return true;
                default:
                    return false;
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
