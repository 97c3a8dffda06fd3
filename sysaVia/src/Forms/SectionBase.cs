/*
 * Provides the shared base for form sections: it holds the questions sorted by Index and then Id,
 * the text fields and the parsed settings. Its virtual query methods cover this section's own
 * questions only, and subclasses extend them to search child sections.
 */
using CSharpFunctionalExtensions;
using velterio.Common;
using velterio.Helpers;
using sysaVia.Files;
using System.Collections.Generic;
using System.Linq;

namespace sysaVia.Forms
{
	public abstract class SectionBase : Entity
	{
        readonly int _index;

		/// <summary>
		/// This constructor sets only the id, so Questions and Settings stay null.
		/// </summary>
		public SectionBase(int id) : base(id)
		{
		}

		public SectionBase(int id, List<Question> questions, string brief, string details, int index, string name, string settings) : base(id)
		{
			Questions = questions.OrderBy(x => x.Index).ThenBy(x => x.Id).ToList();
			Brief = brief;
			Details = details;
			_index = index;
			Name = name;
			Settings = new SectionSettings(settings);
		}
		 

		public List<Question> Questions { get; }

		public string Brief { get; }

		public string Details { get; }

		/// <summary>
		/// A stored index of 0 is mapped to int.MaxValue, so unnumbered sections sort after every
		/// numbered one.
		/// </summary>
		public int Index => _index == 0 ? int.MaxValue : _index;

		public string Name { get; }

		public SectionSettings Settings { get; }


		internal virtual IEnumerable<SectionConditionDTO> GetSectionConditions()
		{
			return Settings.GetSectionConditions(Id);
		} 

        internal virtual IEnumerable<QuestionConditionDTO> GetQuestionConditions()
        {
            return Questions.SelectMany(x => x.GetConditions());
        }

        internal virtual IEnumerable<int> GetAllOptionListIds()
		{
			// List ids of zero or below are skipped.
			return Questions.Select(x => x.ListId).Where(x => x > 0);
		}

		internal virtual Maybe<Question> TryGetQuestion(int id)
		{
			// A missing question gives null, and the implicit conversion turns that into a Maybe
			// with no value.
			return Questions.FirstOrDefault(x => x.Id == id);
		}

		internal virtual IEnumerable<int> GetQuestionIdsWithSetting(IEnumerable<string> include, IEnumerable<string> exclude)
		{
			return Questions.Where(x => x.Settings.ContainsKey(include, exclude)).Select(x => x.Id);
		}
	}
}
