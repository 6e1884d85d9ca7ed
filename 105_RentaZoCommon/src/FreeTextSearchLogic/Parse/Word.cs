/*
 * One token of the query with its start offset and length; text must not be null. A token starting
 * with a double quote is marked quoted, and StringValue removes every double quote from it. Equals
 * compares text, start and quoting.
 */
using System.Linq;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
	public class Word
	{
		public string Text { get; set; }

		public bool IsWhiteSpace { get; set; }

		public int Start { get; set; }

		public int Length { get; set; }

		public bool IsQuoted { get; set; }

		public Word(string text, int start)
		{
			Text = text;
			IsWhiteSpace = string.IsNullOrWhiteSpace(text);
			Start = start;
			Length = Text.Length;
			if (text.FirstOrDefault() == '"')
			{
				IsQuoted = true;
			}
		}

		public override string ToString()
		{
			return Text;
		}

		public bool Equals(Word word)
		{
			if (Text == word.Text && Start == word.Start)
			{
				return IsQuoted == word.IsQuoted;
			}
			return false;
		}

		public string StringValue
		{
			get
			{
				if (Text.StartsWith("\""))
				{
					return Text.Replace("\"", "");
				}
				return Text;
			}
		}
	}
}
