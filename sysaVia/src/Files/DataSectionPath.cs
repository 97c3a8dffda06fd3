/*
 * Locates a data section by extending a FilePath with a data section id. A zero id is rejected.
 * Going up one level drops the section id and returns the plain FilePath of the containing file,
 * and equality adds the section id after the file path components.
 */
using System;
using System.Collections.Generic;

namespace sysaVia.Files
{
	public class DataSectionPath : FilePath
	{
		public DataSectionPath(int dataSectionId, int root, List<int> subFileIds) : base(root, subFileIds)
		{
			if (dataSectionId == 0) throw new ArgumentException(nameof(dataSectionId));
			DataSectionId = dataSectionId;
		}

		public DataSectionPath(int dataSectionId, FilePath parentPath) : this(dataSectionId, parentPath.Root, parentPath.SubFileIds){}

		public int DataSectionId { get; }

		public override FilePath GetParentPath()
		{
			return new FilePath(Root, SubFileIds);
		}

		protected override IEnumerable<object> GetEqualityComponents()
		{
			yield return Root;
			foreach (var subFileId in SubFileIds)
			{
				yield return subFileId;
			}
			yield return DataSectionId;
		}
	}
}
