/*
 * Reads and writes translation units (Tu) of a TTX XML stream. ExportRead reads one Tu from the
 * shared reader and passes each Tuv, ut and Text node to HandleStart, HandleUT and HandleText,
 * which attach tags to neighbouring text. WriteTU writes a Tu to the shared writer, either as read
 * or with text labels replaced by formatted segment parts from the translation manager. Other
 * helpers build, split and join units by label text. The reader, writer, helper, managers and
 * languages must be set before use, since the constructor sets none of them.
 */
using System;
using System.Xml;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.DocConverters.TTX
{
	public class TUManager
	{
		private UTManager utManager;
		private TranslationManager translationManager;
		private TextManager textManager;

		public TTXConverter converter;

		public XmlHelper xmlHelper;

		public XmlWriter writer;
		public XmlReader reader;

		public string LangSource;
		public string LangTarget;

		/// <summary>
		/// Index of the next status in ExportStatusCollection; WriteTU advances it only for units
		/// written with translation.
		/// </summary>
		public int exportTUCounter;

        public RentaZo.Common.TranslationStatusCollection ExportStatusCollection = new RentaZo.Common.TranslationStatusCollection();

		public UTManager UTManager
		{
			get
			{
				return this.utManager;
			}
			set
			{
				this.utManager = value;
			}
		}

		public TranslationManager TranslationManager
		{
			get
			{
				return this.translationManager;
			}
			set
			{
				this.translationManager = value;
			}
		}

		public TextManager TextManager
		{
			get
			{
				return this.textManager;
			}
			set
			{
				this.textManager = value;
			}
		}

		public TUManager() {}

		/// <summary>
		/// Called with the reader on a Tuv start element: copies its Lang attribute to the left or
		/// right TUV and moves past the element. If the element has attributes but no Lang, the
		/// TUV's Lang becomes null.
		/// </summary>
		public void HandleStart(ref TU tu, bool left)
		{
			if (this.reader.HasAttributes)
			{
				string _lang = this.reader.GetAttribute("Lang");
				if (left)
				{
					tu.LeftTuv.Lang = _lang;
				}
				else
				{
					tu.RightTuv.Lang = _lang;
				}
			}
			this.reader.Read();
		}

		/// <summary>
		/// Appends a clone of the text to the chosen TUV after moving every UT at the end of the
		/// TUV, in order, into the clone's utBeforeList. For elements [Text A, UT1, UT2] and a new
		/// text B, the result is [A, B], with B preceded by UT1 and UT2.
		/// </summary>
		public void HandleText(ref TU tu, Text _tx, bool left)
		{
			TUV _tuv;
			if (left)
			{
				_tuv = tu.LeftTuv;
			}
			else
			{
				_tuv = tu.RightTuv;
			}
			Text _text = (Text) _tx.Clone();
			while (_tuv.Elements.Count > 0)
			{
				object _obj = _tuv.Elements[_tuv.Elements.Count - 1];
				
                if (_obj is UT)
				{
					_text.utBeforeList.Insert(0, InternalUT.UT2InternalUT((UT) _obj));
					_tuv.Elements.RemoveAt(_tuv.Elements.Count - 1);
				}
				else if (_obj is Text)
				{
					break;
				}
			}
			_tuv.Elements.Add(_text);
		}

		/// <summary>
		/// A UT that follows a Text goes into that text's utAfterList; otherwise it is added on its
		/// own, and HandleText later absorbs it into the next text. A standalone UT therefore stays
		/// in the TUV only while no Text comes after it.
		/// </summary>
		public void HandleUT(ref TU tu, UT ut, bool left)
		{
			TUV _tuv;
			if (left)
			{
				_tuv = tu.LeftTuv;
			}
			else
			{
				_tuv = tu.RightTuv;
			}
			Text _text = null;
			if (_tuv.Elements.Count > 0 && _tuv.Elements[_tuv.Elements.Count - 1] is Text)
			{
				_text = (Text) _tuv.Elements[_tuv.Elements.Count - 1];
			}
			if (_text != null)
			{
				_text.utAfterList.Add(InternalUT.UT2InternalUT(ut.Clone()));
			}
			else
			{
				if (left)
				{
					
					tu.LeftTuv.Elements.Add(ut.Clone());
				}
				else
				{
					tu.RightTuv.Elements.Add(ut.Clone());
				}
			}
		}

		/// <summary>
		/// Writes a Tuv whose language is LangSource or LangTarget rather than the TUV's own. Each
		/// non-whitespace Text is taken as a label, and the formatted segment part found for it on
		/// that side is written together with the text's surrounding UTs. Whitespace texts are
		/// written as they are, wrapped in ut elements built from the InternalUT lists.
		/// </summary>
		private void writeTUVWithTranslation(TUV tuv, bool source)
		{
			FormattedSegmentPart _fsegpart = null;
			this.writer.WriteStartElement("Tuv");
			// The attribute takes the namespace of the reader's current node.
			this.writer.WriteStartAttribute("Lang", this.reader.NamespaceURI);
			if (source)
			{
				this.writer.WriteString(this.LangSource);
			}
			else
			{
				this.writer.WriteString(this.LangTarget);
			}
			this.writer.WriteEndAttribute();
			for (int i = 0; i < tuv.Elements.Count; i++)
			{
				if (tuv.Elements[i] is UT)
				{
					this.utManager.Write((UT) tuv.Elements[i]);
				}
				else
				{
					if (tuv.Elements[i] is Text)
					{
						Text t = (Text) tuv.Elements[i];
                        // wsText is recomputed from the text here, so the choice below does not
                        // depend on the flag set when reading.
                        t.wsText = TTXCommon.IsWsText(t.text);
						if (!t.wsText)
						{
							if (source)
							{
								_fsegpart = this.translationManager.findSourceFormattedSegmentPartForLabel(t.text);
							}
							else
							{
								_fsegpart = this.translationManager.findTargetFormattedSegmentPartForLabel(t.text);
							}
							this.translationManager.writeFormattedSegmentPart(_fsegpart, t.utBeforeList, t.utAfterList);
						}
						else
						{
							for (int j = 0; j < t.utBeforeList.Count; j++)
							{
								this.writer.WriteStartElement("ut");
								this.xmlHelper.writeAllAttributes(t.utBeforeList[j].attNames, t.utBeforeList[j].attValues);
								this.writer.WriteString(t.utBeforeList[j].text);
								this.writer.WriteEndElement();
							}
							this.writer.WriteString(t.text);
							for (int j = 0; j < t.utAfterList.Count; j++)
							{
								this.writer.WriteStartElement("ut");
								this.xmlHelper.writeAllAttributes(t.utAfterList[j].attNames, t.utAfterList[j].attValues);
								this.writer.WriteString(t.utAfterList[j].text);
								this.writer.WriteEndElement();
							}
						}
					}
				}
			}
			this.writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the TUV as it was read, keeping its own Lang and letting the UT and text managers
		/// write each element.
		/// </summary>
		private void writeTUVWithoutTranslation(TUV tuv, bool source)
		{
			this.writer.WriteStartElement("Tuv");
			this.writer.WriteAttributeString("Lang", this.reader.NamespaceURI, tuv.Lang);

			for (int i = 0; i < tuv.Elements.Count; i++)
			{
				if (tuv.Elements[i] is UT)
				{
					this.utManager.Write((UT) tuv.Elements[i]);
				}
				else
				{
					if (tuv.Elements[i] is Text)
					{
						this.textManager.Write((Text) tuv.Elements[i]);
					}
				}
			}
			this.writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one Tu. For a unit that needs translation, the next status in
		/// ExportStatusCollection supplies MatchPercent and the lock flag; once the collection is
		/// used up, a new default status does. In export, a 101 match rate is written as 100,
		/// locked units get the Origin xtranslate, and unlocked ones lose it. Origin and
		/// MatchPercent are written only when they are neither null nor empty.
		/// </summary>
		public void WriteTU(TU tu, bool translationNeeded, bool export)
		{
			bool _locked = false;
			this.writer.WriteStartElement("Tu");
			if (translationNeeded)
			{
				TranslationSegmentStatus _status;
				// Once the counter passes the last status, for example on the fourth translated
				// unit with three statuses, a default status is used.
				if (this.exportTUCounter > this.ExportStatusCollection.Count - 1)
				{
					_status = new TranslationSegmentStatus();
				}
				else
				{
					_status = this.ExportStatusCollection[this.exportTUCounter];
				}
				tu.MatchPercent = _status.MatchRate.ToString();
				_locked = _status.Locked;
				this.exportTUCounter++;
			}
			if (export && tu.MatchPercent == "101") //MQ3 used 101 match-rate for confirmed strings. TTX does not know such match-rate!
			{
				tu.MatchPercent = "100";
				if (_locked)
					tu.Origin = "xtranslate";
				else if (tu.Origin != null && tu.Origin.ToUpper(CultureInfo.InvariantCulture) == "XTRANSLATE") //And behave ass a TRADOS Workbench.
					tu.Origin = null;
			}
			if (tu.Origin != null && tu.Origin != string.Empty)
			{
				this.writer.WriteStartAttribute("Origin", this.reader.NamespaceURI);
				this.writer.WriteString(tu.Origin);
				this.writer.WriteEndAttribute();
			}
			if (tu.MatchPercent != null && tu.MatchPercent != string.Empty)
			{
				this.writer.WriteStartAttribute("MatchPercent", this.reader.NamespaceURI);
				this.writer.WriteString(tu.MatchPercent);
				this.writer.WriteEndAttribute();
			}
			if (!translationNeeded)
			{
				this.writeTUVWithoutTranslation(tu.LeftTuv, true);
				this.writeTUVWithoutTranslation(tu.RightTuv, false);
			}
			else
			{
				this.writeTUVWithTranslation(tu.LeftTuv, true);
				this.writeTUVWithTranslation(tu.RightTuv, false);
			}
			this.writer.WriteEndElement();
		}

		/// <summary>
		/// Replaces the right TUV with a clone of the left, so both sides hold the same elements.
		/// </summary>
		public void CorrectTU(ref TU tu)
		{
			tu.RightTuv = tu.LeftTuv.Clone();
		}

		/// <summary>
		/// Builds a TU from a text collection that is first split at tabs; the split collection is
		/// handed back through tc. s and e count characters at the start and end to keep as
		/// whitespace text. Leading or trailing whitespace texts use up that count first, and any
		/// rest is cut from the first or last non-whitespace text into a new whitespace text, so
		/// [Hello] with s = 1 becomes [H, ello]. The left TUV gets clones of every text; the right
		/// gets clones whose non-whitespace texts are rewritten below.
		/// </summary>
		public TU GetTUFromTextCollection(int s, int e, ref TextCollection tc)
		{
			tc = tc.SplitByTab();
			Text _text_start = null;
			Text _text_end = null;
	    
			if (s > 0)
			{
				Text _text = null;
				for (int i = 0; i < tc.Count; i++)
				{
					if (!tc[i].wsText)
					{
						_text = tc[i];
						break;
					}
					s -= tc[i].text.Length;
				}
				if (s > 0)
				{
					_text_start = new Text();
					_text_start.wsText = true;
					_text_start.text = _text.text.Substring(0, s);
					_text.text = _text.text.Substring(s);
					tc.Insert(0, _text_start);
				}
			}
			
	    
			if (e > 0)
			{
				Text _text = null;
				for (int i = tc.Count - 1; i >= 0; i--)
				{
					if (!tc[i].wsText)
					{
						_text = tc[i];
						break;
					}
					e -= tc[i].text.Length;
				}
				if (e > 0)
				{
					_text_end = new Text();
					_text_end.wsText = true;
					_text_end.text = _text.text.Substring(_text.text.Length - e);
					_text.text = _text.text.Substring(0, _text.text.Length - e);
					tc.Add(_text_end);
				}
			}
		
			TU _tu = new TU();
	    
			for (int i = 0; i < tc.Count; i++)
			{
				Text _text = tc[i].Clone();
				if (!_text.wsText)
				{
					if (i == 0 && _text_start != null)
					{
						_text.text = _text_start.text;
					}
					else if (i == tc.Count - 1 && _text_end != null)
					{
						_text.text = _text_end.text;
					}
					else
					{
						_text.text = string.Empty;
					}
				}
				_tu.LeftTuv.Elements.Add(tc[i].Clone());
				_tu.RightTuv.Elements.Add(_text);
			}
			return _tu;
		}

		/// <summary>
		/// Looks for a Text in the left TUV whose content equals the label exactly; the right TUV
		/// is not checked.
		/// </summary>
		public bool HasLabel(TU curr, string label)
		{
			for (int i = 0; i < curr.LeftTuv.Elements.Count; i++)
			{
				if (curr.LeftTuv.Elements[i] is Text)
				{
					Text _text = (Text) curr.LeftTuv.Elements[i];
					if (_text.text == label)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Concatenates clones of the Text and UT elements of all TUVs in list order and takes Lang
		/// from the first TUV, so the list must not be empty.
		/// </summary>
		private TUV joinTUVs(ArrayList tuvList)
		{
			TUV _tuv = new TUV();
			_tuv.Lang = ((TUV) tuvList[0]).Lang;
			for (int i = 0; i < tuvList.Count; i++)
			{
				TUV _t = (TUV) tuvList[i];
				for (int j = 0; j < _t.Elements.Count; j++)
				{
					if (_t.Elements[j] is Text)
					{
						_tuv.Elements.Add(((Text) _t.Elements[j]).Clone());
					}
					else if (_t.Elements[j] is UT)
					{
						_tuv.Elements.Add(((UT) _t.Elements[j]).Clone());
					}
				}
			}
			return _tuv;
		}
		
		/// <summary>
		/// Joins the left TUVs and the right TUVs of the units separately. Origin and MatchPercent
		/// of the result stay as a new TU sets them.
		/// </summary>
		public TU JoinTUs(ArrayList tuList)
		{
			TU _tu = new TU();
			ArrayList _left = new ArrayList();
			ArrayList _right = new ArrayList();
			for (int i = 0; i < tuList.Count; i++)
			{
				TU _t = (TU) tuList[i];
				_left.Add(_t.LeftTuv);
				_right.Add(_t.RightTuv);
			}
			_tu.LeftTuv = this.joinTUVs(_left);
			_tu.RightTuv = this.joinTUVs(_right);
			return _tu;
		}

		/// <summary>
		/// Copies elements into part up to and including the first Text equal to the label, and the
		/// rest into rem; if copyToRem starts true, everything goes to rem. Leading whitespace
		/// texts of rem are then moved, not cloned, onto the end of part. For [A, ut, B, ' ', C]
		/// split at B, part is [A, ut, B, ' '] and rem is [C].
		/// </summary>
		private void splitTUV(TUV origTUV, string label, ref TUV part, ref TUV rem, bool copyToRem)
		{
			part = new TUV();
			rem = new TUV();
	    
			for (int i = 0; i < origTUV.Elements.Count; i++)
			{
				if (origTUV.Elements[i] is Text)
				{
					Text _t = (Text) origTUV.Elements[i];
					if (!copyToRem)
					{
						part.Elements.Add(_t.Clone());
						if (_t.text.ToString() == label)
						{
							copyToRem = true;
						}
					}
					else
					{
						rem.Elements.Add(_t.Clone());
					}
				}
				else if (origTUV.Elements[i] is UT)
				{
					UT _t = (UT) origTUV.Elements[i];
					if (!copyToRem)
					{
						part.Elements.Add(_t.Clone());
					}
					else
					{
						rem.Elements.Add(_t.Clone());
					}
				}
			}
			while (rem.Elements.Count > 0)
			{
				if (!(rem.Elements[0] is Text))
					break;

				Text _t = (Text)rem.Elements[0];
				if (!_t.wsText)
					break;

				part.Elements.Add(_t); //Not clone!
				rem.Elements.RemoveAt(0);
			}
		}

		/// <summary>
		/// Both halves get the original Origin and MatchPercent. The left TUV alone decides whether
		/// a split happens: if it lacks the label, both sides go wholly into rem. part and rem must
		/// already exist, since their TUV fields are replaced.
		/// </summary>
		public void SplitTU(TU origTU, string label, ref TU part, ref TU rem)
		{
			part.Origin = origTU.Origin;
			rem.Origin = origTU.Origin;
			part.MatchPercent = origTU.MatchPercent;
			rem.MatchPercent = origTU.MatchPercent;
			bool _copyToRem = !this.HasLabel(origTU, label) ;
			this.splitTUV(origTU.LeftTuv, label, ref part.LeftTuv, ref rem.LeftTuv, _copyToRem);
			this.splitTUV(origTU.RightTuv, label, ref part.RightTuv, ref rem.RightTuv, _copyToRem);
		}
		
		/// <summary>
		/// Reads one Tu, with the reader expected on the Tu start element. MatchPercent comes from
		/// its attribute, and the languages default to LangSource and LangTarget until a Tuv's Lang
		/// replaces them. The first Tuv fills the left side and every later one the right. df tags
		/// are stepped over while their content is still read. The ut and Text branches rely on
		/// their managers to advance the reader; every pass must advance it, or the same node is
		/// seen again.
		/// </summary>
		public TU ExportRead()
		{
			TU _tu = new TU();
			if (this.reader.HasAttributes)
			{
				_tu.MatchPercent = this.reader.GetAttribute("MatchPercent");
			}
			_tu.LeftTuv.Lang = this.LangSource;
			_tu.RightTuv.Lang = this.LangTarget;
			bool _end = false;
			bool _left = true;
			this.reader.Read();
			while (!_end)
			{
				if (this.reader.NodeType == XmlNodeType.Element && this.reader.Name == "Tuv")
				{
					this.HandleStart(ref _tu, _left);
				}
				else if (this.reader.NodeType == XmlNodeType.Element && this.reader.Name == "df")
				{
					this.reader.Read();
				}
				else if (this.reader.NodeType == XmlNodeType.EndElement && this.reader.Name == "df")
				{
					this.reader.Read();
				}
				else if (this.reader.NodeType == XmlNodeType.Element && this.reader.Name == "ut")
				{
					UT _ut = this.utManager.ExportReadUT();
					this.HandleUT(ref _tu, _ut, _left);
				}
				else if (this.reader.NodeType == XmlNodeType.Element && this.reader.Name == "Text")
				{
					Text _text = this.textManager.ExportRead();
					this.HandleText(ref _tu, _text, _left);
				}
				else if (this.reader.NodeType == XmlNodeType.EndElement && this.reader.Name == "Tuv")
				{
					if (_left)
					{
						_left = false;
					}
					this.reader.Read();
				}
				else if (this.reader.NodeType == XmlNodeType.EndElement && this.reader.Name == "Tu")
				{
					_end = true;
				}
			}
			// Moves past the Tu end tag, which the loop only detects.
			this.reader.Read();
			return _tu;
		}
	}
}
