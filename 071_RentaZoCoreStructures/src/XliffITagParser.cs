using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// Reads an inline tag written as markup in XLIFF tag content: "&lt;b id='1'&gt;" (opening),
	/// "&lt;/b&gt;" (closing) or "&lt;br/&gt;" (empty). Attribute values may be quoted with " or '
	/// and have XML entities.
	/// </summary>
	public class XliffITagParser
	{
		private static readonly Regex tagRegex = new Regex(@"^\s*<\s*(?<close>/)?\s*(?<name>[^\s/>=""']+)(?<attrs>[^>]*?)\s*(?<empty>/)?\s*>\s*$", RegexOptions.Singleline);
		private static readonly Regex attrRegex = new Regex(@"(?<name>[^\s=/""']+)\s*=\s*(?:""(?<value>[^""]*)""|'(?<value>[^']*)')", RegexOptions.Singleline);

		/// <summary>
		/// The tag, or null if the text is not a tag.
		/// </summary>
		public InlineTag ResolveInline(string tagText)
		{
			Match m = tagRegex.Match(tagText ?? "");
			if (!m.Success)
			{
				return null;
			}
			var attrs = new List<AttrValPair>();
			string rest = attrRegex.Replace(m.Groups["attrs"].Value, a =>
			{
				attrs.Add(new AttrValPair(a.Groups["name"].Value, WebUtility.HtmlDecode(a.Groups["value"].Value)));
				return "";
			});
			if (rest.Trim().Length != 0 || (m.Groups["close"].Success && (m.Groups["empty"].Success || attrs.Count != 0)))
			{
				return null;
			}
			InlineTagTypes type = m.Groups["close"].Success ? InlineTagTypes.Close : m.Groups["empty"].Success ? InlineTagTypes.Empty : InlineTagTypes.Open;
			return new InlineTag(type, m.Groups["name"].Value, attrs.ToArray());
		}
	}
}
