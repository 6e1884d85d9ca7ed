using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Common.Resources;

namespace RentaZo.DocConverters.XML
{
	public partial class XMLConverter : CharacterBasedConverterBase, IDocumentExaminer
	{
		private void ExportDocument(ExSegmentCollection segmentedText2, ExTranslationStatusCollection status, string targetPath, StreamWriter output, StreamReader input, Bridarix.Utils.CodePageDetector cpdetector, DocumentExportInfo documentExportInfo)
		{
			this.iecImportedEntities = this.filterconfig.ImportedEntities;
			TrackChangesTagAndAttrNames trackChangesInfo = XMLTrackChangesHelper.GetTrackChangesRelatedNames(segmentedText2,
				this.filterconfig.TagList as List<XmlTag_v2>);

			// Clone the segments to be exported
			ExSegmentCollection segmentedTextClone = new ExSegmentCollection();

			// Every segment is cloned, so the track-changes accept/reject and the formatting split
			// never modify the caller's collection. The clone index always equals i, which is why
			// status is indexed with Count - 1.
			for (int i = 0; i < segmentedText2.Count; i++)
			{
				segmentedTextClone.Add(segmentedText2[i].Clone());
				// Accept/reject is applied to the segment text only when the markup has no
				// track-changes tags. Otherwise the changes are carried through as markup.
				if (trackChangesInfo == null)
				{
					if (documentExportInfo.ExportExtraInfo.TrackChangesExportType == DocumentExportInfo.TrackChangesExport.Reject)
					{
						segmentedTextClone[segmentedTextClone.Count - 1].RejectTrackChanges(status?[segmentedTextClone.Count - 1]);
					}
					else
					{
						segmentedTextClone[segmentedTextClone.Count - 1].AcceptTrackChanges(status?[segmentedTextClone.Count - 1]);
					}
				}
				// Must run after accept/reject, because rejecting or accepting changes can move
				// the tag positions that SplitFormatings reads.
				SplitFormatings(segmentedTextClone[segmentedTextClone.Count - 1]);
			}

			// Formattings that affect how the current character is to be exported.
			FormattingFlags crntptrn = new FormattingFlags(false, false, false, false, false, false);

			// SegmentPartIdx starts at 1 because label markers are numbered from L1.
			ExportSegmentIndices indices = new ExportSegmentIndices()
			{
				SegmentedTextIdx = 0,
				SegmentPartIdx = 1,
				SegmentPartListIdx = 0,
				LastCharIdx = 0,
				LastTrackChangesTagSegmentIdx = 0,
				LastTrackChangesTagCharIdxInTextWithTags = 0
			};

			XmlConverterStates filestate = XmlConverterStates.sbase;
			System.Text.StringBuilder sbuilder = new System.Text.StringBuilder();
			Dictionary<int, XmlConverterStates> groupOfLabels = new Dictionary<int, XmlConverterStates>();
			// The main logic of reading and exporting the chracters in the intermediate XML file.
			while (!input.EndOfStream)
			{
				// read next character
				char c1 = (char)input.Read();

				if (c1 != '#')
				{
					// continue reading from the regular file until you see the marker character again.
					// This case tracks the markup state and exports the character.
					switch (filestate)
					{
						// Minimal scanner that only tells text, tags, comments and CDATA apart.
						// The state is needed so a label inside CDATA is escaped differently.
						// Comment states count dashes: "--" followed by '>' closes the comment,
						// and any other character resets to scomm_.
						case XmlConverterStates.sbase:
							if (c1 == '<')
								filestate = XmlConverterStates.stag;
							break;
						case XmlConverterStates.stag:
							switch (c1)
							{
								// "<!" is resolved by the next character: '-' means a comment, '['
								// means CDATA, and anything else (for example DOCTYPE) falls back
								// to sbase.
								case '!':
									filestate = XmlConverterStates.scdatacomm;
									break;
								case '>':
									filestate = XmlConverterStates.sbase;
									break;
								default:
									// A backslash keeps the state in stag. Any other character
									// means a tag name has started.
									if (c1 == '\\')
										filestate = XmlConverterStates.stag;
									else
										filestate = XmlConverterStates.sinsidetagtag;
									break;
							}
							break;
						case XmlConverterStates.sinsidetagtag:
							if (c1 == '>')
								filestate = XmlConverterStates.sbase;
							break;
						case XmlConverterStates.scdatacomm:
							switch (c1)
							{
								case '-':
									filestate = XmlConverterStates.scomm;
									break;
								case '[':
									filestate = XmlConverterStates.scdata;
									break;
								default:
									filestate = XmlConverterStates.sbase;
									break;
							}
							break;
						case XmlConverterStates.scdata:
							if (c1 == ']')
								filestate = XmlConverterStates.scdatal;
							break;
						case XmlConverterStates.scdatal:
							if (c1 == ']')
								filestate = XmlConverterStates.scdatall;
							else
								filestate = XmlConverterStates.scdata;
							break;
						// Extra ']' characters stay in scdatall, so "]]]>" still closes the
						// section.
						case XmlConverterStates.scdatall:
							if (c1 == '>')
								filestate = XmlConverterStates.sbase;
							else if (c1 == ']')
								filestate = XmlConverterStates.scdatall;
							else
								filestate = XmlConverterStates.scdata;
							break;
						case XmlConverterStates.scomm:
							if (c1 == '-')
								filestate = XmlConverterStates.scomm_;
							break;
						case XmlConverterStates.scomm_:
							if (c1 == '-')
								filestate = XmlConverterStates.scomm__;
							else
								filestate = XmlConverterStates.scomm_;
							break;
						case XmlConverterStates.scomm__:
							if (c1 == '-')
								filestate = XmlConverterStates.scomm___;
							else
								filestate = XmlConverterStates.scomm_;
							break;
						case XmlConverterStates.scomm___:
							if (c1 == '>')
								filestate = XmlConverterStates.sbase;
							else
								filestate = XmlConverterStates.scomm_;
							break;
					}

					WriteExportValuesAndCharacter(c1, output, segmentedTextClone, status, indices, cpdetector, crntptrn, trackChangesInfo, groupOfLabels);
				}
				else
				{
					// A lone '#' in the intermediate stream starts either an escaped '#' ("##") or
					// a marker "#name#". The character after it is consumed here, so markers are
					// never passed to the markup state machine.
					char c2 = (char)input.Read();

					// CASE 1 - '#' symbols are represented with the '##' escape sequence, so a single '#' is exported.
					if (c2 == '#')
						WriteExportValuesAndCharacter(c1, output, segmentedTextClone, status, indices, cpdetector, crntptrn, trackChangesInfo, groupOfLabels);
					// CASE 2 - This sequence is a marker: either the target language or a label marker.
					else
					{
						sbuilder.Remove(0, sbuilder.Length);
						while (c2 != '#')
						{
							sbuilder.Append(c2);
							c2 = (char)input.Read();
						}

						if (sbuilder.ToString() == "target-lang")
						{
							// Pending labels are written before the language code so the output
							// keeps the order of the intermediate file.
							WriteExportValues(output, segmentedTextClone, status, indices, cpdetector, crntptrn, trackChangesInfo, groupOfLabels);
							output.Write(LanguageData.GetIsoCode2LetterFromIsoCode3Letter(documentExportInfo.LanguagePair.Target.LangCode));
						}
						else
						{
							// Label markers must appear in strict ascending order starting at L1.
							// Any gap or reordering throws, because SegmentPartIdx is the only
							// link between a marker and its segment part.
							if (sbuilder.ToString() != $"L{indices.SegmentPartIdx}")
							{
								throw new Exception("Something is wrong with the mrd!");
							}
							if (base.ProgressN >= 0)
							{
								base.ProgressN++;
							}
							// Labels are only collected here. Their text is written when the next
							// ordinary character or the target-lang marker flushes the group, so
							// labels that follow each other with no markup between them are
							// exported together. The file state is recorded per label so escaping
							// can depend on whether the label sits in CDATA.
							groupOfLabels.Add(indices.SegmentPartIdx, filestate);
							// Dictionary.Add throws on a duplicate key, but the ascending check
							// above already rules out a repeated index.
							indices.SegmentPartIdx++;
						}
					}
				}
			}

			// Flushes labels that were still pending when the stream ended. Without this, segment
			// parts at the very end of the file would be lost.
			WriteExportValues(output, segmentedTextClone, status, indices, cpdetector, crntptrn, trackChangesInfo, groupOfLabels);
		}

