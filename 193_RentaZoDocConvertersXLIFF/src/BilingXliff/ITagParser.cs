using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

using RentaZo.Common;

namespace RentaZo.DocConverters.XLIFF.BilingXliff
{
	/// <summary>
	/// Reads an inline tag of the older document model (RentaZo.Common.ITag) written as markup in the content of a
	/// bilingual XLIFF bpt/ept/ph/it element: "&lt;b id='1'&gt;" (opening), "&lt;/b&gt;" (closing) or "&lt;br/&gt;"
	/// (standalone). Attribute values may be quoted with " or ' and have XML entities; a value "@N" holds the text of
	/// segment N (N &gt; 0 or -2), as in the program's own tag text. In no part: written from ImportPolicyBase's call.
	/// </summary>
	public class ITagParser
	{
		private static readonly Regex tagRegex = new Regex(@"^\s*<\s*(?<close>/)?\s*(?<name>[^\s/>=""'&<]+)(?<attrs>[^>]*?)\s*(?<empty>/)?\s*>\s*$", RegexOptions.Singleline);
		private static readonly Regex attrRegex = new Regex(@"(?<name>[^\s=/""'&<>]+)\s*=\s*(?:""(?<value>[^""]*)""|'(?<value>[^']*)')", RegexOptions.Singleline);
		private static readonly Regex textHolderRegex = new Regex(@"^@(?<n>-2|[1-9][0-9]*)$");

		/// <summary>
		/// The tag, or null if the text is not a tag.
		/// </summary>
		public ITag ResolveInline(string tagText)
		{
			Match m = tagRegex.Match(tagText ?? "");
			if (!m.Success)
			{
				return null;
			}
			var attrs = new List<Attr>();
			string rest = attrRegex.Replace(m.Groups["attrs"].Value, a =>
			{
				var attr = new Attr { Name = a.Groups["name"].Value, Value = WebUtility.HtmlDecode(a.Groups["value"].Value), TextHolderSegment = -1 };
				Match th = textHolderRegex.Match(attr.Value);
				if (th.Success)
				{
					attr.TextHolderSegment = int.Parse(th.Groups["n"].Value);
					attr.Value = "";
				}
				attrs.Add(attr);
				return "";
			});
			bool closing = m.Groups["close"].Success;
			if (rest.Trim().Length != 0 || (closing && (m.Groups["empty"].Success || attrs.Count != 0)))
			{
				return null;
			}
			ITagType type = closing ? ITagType.Close : m.Groups["empty"].Success ? ITagType.OpenClose : ITagType.Open;
			return new ITag(type, 0) { Name = m.Groups["name"].Value, Attributes = attrs.ToArray() };
		}
	}
}
