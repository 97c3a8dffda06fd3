/*
 * Holds an answered count and a total count, and converts implicitly to the answered fraction.
 */
using System.Collections.Generic;
using CSharpFunctionalExtensions;

namespace sysaVia.Files
{
	public class Progress : ValueObject
	{
		public int AnsweredCount { get; }
		public int TotalCount { get; }

		public Progress(int answeredCount, int totalCount)
		{
			AnsweredCount = answeredCount;
			TotalCount = totalCount;
		}

		protected override IEnumerable<object> GetEqualityComponents()
		{
			yield return AnsweredCount;
			yield return TotalCount;
		}

		/// <summary>
		/// A zero total yields 0 instead of dividing by zero. Example: 3 answered of 4 gives 0.75.
		/// </summary>
		public static implicit operator float(Progress progress)
		{
			if (progress.TotalCount == 0) return 0;
			return (float) progress.AnsweredCount / (float) progress.TotalCount;
		}
	}
}