		/// <summary>
		/// Writes every pending label, then clears the group. Characters the code page cannot hold
		/// become a named entity when the configuration defines one for that code point, otherwise
		/// a numeric reference such as "&amp;#8364;". Control characters below space, other than
		/// tab, LF and CR, are also written as numeric references.
		/// </summary>
		private void WriteExportValues(
			StreamWriter output, ExSegmentCollection segmentedText, ExTranslationStatusCollection status, ExportSegmentIndices indices,
			Bridarix.Utils.CodePageDetector cpdetector, FormattingFlags formatting, TrackChangesTagAndAttrNames tcRelatedNames,
			Dictionary<int, XmlConverterStates> groupOfLabels)
		{
			foreach (var kp in groupOfLabels)
			{
				XmlConverterStates filestate = kp.Value;
				// MakeExportValue reads the part index from indices, so it is set per label before
				// the call.
				indices.SegmentPartIdx = kp.Key;
				var val = MakeExportValue(segmentedText, status, indices, filestate, cpdetector, formatting, tcRelatedNames, groupOfLabels.Keys.ToList());

				if (val == null) { continue; }
				for (int i = 0; i < val.Length; i++)
				{
					// Form feeds are dropped entirely in IDML output.
					if (filetype == XmlType.idml && val[i] == '\f') { continue; }
					if (cpdetector.isThisCharPartOfTheEncoding(val[i]))
					{
						if (
							val[i] >= ' ' ||
							val[i] == '\t' ||
							val[i] == '\n' ||
							val[i] == '\r' ||
							(filestate == XmlConverterStates.scdata &&
								(
									(i < 2 || val.Substring(i - 2, 2) != "]]") ||
									(val[i] != '>')
								)
							)
							)
						{
							output.Write(val[i]);
						}
						else
						{
							output.Write("&#" + (int)val[i] + ";");
						}
					}
					else
					{
						XmlEntity_v2 entity = filterconfig.GetEntity((int)val[i]);
						if (entity != null)
						{
							output.Write("&" + entity.Name + ";");
						}
						else
						{
							output.Write("&#" + (int)val[i] + ";");
						}
					}
				}
			}

			// After the loop, SegmentPartIdx equals the last label's key. The increment restores
			// it to the next expected label number, which the L-marker check in ExportDocument
			// depends on.
			if (groupOfLabels.Count > 0)
			{
				indices.SegmentPartIdx++;
			}
			groupOfLabels.Clear();
		}

