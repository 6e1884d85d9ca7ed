/*
 * Writes the inline tags of one segment into a label writer and decides which converter should
 * import a given XLIFF file. ProcessTag is called once for each tag index and chooses its output
 * by the configured native code import option. Interpret mode rewrites prefixed tags or wraps
 * native tags. Mask mode rebuilds ph, pt and it elements together with their sub children, taking
 * translated attribute text from the segment collection sc at segidx and advancing the shared
 * counter mmqSubsProcessedInSegment. ExamineFile first asks the bilingual importer, then tests for
 * XliffDoc, WPML and XLIFF 2 files, and otherwise keeps the file as XLIFF 1 and narrows its target
 * languages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;
using System.Linq;
using RentaZo.Languages;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.XLIFF;

public partial class XLIFFConverter : CharacterBasedConverterBase, IDocumentExaminer
{
	/// <summary>
	/// Segment part markers produce no output. All renaming of Name and Type below is done on the
	/// object returned by Clone, not on the list entry.
	/// </summary>
	private void ProcessTag(List<ExTag> tagsInSegment, int tagIndex, CloseTagValidatingXmlTextWriter mmqlabelwriterbuffer)
	{
		ExTag eXClassifiedTag = tagsInSegment[tagIndex];
		if (eXClassifiedTag is ExSegmentPart)
		{
			return;
		}
		ExITag iTag = (eXClassifiedTag as ExITag).Clone();
		// An mq:ch tag becomes plain escaped text taken from its first attribute value.
		if (iTag.Name == "mq:ch")
		{
			mmqlabelwriterbuffer.WriteString(iTag.Attributes[0].Value);
			return;
		}
		if (ProtectedMarkTagHandler.IsProtectedMrkTag(iTag))
		{
			ProtectedMarkTagHandler.WriteProtectedMrkTag(iTag, mmqlabelwriterbuffer);
			return;
		}
		if (configuration.NativeCodeImportOption == NativeCodeImportOptions.Interpret)
		{
			switch (iTag.Name)
			{
			// An Open xliff:m is written as an empty bx element and any other type as an empty ex
			// element, so an open and close pair becomes two self-closing tags.
			case "xliff:m":
				iTag.Name = ((iTag.Type == ExITagType.Open) ? "bx" : "ex");
				iTag.Type = ExITagType.OpenClose;
				WriteSimpleITag(iTag, 0, mmqlabelwriterbuffer);
				break;
			case "xliff:x":
			case "xliff:g":
				// Removing the six-character prefix turns "xliff:g" into "g" and "xliff:x" into
				// "x".
				iTag.Name = iTag.Name.Substring("xliff:".Length);
				WriteSimpleITag(iTag, 0, mmqlabelwriterbuffer);
				break;
			case "g":
			case "x":
				// Unprefixed names are accepted only when the configuration does not require
				// prefixed inline tags.
				if (configuration.PrefixInlineTags)
				{
					throw new Exception("Missing prefix for inline tag.");
				}
				WriteSimpleITag(iTag, 0, mmqlabelwriterbuffer);
				break;
			case "xliff:mrk":
				// A prefixed mrk is written only when uninterpreted mrk tags are to be kept;
				// otherwise the tag produces no output.
				if (configuration.PreserveUninterpretedMrkTags)
				{
					iTag.Name = iTag.Name.Substring("xliff:".Length);
					WriteSimpleITag(iTag, 0, mmqlabelwriterbuffer);
				}
				break;
			case "mrk":
				if (configuration.PrefixInlineTags)
				{
					throw new Exception("Missing prefix for inline tag.");
				}
				if (configuration.PreserveUninterpretedMrkTags)
				{
					WriteSimpleITag(iTag, 0, mmqlabelwriterbuffer);
				}
				break;
			default:
			{
				// Any other tag is a native tag carried inside a wrapper element. Its attributes
				// before the one named "xliff:source" belong to the native tag. That attribute's
				// value names the wrapper element, and the attributes after it become wrapper
				// attributes with "xliff:" removed.
				int startAttribute3 = 0;
				while (iTag.Attributes[startAttribute3].Name != "xliff:source")
				{
					startAttribute3++;
				}
				mmqlabelwriterbuffer.SetDefaultNameSpaceListValues();
				mmqlabelwriterbuffer.WriteStartElement(iTag.Attributes[startAttribute3].Value);
				for (int attIndex2 = startAttribute3 + 1; attIndex2 < iTag.Attributes.Length; attIndex2++)
				{
					mmqlabelwriterbuffer.WriteAttributeString(iTag.Attributes[attIndex2].Name.Replace("xliff:", ""), iTag.Attributes[attIndex2].Value);
				}
				// The native tag is rebuilt as escaped text inside the wrapper. A Close tag gives
				// "</name", and an OpenClose tag gets "/" before the closing ">".
				StringBuilder lct = new StringBuilder();
				lct.Append("<");
				if (iTag.Type == ExITagType.Close)
				{
					lct.Append("/");
				}
				lct.Append(iTag.Name);
				for (int attIndex3 = 0; attIndex3 < startAttribute3; attIndex3++)
				{
					lct.Append(" " + iTag.Attributes[attIndex3].Name + "=\"");
					// An attribute whose value is translatable is not copied. The text built so
					// far is flushed, then a sub element is written holding the translation from
					// the segment TextHolderSegment places after segidx. For example, title="..."
					// becomes the text `<img title="`, then a sub element, then `"`.
					if (iTag.Attributes[attIndex3].TextHolderSegment >= 0)
					{
						mmqlabelwriterbuffer.WriteString(lct.ToString());
						lct.Remove(0, lct.Length);
						mmqlabelwriterbuffer.SetDefaultNameSpaceListValues();
						mmqlabelwriterbuffer.WriteStartElement("sub");
						mmqlabelwriterbuffer.WriteString(GetTransAttValue(sc[segidx + iTag.Attributes[attIndex3].TextHolderSegment]));
						mmqlabelwriterbuffer.WriteFullEndElement("sub");
					}
					else
					{
						lct.Append(iTag.Attributes[attIndex3].Value);
					}
					lct.Append("\"");
				}
				if (iTag.Type == ExITagType.OpenClose)
				{
					lct.Append("/");
				}
				lct.Append(">");
				mmqlabelwriterbuffer.WriteString(lct.ToString());
				mmqlabelwriterbuffer.WriteFullEndElement(iTag.Attributes[startAttribute3].Value);
				break;
			}
			}
			return;
		}
		// Only Mask mode continues; any option other than Interpret and Mask writes nothing for
		// the tag.
		if (configuration.NativeCodeImportOption != NativeCodeImportOptions.Mask)
		{
			return;
		}
		if (configuration.PrefixInlineTags)
		{
			iTag.Name = iTag.Name.Substring("xliff:".Length);
		}
		// Everything up to the first colon is dropped to get the switch key, while iTag.Name keeps
		// any prefix that is left. With no colon, IndexOf returns -1 and the whole name is used,
		// so "ph" and "xliff:ph" both select the "ph" case.
		string tagNameWithoutNamespace = iTag.Name.Substring(iTag.Name.IndexOf(":") + 1);
		switch (tagNameWithoutNamespace)
		{
		case "m":
			iTag.Name = ((iTag.Type == ExITagType.Open) ? "bx" : "ex");
			iTag.Type = ExITagType.OpenClose;
			WriteSimpleITag(iTag, 0, mmqlabelwriterbuffer);
			return;
		case "g":
			WriteSimpleITag(iTag, 0, mmqlabelwriterbuffer);
			return;
		case "x":
		{
			ExAttr attr = null;
			if (iTag.Attributes != null && iTag.Attributes.Length != 0)
			{
				attr = iTag.Attributes[0];
			}
			// An x tag whose first attribute is id="x-mmq-ws" is written as the escaped value of
			// its second attribute instead of as an element.
			if (attr != null && attr.Name == "id" && attr.Value == "x-mmq-ws")
			{
				mmqlabelwriterbuffer.WriteString(iTag.Attributes[1].Value);
			}
			else
			{
				WriteSimpleITag(iTag, 0, mmqlabelwriterbuffer);
			}
			return;
		}
		case "pt":
		case "ph":
		case "it":
		{
			// A tag named "pt" becomes bpt when it is Open and ept otherwise. Attribute 0 is not
			// written as an attribute, because it holds the element's inner content as a markup
			// string.
			if (iTag.Name == "pt")
			{
				iTag.Name = ((iTag.Type == ExITagType.Open) ? "bpt" : "ept");
			}
			mmqlabelwriterbuffer.SetDefaultNameSpaceListValues();
			mmqlabelwriterbuffer.WriteStartElement(iTag.Name);
			for (int attIndex = 1; attIndex < iTag.Attributes.Length; attIndex++)
			{
				mmqlabelwriterbuffer.WriteAttributeString(iTag.Attributes[attIndex].Name, iTag.Attributes[attIndex].Value);
			}
			// The loop below removes each sub element from mrkSubContent. For each one it records
			// the parsed tag, its translation, its raw footer and the position where it was cut
			// out. Because the string shrinks as subs are removed, every recorded position refers
			// to the text that remains.
			string mrkSubContent = iTag.Attributes[0].Value;
			List<int> childrenList = new List<int>();
			List<string> transAttrValueList = new List<string>();
			List<string> footerContentList = new List<string>();
			List<ExITag> subelemList = new List<ExITag>();
			int subsInTagWithSubs = 0;
			// IndexOf returns -1 when no ">sub@" marker exists, which leaves lastpos at 4. So
			// "lastpos >= 5" in the tests below means a marker was found, and lastpos then points
			// at the first character after it.
			int lastpos = mrkSubContent.IndexOf(">sub@") + ">sub@".Length;
			// singleSub matches empty subs such as `<sub/>` or `<sub a="1"></sub>`.
			// translatableSub matches a sub whose text contains no nested `<sub`.
			string singleSub = "(?<sub>(<sub( [^>]+)*[ ]?/>|<sub( [^>]+)*></sub>))";
			Match singleSubMatch = Regex.Match(mrkSubContent, singleSub, RegexOptions.ExplicitCapture);
			string translatableSub = "<sub(\\s+\\w+\\s*=\\s*(\"((?!<sub).)+\"|'((?!<sub).)+'))*\\s*>((?!<sub).)*</sub\\s*>";
			Match translatableSubMatch = Regex.Match(mrkSubContent, translatableSub, RegexOptions.ExplicitCapture);
			// After each pass, both patterns are matched again on the shortened string, and the
			// marker search restarts at lastpos.
			for (; lastpos >= ">sub@".Length || singleSubMatch.Success || translatableSubMatch.Success; singleSubMatch = Regex.Match(mrkSubContent, singleSub, RegexOptions.ExplicitCapture), translatableSubMatch = Regex.Match(mrkSubContent, translatableSub, RegexOptions.ExplicitCapture), lastpos = mrkSubContent.IndexOf(">sub@", lastpos) + ">sub@".Length)
			{
				// The marker branch wins when a marker lies before the next empty sub. The
				// characters between the marker and the next '<' are the sub number, so
				// `<sub>sub@2</sub>` gives 2. A number not written in canonical form, such as
				// "02", or a number not followed by "</sub>" is skipped, although it has already
				// been counted.
				if (lastpos >= ">sub@".Length && (lastpos < singleSubMatch.Index || !singleSubMatch.Success))
				{
					subsInTagWithSubs++;
					int subsIdxEnd2 = lastpos;
					while (subsIdxEnd2 < mrkSubContent.Length && mrkSubContent[subsIdxEnd2] != '<')
					{
						subsIdxEnd2++;
					}
					if (subsIdxEnd2 >= mrkSubContent.Length)
					{
						continue;
					}
					string subIndexStr = mrkSubContent.Substring(lastpos, subsIdxEnd2 - lastpos);
					int subIndexNr = int.Parse(subIndexStr);
					if (!(subIndexStr == subIndexNr.ToString()) || !(mrkSubContent.Substring(subsIdxEnd2, "</sub>".Length) == "</sub>"))
					{
						continue;
					}
					// The whole `<sub ...>sub@N</sub>` is cut out from its last preceding "<sub"
					// and parsed on its own. The parse must end in the sbase state or an exception
					// is raised.
					int subStartIdx2 = mrkSubContent.LastIndexOf("<sub", lastpos);
					string subContent2 = mrkSubContent.Substring(subStartIdx2, subsIdxEnd2 + "</sub>".Length - subStartIdx2);
					mrkSubContent = mrkSubContent.Remove(subStartIdx2, subsIdxEnd2 + "</sub>".Length - subStartIdx2);
					RentaZoXmlReader subContentReader2 = createRentaZoXmlReaderFromContent(subContent2);
					subContentReader2.Read();
					if (!subContentReader2.Valid || subContentReader2.Error.Length != 0 || subContentReader2.State != RentaZoXmlReaderStates.sbase)
					{
						throw new Exception("Sub element failed to be interpreted!");
					}
					// The offset is the number of subs already consumed in the segment plus N + 1.
					// For example, with none consumed and N = 0, it selects the first translatable
					// attribute segment at or after segidx.
					int partIndex2 = getTranslatableAttributeSegmentIdxWithOffset(segidx, mmqSubsProcessedInSegment + subIndexNr + 1);
					subelemList.Add(new ExITag(subContentReader2.Tag));
					transAttrValueList.Add(GetTransAttValue(sc[partIndex2]));
					footerContentList.Add("");
					childrenList.Add(subStartIdx2);
					lastpos = subStartIdx2;
					continue;
				}
				// When an empty sub and a translatable sub start at the same index, the empty one
				// is taken. It gets no translation and no footer.
				if (singleSubMatch.Success && (!translatableSubMatch.Success || singleSubMatch.Index <= translatableSubMatch.Index))
				{
					string subContent3 = singleSubMatch.Value;
					mrkSubContent = mrkSubContent.Remove(singleSubMatch.Index, singleSubMatch.Length);
					RentaZoXmlReader subContentReader3 = createRentaZoXmlReaderFromContent(subContent3);
					subContentReader3.Read();
					if (!subContentReader3.Valid || subContentReader3.Error.Length != 0 || subContentReader3.State != RentaZoXmlReaderStates.sbase)
					{
						throw new Exception("Sub element failed to be interpreted!");
					}
					subelemList.Add(new ExITag(subContentReader3.Tag));
					transAttrValueList.Add("");
					footerContentList.Add("");
					childrenList.Add(singleSubMatch.Index);
					lastpos = singleSubMatch.Index;
				}
				else if (translatableSubMatch.Success)
				{
					// For a translatable sub, its text between the opening tag and "</sub" becomes
					// the footer, and it is later written raw. The length of the reader's tag text
					// is taken as the length of the opening tag.
					string subContent4 = translatableSubMatch.Value;
					mrkSubContent = mrkSubContent.Remove(translatableSubMatch.Index, translatableSubMatch.Length);
					RentaZoXmlReader subContentReader4 = createRentaZoXmlReaderFromContent(subContent4);
					subContentReader4.Read();
					if (!subContentReader4.Valid || subContentReader4.Error.Length != 0 || subContentReader4.State != RentaZoXmlReaderStates.sbase)
					{
						throw new Exception("Sub element failed to be interpreted!");
					}
					subelemList.Add(new ExITag(subContentReader4.Tag));
					int lenToBeFootedContent = subContentReader4.Tag.ToString().Length;
					footerContentList.Add(subContent4.Substring(lenToBeFootedContent, subContent4.IndexOf("</sub") - lenToBeFootedContent));
					transAttrValueList.Add("");
					childrenList.Add(translatableSubMatch.Index);
				}
			}
			// A sentinel at position 0 lets the loop write each slice between consecutive cut
			// positions. For example, "a<sub/>b" leaves "ab" with position 1, so the output is
			// "a", then the sub, then "b".
			subelemList.Insert(0, null);
			childrenList.Insert(0, 0);
			transAttrValueList.Insert(0, "");
			footerContentList.Insert(0, "");
			for (int i = 1; i < childrenList.Count; i++)
			{
				ExITag subelemTag = subelemList[i];
				// A slice that still matches the translatable sub pattern is written as raw
				// markup; any other slice is written as escaped text.
				if (Regex.Match(mrkSubContent.Substring(childrenList[i - 1], childrenList[i] - childrenList[i - 1]), translatableSub, RegexOptions.ExplicitCapture).Success)
				{
					mmqlabelwriterbuffer.WriteRaw(mrkSubContent.Substring(childrenList[i - 1], childrenList[i] - childrenList[i - 1]));
				}
				else
				{
					mmqlabelwriterbuffer.WriteString(mrkSubContent.Substring(childrenList[i - 1], childrenList[i] - childrenList[i - 1]));
				}
				WriteSimpleITag(subelemList[i], 0, mmqlabelwriterbuffer);
				// A sub that is not self-closing gets its translation, then its footer, then an
				// explicit end element.
				if (subelemTag.Type != ExITagType.OpenClose)
				{
					mmqlabelwriterbuffer.WriteString(transAttrValueList[i]);
					if (footerContentList[i].Length != 0)
					{
						mmqlabelwriterbuffer.WriteRaw(footerContentList[i]);
					}
					mmqlabelwriterbuffer.WriteFullEndElement(subelemTag.Name);
				}
			}
			if (Regex.Match(mrkSubContent.Substring(childrenList[childrenList.Count - 1]), translatableSub, RegexOptions.ExplicitCapture).Success)
			{
				mmqlabelwriterbuffer.WriteRaw(mrkSubContent.Substring(childrenList[childrenList.Count - 1]));
			}
			else
			{
				mmqlabelwriterbuffer.WriteString(mrkSubContent.Substring(childrenList[childrenList.Count - 1]));
			}
			mmqlabelwriterbuffer.WriteFullEndElement(iTag.Name);
			// Only marker subs advance the shared counter, so later tags in the same segment take
			// the translatable attribute segments that follow.
			mmqSubsProcessedInSegment += subsInTagWithSubs;
			return;
		}
		case "mrk":
			if (configuration.PreserveUninterpretedMrkTags)
			{
				WriteSimpleITag(iTag, 0, mmqlabelwriterbuffer);
			}
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Walks forward from segidx, counting translatable attribute segments until the offset is
	/// reached. It then steps back one place to return the index of the offset-th such segment. For
	/// example, with offset 1 and sc[segidx] translatable, the walk stops at segidx + 1 and returns
	/// segidx. Running past the end of sc without reaching the count throws an exception.
	/// </summary>
	private int getTranslatableAttributeSegmentIdxWithOffset(int segidx, int translatableAttSegmentOffset)
	{
		int subsIdx = 0;
		while (subsIdx < translatableAttSegmentOffset && segidx < sc.Count)
		{
			if (!sc[segidx].IsTranslatableAttributeSegment)
			{
				segidx++;
				continue;
			}
			segidx++;
			subsIdx++;
		}
		if (subsIdx == translatableAttSegmentOffset)
		{
			segidx--;
		}
		if (segidx == sc.Count)
		{
			throw new Exception("This should not happen.");
		}
		return segidx;
	}

	/// <summary>
	/// Writes the fragment into a memory stream using the StreamWriter's default UTF-8 encoding,
	/// then rewinds the stream so the reader starts at the first character. Callers call Read once
	/// and check the result themselves.
	/// </summary>
	private RentaZoXmlReader createRentaZoXmlReaderFromContent(string content)
	{
		MemoryStream stream = new MemoryStream();
		StreamWriter writer = new StreamWriter(stream);
		writer.Write(content);
		writer.Flush();
		stream.Position = 0L;
		RentaZoXmlReader subContentReader = new RentaZoXmlReader(new StreamReader(stream), null, false);
		return subContentReader;
	}

	/// <summary>
	/// Rebuilds the attribute text by inserting the PartID of each part except the last at that
	/// part's position. It goes from the last part to the first so that each insertion leaves the
	/// earlier positions unchanged. The last PartID has the form "xxPREFIX|SUFFIX": SUFFIX is
	/// appended, and PREFIX, without its first two characters, is prepended.
	/// </summary>
	private string GetTransAttValue(ExSegment s)
	{
		if (!s.IsTranslatableAttributeSegment)
		{
			throw new Exception("This should be called only on translatable attribute segments");
		}
		string sourceResult = s.Text;
		for (int i = s.SegmentParts.Length - 2; i >= 0; i--)
		{
			sourceResult = sourceResult.Insert(((ExTag)s.SegmentParts[i]).pos, s.SegmentParts[i].PartID);
		}
		string startNum = s.SegmentParts[s.SegmentParts.Length - 1].PartID;
		sourceResult += startNum.Substring(startNum.IndexOf('|') + 1);
		startNum = startNum.Remove(startNum.IndexOf('|'));
		sourceResult = startNum.Substring(2) + sourceResult;
		return sourceResult;
	}

	/// <summary>
	/// A Close tag writes only a named end element. Other tags write a start element with the
	/// attributes from startattribute onward. An OpenClose tag is ended at once, while an Open tag
	/// stays open until a later Close tag ends it.
	/// </summary>
	private void WriteSimpleITag(ExITag tag, int startattribute, CloseTagValidatingXmlTextWriter mmqlabelwriterbuffer)
	{
		if (tag.Type == ExITagType.Close)
		{
			mmqlabelwriterbuffer.WriteFullEndElement(tag.Name);
			return;
		}
		mmqlabelwriterbuffer.SetDefaultNameSpaceListValues();
		mmqlabelwriterbuffer.WriteStartElement(tag.Name);
		for (int i = startattribute; i < tag.Attributes.Length; i++)
		{
			mmqlabelwriterbuffer.WriteAttributeString(tag.Attributes[i].Name, tag.Attributes[i].Value);
		}
		if (tag.Type == ExITagType.OpenClose)
		{
			mmqlabelwriterbuffer.WriteEndElement(tag.Name);
		}
	}

	/// <summary>
	/// Skips the inline tags from tagId up to the next entry, which is read as a segment part. It
	/// compares that part's PartID and each label in the row after letters are trimmed from both
	/// ends. The first matching index goes to lastLabelIdx; if none matches, lastLabelIdx is set to
	/// -1.
	/// </summary>
	internal static bool ActualTagBelongsToId(LabelMrkUsageList labelsInRow, ExSegmentCollection sc, int segId, int tagId, ref int lastLabelIdx)
	{
		while (sc[segId].Tags[tagId] as ExITag != null)
		{
			tagId++;
		}
		string sourceLabel = clearLabel((sc[segId].Tags[tagId] as ExSegmentPart).PartID);
		for (int i = 0; i < labelsInRow.Count; i++)
		{
			string label = labelsInRow.GetLabelOfMrkUsage(i);
			string labelClean = clearLabel(label);
			if (sourceLabel == labelClean)
			{
				lastLabelIdx = i;
				return true;
			}
		}
		lastLabelIdx = -1;
		return false;
	}

	/// <summary>
	/// Moves to the next tag in the current segment, or to tag 0 of the next segment. While moving,
	/// it skips segments whose last tag's PartID contains "-1", but never goes beyond the last
	/// segment. It returns false only when the position is already the last tag of the last
	/// segment.
	/// </summary>
	public static bool FindNextTagId(ExSegmentCollection segCollection, ref int segId, ref int tagId)
	{
		if (tagId < segCollection[segId].Tags.Count - 1)
		{
			tagId++;
		}
		else if (segId < segCollection.Count - 1)
		{
			segId++;
			tagId = 0;
			while (segId < segCollection.Count - 1 && (segCollection[segId].Tags[segCollection[segId].Tags.Count - 1] as ExSegmentPart).PartID.Contains("-1"))
			{
				segId++;
			}
		}
		else
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Removes letters from both ends and keeps the rest, so "a12b" becomes "12".
	/// </summary>
	private static string clearLabel(string l)
	{
		while (char.IsLetter(l[l.Length - 1]))
		{
			l = l.Remove(l.Length - 1);
		}
		while (char.IsLetter(l[0]))
		{
			l = l.Remove(0, 1);
		}
		return l;
	}

	public override void CleanupAfterException()
	{
		// Each resource is closed in its own try block, so one failure does not stop the remaining
		// closes. Any exceptions raised here are discarded.
		try
		{
			bufferReader.Close();
		}
		catch
		{
		}
		try
		{
			bufferXml.Close();
		}
		catch
		{
		}
		try
		{
			bufferStream.Close();
		}
		catch
		{
		}
		try
		{
			orig.Close();
		}
		catch
		{
		}
		try
		{
			mrd.Close();
		}
		catch
		{
		}
		try
		{
			spaceStack.XmlReader.Close();
		}
		catch
		{
		}
		if (tmpFolderPath != null)
		{
			try
			{
				base.FileSystem.Directory.Delete(tmpFolderPath, recursive: true);
			}
			catch
			{
			}
		}
	}

	public override string ToString()
	{
		return "XLIFF Filter";
	}

	public override DocumentConverterConfigurationBase Configuration
	{
		get
		{
			return configuration;
		}
		set
		{
			// A configuration of any other type is stored as null.
			configuration = value as XLIFFConverterConfiguration;
		}
	}

	public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null,string[] additionalFileNames = null)
	{
		return new XLIFFConverterConfiguration();
	}

	public List<ImportTask> ExamineFile(ImportTask importTask, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
	{
		BilingualXliffImporter bilingualXliffImporter = new BilingualXliffImporter(importTask, progress);
		// This result is returned only when it is non-null and every task in it is in the XLIFF
		// bilingual format. An empty list also passes the All test and is returned.
		List<ImportTask> importTask2 = bilingualXliffImporter.ExamineFile(importTask, progress, converterCreatorFactoryMethod);
		if (importTask2 != null && importTask2.All(x => x.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.XLIFF))
		{
			return importTask2;
		}
		TryGetLanguagesFromFile(importTask.ImportOptions.OriginalPath, out var sourceLang, out var targetLang);
		WorldServerAggregateSkeletonInfo.CreateAndSaveAggregateSkeletonInfo(importTask);
		// The XliffDoc, WPML and XLIFF 2 checks run only when no import metadata is set. A file
		// that has metadata goes straight to XLIFF 1 handling.
		if (importTask.ImportOptions.ImportMetaData == null || importTask.ImportOptions.ImportMetaData.Type == MetaDataType.None)
		{
			if (XliffDocCheck(importTask.ImportOptions.OriginalPath))
			{
				importTask.ImportOptions.SetImportConfigAndMetaData(DocumentConverterFactoryProvider.Instance.GetConverterByFilterName("RentaZo.DocConverters.XliffDoc.XliffDocConverter").GetDefaultConfiguration(), new ImportMetaData(MetaDataType.None), true);
				importTask.DetectedSourceLanguage = sourceLang;
				importTask.DetectedTargetLanguages = [targetLang];
				return [importTask];
			}
			if (checkWPMLBasedOnToolName(importTask.ImportOptions.OriginalPath) || checkWPMLBasedOnPhases(importTask.ImportOptions.OriginalPath))
			{
				importTask.ImportOptions.SetImportConfigAndMetaData(DocumentConverterFactoryProvider.Instance.GetConverterByFilterName("RentaZo.DocConverters.WPMLXLIFF.WPMLXLIFFConverter").GetDefaultConfiguration(), new ImportMetaData(MetaDataType.None), true);
				importTask.DetectedSourceLanguage = sourceLang;
				importTask.DetectedTargetLanguages = [targetLang];
				return [importTask];
			}
			using (FileSystemStream fileStream = base.FileSystem.File.OpenRead(importTask.ImportOptions.OriginalPath))
			using (XmlTextReader xmlReader = new XmlTextReader(new StreamReader(fileStream)))
			{
				// With the resolver set to null, the reader fetches no external DTDs or entities
				// while it scans for the xliff element.
				xmlReader.XmlResolver = null;
				do
				{
					xmlReader.Read();
				}
				while (!xmlReader.EOF && xmlReader.LocalName != "xliff");
				// Reaching EOF means no xliff element was found, and the file is handled as XLIFF
				// 1.
				// The XLIFF 2 filter takes the file when it stands beside the program; without it the file stays with this
				// filter, whose reading gives its own error for it.
				IDocumentConverter xliff2Converter = !xmlReader.EOF && CheckIfXliff2(xmlReader) ? DocumentConverterFactoryProvider.Instance.GetConverterByFilterName("RentaZo.DocConverters.XLIFF2.XLIFF2Converter") : null;
				if (xliff2Converter != null)
				{
					importTask.ImportOptions.SetImportConfigAndMetaData(xliff2Converter.GetDefaultConfiguration(), new ImportMetaData(MetaDataType.None), true);
					SetDefaultTargetLanguagesForXliff2Configuration(importTask, xmlReader);
					return [importTask];
				}
			}
		}
		// Without requested target codes, the task is returned unchanged, and the detected
		// languages are not set.
		if (importTask.ImportOptions.TargetLangCodes == null)
		{
			return new List<ImportTask> { importTask };
		}
		SetDefaultTargetLanguagesForXliff1Configuration(importTask);
		if (sourceLang != null)
		{
			importTask.DetectedSourceLanguage = sourceLang;
		}
		if (targetLang != null)
		{
			importTask.DetectedTargetLanguages = [targetLang];
		}
		return [importTask];
	}

	/// <summary>
	/// Reads the namespace from the default xmlns attribute, or else from the declaration of the
	/// element's own prefix. The value counts as XLIFF 2 when it starts with the version 2
	/// namespace and ends in a digit: "urn:oasis:names:tc:xliff:document:2.0" passes, and "...:2."
	/// does not.
	/// </summary>
	internal static bool CheckIfXliff2(XmlTextReader reader)
	{
		string xmlnsAttribute = reader.GetAttribute("xmlns");
		string xmlnsHeader = "xmlns:" + reader.Prefix;
		if (xmlnsAttribute == null && reader.GetAttribute(xmlnsHeader) != null)
		{
			xmlnsAttribute = reader.GetAttribute(xmlnsHeader);
		}
		return xmlnsAttribute != null && xmlnsAttribute.StartsWith("urn:oasis:names:tc:xliff:document:2.") && char.IsDigit(xmlnsAttribute[xmlnsAttribute.Length - 1]);
	}

	private void SetDefaultTargetLanguagesForXliff2Configuration(ImportTask importTask, XmlTextReader reader)
	{
		string sourceLang = reader.GetAttribute("srcLang");
		string targetLang = reader.GetAttribute("trgLang");
		// Target languages are narrowed only when both srcLang and trgLang are present, but each
		// detected language is recorded on its own.
		if (sourceLang != null && targetLang != null)
		{
			List<string> possibleTargetLanguages = getPossibleTargetLanguages(importTask.SourceLangCode, importTask.ImportOptions.PossibleTargetLangs, sourceLang, targetLang);
			importTask.ImportOptions.SetTargetLanguages(importTask.ImportOptions.PossibleTargetLangs, possibleTargetLanguages);
		}
		if (sourceLang != null)
		{
			importTask.DetectedSourceLanguage = sourceLang;
		}
		if (targetLang != null)
		{
			importTask.DetectedTargetLanguages = [targetLang];
		}
	}

	/// <summary>
	/// Returns an empty list when the file's source does not match the task's source. A file code
	/// that cannot be converted matches when the task source's two-letter form starts with it plus
	/// "-", for example "en" and "en-US"; a converted code must share its major language. Likewise,
	/// an unconverted target code keeps the candidates with that two-letter prefix, and a converted
	/// one keeps the candidates sharing its major language.
	/// </summary>
	private static List<string> getPossibleTargetLanguages(string sourceLangCode, System.Collections.ObjectModel.ReadOnlyCollection<string> possibleTargetLangs, string sourceL, string targetL)
	{
		string sourceFileMajor = Language.GetMajorLang(sourceLangCode);
		string sourceLangOfFile = LanguageData.GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(sourceL);
		string targetLangOfFile = LanguageData.GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(targetL);
		string sourceLangCodeToISO2 = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(sourceLangCode);
		if (sourceLangOfFile == null && !sourceLangCodeToISO2.StartsWith(sourceL + "-"))
		{
			return new List<string>();
		}
		if (sourceLangOfFile != null && Language.GetMajorLang(sourceLangOfFile) != sourceFileMajor)
		{
			return new List<string>();
		}
		if (targetLangOfFile == null)
		{
			var possibleTargetLangList = new List<string>();
			foreach (string possibleLang in possibleTargetLangs)
			{
				string possibleLangIso2 = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(possibleLang);
				if (possibleLangIso2.StartsWith(targetL + "-"))
				{
					possibleTargetLangList.Add(possibleLang);
				}
			}
			return possibleTargetLangList;
		}
		var targetLangList = new List<string>();
		string targetFileMajor = Language.GetMajorLang(targetLangOfFile);
		foreach (string possibleLang in possibleTargetLangs)
		{
			if (Language.GetMajorLang(possibleLang) == targetFileMajor)
			{
				targetLangList.Add(possibleLang);
			}
		}
		return targetLangList;
	}

	private void SetDefaultTargetLanguagesForXliff1Configuration(ImportTask importTask)
	{
		// This has no effect unless the import configuration is an XLIFF converter configuration.
		if (importTask.ImportOptions.ImportConfig is XLIFFConverterConfiguration xliffConverterConfiguration)
		{
			LanguageImportOptions langOption = xliffConverterConfiguration.LanguageImportOption;
			// Starts from the requested targets that are also possible targets. Then it removes
			// each target whose minimum language match in the file is greater than the configured
			// language import option. A code that appears twice in TargetLangCodes makes
			// Dictionary.Add throw.
			var targLangs = importTask.ImportOptions.PossibleTargetLangs.Intersect(importTask.ImportOptions.TargetLangCodes).ToList();
			var xliffInfo = new XLIFFInformation(importTask.ImportOptions.OriginalPath);
			var rates = new Dictionary<string, LanguageImportOptions>();
			string sourceLangOfFile = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(importTask.SourceLangCode);
			foreach (string targetLangOfTask in importTask.ImportOptions.TargetLangCodes)
			{
				LanguageImportOptions minimumLanguageMatchForFiles = xliffInfo.GetMinimumLanguageMatchForFiles(sourceLangOfFile, LanguageData.GetIsoCode2LetterFromIsoCode3Letter(targetLangOfTask), xliffInfo.XliffFlavor);
				rates.Add(targetLangOfTask, minimumLanguageMatchForFiles);
			}
			foreach (var rate in rates)
			{
				if (rate.Value > langOption)
				{
					targLangs.Remove(rate.Key);
				}
			}
			importTask.ImportOptions.SetTargetLanguages(importTask.ImportOptions.PossibleTargetLangs, targLangs);
		}
	}
}
