/*
 * Deep-copies an existing File or SubFile, with its nested sub-files, under fresh ids. As in the
 * create path, ids are reserved up front in one claim sized from the original's data sections and
 * answers. They are then drawn in traversal order while sections, answers and sub-files are
 * rebuilt under the new paths. The optional form is used only to find each answer's question, so
 * that answers to DoNotDuplicate questions reset to their default instead of being copied. With a
 * null form, or no matching section or question, the answer keeps its data.
 */
using System.Linq;
using sysaVia.Files;

namespace sysaVia.FileFormServices
{
	public partial class CreateFileService
	{
		/// <summary>
		/// Counts come from the saved data, not from the form. A copied sub-file needs no extra id
		/// of its own, because its main section copy reuses the sub-file's id.
		/// </summary>
		private FileIdBag ClaimIdsForDuplication(File file)
		{
			var fileCount = 1; 
			var dataSections = file.CascadeGetAllDataSections().ToList();
			var sectionCount = dataSections.Count();
			var questionCount = dataSections.SelectMany(x => x.Answers).Count();
			return _claimer.ClaimIdsForFile(fileCount, sectionCount, questionCount);
		}

		/// <summary>
		/// Matches the File overload, except that no file id is claimed, since a sub-file copy uses
		/// a section id as its own id.
		/// </summary>
		private FileIdBag ClaimIdsForDuplication(SubFile originalFile)
		{
			var fileCount = 0; 
			var dataSections = originalFile.CascadeGetAllDataSections().ToList();
			var sectionCount = dataSections.Count();
			var questionCount = dataSections.SelectMany(x => x.Answers).Count();
			return _claimer.ClaimIdsForFile(fileCount, sectionCount, questionCount);
		}

		public File DuplicateFile(Forms.Form form, File originalFile)
		{
			var fileIdBag = ClaimIdsForDuplication(originalFile);
			var newFile = new File(fileIdBag.GetNextFileId(), originalFile.FormId, originalFile.AuthorId);

			foreach (var origDataSection in originalFile.Sections)
			{
				// The null-conditional chain turns a null form, or a section missing from it, into
				// a null section, which DuplicateSection accepts.
				var relevantSection = form?.SingleSections?.FirstOrDefault(x => x.Id == origDataSection.SectionId);
				newFile.AddSection(DuplicateSection(relevantSection, origDataSection, newFile.Path, fileIdBag));
			}

			foreach (var origSubFile in originalFile.GetAllSubFiles())
			{
				var section = form?.RepeatableSections?.FirstOrDefault(x => x.Id == origSubFile.SectionId);
				newFile.InitialiseSubFile(DuplicateSubFile(origSubFile, newFile.Path, section, fileIdBag));
			}

			newFile.Rename("COPY: " + originalFile.FileName.Name);
			return newFile;
		}

		public SubFile DuplicateSubFile(SubFile originalFile, Forms.RepeatableSection section)
		{
			var fileIdBag = ClaimIdsForDuplication(originalFile);
			// The copy is placed beside the original, under the original's parent path, with ids
			// from a claim sized for this sub-file alone.
			return DuplicateSubFile(originalFile, originalFile.Path.GetParentPath(), section, fileIdBag);
		}

		private SubFile DuplicateSubFile(SubFile originalSubFile, FilePath newParentPath, Forms.RepeatableSection section, FileIdBag fileIdBag)
		{
			// The new sub-file takes a section id as its own id, and the main section copy below
			// reuses it.
			var newSubFile = new SubFile(fileIdBag.GetNextSectionId(), originalSubFile.SectionId, newParentPath);

			foreach (var origDataSection in originalSubFile.Sections)
			{
				// The main section is recognised by sharing the sub-file's id. It is matched
				// against the repeatable section itself, not against one of that section's single
				// sections.
				if (origDataSection.Id == originalSubFile.Id)
				{
					var sectionToAdd = DuplicateSection(section, origDataSection, newSubFile.Path, newSubFile.Id, fileIdBag);
					newSubFile.AddSection(sectionToAdd);
				}
				else
				{
					var relevantSection = section?.SingleSections?.FirstOrDefault(x => x.Id == origDataSection.SectionId);
					newSubFile.AddSection(DuplicateSection(relevantSection, origDataSection, newSubFile.Path, fileIdBag));
				}
			}

			foreach (var origSubFile in originalSubFile.GetAllSubFiles())
			{
				// Nested sub-files recurse with the same bag, so the one up-front claim covers the
				// whole tree.
				var relevantSection = section?.RepeatableSections?.FirstOrDefault(x => x.Id == origSubFile.SectionId);
				newSubFile.InitialiseSubFile(DuplicateSubFile(origSubFile, newSubFile.Path, relevantSection, fileIdBag));
			}
			return newSubFile;
		}

		private DataSection DuplicateSection(Forms.SectionBase relevantSection, DataSection origDataSection, FilePath newParentPath, FileIdBag fileIdBag)
		{
			return DuplicateSection(relevantSection, origDataSection, newParentPath, fileIdBag.GetNextSectionId(), fileIdBag);
		}

		private DataSection DuplicateSection(Forms.SectionBase relevantSection, DataSection origDataSection, FilePath parentPath, int id, FileIdBag fileIdBag)
		{
			var newSection = new DataSection(id, origDataSection.SectionId, parentPath);

			foreach (var answer in origDataSection.Answers)
			{
				var matchingQuestion = relevantSection?.Questions?.FirstOrDefault(x => x.Id == answer.QuestionId);
				newSection.AddAnswer(DuplicateAnswer(answer, matchingQuestion, newSection.Path, fileIdBag));
			}
			return newSection;
		}

		private Answer DuplicateAnswer(Answer originalAnswer, Forms.Question question, DataSectionPath parentPath, FileIdBag fileIdBag)
		{
			var newAnswer = new Answer(fileIdBag.GetNextAnswerId(), originalAnswer.QuestionId,parentPath);
			// Comparing with true treats a null question as not DoNotDuplicate, so the original
			// data is copied in that case.
			if (question?.Settings.DoNotDuplicate == true) // questions set to DoNotDuplicate get their default values instead of the original data
			{
				var newInput = AnswerData.FromText(question.Settings.GetDefaultAnswer());
				newAnswer.UpdateData(newInput);
			}
			else
			{
				newAnswer.UpdateData(originalAnswer.Data);
			}
			return newAnswer;

		}

	}
}