		/// <summary>
		/// Splits the character formattings of a segment at the segment part positions inside them,
		/// so that no formatting spans over a segment part.
		/// </summary>
		private void SplitFormatings(ExSegment s)
		{
			List<ExCharFormat> exCs = new List<ExCharFormat>();
			foreach (ExCharFormat ch in s.CharFormats)
			{
				int x = ch.Start;
				int y = ch.Length;
				List<int> li = new List<int>();
				foreach (ExTag t in s.Tags)
				{
					if (t is ExSegmentPart && t.pos > x && t.pos < x + y && !li.Contains(t.pos))
					{
						li.Add(t.pos);
					}
				}
				int np = x;
				int rem = y;
				ExCharFormat n;
				for (int i = 0; i < li.Count; i++)
				{
					n = new ExCharFormat(ch.FormatType);
					n.Start = np;
					n.Length = ((int)li[i] - np);
					rem -= n.Length;
					np += n.Length;
					exCs.Add(n);
				}
				n = new ExCharFormat(ch.FormatType);
				n.Start = np;
				n.Length = rem;
				exCs.Add(n);
			}
			s.CharFormats = exCs.ToArray();
		}
		public override void Cancel()
		{
			base.Cancel();
			this.CleanupAfterException();
		}

		public override string ToString()
		{
			return "XML Filter";
		}

		#region IDocumentConverter Members
		public override void CleanupAfterException()
		{
			if (segmentedFile != null)
			{
				segmentedFile.Close();
			}

			if (origFile != null)
			{
				origFile.Close();
			}

			if (this.swHtmlPreviewStream != null)
			{
				this.swHtmlPreviewStream.Close();
			}
		}

		public override ExITag FillTag(ExITag tagtofill)
		{
			// Consumes the queued inline tags in first-in, first-out order. Calling this with an
			// empty queue throws.
			ExITag aktTag = (ExITag)inlineTags[0];
			inlineTags.RemoveAt(0);

			tagtofill.Name = aktTag.Name;
			tagtofill.PlaceHolder = aktTag.PlaceHolder;
			tagtofill.Attributes = aktTag.Attributes;
			tagtofill.Type = aktTag.Type;

			return tagtofill;
		}

		public override ExChangeTrackInfo FillChangeTrackInfo(ExChangeTrackInfo ctInfoToFill)
		{
			// Same first-in, first-out consumption as FillTag, for track-change entries.
			ExChangeTrackInfo aktTrackChangeInfo = (ExChangeTrackInfo)trackChangeInfos[0];
			trackChangeInfos.RemoveAt(0);

			ctInfoToFill.IsDeletion = aktTrackChangeInfo.IsDeletion;
			ctInfoToFill.Author = aktTrackChangeInfo.Author;
			ctInfoToFill.TimeStamp = aktTrackChangeInfo.TimeStamp;
			
			return ctInfoToFill;
		}

