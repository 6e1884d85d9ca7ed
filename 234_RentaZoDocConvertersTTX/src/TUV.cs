/*
 * Holds one side of a translation unit: a language and an ordered list of UT and Text elements. It
 * supports deep cloning, counting and joining of non-whitespace text, and preparation for segment
 * creation. That preparation splits texts at segment-part break characters and then merges runs of
 * whitespace texts. It also searches inline tags for similar UTs and clears empty tags in each
 * element.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace RentaZo.DocConverters.TTX
{
	public class TUV
	{
        /// <summary>
        /// Holds UT and Text objects; Clone skips anything else, and ContainsSimilarUT and
        /// ClearEmtyTags throw on it.
        /// </summary>
        public List<object> Elements;
		public string Lang;
		public TUV()
		{
            this.Elements = new List<object>();
			this.Lang = string.Empty;
		}
		public TUV Clone()
		{
			TUV o = new TUV();
			o.Lang = this.Lang.Clone().ToString();
			for (int i = 0; i < this.Elements.Count; i++)
			{
				if (this.Elements[i] is UT)
				{
					o.Elements.Add(((UT) this.Elements[i]).Clone());
				}
				else
				{
					if (this.Elements[i] is Text)
					{
						o.Elements.Add(((Text) this.Elements[i]).Clone());
					}
				}
			}
			return o;
		}
		public int GetNonWSTextElementCount()
		{
			int res = 0;
			for (int i = 0; i < this.Elements.Count; i++)
			{
				if (this.Elements[i] is Text && !((Text) this.Elements[i]).wsText)
				{
					res += 1;
				}
			}
			return res;
		}
		/// <summary>
		/// Concatenates only the non-whitespace texts, leaving out UTs, inline tags and whitespace
		/// texts.
		/// </summary>
		public string GetJoinedText()
		{
			StringBuilder _sb = new StringBuilder();
			for (int i = 0; i < this.Elements.Count; i++)
			{
				if (this.Elements[i] is Text && !((Text) this.Elements[i]).wsText)
				{
					_sb.Append(((Text) this.Elements[i]).text);
				}
			}
			return _sb.ToString();
		}
		/// <summary>
		/// Replaces each Text in place with the pieces SplitBySegpartBreakChars returns, then moves
		/// the index past them. If no pieces come back, the index steps back so the next element,
		/// now at i, is still visited.
		/// </summary>
		public void PrepareTuvForSegmentCreation()
		{
			{
				for (int i = 0; i < this.Elements.Count; i++)
				{
					if (this.Elements[i] is Text)
					{
						Text _text = (Text) this.Elements[i];
						TextCollection _textc = _text.SplitBySegpartBreakChars();
						this.Elements.RemoveAt(i);
						for (int li = 0; li < _textc.Count; li++)
						{
                            this.Elements.Insert(i + li, _textc[li]);
						}
						i += _textc.Count - 1;
					}
				}
			}
			this.JoinWSTexts();
		}
		/// <summary>
		/// Merges a whitespace text with the next whitespace text when only tag-free texts with
		/// whitespace content lie between them. A UT, a text with inline tags or a text with other
		/// content stops the search. The elements from i + 1 to the one found are appended to the
		/// text at i and removed, then i steps back so the grown text can absorb more. For [ws ' ',
		/// ' \t', ws '  '] the result is one text ' \t  '.
		/// </summary>
		private void JoinWSTexts()
		{
			for (int i = 0; i < this.Elements.Count; i++)
			{
				if ((this.Elements[i] is Text) && ((Text) this.Elements[i]).wsText)
				{
					int _j = -1;
					
					for (int li = i + 1; li < this.Elements.Count; li += 1)
					{
						if (this.Elements[li] is UT)
						{
							break;
						}
						if (this.Elements[li] is Text)
						{
							Text _textc = (Text) this.Elements[li];
							if (_textc.utBeforeList.Count > 0 || _textc.utAfterList.Count > 0 || !this.isWhiteSpace(_textc.text))
							{
								break;
							}
							if (_textc.wsText)
							{
								_j = li;
								break;
							}
						}
					}
					if (_j > 0)
					{
						for (int lj = 1; lj <= _j - i; lj += 1)
						{
							((Text) this.Elements[i]).text += ((Text) this.Elements[i + 1]).text;
							this.Elements.RemoveAt(i + 1);
						}
						i--;
					}
				}
			}
		}
		/// <summary>
		/// True for an empty string; otherwise each character is tested with CharType.isWhiteSpace.
		/// </summary>
		private bool isWhiteSpace(string s)
		{
			bool res = true;
			for (int i = 0; i < s.Length; i++)
			{
				if (!RentaZo.CoreStructures.CharType.isWhiteSpace(s[i]))
				{
					res = false;
					break;
				}
			}
			return res;
		}
		
		/// <summary>
		/// Returns list of labels if this element has one or more UT siblings that differ
		/// from the specified UT element only in its type attribute. Returns null otherwise.
		/// </summary>
		internal List<string> ContainsSimilarUT(UT ut)
		{
			// Standalone UTs are compared as they are. The inline tags of a text, those before and
			// then those after, are turned into temporary UTs with the same text and attributes.
			// The first non-null result is returned.
			List<string> labelList2 = null;
			foreach (object o in this.Elements)
			{
				if (o is UT)
				{
					labelList2 = ut.CompareWithoutTypeAttribute((UT)o);
					if (labelList2 != null) return labelList2;
				}
				else if (o is Text)
				{
					Text text2 = (Text)o;
					foreach (InternalUT iut in text2.utBeforeList)
					{
						UT ut2 = new UT();
						ut2.text = iut.text;
						ut2.attNames = iut.attNames;
						ut2.attValues = iut.attValues;
						labelList2 = ut.CompareWithoutTypeAttribute(ut2);
						if (labelList2 != null) return labelList2;
					}
					foreach (InternalUT iut in text2.utAfterList)
					{
						UT ut2 = new UT();
						ut2.text = iut.text;
						ut2.attNames = iut.attNames;
						ut2.attValues = iut.attValues;
						labelList2 = ut.CompareWithoutTypeAttribute(ut2);
						if (labelList2 != null) return labelList2;
					}
				}
				else
				{
					throw new Exception("UnexpectedType.");
				}
			}
			return null;
		}
		/// <summary>
		/// Asks every standalone UT and every inline tag of every text to clear its empty tags.
		/// </summary>
		internal void ClearEmtyTags()
		{
			foreach (object o in this.Elements)
			{
				if (o is UT)
				{
					UT ut = (UT)o;
					ut.ClearEmtyTags();
				}
				else if (o is Text)
				{
					Text text = (Text)o;
					foreach (InternalUT iut in text.utBeforeList)
					{
						iut.ClearEmtyTags();
					}
					foreach (InternalUT iut in text.utAfterList)
					{
						iut.ClearEmtyTags();
					}
				}
				else
				{
					throw new Exception("UnexpectedType.");
				}
			}
		}
	}
}
