/*
 * An abstract node in a tree of files. Each file holds its own data sections plus containers of
 * sub-files, and it totals progress, question completion and answer lookups over both by recursing
 * into the sub-files. Navigation walks a FilePath one level per call through GoNext, which picks
 * the next sub-file by id or, at the last file level, a data section. FlagPath runs OnUpdated on
 * every file it passes through, Lock cascades down the sub-files, and Unflag clears dirty flags
 * all the way down. Property change events for Progress and FileName let bound views refresh.
 */
using CSharpFunctionalExtensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace sysaVia.Files
{
    public abstract class FileBase : FileEntity, INotifyPropertyChanged
    {
        public FileBase(int id) : base(id)
        {
            Sections = new List<DataSection>();
            Containers = new List<FileContainer>();
            TimeStarted = DateTime.UtcNow;
            TimeFinished = TimeStarted;

            // The default name comes from the local start time in the "dd MMM h:mm tt" pattern,
            // for example "05 Mar 3:07 PM".
            FileName = (FileName)TimeStarted.ToLocalTime().ToString("dd MMM h:mm tt");

            // A new file starts with the same dirty and server flags that OnUpdated sets.
            IsDirty = true;
            UpdatedFromServer = 1;
        }

        public List<SubFile> GetAllSubFiles()
        {
            // Flattens only the direct sub-files of every container; callers that need the whole
            // tree recurse through each sub-file.
            return Containers.SelectMany(x => x.GetFiles()).ToList();
        }

        public float Progress
        {
            get
            {
                var progress = GetProgress();
                // Avoids dividing by zero when there is nothing to complete, which includes files
                // that do not count towards progress. For example, (complete 8, current 2) gives
                // 0.25.
                if (progress.complete == 0) return 0;
                return (float)progress.current / (float)progress.complete;
            }
        }

        public (int complete, int current) GetProgress()
        {
            // Returns before looking at sub-files, so a file that does not count also hides all of
            // its sub-files' progress.
            if (!CountsTowardsProgress()) return (0, 0);

            var myProgress = Sections.Select(x => x.GetProgress()).ToArray();
            // Each sub-file's GetProgress recurses into its own sections and sub-files.
            var subFilesProgress = GetAllSubFiles().Select(x => x.GetProgress()).ToArray();

            var mySectionTotals = myProgress.Sum(x => x.Item1);
            var mySectionComplete = myProgress.Sum(x => x.Item2);
            var mySubFileTotals = subFilesProgress.Sum(x => x.Item1);
            var mySubFileComplete = subFilesProgress.Sum(x => x.Item2);

            // Item1 sums into the total and Item2 into the done count. For example, sections (4,1)
            // and (2,2) plus a sub-file (6,3) give (12,6), so Progress is 0.5.
            return (mySectionTotals + mySubFileTotals, mySectionComplete + mySubFileComplete);
        }

        protected abstract bool CountsTowardsProgress();

        public bool IsDirty { get; protected set; }
        public int UpdatedFromServer { get; protected set; }

        public FilePath Path { get; protected set; }
        public FileName FileName { get; protected set; }
        public DateTime TimeFinished { get; protected set; }
        public DateTime TimeStarted { get; private set; }
        public bool IsLocked { get; private set; }

        public List<DataSection> Sections { get; }
        public string GEO { get; private set; }

        protected List<FileContainer> Containers { get; }

        /// <summary>
        /// Restores state loaded from storage. IsDirty is cleared because the values match what was
        /// stored, and the server flag takes the stored value instead of being reset to 1.
        /// </summary>
        protected virtual void SetDataFromOldFile(
            string name,
            DateTime timeFinished,
            DateTime timeStarted,
            bool isLocked,
            string geo,
            int isServerDirty)
        {
            FileName = (FileName)name;
            TimeFinished = timeFinished;
            TimeStarted = timeStarted;
            IsLocked = isLocked;
            IsDirty = false;
            GEO = geo;
            UpdatedFromServer = isServerDirty;
        }

        public void SetGeo(string geo)
        {
            GEO = geo;
            IsDirty = true;
        }

        /// <summary>
        /// Also true when the file does not count towards progress or has nothing to complete,
        /// because Progress is 0 in both cases.
        /// </summary>
        public bool IsEmpty => Progress == 0;

        public bool AreQuestionsComplete(IEnumerable<int> questionIds)
        {
            // An empty list of question ids yields true.
            return !questionIds.Any(x => IsQuestionComplete(x) == false);
        }

        public bool IsQuestionComplete(int questionId)
        {
            // Sections and sub-files that do not count towards progress are skipped, so a question
            // found in none of the counting ones counts as complete.
            var sectionIncomplete = Sections.Any(x => x.CountsTowardsProgress() && !x.IsQuestionComplete(questionId));
            if (sectionIncomplete) return false;

            var subFileIncomplete = GetAllSubFiles().Any(x => x.CountsTowardsProgress() && !x.IsQuestionComplete(questionId));
            if (subFileIncomplete) return false;

            return true;
        }

        public IEnumerable<DataSection> CascadeGetAllDataSections()
        {
            // Returns this file's own sections first, then every section found deeper in the
            // sub-file tree.
            return Sections.Concat(GetAllSubFiles().SelectMany(x => x.CascadeGetAllDataSections()));
        }

        public void Lock()
        {
            // Sub-files are locked before this file. Once locked, CanUpdate fails for this file
            // and for any path that passes through it.
            foreach (var file in GetAllSubFiles())
            {
                file.Lock();
            }
            IsDirty = true;
            IsLocked = true;
        }

        public void Unflag()
        {
            // The dirty flag is cleared downward, but UpdatedFromServer is left as it is.
            IsDirty = false;

            GetAllSubFiles().ForEach(x => x.Unflag());
            Sections.ForEach(x => x.Unflag());
        }

        protected void OnUpdated()
        {
            TimeFinished = DateTime.UtcNow;
            IsDirty = true;
            UpdatedFromServer = 1;
            // Progress and FileName are announced together so listeners refresh both after any
            // change.
            OnPropertyChanged(nameof(Progress));
            OnPropertyChanged(nameof(FileName));
        }

        internal void Rename(FileName newName)
        {
            FileName = newName;
            OnPropertyChanged(nameof(FileName));
        }

        #region Navigation

        /// <summary>
        /// The path ends at exactly this file.
        /// </summary>
        private bool IsEnd(FilePath path) => path == Path;

        private Maybe<FileEntity> GoNext(FilePath path)
        {
            // The path must run through this file. Otherwise there is no next step.
            if (!path.MatchSmallestPath(Path)) return Maybe<FileEntity>.None;

            // A nonzero id means the path continues into a sub-file. Zero means the path stops at
            // this file level, so only a data section path can go any further.
            var nextId = path.GetNextId(Path);

            if (nextId != 0)
            {
                // A missing id gives null, which Maybe converts to None.
                return GetAllSubFiles().FirstOrDefault(x => x.Id == nextId);
            }

            if (path is DataSectionPath dataSectionPath)
            {
                return Sections.FirstOrDefault(x => x.Id == dataSectionPath.DataSectionId);
            }

            return Maybe<FileEntity>.None;
        }

        internal override Result CanUpdate(FilePath path)
        {
            // The lock is checked before the end-of-path test, so a locked file rejects updates
            // aimed at itself as well as updates aimed at anything below it.
            if (IsLocked) return Result.Failure("File with name '" + FileName.Name + "' is locked");
            if (IsEnd(path)) return Result.Success();

            // Each level checks only its own lock, then hands the same path to the next entity
            // until the end is reached.
            var nextEntityResult = GoNext(path).ToResult("File path does not match");

            return nextEntityResult.Bind(nextEntity => nextEntity.CanUpdate(path));
        }

        internal override void FlagPath(FilePath path)
        {
            // The current file is flagged before descending, so every file along the path gets a
            // new TimeFinished and is marked dirty. A path that stops matching ends quietly.
            OnUpdated();

            var nextEntity = GoNext(path);
            if (nextEntity.HasNoValue) return;

            nextEntity.Value.FlagPath(path);
        }

        public override Maybe<Answer> TryGetAnswer(AnswerPath path)
        {
            return GoNext(path).Bind(x => x.TryGetAnswer(path));
        }

        public override Maybe<DataSection> TryGetDataSection(DataSectionPath path)
        {
            return GoNext(path).Bind(x => x.TryGetDataSection(path));
        }

        public override Maybe<FileBase> TryGetFile(FilePath path)
        {
            // An exact match on every file id means the path points at this file.
            if (path.AllFileIdsMatchExactly(Path)) return this;

            var next = GoNext(path);
            if (!next.HasValue) return Maybe<FileBase>.None;
            // A data section is a leaf and not a file, so a path that leads to one yields no file.
            if (next.Value is DataSection) return Maybe<FileBase>.None;
            return next.Value.TryGetFile(path);
        }

        #endregion Navigation

        #region Calculations

        public Maybe<DataSection> TryGetDataForSection(int sectionId)
        {
            return Sections.FirstOrDefault(x => x.SectionId == sectionId);
        }

        public IEnumerable<AnswerPath> GetAnswerPathsForQuestion(int questionId)
        {
            var dataSectionAnswerPaths = Sections.SelectMany(x => x.GetMatchingAnswers(questionId));
            var subFileAnswerPaths = GetAllSubFiles().SelectMany(x => x.GetAnswerPathsForQuestion(questionId));
            return dataSectionAnswerPaths.Concat(subFileAnswerPaths);
        }

        public IEnumerable<DataSectionPath> GetMatchingSectionPaths(int sectionId)
        {
            var dataSectionAnswerPaths = Sections.Where(x => x.SectionId == sectionId).Select(x => x.Path);
            var subFileAnswerPaths = GetAllSubFiles().SelectMany(x => x.GetMatchingSectionPaths(sectionId));
            return dataSectionAnswerPaths.Concat(subFileAnswerPaths);
        }

        public IEnumerable<Answer> GetRelevantAnswers(int questionId, FilePath path)
        {
            // Only sections and sub-files that the given path passes through or matches contribute
            // answers.
            var dataSectionAnswers = Sections
                .Where(x => path.MatchSmallestPath(x.Path))
                .SelectMany(x => x.GetRelevantAnswers(questionId));

            var tgSubFiles = GetAllSubFiles()
                .Where(x => path.MatchSmallestPath(x.Path))
                .SelectMany(x => x.GetRelevantAnswers(questionId, path));
            return dataSectionAnswers.Concat(tgSubFiles);
        }

        internal IEnumerable<Answer> GetDummyAnswers(List<int> dummyQuestionIds)
        {
            return Sections.SelectMany(x => x.GetDummyAnswers(dummyQuestionIds))
                .Concat(GetAllSubFiles().SelectMany(x => x.GetDummyAnswers(dummyQuestionIds)));
        }

        public IEnumerable<FilePath> GetAllParentPathsForContainers(int repeatableSectionId)
        {
            // Returns this file's path as soon as it directly owns a container for the section.
            // Sub-files are searched only when it does not, so deeper matches below a matching
            // file are not collected.
            if (Containers.Any(x => x.SectionId == repeatableSectionId))
            {
                return new List<FilePath> { Path };
            }
            else
            {
                return GetAllSubFiles().SelectMany(x => x.GetAllParentPathsForContainers(repeatableSectionId));
            }
        }

        #endregion Calculations

        #region Subfiles

        public Maybe<FileContainer> TryGetContainerForSection(int repeatableSectionId)
        {
            try
            {
                // When no container matches, the null result converts to None.
                return Containers.FirstOrDefault(x => x.SectionId == repeatableSectionId);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public FileContainer AddContainer(int sectionId)
        {
            // At most one container may exist per section id.
            if (Containers.Any(x => x.SectionId == sectionId))
            {
                throw new ArgumentException("Tried to add existing container");
            }

            var container = new FileContainer(sectionId);
            Containers.Add(container);
            return container;
        }

        public void AddSection(DataSection section)
        {
            if (!section.Path.MatchSmallestPath(Path)) throw new ArgumentException("Path does not match: section");
            Sections.Add(section);
        }

        public void InitialiseSubFile(SubFile subFile)
        {
            if (!subFile.Path.MatchSmallestPath(Path)) throw new ArgumentException("Path does not match: subFile");

            // Unlike AddSubFile, a missing container is created here. The Result is not returned,
            // so this method reports no failure to its caller.
            TryGetContainerForSection(subFile.SectionId)
                .ToResult("Container does not exist")
                .OnFailureCompensate(() => Result.Success(AddContainer(subFile.SectionId)))
                .Ensure(x => subFile.Path.MatchSmallestPath(Path), "Path does not match: subFile")
                .Tap(x => x.SetIsVisible(subFile.IsVisible))
                .Tap(x => x.AddFile(subFile));
        }

        public Result AddSubFile(SubFile subFile)
        {
            if (!subFile.Path.MatchSmallestPath(Path)) throw new ArgumentException("Path does not match: subFile");

            // A missing container makes this return a failed Result instead of creating one, while
            // a path mismatch still throws.
            return TryGetContainerForSection(subFile.SectionId)
                .ToResult("Container does not exist")
                .Ensure(x => subFile.Path.MatchSmallestPath(Path), "Path does not match: subFile")
                .Tap(x => x.SetIsVisible(subFile.IsVisible))
                .Tap(x => x.AddFile(subFile));
        }

        internal Result DeleteSubFile(SubFile subFile)
        {
            // RemoveFile's boolean is turned into a failure when the sub-file was not found in the
            // container.
            return ((Maybe<FileContainer>)Containers.FirstOrDefault(x => x.SectionId == subFile.SectionId))
                .ToResult("Could not find container for SubFile")
                .Map(x => x.RemoveFile(subFile))
                .Ensure(x => x, "Could not find SubFile inside of the parent file pointed to by the path");
        }

        #endregion Subfiles

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // When nothing has subscribed, the call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