		public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
		{
			return config.ConverterName == "RentaZo.DocConverters.XML.XMLConverter";
		}

		public override bool PostProcessSegmentCollections(
			List<TranslationRowImpl> rows,
			RentaZo.DocConverterFramework.Sdk.EmbeddedMatchCollection embeddedMatchCollection,
			RentaZo.DocConverterFramework.Sdk.LabelTransformationDictionary labelTransformationDictionary,
			RentaZo.CoreStructures.ExternalPreviewInfo externalPreviewInfo = null)
		{
			// Copy info from successor rows to the current row
			bool retVal = precedingExtraInfoManager.AddInfoToPrecedingRows(rows, labelTransformationDictionary, externalPreviewInfo, out var contextRedefinitionPositions, this.ToString());

			// As the original config can not be accessed we need to add the external preview info
			// that has been constructed beforehand after the original file has been opened.
			TTMLHelper.AddExternalPreviewInformation(externalPreviewInfo, this.filterconfig);

			foreach (PositionInFile position in contextRedefinitionPositions)
			{
				LogContextRedefinition(position.Line, position.Column);
			}
			return retVal;
		}
		#endregion

		private void HandleNonTranslatableContent(string nonTransContent)
		{
			this.cumulatedNonTranslatablePart.Append(nonTransContent);
		}

		private StackEntry.TranslatabilityLevel CalculateTranslatability(ExITag tag, XmlTag_v2 akttag, bool isInlineEnvironment)
		{
			if (tag.Type != ExITagType.Open || this.filterconfig.TreatOpenTagAsEmpty(tag.Name))
			{
				throw new Exception("Translatability for stack purposes should only be calculated for open tags. Others do not have an effect on the stack. If this is routine is called for other tags, that is an issue.");
			}

			if (akttag == null)
			{
				if (this.stack.InNontranslatableEnvironment)
				{
					return StackEntry.TranslatabilityLevel.Nontranslatable;
				}
				return StackEntry.TranslatabilityLevel.StronglyTranslatable;
			}

			XmlTag_v2.TranslatabilityDecision decision = akttag.IsNonTranslatable(tag);
			if (decision.NonTranslatable)
			{
				return StackEntry.TranslatabilityLevel.Nontranslatable;
			}

			switch (decision.SeverityType)
			{
				case TranslationTypeSeverityType.Week:
					return StackEntry.TranslatabilityLevel.WeeklyTranslatable;
				case TranslationTypeSeverityType.Strong:
					return StackEntry.TranslatabilityLevel.StronglyTranslatable;
				default:
					throw new ArgumentException();
			}
		}

		#region internal classes

		private class WSHandledText
		{
			readonly string originalText;
			public String HandledText { get; set; }

			private string structuralStartingText = "";
			public String StructuralStartingText { get { return structuralStartingText; } set { structuralStartingText = value; } }

			private string structuralEndingText = "";
			public String StructuralEndingText { get { return structuralEndingText; } set { structuralEndingText = value; } }

			public WSHandledText(string originalText)
			{
				this.originalText = originalText;
			}

			public int Length { get { return HandledText.Length + structuralEndingText.Length + structuralStartingText.Length; } }
		}

		private partial class XMLBuffer
		{
			private long elemnum;
			private long aktidx;

			private readonly ArrayList buffer;

			/// <summary>
			/// The constructor of the class
			/// </summary>
			public XMLBuffer()
			{
				// Buffering
				elemnum = aktidx = 0;
				buffer = new ArrayList();
			}

			internal bool HasTranslatableValue
			{
				get
				{
					foreach (BufferUnit value in buffer)
					{
						var isTrans = value.GetTranslatability();
						if (isTrans)
						{
							return true;
						}
					}
					return false;
				}
			}

			/// <summary>
			/// Add a new char to the translatable buffer
			/// </summary>
			/// <param name="data">the char to add</param>
			public void AddTransData(string data)
			{
				AddTransData(data, -1);
			}

			/// <summary>
			/// Add a new char to the translatable buffer
			/// </summary>
			/// <param name="data">the char to add</param>
			/// <param name="prevfileIdx">the index to write to the xmlpreview</param>
			public void AddTransData(string data, int prevfileIdx)
			{
				for (int i = 0; i < data.Length; i++)
				{
					string d = data[i].ToString();
					var buffUnit = new BufferUnit(d, elemnum++, true, prevfileIdx);

					buffer.Add(buffUnit);
				}
			}

