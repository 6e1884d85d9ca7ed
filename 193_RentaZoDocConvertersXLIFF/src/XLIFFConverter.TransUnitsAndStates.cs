// The members of XLIFFConverter that its other parts, its base class and IDocumentExaminer call and that the first
// commit lacks, written from those callers: the import writes the file into the .mrd skeleton with every imported
// trans-unit's source text replaced by <mmq-label id="Ln"/> in its target; the export fills the labels back in.
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;

namespace RentaZo.DocConverters.XLIFF
{
	public partial class XLIFFConverter
	{
		// Elements of the XLIFF namespace (or of none) go by their local name, others by their full name.
		internal static string GetProcessingSpecificName(XmlReader r)
		{
			if (r.NodeType != XmlNodeType.Element && r.NodeType != XmlNodeType.EndElement)
				return r.Name;
			return r.NamespaceURI.Length == 0 || r.NamespaceURI == XliffNamespace || r.NamespaceURI == XliffNamespaceAccordingToYahoo ? r.LocalName : r.Name;
		}

		internal static bool MoveToProcessinSpecificAttribute(XmlReader r, string name)
		{
			return r.MoveToAttribute(name) || r.MoveToAttribute(name, XliffNamespace);
		}

		internal static void PrefixTag(ExITag tag)
		{
			tag.Name = "xliff:" + tag.Name;
		}

		public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
		{
			return !input.ImportOptions.PossibleTargetLangs.Intersect(input.ImportOptions.TargetLangCodes).Any();
		}

		/// <summary>
		/// Copies the start tag the reader (the source on import, the skeleton on export) stands on; an empty element
		/// is closed at once. On export, a target (not one of an alt-trans) gets the state of its rows. It never reads
		/// ahead, so the caller need not reread.
		/// </summary>
		bool WriteOpenTagToBuffer(bool import, ExSegmentCollection segments = null, ExTranslationStatusCollection status = null, bool insideAltTrans = false, LanguagePair languagePair = null)
		{
			XmlTextReader r = import ? spaceStack.XmlReader : orig;
			r.MoveToElement();
			bufferXml.SetNamespaceList(r);
			bufferXml.WriteStartElement(r.Prefix, r.LocalName, r.NamespaceURI);
			bufferXml.WriteAttributes(r, false);
			r.MoveToElement();
			if (!import && !insideAltTrans && GetProcessingSpecificName(r) == "target")
				WriteTargetState(segments, status);
			if (r.IsEmptyElement)
				bufferXml.WriteEndElement(r.LocalName);
			return false;
		}

		// A target that takes rows (a plain XLIFF file's) gets the state, and the state-qualifier, that the export mapping
		// gives for the status of its first segment, as the configuration fills them.
		void WriteTargetState(ExSegmentCollection segments, ExTranslationStatusCollection status)
		{
			GetFirstSegmentStatusOfTarget(segments, status, out ExTranslationSegmentStatus first, out bool locked, out string comment, false);
			if (first == null || info.XliffFlavor != XLIFFFlavors.Vanilla)
				return;
			string state = null, qualifier = null;
			TranslationStatusWrapper.SetExportableXliffValues(AsRowState(first), ref state, ref qualifier, configuration.rentaZoXliffStateMapping,
				configuration.ContextOptions != ContextOptions.NoContext, progressListener);
			if (configuration.FillStateAtExport)
				bufferXml.WriteAttributeString("state", state);
			if (configuration.FillStateQualifierAtExport && qualifier != null)
				bufferXml.WriteAttributeString("state-qualifier", qualifier);
		}

		// The framework's row adapter (082's RowToSegmentCollectionAdapter) gives the row states by members of its own: 1000
		// as Translated, 2000 (6000 and 7000 with their flags) as ManuallyConfirmed, 3000 and 5000 (flagged proofread) as
		// Reviewer1Confirmed, 3200 as ProofreadByPM, 4000 as Reserved; the wrapper reads them by the row states' names.
		static ExTranslationSegmentStatus AsRowState(ExTranslationSegmentStatus status)
		{
			ExTranslationState state;
			switch (status.TranslationState)
			{
				case ExTranslationState.Translated: state = ExTranslationState.PreTranslated; break;
				case ExTranslationState.ManuallyConfirmed: state = ExTranslationState.PartiallyEdited; break;
				case ExTranslationState.Reviewer1Confirmed: state = ExTranslationState.ManuallyConfirmed; break;
				case ExTranslationState.ProofreadByPM: state = ExTranslationState.Reviewer1Confirmed; break;
				case ExTranslationState.Reserved: state = ExTranslationState.AssembledFromFragments; break;
				default: state = status.TranslationState; break;
			}
			return new ExTranslationSegmentStatus { TranslationState = state, ProofRead = status.ProofRead, MachineTranslated = status.MachineTranslated,
				IsRejected = status.IsRejected, MatchRate = status.MatchRate };
		}

