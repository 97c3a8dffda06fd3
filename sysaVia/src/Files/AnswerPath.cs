/*
 * Locates one answer by its owning data section path plus the answer's own id. Equality compares
 * root, the sub-file ids in order, the data section id and then the answer id. Two answers with
 * the same answer id in different sections are therefore not equal.
 */
using System;
using System.Collections.Generic;

namespace sysaVia.Files
{
	public class AnswerPath : DataSectionPath
	{
		public AnswerPath(int answerId, int dataSectionId, int root, List<int> fileIds) : base(dataSectionId, root, fileIds)
		{
			if (answerId == 0) throw new ArgumentException(nameof(answerId));
			AnswerId = answerId;
		}

		public AnswerPath(int answerId, DataSectionPath parentPath) : this(answerId, parentPath.DataSectionId, parentPath.Root, parentPath.SubFileIds)
		{ }

		public int AnswerId { get; }

		/// <summary>
		/// Dropping the answer id yields the path of the data section that owns the answer.
		/// </summary>
		public override FilePath GetParentPath()
		{
			return new DataSectionPath(DataSectionId, Root, SubFileIds);
		}

		protected override IEnumerable<object> GetEqualityComponents()
		{
			yield return Root;
			foreach (var subFileId in SubFileIds)
			{
				yield return subFileId;
			}
			yield return DataSectionId;
			yield return AnswerId;
		}
	}
}