			/// <summary>
			/// Add a new value to the non translatable buffer
			/// </summary>
			/// <param name="cumulatedNonTransData"></param>
			/// <param name="data">the value to add</param>
			public void AddNonTransData(StringBuilder cumulatedNonTransData, string data)
			{
				AddNonTransData(cumulatedNonTransData, data, true);
			}

			/// <summary>
			/// Add a new value to the non translatable buffer
			/// </summary>
			/// <param name="cumulatedNonTransData"></param>
			/// <param name="data">the value to add</param>
			/// <param name="escapeHashMark">whether to escapen the marked char</param>
			public void AddNonTransData(StringBuilder cumulatedNonTransData, string data, bool escapeHashMark)
			{
				if (escapeHashMark)
				{
					data = data.Replace("#", "##");
				}

				BufferUnit buffUnit = new BufferUnit(data, elemnum, false, -1);
				buffer.Add(buffUnit);
			}

			/// <summary>
			/// Get the current translatable index
			/// </summary>
			/// <returns>the index</returns>
			public long GetAktIdx()
			{
				return aktidx;
			}

			/// <summary>
			/// Get a value from the buffer
			/// </summary>
			/// <param name="actXPath">The decorated XPath</param>
			/// <param name="buIndex">Buffer index</param>
			/// <returns>the value</returns>
			public BufferUnit GetValue(ref string actXPath, int buIndex = -1)
			{
				// Use given or first buffer
				int index = (buIndex == -1) ? 0 : buIndex;

				// Use buffer value
				BufferUnit buffUnit = (BufferUnit)buffer[index];
				if (buffUnit.GetTranslatability())
				{
					aktidx++;
				}

				if (buffUnit.DecoratedXPath != null && actXPath == null)
				{
					actXPath = buffUnit.DecoratedXPath;
				}

				// We use the first buffer value - so we can remove it
				if (buIndex == -1)
				{
					buffer.RemoveAt(0);
				}

				return buffUnit;
			}

			/// <summary>
			/// Shift all the xml preview positions after a given value.
			/// </summary>
			/// <param name="from">From where to shift</param>
			/// <param name="delta">The value to shift</param>
			public void ShiftXMLpreviewIndeces(int from, int delta)
			{
				foreach (BufferUnit buffUnit in buffer)
				{
					if (buffUnit.prevfileIdx >= from)
					{
						buffUnit.prevfileIdx += delta;
					}
				}
			}

			/// <summary>
			/// Shift all equal xml preview indeces by a given value
			/// </summary>
			/// <param name="from">Position where to shift</param>
			/// <param name="delta">Value to append to index</param>
			public bool ShiftXMLpreviewIndecesIfEqual(int from, int delta)
			{
				bool found = false;

				foreach (BufferUnit buffUnit in buffer)
				{
					if (buffUnit.prevfileIdx == from)
					{
						buffUnit.prevfileIdx += delta;
						found = true;
					}
				}

				return found;
			}
		}
		#endregion

