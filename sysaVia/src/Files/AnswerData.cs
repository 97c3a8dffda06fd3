/*
 * Holds one answer as an immutable-style value: two text fields, image bytes, code and score
 * lists, and a geo string. Every Update method is a static factory that copies the old answer and
 * replaces only the named fields, so callers must keep the returned object. Equality compares
 * values rather than references, through the component list in GetEqualityComponents.
 * UpdateDefaultValue is the one member that changes an existing instance, and it only fills Text
 * when Text is empty.
 */
using CSharpFunctionalExtensions;
using System.Collections.Generic;
using System.Linq;

namespace sysaVia.Files
{
	public class AnswerData : ValueObject, IAnswerInput
	{
		public string Text { get; private set; }
		public string Text2 { get; }
		public byte[] Image { get; }
		public IEnumerable<string> Code { get; }
		public IEnumerable<string> Score { get; }
		public string Geo { get; }

		public AnswerData(string text, string text2, byte[] image, IEnumerable<string> code, IEnumerable<string> score, string geo)
		{
			Text = text;
			Text2 = text2;
			// A null image becomes an empty array, so later code can enumerate Image without a
			// null check.
			Image = image ?? new byte[0];
			// Null and empty entries are dropped, and the rest is copied into a new list, so a
			// null input gives an empty list.
			Code = code?.Where(x => !string.IsNullOrEmpty(x)).ToList() ?? new List<string>();
			Score = score?.Where(x => !string.IsNullOrEmpty(x)).ToList() ?? new List<string>();
			Geo = geo;
		}

		public static AnswerData Empty => new AnswerData("", "", new byte[0], new string[0], new string[0], "");

		public static AnswerData FromText(string text)
		{
			return new AnswerData(text, "", new byte[0], new string[0], new string[0], "");
		}

		public static AnswerData UpdateText(string text, AnswerData old)
		{
			return new AnswerData(text, old.Text2, old.Image, old.Code, old.Score, old.Geo);
		}

		public static AnswerData UpdateText2(string text2, AnswerData old)
		{
			return new AnswerData(old.Text, text2, old.Image, old.Code, old.Score, old.Geo);
		}

		/// <summary>
		/// The file path is stored in Text and the geo value is replaced, while Text2, Code and
		/// Score are kept.
		/// </summary>
		public static AnswerData UpdateImage(byte[] image, string filePath, string geo, AnswerData old)
		{
			return new AnswerData(filePath, old.Text2, image, old.Code, old.Score, geo);
		}

		public static AnswerData UpdateEntity(string text, IEnumerable<string> code, IEnumerable<string> score, AnswerData old)
		{
			return new AnswerData(text, old.Text2, old.Image, code, score, old.Geo);
		}

		public static AnswerData UpdateAddress(string text, string geo, AnswerData old)
		{
			return new AnswerData(text, old.Text2, old.Image, old.Code, old.Score, geo);
		}

		/// <summary>
		/// True when any one of Text, Text2 or Image is non-empty; for example Text "", Text2 null
		/// and an empty Image gives false.
		/// </summary>
		public bool IsComplete => !(string.IsNullOrEmpty(Text) && string.IsNullOrEmpty(Text2) && !(Image?.Any() ?? false));

		public string LastElement => (Text?.Split(new[] { "@,@", "@|@" }, System.StringSplitOptions.None).LastOrDefault() ?? "") is var valueText && string.IsNullOrWhiteSpace(valueText) ? Text2 ?? "" : valueText;

		protected override IEnumerable<object> GetEqualityComponents()
		{
			yield return Text;
			yield return Text2;

			foreach (var code in Code ?? new string[0])
			{
				yield return code;
			}

			foreach (var score in Score ?? new string[0])
			{
				yield return score;
			}

			yield return Geo;

			// Each image byte is yielded on its own, so two answers are equal only when their
			// images hold the same bytes in the same order.
			foreach (var image in Image ?? new byte[0])
			{
				yield return image;
			}
		}

		public void UpdateDefaultValue(string value)
		{
			if (string.IsNullOrEmpty(Text))
			{
				Text = value;
			}
		}
	}
}
