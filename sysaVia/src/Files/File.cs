/*
 * Routes every edit of a form file and its nested sub files, answers, data sections and containers
 * through a path. Each edit method first runs CanUpdate on the path, resolves the target with a
 * TryGet lookup, applies the change, then calls FlagPath on the path that changed. The Result
 * chains stop at the first failure, so flagging and the change callbacks run only after a
 * successful edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpFunctionalExtensions;

namespace sysaVia.Files {
	public class File : FileBase {
		public int ServerId { get; private set; }
		public int AuthorId { get; }
		public int FormId { get; }
		public bool IsNameLocked { get; private set; }
		/// <summary>
		/// Starts as an empty delegate, so the Invoke calls below never meet a null handler unless
		/// a caller assigns null.
		/// </summary>
		public Action<AnswerPath, IAnswerInput> OnAnswerChanged = (_, _2) => { };
		public Action<FilePath> OnSectionAddedOrRemoved = _ => { };

		public File(int id, int formId, int authorId) : base(id) {
			Path = new FilePath(id);
			FormId = formId;
			AuthorId = authorId;
		}

		/// <summary>
		/// Restores saved state directly, without calling OnUpdated.
		/// </summary>
		public void SetDataFromOldFile(string name, DateTime timeFinished, DateTime timeStarted, bool isLocked, bool isNameLocked, string geo, int serverId, int isServerUpdated) {
			base.SetDataFromOldFile(name, timeFinished, timeStarted, isLocked, geo, isServerUpdated);
			IsNameLocked = isNameLocked;
			ServerId = serverId;
		}

		/// <summary>
		/// Locking the name makes later AutoRename(string) calls do nothing. For example,
		/// ManualRenameFile("A") followed by AutoRename("B") leaves the name "A".
		/// </summary>
		public void ManualRenameFile(string newName) {
			IsNameLocked = true;
			Rename(newName);
			OnUpdated();
		}

		public void AutoRename(string newName) {
			if (IsNameLocked)
				return;
			Rename(newName);
			OnUpdated();
		}
		
		/// <summary>
		/// This overload ignores IsNameLocked and skips CanUpdate. A path that finds no file
		/// returns silently.
		/// </summary>
		public void AutoRename(string newName, FilePath subFilePath) {
			var file = TryGetFile(subFilePath);
			if (file.HasNoValue) {
				return;
			}
			file.Value.Rename(newName);
			FlagPath(subFilePath);
		}

		public Result CanUpdateFile(FilePath path) {
			return CanUpdate(path);
		}

		public Result AddSubFile(FilePath parentPath, SubFile subFile) {
			// The sub file's own path must lie directly under parentPath, and this is checked
			// before any lookup.
			if (subFile.Path.GetParentPath() != parentPath) {
				return Result.Failure("SubFile path did not match parent");
			}
			// FlagPath and OnSectionAddedOrRemoved run only after the parent's AddSubFile
			// succeeds.
			return CanUpdate(parentPath)
				.Bind(() => TryGetFile(parentPath).ToResult("Path did not point to a file"))
				.Bind(x => x.AddSubFile(subFile))
				.Tap(() => FlagPath(parentPath))
				.Tap(() => OnSectionAddedOrRemoved?.Invoke(subFile.Path));
		}

		public Result DeleteSubFile(FilePath subFilePath) {
			var updateValidity = CanUpdate(subFilePath);
			if (updateValidity.IsFailure) {
				return Result.Failure(updateValidity.Error);
			}
			
			var parentPath = subFilePath.GetParentPath();

			//To delete a sub file we need both the parent and the sub file
			var parentFile = TryGetFile(parentPath);
			if (parentFile.HasNoValue) {
				return Result.Failure("Path to parent file did not point to a file");
			}
			var subFile = TryGetFile(subFilePath);
			if (subFile.HasNoValue) {
				return Result.Failure("Path to deletable file did not point to a file");
			}
			var deletableForm = subFile.Value as SubFile;
 
			return parentFile.Value.DeleteSubFile(deletableForm)
				.Tap(() => FlagPath(parentPath))
				.Tap(() => OnSectionAddedOrRemoved?.Invoke(subFilePath));
		}

		/// <summary>
		/// Returns a failure when UpdateData reports no change, so unchanged input flags nothing
		/// and raises no event.
		/// </summary>
		public Result<bool> UpdateAnswer(AnswerPath path, IAnswerInput input) {
			return CanUpdate(path)
				.Bind(() => TryGetAnswer(path).ToResult("Path did not point to an answer"))
				.Map(answer => answer.UpdateData(input))
				.Ensure(didUpdate => didUpdate, "Found answer but new value was the same as old value")
				.Tap(_ => FlagPath(path))
				.Tap(_ => OnAnswerChanged?.Invoke(path, input));
		}

		/// <summary>
		/// Runs without CanUpdate, so locking is not blocked by the update check.
		/// </summary>
		public Result Lock(FilePath path) {
			return TryGetFile(path).ToResult("Path did not point to a file")
				.Tap(sub => sub.Lock())
				.Tap(sub => FlagPath(path));
		}

		/// <summary>
		/// Unlike UpdateAnswer, a successful section update raises no callback.
		/// </summary>
		public Result<bool> UpdateSection(DataSectionPath path, ISectionInput input) {
			return CanUpdate(path)
				.Bind(() => {
					return TryGetDataSection(path).ToResult("Path did not point to a data section");
				})
				.Map(dataSection => dataSection.Update(input))
				.Ensure(didUpdate => didUpdate, "Found answer but new value was the same as old value")
				.Tap(_ => FlagPath(path));
		}

		/// <summary>
		/// The container is looked up by section id within the file at parentPath, and the parent
		/// path is what gets flagged.
		/// </summary>
		public Result<bool> UpdateContainer(FilePath parentPath, int sectionId, ISectionInput input) {
			return CanUpdate(parentPath)
				.Bind(() => TryGetFile(parentPath).ToResult("Parent path did not point to a file"))
				.Bind(file => file.TryGetContainerForSection(sectionId).ToResult($"Could not find container for section id {sectionId} in file"))
				.Map(container => container.Update(input))
				.Ensure(didUpdate => didUpdate, $"Found container for section id {sectionId} but could not update it")
				.Tap(_ => FlagPath(parentPath));
		}

		/// <summary>
		/// Only answers not already marked dummy are changed and flagged, so repeating a call with
		/// the same ids flags nothing new.
		/// </summary>
		public void SetDummyQuestions(List<int> dummyQuestionIds) {
			if (!dummyQuestionIds.Any()) {
				return;
			}

			var correctAnswers = GetDummyAnswers(dummyQuestionIds).Where(x => !x.IsDummy);
			foreach (var answer in correctAnswers) {
				answer.SetIsDummy(true);
				FlagPath(answer.Path);
			}
		}

		protected override bool CountsTowardsProgress() {
			return true;
		}
	}
}