		/// <summary>
		/// The returned list holds ColorText runs in document order. If any run is coloured red
		/// (the current segment), its index is appended as a final int element, so callers must
		/// check element types. Colours: B is 0, R is 1 and G is 2. O closes a colour and restores
		/// the previous one from the stack.
		/// </summary>
		public ArrayList CreateViewInContext(ExSegmentCollection source, ExSegmentCollection target,
					Guid currentSegmentID)
		{
			ExSegmentCollection exSC = new ExSegmentCollection();

			for (int i = 0; i < target.Count; i++)
			{
				ExSegment newSeg;

				// Target segments are shown when they have text or inline tags, or when they are
				// the current segment. All others fall back to the source, coloured G.
				if (target[i].Text.Length > 0 || this.ItagCount(target[i]) > 0 || target[i].Id == currentSegmentID)
				{
					ExSegment sourceSeg = source[i].Clone();
					ExSegment targetSeg = target[i].Clone();

					newSeg = new ExSegment();

					newSeg.resetText(targetSeg.Text);

					for (int k = 0; k < targetSeg.Tags.Count; k++)
					{
						newSeg.Tags.Add(targetSeg.Tags[k]);
					}

					newSeg.ClearTagBuffers();

					// Segment parts of the source that the target lacks are appended at the end of
					// the text. This keeps the part count equal to the source so the part IDs can
					// be copied below.
					int c = newSeg.SegmentParts.Length;

					newSeg.ClearTagBuffers();

					for (int l = c; l < sourceSeg.SegmentParts.Length; l++)
					{
						newSeg.Tags.Add(sourceSeg.SegmentParts[l]);
						newSeg.Tags[newSeg.Tags.Count - 1].pos = newSeg.Text.Length;
					}

					string tId = target[i].Id.ToString("B");
					string cId = currentSegmentID.ToString("B");

					if (tId == cId)
					{
						newSeg = InsertColorIndicator(newSeg, "RentaZoViewInContextR", "RentaZoViewInContextO");
					}
					else
					{
						newSeg = InsertColorIndicator(newSeg, "RentaZoViewInContextB", "RentaZoViewInContextO");
					}
				}
				else
				{
					newSeg = source[i].Clone();
					newSeg = InsertColorIndicator(newSeg, "RentaZoViewInContextG", "RentaZoViewInContextO");
				}

				exSC.Add(newSeg);
			}

			// Keep the segment part ids of the source segments
			for (int i = 0; i < exSC.Count; i++)
			{
				ExSegment sy = exSC[i];
				int spi = -1;
				for (int l = 0; l < sy.Tags.Count; l++)
				{
					if (sy.Tags[l] is RentaZo.DocConverterFramework.Sdk.ExSegmentPart)
					{
						spi++;
						(sy.Tags[l] as RentaZo.DocConverterFramework.Sdk.ExSegmentPart).PartID =
							source[i].SegmentParts[spi].PartID;
					}
				}
			}

			StreamReader outp = ExportDocument(exSC);

			ArrayList retval = new ArrayList();
			// A 19-character window matches the length of the "RentaZoViewInContext" marker
			// prefix plus one colour letter. Index 18 is read as the colour letter.
			StringBuilder act = new StringBuilder(19);
			while (!outp.EndOfStream && act.Length < 19)
			{
				act.Append((char)outp.Read());
			}

			StringBuilder spart = new StringBuilder();
			StringBuilder aktMarker = new StringBuilder();
			// The initial -1 is the colour for text outside any marker. An O marker pops the
			// stack, so markers must be balanced, or the stack empties and indexing throws.
			ArrayList aktColorS = new ArrayList(new object[] { -1 });

			while (!outp.EndOfStream)
			{
				if (act.ToString().IndexOf("RentaZoViewInContext") == 0)
				{
					aktMarker.Remove(0, aktMarker.Length);

					int aktColor = GetColor(act.ToString()[18]);

					retval.Add(new ColorText((int)aktColorS[aktColorS.Count - 1], spart.ToString()));
					spart.Remove(0, spart.Length);

					if (aktColor != -1)
						aktColorS.Add(aktColor);
					else
						aktColorS.RemoveAt(aktColorS.Count - 1);

					// Slides the window fully past the marker. A marker found right after it is
					// handled in the next pass without emitting an empty-colour boundary.
					for (int i = 0; i < 19 && !outp.EndOfStream; i++)
					{
						act.Remove(0, 1);

						char c = (char)outp.Read();
						act.Append(c);
						aktMarker.Append(c);
					}

					if (act.ToString().IndexOf("RentaZoViewInContext") == 0)
						continue;

					if (outp.EndOfStream)
					{
						retval.Add(new ColorText((int)aktColorS[aktColorS.Count - 1], aktMarker.ToString()));
						act.Remove(0, act.Length);
						spart.Remove(0, spart.Length);
						break;
					}

				}
				spart.Append(act[0]);
				act.Remove(0, 1);
				act.Append((char)outp.Read());
			}

			retval.Add(new ColorText((int)aktColorS[aktColorS.Count - 1], spart.ToString()));

			if (act.ToString().IndexOf("RentaZoViewInContext") != 0)
				retval.Add(new ColorText((int)aktColorS[aktColorS.Count - 1], act.ToString()));


			outp.Close();

			for (int i = 0; i < retval.Count; i++)
			{
				if (((ColorText)retval[i]).Color == 1)
				{
					retval.Add(i);
					break;
				}
			}

			return retval;
		}

		private int GetColor(char c)
		{
			switch (c)
			{
				case 'B': return 0;
				case 'R': return 1;
				case 'G': return 2;
				case 'O': return -1;
				default: throw new Exception("Invalid VIC Color");
			}
		}

		private ExSegment InsertColorIndicator(ExSegment seg, string colortag1, string colortag2)
		{
			seg.resetText(colortag1 + seg.Text + colortag2);

			for (int i = 0; i < seg.Tags.Count; i++)
			{
				// Shifts tags past the prefix marker. The last tag is pinned to the new text end,
				// after the suffix marker, so a trailing part tag closes after the colour reset.
				seg.Tags[i].pos += colortag1.Length;
				if (i == seg.Tags.Count - 1)
				{
					seg.Tags[i].pos = seg.Text.Length;
				}
			}

			return seg;
		}

