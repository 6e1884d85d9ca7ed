using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RentaZo.Translation.Termbase
{
	/// <summary>
	/// Splits a termbase text (definition, example, meta value) into plain pieces and web addresses
	/// (http://, https://, ftp://, www.), in order, so the rich text boxes show the addresses as links.
	/// Written from its callers (HyperlinkSupportedRichTextBox, MetaRichTextbox).
	/// </summary>
	public static class HyperlinkFromStringHelper
	{
		public class TextPiece
		{
			public bool IsHyperlink { get; }
			public string Value { get; }

			public TextPiece(bool isHyperlink, string value)
			{
				IsHyperlink = isHyperlink;
				Value = value;
			}
		}

		private static readonly Regex address = new Regex(@"\b(?:(?:https?|ftp)://|www\.)[^\s<>""]+[^\s<>"".,;:!?)\]]", RegexOptions.IgnoreCase);

		public static List<TextPiece> GetHyperlinksAndTextsFromString(string text)
		{
			var pieces = new List<TextPiece>();
			if (string.IsNullOrEmpty(text)) return pieces;
			int pos = 0;
			foreach (Match m in address.Matches(text))
			{
				if (m.Index > pos) pieces.Add(new TextPiece(false, text.Substring(pos, m.Index - pos)));
				pieces.Add(new TextPiece(true, m.Value));
				pos = m.Index + m.Length;
			}
			if (pos < text.Length) pieces.Add(new TextPiece(false, text.Substring(pos)));
			return pieces;
		}
	}
}
