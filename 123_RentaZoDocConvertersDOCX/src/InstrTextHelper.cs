/*
 * Locates field markers and instruction text in a flat list of trans-unit objects. Begin and end
 * fldChar elements are found by their fldCharType, formatting elements are stepped over to reach
 * the next instrText, and instrText content is joined or sampled between markers. Every instrText
 * read here must hold exactly one text child; anything else throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.DOCX
{
	internal class InstrTextHelper
	{
		private readonly List<char> doubleQuoteList = new List<char> { '“', '"', '„', '“', '”'};

		/// <summary>
		/// Returns the first fldChar at or after startIdx whose fldCharType equals charType, or -1
		/// if none. A fldChar without that attribute throws.
		/// </summary>
		public int FindFirstFldChar(List<ITransUnitObject> list, int startIdx, string charType)
		{
			for (int j = startIdx; j < list.Count; j++)
			{
				if (list[j] is TransUnitElement)
				{
					TransUnitElement el = list[j] as TransUnitElement;
					if (el.LocalName == "fldChar")
					{ 
						string fldCharType = null;
						foreach (TransUnitAttribute attribute in el.Attributes)
						{
							if (attribute.LocalName == "fldCharType")
							{
								fldCharType = attribute.Value;
							}
						}
						if (fldCharType == null)
						{
							throw new Exception("Type attribute missing.");
						}

						if (fldCharType==charType)
						{
							return j;
						}
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Skips elements named in uninterestingTagnames or whose Name is "rpr". The first other
		/// object decides: an instrText returns its index, and a non-element or any other element
		/// returns -1.
		/// </summary>
		public int FindNextInstrText(List<ITransUnitObject> list, int startIdx, string[] uninterestingTagnames)
		{
			int i;
			for (i = startIdx; (i < list.Count); i++)
			{
				if (!(list[i] is TransUnitElement))
				{
					return -1;
				}
				var transUnitElement = list[i] as TransUnitElement;
				var uninterestingTags = new List<string>(uninterestingTagnames);
				if (!uninterestingTags.Contains(transUnitElement.LocalName) && transUnitElement.Name != "rpr")
				{
					if (transUnitElement.LocalName == "instrText")
					{
						return i;
					}
					return -1;
				}
			}
			return -1;
		}

		/// <summary>
		/// Concatenates instrText content over the half-open range from fldBegIdx to fldEndIdx,
		/// with a negative begin clamped to 0.
		/// </summary>
		public string JoinInstructionTexts(List<ITransUnitObject> list, int fldBegIdx, int fldEndIdx)
		{
			StringBuilder sb = new StringBuilder();
			if (fldBegIdx < 0)
				fldBegIdx = 0;
			for (int i = fldBegIdx; i < fldEndIdx; i++)
			{
				if (list[i] is TransUnitElement)
				{
					TransUnitElement el = list[i] as TransUnitElement;
					if (el.LocalName == "instrText")
					{
						if (el.Childs.Count != 1)
						{
							throw new Exception("Text child missing.");
						}
						if (!(el.Childs[0] is TransUnitText))
						{
							throw new Exception("Text expected.");
						}
						sb.Append((el.Childs[0] as TransUnitText).Value);

					}
				}
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// Reads instruction text from the first field until it has at least two non-space
		/// characters: runs " X" and "E y" give " XE y". Returns false when there is no begin
		/// marker, when the begin is not before its end, or when no instrText follows the begin
		/// past the skipped tags.
		/// </summary>
		public bool FindFirstFewInstrTextChars(List<ITransUnitObject> objectList, string[] uninterestingTagnames, out string instrTextContent)
		{
			int fldBegIdx = FindFirstFldChar(objectList, 0, "begin");
			int fldEndIdx = FindFirstFldChar(objectList, 0, "end");
			// An end marker that comes before the begin is ignored, and the end is searched for
			// again after the begin.
			if (fldBegIdx >= 0 && fldEndIdx >= 0 && fldBegIdx > fldEndIdx)
			{
				fldEndIdx = FindFirstFldChar(objectList, fldBegIdx + 1, "end");
			}
			if (fldBegIdx >= 0 && (fldBegIdx < fldEndIdx || fldEndIdx < 0))
			{
				int instrTextIdx = FindNextInstrText(objectList, fldBegIdx + 1, uninterestingTagnames);
				if (instrTextIdx >= 0)
				{
					string content = "";
					// With fldEndIdx of -1 the field has no known end, so only the chain of
					// instrText limits the loop.
					while (content.Trim().Length < 2 && (fldEndIdx < 0 || instrTextIdx < fldEndIdx) && instrTextIdx >= 0)
					{
						TransUnitElement el = objectList[instrTextIdx] as TransUnitElement;
						if (el.Childs.Count != 1)
						{
							throw new Exception("Text child missing.");
						}
						if (!(el.Childs[0] is TransUnitText))
						{
							throw new Exception("Text expected.");
						}
						content += (el.Childs[0] as TransUnitText).Value;
						instrTextIdx = FindNextInstrText(objectList, instrTextIdx + 1, uninterestingTagnames);
					}
					instrTextContent = content;
					return true;
				}
			}
			instrTextContent = string.Empty;
			return false;
		}

		/// <summary>
		/// Accepts the straight quote and several typographic quote forms.
		/// </summary>
		public bool IsDoubleQuote(char receivedChar)
		{
			if (doubleQuoteList.Contains(receivedChar))
			{
				return true;
			}
			return false;
		}
	}
}
