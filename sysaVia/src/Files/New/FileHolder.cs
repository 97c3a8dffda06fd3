/*
 * Models a nested tree of form data. Each DataHolder holds its own answers plus single and
 * duplicable child sections, which hold further DataHolders. Answer lookups flatten the whole tree
 * recursively in this order: own answers, then single-section children, then the holders of each
 * duplicable section.
 */
using System.Collections.Generic;
using System.Linq;
using CSharpFunctionalExtensions;
using sysaVia.Forms;

namespace sysaVia.Files.New
{
	public class DataHolder : ValueObject
	{
		public MetaData MetaData { get; }
		public List<SingularData> SingleSections { get; }
		public List<DuplicableData> DuplicableSections { get; }
		public List<Answer> Answers { get; }

		private IEnumerable<DataHolder> GetAllDataHolders()
		{
			return SingleSections.Select(x => x.DataHolder).Concat(DuplicableSections.SelectMany(x=>x.DataHolder));
		}

		public IEnumerable<Answer> GetEverySingleAnswer()
		{
			return Answers.Concat(GetAllDataHolders().SelectMany(x => x.GetEverySingleAnswer()));
		}

		internal IEnumerable<Answer> GetRelevantAnswers(int questionId)
		{
			return GetEverySingleAnswer().Where(x => x.QuestionId == questionId);
		}

		/// <summary>
		/// Returns the first match in that traversal order, or an empty Maybe when the null from
		/// FirstOrDefault is converted.
		/// </summary>
		public Maybe<Answer> TryGetAnswerForQuestion(int questionId)
		{
			return GetRelevantAnswers(questionId).FirstOrDefault();
		}

		/// <summary>
		/// The lists are yielded as whole objects, so these components compare by the lists' own
		/// Equals, not element by element.
		/// </summary>
		protected override IEnumerable<object> GetEqualityComponents()
		{
			yield return MetaData;
			yield return SingleSections;
			yield return DuplicableSections;
			yield return Answers;
		}
	}

	public class SingularData
	{
		public DataHolder DataHolder { get; }
	}

	public class DuplicableData
	{
		public int SectionId { get; }
		public IEnumerable<DataHolder> DataHolder { get; }
	}

	public class MetaData
	{

	}
}