		// The rest of an element whose start tag is written (a trans-unit that is not imported) goes into the skeleton
		// as it is; the reader stops on its end tag.
		void WriteTagToBuffer(string name)
		{
			XmlTextReader r = spaceStack.XmlReader;
			r.MoveToElement();
			int depth = r.Depth;
			if (r.IsEmptyElement)
				return;
			while (!r.EOF)
			{
				ImportRead();
				switch (r.NodeType)
				{
					case XmlNodeType.Element: WriteOpenTagToBuffer(true); break;
					case XmlNodeType.Text: bufferXml.WriteString(r.Value); break;
					case XmlNodeType.CDATA: bufferXml.WriteCData(r.Value); break;
					case XmlNodeType.Comment: bufferXml.WriteComment(r.Value); break;
					case XmlNodeType.Whitespace:
					case XmlNodeType.SignificantWhitespace: bufferXml.WriteWhitespace(r.Value); break;
					case XmlNodeType.EndElement:
						bufferXml.WriteFullEndElement(r.LocalName);
						if (r.Depth == depth)
							return;
						break;
				}
			}
		}

		void ProcessFile()
		{
			WriteOpenTagToBuffer(true);
		}

		/// <summary>
		/// Writes the trans-unit into the skeleton: what stands before the target as it is, then a target that takes
		/// the labels of the rows, then what follows the target. The rows go to the parser as sections laid out the
		/// way HandleSegment reads them: segstart, the source's text and inline tags, segbord (carrying the unit's
		/// state), the target's text and inline tags, segend.
		/// </summary>
		void ProcessTransUnit(TransUnit transUnit, bool importedAsNoTranslate, int matchRate)
		{
			bool translatableContentFound = false;
			var messages = new List<string>();
			TUComment = transUnit.Comment;
			TUContext = transUnit.Context;
			transUnit.WritePartsBeforeTargetToStream(bufferXml);
			bufferXml.SetDefaultNameSpaceListValues();
			bufferXml.WriteStartElement("target");
			AddSegDelimiter(segstart);
			AddParts(transUnit.Source.Parts, XLIFFBufferUnit.SourceTypes.Source, messages, ref translatableContentFound);
			AddSegDelimiter(GetSegBorder(transUnit, importedAsNoTranslate, matchRate));
			if (transUnit.Target != null)
				AddParts(transUnit.Target.Parts, XLIFFBufferUnit.SourceTypes.Target, messages, ref translatableContentFound);
			AddSegDelimiter(segend);
			messages.ForEach(m => AddMessageToProgressDlg(m, true));
			bufferXml.WriteFullEndElement("target");
			transUnit.WritePartsAfterTargetToStream(bufferXml);
		}

		// The text and inline tags of a source or target, closed as a section of its own.
		void AddParts(List<XLIFFElement> parts, XLIFFBufferUnit.SourceTypes sourceType, List<string> messages, ref bool translatableContentFound)
		{
			foreach (XLIFFElement e in parts)
			{
				if (e is XLIFFText text)
					AddTransData(text.Value, sourceType, ref translatableContentFound);
				else if (e is XLIFFCompositeMarkup composite)
					composite.GetITagListForm(currentTransUnitID, messages).ForEach(AddInlineTag);
				else if (e is XLIFFTag tag)
					AddInlineTag(tag.GetITagForm(currentTransUnitID, messages));
			}
			AddConvertControlerControlCharToStringBuffer('\uE021');
		}

		// A delimiter is a row of its own (one tag in a section of its own); it keeps its name unprefixed.
		void AddSegDelimiter(ExITag tag)
		{
			EmptyStructuralContentIntoBuffer();
			buffer.AddTransData(new StringBuilder("\uE033"), XLIFFBufferUnit.SourceTypes.Control);
			inlineTags.Add(tag);
			AddConvertControlerControlCharToStringBuffer(tag.Type == ExITagType.Open ? '\uE010' : tag.Type == ExITagType.Close ? '\uE011' : '\uE012');
			AddConvertControlerControlCharToStringBuffer('\uE021');
		}

