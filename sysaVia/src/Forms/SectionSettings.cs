/*
 * Parses the raw section settings string once into flags, each set by whether its bracketed token
 * appears anywhere in the string. The string is also searched for "VIS" and "CalcEmpty" values,
 * which become visibility conditions for a section or a repeatable container. Each condition
 * method returns at most one item.
 */
using velterio.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace sysaVia.Forms
{
    public class SectionSettings
    {
		public string BaseString { get; }
		public bool IsMinimisable { get; }
		public bool HideContent { get; }
		public bool NotRepeatable { get; }

		public SectionSettings(string settings)
		{
			// A null settings string becomes "", so the Contains checks and key lookups never
			// receive null.
			BaseString = settings ?? "";

			IsMinimisable = BaseString.Contains("[MIN]");

			HideContent = BaseString.Contains("[HC]");

			NotRepeatable = BaseString.Contains("[NR]");
		}

		#region Expressions 
		internal virtual IEnumerable<SectionConditionDTO> GetSectionConditions(int sectionId)
		{
			var condition = SettingsHelpers.GetValueForKeyInString("VIS", BaseString);

			var emptyValue = SettingsHelpers.GetValueForKeyInString("CalcEmpty", BaseString);

			var dtos = new List<SectionConditionDTO>();

			// A blank or missing VIS value yields an empty list, and CalcEmpty is carried along
			// only when a condition exists.
			if (!string.IsNullOrWhiteSpace(condition))
			{
				dtos.Add(new VisSectionConditionDTO
				{
					Equation = condition,
					SectionId = sectionId,
					EmptyValue = emptyValue
				});
			}
			
			return dtos;
		}

		/// <summary>
		/// Reads the same keys as GetSectionConditions but builds a container DTO keyed by
		/// RepeatableSectionId.
		/// </summary>
		internal IEnumerable<ContainerConditionDTO> GetContainerConditions(int sectionId)
		{
			var condition = SettingsHelpers.GetValueForKeyInString("VIS", BaseString);

			var emptyValue = SettingsHelpers.GetValueForKeyInString("CalcEmpty", BaseString);

			var dtos = new List<ContainerConditionDTO>();

			if (!string.IsNullOrWhiteSpace(condition))
			{
				dtos.Add(new VisContainerConditionDTO
				{
					Equation = condition,
					RepeatableSectionId = sectionId,
					EmptyValue = emptyValue
				});
			}
			 
			return dtos;
		}
		#endregion
	}
}
