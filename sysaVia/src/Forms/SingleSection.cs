/*
 * Represents a section with no child sections, using all of SectionBase's behaviour unchanged.
 */
using sysaVia.Forms;
using System.Collections.Generic;

namespace sysaVia.Forms
{
	public class SingleSection : SectionBase
	{
		public SingleSection(
			int id,
			List<Question> questions,
			string brief,
			string details,
			int index,
			string name,
			string settings
			) : base(id, questions, brief, details, index, name, settings)
		{ 
		}
	}

}