		// The segbord tag carries the attributes that HandleSegment reads the unit's state from.
		ExITag GetSegBorder(TransUnit transUnit, bool importedAsNoTranslate, int matchRate)
		{
			var atts = new List<ExAttr>();
			void add(string name, string value) => atts.Add(new ExAttr { Name = name, Value = value, TextHolderSegment = -1 });
			foreach (string name in new[] { "state", "state-qualifier" })
				if (transUnit.Target != null && transUnit.Target.HasAttribute(name))
					add(name, transUnit.Target.GetAttributeValue(name));
			add("matchrate", matchRate.ToString());
			add("maxLengthChar", currentMaxLengthChars.ToString());
			add("importAsLocked", importedAsNoTranslate.ToString());
			if (info.XliffFlavor == XLIFFFlavors.SdlXliff)
				add("sdloptions", SDLXliffSegmentMeta.SerializeSegmentMetaXML(SDLXliffSegmentMeta.ReadDataFromTransUnit(transUnit), currentTransUnitID, currentSegLengthLimit));
			else if (info.XliffFlavor == XLIFFFlavors.WorldServer)
			{
				WorldServerBorderInformation.ProcessTransUnitImport(transUnit, out WorldServerBorderInformation wsbi, info.NamespaceAbbreviation, progressListener,
					transUnit.Target == null ? 0 : transUnit.Target.GetHashCode(), currentTransUnitID, configuration.NativeCodeImportOption, configuration.PrefixInlineTags);
				atts.AddRange(wsbi.GetBorderAttributes());
			}
			return new ExITag { Name = segbord.Name, Type = segbord.Type, Attributes = atts.ToArray() };
		}

		/// <summary>
		/// Each trans-unit's rows (segstart, source rows, segbord, target rows, segend) become its source rows with the
		/// target's text as their translations; the delimiters and the target rows go.
		/// </summary>
		public override bool PostProcessSegmentCollections(List<TranslationRowImpl> rows, EmbeddedMatchCollection embeddedMatches,
			LabelTransformationDictionary labelTransformationDictionary, ExternalPreviewInfo externalPreviewInfo = null)
		{
			for (int i = 0; i < rows.Count; i++)
			{
				if (!IsSegDelimiterSegment(rows[i], segstart.Name))
					continue;
				int bord = rows.FindIndex(i, r => IsSegDelimiterSegment(r, segbord.Name));
				int end = rows.FindIndex(bord, r => IsSegDelimiterSegment(r, segend.Name));
				i = HandleSegment(i, bord, end, rows, embeddedMatches) - 1;
			}
			HandleEmptyAndWsOnlySource(rows);
			HandleSubElements(rows);
			return true;
		}

		// An inline tag takes one place in the text; FillTag hands it to the framework.
		void AddInlineTag(ExITag tag)
		{
			if (configuration.PrefixInlineTags)
				PrefixTag(tag);
			EmptyStructuralContentIntoBuffer();
			buffer.AddTransData(new StringBuilder("\uE033"), XLIFFBufferUnit.SourceTypes.Source);
			inlineTags.Add(tag);
			AddConvertControlerControlCharToStringBuffer(tag.Type == ExITagType.Open ? '\uE010' : tag.Type == ExITagType.Close ? '\uE011' : '\uE012');
		}

		public override ExITag FillTag(ExITag tagToBeFilled)
		{
			ExITag tag = inlineTags[0];
			inlineTags.RemoveAt(0);
			return tag;
		}

		/// <summary>
		/// Moves the next 'length' characters out of the buffer: part "L0" (text of no segment) is written back as it
		/// is, any other part becomes one mmq-label; the markup in between goes to the skeleton unchanged.
		/// </summary>
		protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
		{
			long start = buffer.ActIdx;
			bool labelWritten = false;
			while (buffer.ActIdx - start < length && buffer.Count > 0)
			{
				XLIFFBufferUnit unit = buffer.GetValue();
				if (!unit.Translatable)
					mrd.Write(unit.Value);
				else if (segmentPartStringID == "L0")
					mrd.Write(SecurityElement.Escape(unit.Value));
				else if (!labelWritten)
				{
					mrd.Write("<mmq-label id=\"" + segmentPartStringID + "\"/>");
					labelWritten = true;
				}
			}
			return new SegmentPartInfo { comment = TUComment, context = TUContext, maxLengthChars = currentMaxLengthChars };
		}

		public override void ImportFinished()
		{
			if (isEmptyFile)
				return;
			bufferXml.Flush();
			bufferStream.Position = lastReadPosition;
			string rest = bufferReader.ReadToEnd();
			for (XLIFFBufferUnit unit = buffer.GetValue(); unit != null; unit = buffer.GetValue())
				if (!unit.Translatable)
					mrd.Write(unit.Value);
			mrd.Write(rest);
			mrd.Close();
			spaceStack.Close();
		}

		XmlParserContext getFileParserContext(XmlTextReader r)
		{
			fileParserContext = new XmlParserContext(r.NameTable, new XmlNamespaceManager(r.NameTable), null, XmlSpace.None);
			addNamespacesToParserContext(r);
			return fileParserContext;
		}

		void addNamespacesToParserContext(XmlTextReader r)
		{
			foreach (KeyValuePair<string, string> ns in r.GetNamespacesInScope(XmlNamespaceScope.Local))
				fileParserContext.NamespaceManager.AddNamespace(ns.Key, ns.Value);
		}

