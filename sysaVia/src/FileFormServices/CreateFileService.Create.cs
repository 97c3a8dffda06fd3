/*
 * Builds a new File or SubFile from a form definition, and fills every answer with its question's
 * default. Each public method first counts what it will create. It reserves that many ids in one
 * call to the claim service, then passes the resulting FileIdBag down through CreateSection and
 * CreateAnswer, which draw ids from it in creation order. The counts in ClaimIds are computed to
 * match the ids drawn below, so changing what gets created means changing those counts too.
 */
using System.Linq;
using sysaVia.Files;
using sysaVia.Forms;

namespace sysaVia.FileFormServices
{
	public partial class CreateFileService
	{
		private readonly IClaimIdService _claimer;

		public CreateFileService(IClaimIdService claimer)
		{
			_claimer = claimer;
		}

		/// <summary>
		/// Reserves one file id, one section id per single section and one answer id per question
		/// in those sections. The form's repeatable sections are not counted, because CreateFile
		/// only builds single sections.
		/// </summary>
		private FileIdBag ClaimIds(Form form)
		{
			var fileCount = 1; //file
			var sectionCount = form.SingleSections.Count();
			var questionCount = form.SingleSections.SelectMany(x => x.Questions).Count();

			return _claimer.ClaimIdsForFile(fileCount, sectionCount, questionCount);
		}

		/// <summary>
		/// Claims no file id, because a sub-file takes a section id as its own id. Example: a
		/// repeatable with 2 own questions and 2 single sections of 3 questions each claims 1+2 = 3
		/// section ids and 6+2 = 8 answer ids.
		/// </summary>
		private FileIdBag ClaimIds(RepeatableSection section)
		{
			var fileCount = 0; 
			var sectionCount = 1 + section.SingleSections.Count();
			var questionCount = section.SingleSections.SelectMany(x => x.Questions).Count() + section.Questions.Count();

			return _claimer.ClaimIdsForFile(fileCount, sectionCount, questionCount);
		}

		public File CreateFile(Form form, int authorId)
		{
			var bag = ClaimIds(form);
			var file = new File(bag.GetNextFileId(), form.Id, authorId);

			foreach (var sectionForm in form.SingleSections)
			{
				file.AddSection(CreateSection(sectionForm, file, bag));
			}

			return file;
		}

		public SubFile CreateSubFile(RepeatableSection repeatable, FilePath parentPath)
		{
			var bag = ClaimIds(repeatable);
			// This one id serves as both the sub-file id and its main section id, which accounts
			// for the extra 1 in the section count.
			var sectionId = bag.GetNextSectionId(); 
			var file = new SubFile(sectionId, repeatable.Id, parentPath);

			var mainSection = CreateSection(repeatable, file, bag, sectionId);
			file.AddSection(mainSection);

			foreach (var sectionForm in repeatable.SingleSections)
			{
				file.AddSection(CreateSection(sectionForm, file, bag));
			}

			return file;
		}

		/// <summary>
		/// Same as CreateSubFile, except that NewSubFile starts true; SubFile.SetNotEmpty clears it
		/// later.
		/// </summary>
		public SubFile CreateSubFileWithEmptyName(RepeatableSection repeatable, FilePath parentPath)
		{
			var bag = ClaimIds(repeatable);
			var sectionId = bag.GetNextSectionId();
			var file = new SubFile(sectionId, repeatable.Id, parentPath)
			{
				NewSubFile = true
			};

			var mainSection = CreateSection(repeatable, file, bag, sectionId);
			file.AddSection(mainSection);

			foreach (var sectionForm in repeatable.SingleSections)
			{
				file.AddSection(CreateSection(sectionForm, file, bag));
			}

			return file;
		}

		private DataSection CreateSection(SectionBase section, FileBase parent, FileIdBag fileIds)
		{
			return CreateSection(section,parent, fileIds, fileIds.GetNextSectionId());
		}

		/// <summary>
		/// Taking the id explicitly lets the sub-file's main section reuse the sub-file id instead
		/// of drawing a new one.
		/// </summary>
		private DataSection CreateSection(SectionBase section, FileBase parent, FileIdBag fileIds, int id)
		{
			var data = new DataSection(id , section.Id, parent.Path);

			foreach (var question in section.Questions)
			{
				data.AddAnswer(CreateAnswer(question, data, fileIds));
			}

			return data;
		}

		private Answer CreateAnswer(Question question, DataSection parent, FileIdBag fileIds)
		{
			// Answer ids are drawn in the order the questions are visited, so they rise through
			// the sections in form order.
			var answer = new Answer(fileIds.GetNextAnswerId(), question.Id, parent.Path);
			var answerInput = AnswerData.FromText(question.Settings.GetDefaultAnswer());
			answer.UpdateData(answerInput);
			return answer;
		}
	}
}
