/*
 * Models a section that can nest further single and repeatable sections, forming a tree. Each
 * query first collects results from the section's own questions through SectionBase, then recurses
 * into the children through AllSections. The results are lazy LINQ sequences, so they are
 * evaluated only when enumerated. Children are ordered by Index and then Id, and a zero Index
 * sorts last.
 */
using velterio.Helpers;
using sysaVia.Forms;
using System.Collections.Generic;
using System.Linq;

namespace sysaVia.Forms
{
	public class RepeatableSection : SectionBase
	{
		public RepeatableSection(
			int id,
			List<Question> questions,
			string brief,
			string details,
			int index,
			string name,
			string settings,
			SectionType type,
			List<SingleSection> singleSubSections,
			List<RepeatableSection> repeatableSubSections

			) : base(id, questions, brief, details, index, name, settings)
		{
			Type = type;
            RepeatableSections = repeatableSubSections;
			SingleSections = singleSubSections;
		}
	 
		internal override IEnumerable<QuestionConditionDTO> GetQuestionConditions()
		{
			var questionConditions = base.GetQuestionConditions();

			// AllSections is rebuilt on each access, so the ordering stays in step with the two
			// child lists.
			var subSectionConditions = AllSections.SelectMany(x => x.GetQuestionConditions());

			return questionConditions.Concat(subSectionConditions);
		}

		/// <summary>
		/// Returns only the children's section conditions; this section's own VIS condition is
		/// reported as a container condition by GetAllContainerConditions.
		/// </summary>
		internal override IEnumerable<SectionConditionDTO> GetSectionConditions()
		{
			var subSectionConditions = AllSections.SelectMany(x => x.GetSectionConditions());

			return subSectionConditions;
		}

		internal IEnumerable<ContainerConditionDTO> GetAllContainerConditions()
		{
			var containerConditions = GetContainerConditions();

			// Recurses through repeatable children only, since single sections contribute section
			// conditions instead.
			var subSectionContainerConditions = RepeatableSections.SelectMany(x => x.GetAllContainerConditions());

			return containerConditions.Concat(subSectionContainerConditions);
		}

		IEnumerable<ContainerConditionDTO> GetContainerConditions()
		{
			return Settings.GetContainerConditions(Id);
		}

		internal override IEnumerable<int> GetQuestionIdsWithSetting(IEnumerable<string> include, IEnumerable<string> exclude)
		{

			var questionIds = base.GetQuestionIdsWithSetting(include, exclude);

			var subSectionIds = this.AllSections.SelectMany(x => x.GetQuestionIdsWithSetting(include, exclude));

			return questionIds.Concat(subSectionIds);
		}

		/// <summary>
		/// Looks only at this section's own questions and its direct single children; repeatable
		/// children and deeper levels are left out.
		/// </summary>
		public IEnumerable<int> GetQuestionIdsWithSettingOnPage(string setting)
		{

			var questionIds = base.GetQuestionIdsWithSetting(new[] { setting }, new string[0]);

			var subSectionIds = this.SingleSections.SelectMany(x => x.GetQuestionIdsWithSetting(new[] { setting }, new string[0]));

			return questionIds.Concat(subSectionIds);
		}

		public virtual IEnumerable<int> GetDSNQuestionIds()
		{
			// When no question carries the "DSN" setting, the first question's id is used, or 0
			// when there are no questions; for questions with ids 7 and 9 and no DSN tag, the
			// result is 7.
			var questionIds = this.GetQuestionIdsWithSettingOnPage("DSN").DefaultIfEmpty(Questions.FirstOrDefault()?.Id ?? 0);

			var subSectionIds = this.RepeatableSections.SelectMany(x => x.GetDSNQuestionIds());

			return questionIds.Concat(subSectionIds);
		}

		public SectionBase GetSubSection(int subSectionId)
		{
			return AllSections.FirstOrDefault(x => x.Id == subSectionId);
		}

		internal override IEnumerable<int> GetAllOptionListIds()
		{			
			return base.GetAllOptionListIds().Concat(this.AllSections.SelectMany(x => x.GetAllOptionListIds()));
		}

		internal override CSharpFunctionalExtensions.Maybe<Question> TryGetQuestion(int id)
		{
			var c = base.TryGetQuestion(id);

			if (c.HasValue)
			{
				return c;
			}

			// Children are searched in AllSections order, and the default Maybe, with no value, is
			// returned when no child has the question.
			return AllSections.Select(x => x.TryGetQuestion(id)).FirstOrDefault(x => x.HasValue);
		}

		public List<RepeatableSection> RepeatableSections { get; }
		public List<SingleSection> SingleSections { get; }

		/// <summary>
		/// Single and repeatable children are merged and sorted together, so a single section with
		/// Index 2 comes before a repeatable one with Index 5.
		/// </summary>
		public List<SectionBase> AllSections => SingleSections.Cast<SectionBase>().Concat(RepeatableSections.Cast<SectionBase>()).OrderBy(x => x.Index).ThenBy(x => x.Id).ToList();

		public SectionType Type { get; }
	}
}
