/*
 * Declares the path-based lookup and update members every file-tree entity implements, with
 * lookups returning Maybe. Also defines FileName, a value object that compares by its cleaned
 * name.
 */
using System.Text.RegularExpressions;
using CSharpFunctionalExtensions;
using velterio.Common;
using sysaVia.Forms;

namespace sysaVia.Files
{
	public abstract class FileEntity : Entity
	{
		public abstract Maybe<Answer> TryGetAnswer(AnswerPath path);
		public abstract Maybe<DataSection> TryGetDataSection(DataSectionPath path);
		public abstract Maybe<FileBase> TryGetFile(FilePath path);

		internal abstract void FlagPath(FilePath path);
		internal abstract Result CanUpdate(FilePath path);

		protected FileEntity(int id) : base(id)
		{
		}
	}

	public class FileName : ValueObject
	{
		public string Name { get; }

		/// <summary>
		/// A null name becomes empty. Otherwise the name is cut to 49 characters first and then has
		/// non-ASCII characters removed, so the result can be shorter than 49. Example: "Café
		/// report" becomes "Caf report".
		/// </summary>
		public FileName(string name)
		{
			var name1 = name == null ? "" :
				name.Length > 49 ? name.Substring(0, 49) :
				name;

			Name = Regex.Replace(name1, "[^\\u0000-\\u007F]+", "");
		}

		public static implicit operator FileName(string name) => new FileName(name);
		/// <summary>
		/// Converting a null FileName to string throws, because Name is read from it.
		/// </summary>
		public static implicit operator string(FileName name) => name.Name;

		protected override System.Collections.Generic.IEnumerable<object> GetEqualityComponents()
		{
			yield return Name;
		}
	}
}
