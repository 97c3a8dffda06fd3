/*
 * Represents one instance of a repeatable section nested inside a file, whose path extends its
 * parent's path with its own id. It tracks whether it was just created empty (NewSubFile) and
 * whether it is visible. Visibility decides whether it counts towards progress.
 */
using System;
using System.Linq;
using CSharpFunctionalExtensions;
using sysaVia.Forms;
using static CSharpFunctionalExtensions.Result;

namespace sysaVia.Files
{
	public class SubFile : FileBase
	{
		public int SectionId { get; }
		public bool NewSubFile { get; set; }
		public bool IsVisible { get; private set; } = true;

		public SubFile(int id, int sectionId, FilePath parentPath) : base(id)
		{
			Path = new FilePath(id, parentPath);
			SectionId = sectionId;
			NewSubFile = false;
		}

		public void SetDataFromOldFile(string name, DateTime timeFinished, DateTime timeStarted,
			bool isLocked, bool isVisible, string geo)
		{
			int version = 1;
			base.SetDataFromOldFile(name, timeFinished, timeStarted, isLocked, geo, version);
			IsVisible = isVisible;
		}

		protected override bool CountsTowardsProgress()
		{
			return IsVisible;
		}

		public DataSection GetMainDataSection()
		{
			// Finds the main section by the form section id the sub-file was created from, and
			// returns null when there is none.
			return Sections.FirstOrDefault(x => x.SectionId == SectionId);
		}

		public void SetNotEmpty()
		{
			NewSubFile = false;
			OnPropertyChanged(nameof(NewSubFile));
		}

		internal void SetIsVisible(bool isVisible)
		{
			// Setting the current value returns early, so OnUpdated fires only on a real change.
			if (IsVisible == isVisible) return;
			IsVisible = isVisible;
			OnUpdated();
		}
	}
}