		private int ItagCount(ExSegment seg)
		{
			int retval = 0;

			for (int i = 0; i < seg.Tags.Count; i++)
			{
				if (seg.Tags[i] is ExITag)
				{
					retval++;
				}
			}

			return retval;
		}

		#region Properties

		public XmlType FileType
		{
			set
			{
				this.filetype = value;
			}
		}

		public bool UsePreprocessingForInlineTags
		{
			get
			{
				return this.usePreprocForItags;
			}

			set
			{
				this.usePreprocForItags = value;
			}
		}

		public bool HandleNamesCaseInsensitive
		{
			set
			{
				this.handleNamesCaseInsensitive = value;
			}
			get
			{
				return this.handleNamesCaseInsensitive;
			}
		}

		public char[] ScriptMarkerCharacters
		{
			get
			{
				return this.scriptMarkerCharacters.ToArray();
			}

			set
			{
				this.scriptMarkerCharacters.Clear();
				this.scriptMarkerCharacters.AddRange(value);
			}
		}

		public int MaxProgress
		{
			get
			{
				return base.MaxProgress;
			}
		}

		public int ProgressN
		{
			get
			{
				return base.ProgressN;
			}
		}

		public override DocumentConverterConfigurationBase Configuration
		{
			get
			{
				var config = new XmlFilterConfiguration_v2();
				config.CopyData(this.filterconfig);
				config.RemoveAllSampleFiles();
				return config;
			}

			set
			{
				if (this.filterconfig == null)
				{
					this.filterconfig = new XmlFilterConfiguration_v2();
				}

				this.filterconfig.CopyData(value as XmlFilterConfiguration_v2);
			}
		}

		public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null)
		{
			if ((fileNames == null) || (fileNames.Length == 0))
			{
				if (fileName != null)
				{
					fileNames = new string[] { fileName };
				}
			}
			if (fileNames == null)
			{
				fileNames = new string[0];
			}
			XmlFilterConfiguration_v2 filterConfiguration = new XmlFilterConfiguration_v2();
			filterConfiguration.RemoveAllSampleFiles();
			return filterConfiguration;
		}

		/// <summary>
		/// Adds a tag name to the tag stack
		/// </summary>
		/// <param name="name">Name of the tag</param>
		/// <param name="line">Line where the root tag is defined within the document</param>
		/// <param name="column">Column where the root tag is defined within the document</param>
		/// <param name="wstype">How should whitespaces be treated inside this tag</param>
		/// <param name="breakSegmentAtNewLine">Indicates if segments should be breaked at newlines for this tag</param>
		/// <param name="translatabilityLevel">Marks the tag content as translatable, non translatable or weekly translatable</param>
		private void AddToStack(string name, int line, int column, WSHandlingType wstype, bool breakSegmentAtNewLine, StackEntry.TranslatabilityLevel translatabilityLevel)
		{
			// Push the given tag name on the tag stack
			stack.Push(name, line, column, wstype, breakSegmentAtNewLine, translatabilityLevel);
		}

		/// <summary>
		/// Removes a tag name from the tag stack
		/// </summary>
		/// <param name="name">Name of the tag</param>
		/// <param name="line">Line where the root tag is defined within the document</param>
		/// <param name="column">Column where the root tag is defined within the document</param>
		private void RemoveFromStack(string name, int line, int column)
		{
			// Some end tags can only be detected after they already appeared.
			// Therefore, we also need to search the stack for tags that already collected information and update them.
			if (this.tagContext.FinalizeExtraTagInfo(this.stack, name, this.origFile.Line, this.origFile.Column))
			{
				this.LogContextRedefinition();
			}
			this.tagComment.FinalizeExtraTagInfo(this.stack, name, this.origFile.Line, this.origFile.Column);
			this.tagStructContext.FinalizeExtraTagInfo(this.stack, name, this.origFile.Line, this.origFile.Column);
			this.tagPreviewId.FinalizeExtraTagInfo(this.stack, name, this.origFile.Line, this.origFile.Column);

			if (!this.isPreviewUrlDefined && this.previewUrl != null)
			{
				this.externalPreviewInfoBaseUrl = this.previewUrl.ToString();
				this.isPreviewUrlDefined = true;
			}

			// add decorated xpath for the closing tag
			this.buffer.AddDecoratedXPath(this.stack.DecoratedXpath);

			// Check for open tag
			bool hasOpenPair = this.stack.ContainsOpenPair(name, this.handleNamesCaseInsensitive);
			if (hasOpenPair)
			{
				// Close all intermediate tags
				while (this.stack.Count > 0 &&
					((this.handleNamesCaseInsensitive) ?
						this.stack.TopTagName.ToLowerInvariant() != name.ToLowerInvariant() :
						this.stack.TopTagName != name))
				{
					string error = RentaZoResourceManager.Instance.GetString("RentaZoXmlReader.ImplicitilyColsedTag");
					error = string.Format(error, this.stack.TopTagName, this.stack.TopTagLine, this.stack.TopTagColumn, name, line, column);
					this.errorlog.AppendLine(error);
					this.errorlog.AppendLine();
					this.stack.Pop();
				}

				if (this.stack.Count > 0)
				{
					this.stack.Pop();
				}
			}
			else
			{
				string error = RentaZoResourceManager.Instance.GetString("RentaZoXmlReader.NoOpenTag");
				error = string.Format(error, name, line, column);
				this.errorlog.AppendLine(error);
				this.errorlog.AppendLine();
			}
		}