		// The file's target language becomes the one exported to.
		void ProcessFileExport(LanguagePair languagePair)
		{
			bufferXml.SetNamespaceList(orig);
			bufferXml.WriteStartElement(orig.Prefix, orig.LocalName, orig.NamespaceURI);
			while (orig.MoveToNextAttribute())
				bufferXml.WriteAttributeString(orig.Prefix, orig.LocalName, orig.NamespaceURI,
					orig.Name == "target-language" ? LanguageData.GetIsoCode2LetterFromIsoCode3Letter(languagePair.Target.LangCode) : orig.Value);
			orig.MoveToElement();
			if (orig.IsEmptyElement)
				bufferXml.WriteEndElement(orig.LocalName);
		}

		// Each label is replaced by the text and tags of the segment part it names.
		void ProcessMMQLabel(LabelMrkUsageList labels, bool onlyCDATAOrEmpty)
		{
			for (int i = 0; i < labels.Count; i++)
			{
				string label = clearLabel(labels.GetLabelOfMrkUsage(i));
				for (int s = 0; s < sc.Count; s++)
				{
					List<ExTag> tags = sc[s].Tags;
					int t = tags.FindIndex(g => g is ExSegmentPart p && clearLabel(p.PartID) == label);
					if (t < 0)
						continue;
					segidx = s;
					int first = t == 0 ? 0 : tags.FindLastIndex(t - 1, t, g => g is ExSegmentPart) + 1;
					int pos = first == 0 ? 0 : tags[first - 1].pos;
					for (int j = first; j <= t; j++)
					{
						string text = sc[s].Text.Substring(pos, tags[j].pos - pos);
						if (onlyCDATAOrEmpty && text.Length > 0)
							bufferXml.WriteCData(text);
						else
							bufferXml.WriteString(text);
						pos = tags[j].pos;
						ProcessTag(tags, j, bufferXml);
					}
					labels.SetUsed(i);
					break;
				}
			}
		}

		// The status of the first segment that a label of the current target belongs to (the unit's delimiters, the first
		// labels, are no segment's).
		void GetFirstSegmentStatusOfTarget(ExSegmentCollection segments, ExTranslationStatusCollection status, out ExTranslationSegmentStatus statusOfSegment, out bool locked, out string comment, bool moveOn)
		{
			statusOfSegment = null;
			locked = false;
			comment = null;
			if (status == null || labelsOfCurrentlyExportingTarget == null || labelsOfCurrentlyExportingTarget.Count == 0)
				return;
			var labels = new HashSet<string>(labelsOfCurrentlyExportingTarget.Select(clearLabel));
			for (int s = lastUsedSegmentForStateInformationIdx; s < segments.Count; s++)
			{
				if (segments[s].SegmentParts.Any(p => labels.Contains(clearLabel(p.PartID))))
				{
					statusOfSegment = status[s];
					locked = statusOfSegment.Locked;
					comment = statusOfSegment.Note;
					if (moveOn)
						lastUsedSegmentForStateInformationIdx = s;
					return;
				}
			}
		}

		bool IsCurrentSegmentResultOfTmHit(ExInsertedMatch insertedMatch, ExSegment segment)
		{
			return insertedMatch != null && insertedMatch.MatchType == ExInsertedMatch.MatchTypeFuzzy;
		}

		// The match rate placeholders written at the end of trans-units become the trans-units' match rate attribute.
		void PerformVanillaSpecificPostProcess(XmlTextReader orig, CloseTagValidatingXmlTextWriter dest)
		{
			var doc = new XmlDocument { PreserveWhitespace = true };
			doc.Load(orig);
			foreach (XmlElement placeholder in doc.GetElementsByTagName("mmq-matchrate-placeholder").Cast<XmlElement>().ToList())
			{
				if (!string.IsNullOrEmpty(configuration.MatchRateAttribute))
					((XmlElement)placeholder.ParentNode).SetAttribute(configuration.MatchRateAttribute, placeholder.GetAttribute("match-rate"));
				placeholder.ParentNode.RemoveChild(placeholder);
			}
			WriteDocument(doc, dest);
		}

		// No WorldServer-specific change of the exported content is known from the callers: the content is copied.
		void PerformWorldServerSpecificPostProcess(XmlTextReader orig, CloseTagValidatingXmlTextWriter dest)
		{
			var doc = new XmlDocument { PreserveWhitespace = true };
			doc.Load(orig);
			WriteDocument(doc, dest);
		}

		static void WriteDocument(XmlDocument doc, CloseTagValidatingXmlTextWriter dest)
		{
			if (doc.FirstChild is XmlDeclaration declaration)
				dest.WriteProcessingInstruction("xml", declaration.InnerText);
			dest.WriteRaw(doc.DocumentElement.OuterXml);
		}
	}
}
