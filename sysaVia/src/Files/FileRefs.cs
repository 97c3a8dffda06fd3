/*
 * Defines FilePath, which identifies a file in the tree by a root id plus the ordered chain of
 * sub-file ids below it. DataSectionPath and AnswerPath extend it, and each level's GetParentPath
 * strips one component. The constructors copy the id list they are given, so later changes to the
 * caller's list do not affect the path. It also defines two marker inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpFunctionalExtensions;
using static CSharpFunctionalExtensions.Result;

namespace sysaVia.Files
{
	public class VisibilityInput : ValueObject, IAnswerInput, ISectionInput
	{
		public VisibilityInput(bool isVisible)
		{
			Value = isVisible;
		}

		public bool Value { get; }

		protected override IEnumerable<object> GetEqualityComponents()
		{
			yield return Value;
		}
	}

	public class EmptyInput : IAnswerInput, ISectionInput
	{
		public EmptyInput() { }
	}

	public class FilePath : ValueObject
	{
		public FilePath(int root)
		{
			Root = root;
			SubFileIds = new List<int>();
		}

		public FilePath(int root, List<int> subFileIds)
		{
			Root = root;
			SubFileIds = subFileIds.ToList();
		}

		/// <summary>
		/// Appends one sub-file id to the parent's chain. Example: a parent with root 5 and ids
		/// [7], plus sub-file 9, gives root 5 with ids [7, 9].
		/// </summary>
		public FilePath(int subFileId, FilePath parentPath)
		{
			Root = parentPath.Root;
			SubFileIds = parentPath.SubFileIds.Concat(new List<int> {subFileId}).ToList();
		}

		public int Root { get; }
		public List<int> SubFileIds { get; }

		/// <summary>
		/// Uses set intersection, so the order of ids is not checked. Example: [7] against [7, 9]
		/// intersect to one id, which equals the shorter count of 1, so they match.
		/// </summary>
		public bool MatchSmallestPath(FilePath path2)
		{
			if (Root != path2.Root) return false;

			return (SubFileIds.Intersect(path2.SubFileIds).Count()) == Math.Min(SubFileIds.Count(), path2.SubFileIds.Count());
		}

		/// <summary>
		/// Compares the chains as sets, so the same ids in a different order count as matching,
		/// unlike equality, which is ordered.
		/// </summary>
		public bool AllFileIdsMatchExactly(FilePath path2)
		{
			if (Root != path2.Root) return false;

			return 
				SubFileIds.Except(path2.SubFileIds).Any() == false &&
				path2.SubFileIds.Except(SubFileIds).Any() == false; 
		}

		/// <summary>
		/// Returns the first of this path's ids that is not in path2, or 0 when there is none.
		/// Example: [7, 9] against [7] gives 9.
		/// </summary>
		public int GetNextId(FilePath path2)
		{
			return SubFileIds.Except(path2.SubFileIds).FirstOrDefault();
		}

		/// <summary>
		/// A root-level path has no parent and throws ArgumentException.
		/// </summary>
		public virtual FilePath GetParentPath()
		{
			if (SubFileIds.Any() == false) throw new ArgumentException();
			return new FilePath(Root, SubFileIds.Take(SubFileIds.Count() - 1).ToList());
		}

		protected override IEnumerable<object> GetEqualityComponents()
		{
			yield return Root;
			foreach (var subFileId in SubFileIds)
			{
				yield return subFileId;
			}
		}
	}
}