		public RentaZoXmlITag CurrentTag
		{
			get
			{
				if ((this.origFile == null) || (this.origFile.State != RentaZoXmlReaderStates.stag))
				{
					return null;
				}
				else
				{
					return this.origFile.Tag;
				}
			}
		}

		public bool HasProcessingInstructionAttributes
		{
			get
			{
				return this.filterconfig.HasProcessingInstructionAttributes;
			}
		}

		private string GetWsAfterPositionInFullValue(int position)
		{
			string ws = "";
			for (int i = position; CharType.IsWhiteSpace(this.origFile.FullValue[i]); i++)
			{
				ws += this.origFile.FullValue[i];
			}
			return ws;
		}

		private int GetNextPositionInFullValue(string name, int currentPosInFullValue)
		{
			int newPosInFullValue = this.origFile.FullValue.IndexOf(name, currentPosInFullValue);
			newPosInFullValue += name.Length;
			return newPosInFullValue;
		}
		private int GetAttributeEndPosition(ExAttr attr, int currentPosInFullValue)
		{
			int posNameEnd = this.origFile.FullValue.IndexOf(attr.Name, currentPosInFullValue);
			posNameEnd += attr.Name.Length;          // to the end of attr name
			if (attr.Value == "")
			{
				// For an empty value, 3 covers the characters written around it, such as ="" after
				// the name. A value of "=" uses 4. This assumes no whitespace around the '='.
				posNameEnd += 3;
			}
			else if (attr.Value == "=")
			{
				posNameEnd += 4;
			}
			else if (attr.Value != null)
			{
				posNameEnd = this.origFile.FullValue.IndexOf(attr.Value, posNameEnd);
				posNameEnd += attr.Value.Length;     // to the end of attr value
				// Reads one character past the value. This indexes past the end if the value ends
				// the string.
				if (this.origFile.FullValue[posNameEnd] == '\'' || this.origFile.FullValue[posNameEnd] == '\"')
				{
					posNameEnd++;                    // and also the attr value's end bracket
				}
			}
			return posNameEnd;
		}

		#region IDocumentExaminer
		public List<ImportTask> ExamineFile(ImportTask importTask, IProgressContext progress,
				Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
		{
			importTask.ImportOptions.AdditionalFileInfo = new AdditionalFileInfo();
			if (this.FileSystem.File.Exists(importTask.ImportOptions.OriginalPath))
			{
				// The same stream is passed to three readers in turn. Each reader must position
				// the stream itself.
				using (FileSystemStream fs = this.FileSystem.File.OpenRead(importTask.ImportOptions.OriginalPath))
				{
					importTask.ImportOptions.AdditionalFileInfo.XmlDoctypeDefinition = RentaZoXmlReader.GetDTDName(fs);
					importTask.ImportOptions.AdditionalFileInfo.XmlNamespacesInFile = RentaZoXmlReader.GetUsedNamespaces(fs);
					importTask.ImportOptions.AdditionalFileInfo.XmlRootTagName = RentaZoXmlReader.GetRootTagName(fs);

				}
			}

			return new List<ImportTask>() { importTask };
		}

		public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress,
				Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
		{
			return new List<ImportTask>() { input };
		}

		/// <summary>
		/// We are not supporting the preserved embedded files.
		/// </summary>
		/// <param name="originalPath"></param>
		/// <returns></returns>
		public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
		{
			return new List<string>();
		}

		public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
		{
			throw new NotSupportedException();
		}
		#endregion
		#endregion
	}
}
