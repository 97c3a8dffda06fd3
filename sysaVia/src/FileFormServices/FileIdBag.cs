/*
 * Hands out ids one at a time from three sequences supplied at construction, one each for files,
 * sections and answers, so callers can make a single reservation and then draw from it.
 */
using System.Collections.Generic;

namespace sysaVia.FileFormServices
{
	public class FileIdBag
	{
		public FileIdBag(IEnumerator<int> fileIds, IEnumerator<int> sectionIds, IEnumerator<int> answerIds)
		{
			FileIds = fileIds;
			SectionIds = sectionIds;
			AnswerIds = answerIds;
		}

		/// <summary>
		/// Each call advances the enumerator before reading Current, so the first call returns the
		/// sequence's first element.
		/// </summary>
		public int GetNextFileId()
		{
			FileIds.MoveNext();
			return FileIds.Current;
		}

		public int GetNextSectionId()
		{
			SectionIds.MoveNext();
			return SectionIds.Current;
		}

		public int GetNextAnswerId()
		{
			AnswerIds.MoveNext();
			return AnswerIds.Current;
		}

		private IEnumerator<int> FileIds { get; }
		private IEnumerator<int> SectionIds { get; }
		private IEnumerator<int> AnswerIds { get; }


	}
}
