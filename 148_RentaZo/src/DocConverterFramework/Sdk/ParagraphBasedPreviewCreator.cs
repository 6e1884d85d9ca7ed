/*
 * Builds the paragraph-based HTML preview. Each section's text is replaced with placeholder
 * keywords, one per part label, plus numbered inline-comment wrappers around inline tags when tag
 * preview is on. The supplied delegate renders these dummy sections to a temporary HTML file,
 * which is then rewritten line by line. In that pass the inline-comment runs are removed and their
 * HTML is collected per tag key, and the placeholders become label spans. The collected tag HTML
 * is saved as a table in the preview directory when tag preview is enabled. ApplyLabelMapping
 * later renumbers the label spans of an existing preview using a LabelTransformationDictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class ParagraphBasedPreviewCreatorConfig
	{
		public bool ITagPreviewEnabled { get; private set; }
		public string DummyKeywordStarter { get; private set; }
		public char NumberEndChar { get; private set; }
		public string InlineCommentStarter { get; private set; }
		public string InlineCommentEnder { get; private set; }

		public ParagraphBasedPreviewCreatorConfig(bool createITagPreview, 
			string dummyKeywordStarter = "#p_a_r_a_g#", char numberEndChar = '#',
			string inlineCommentStarter = "#i_n_l_i_n_e__s_t_a_r_t_e_r", string inlineCommentEnder = "#i_n_l_i_n_e__e_n_d_e_r#")
		{
			// The end character closes the digit run after the keyword and comment starters, so a
			// digit could not be told apart from the number.
			if (char.IsDigit(numberEndChar))
				throw new ArgumentOutOfRangeException("numberEndChar can not be digit!");
			
			this.ITagPreviewEnabled = createITagPreview;
			this.DummyKeywordStarter = dummyKeywordStarter;
			this.NumberEndChar = numberEndChar;
			this.InlineCommentStarter = inlineCommentStarter;
			this.InlineCommentEnder = inlineCommentEnder;
		}
	}

	public class ParagraphBasedPreviewCreator
	{
		/// <summary>
		/// Spans are written as &lt;span data-labIdx="7"&gt;LAB7&lt;/span&gt;;
		/// ApplyLabelMappingToLine parses the same pieces back.
		/// </summary>
		internal const string LabelSpanStarter = "<span data-labIdx=\"";
		internal const string LabelSpanMiddle = "\">LAB";
		internal const string LabelSpanMiddleWithoutQuote = ">LAB";
		internal const string LabelSpanEnder = "</span>";

		private readonly ParagraphBasedPreviewCreatorConfig config;
		
		private const string PreviewTempFileName = "doc.html";
		public const string PreviewFileName = "doc.htmlp"; //Preview file name
		private CreateHTMLDocumentDelegate htmlCreator;
		private readonly IFileSystem fileSystem;

		public delegate void CreateHTMLDocumentDelegate
		(
			ParagraphBasedImportOptions pbio, 
			ParagraphBasedImportResult importResult, 
			List<TranslatableSection> sections,
			string outputFilePath
		);

		public ParagraphBasedPreviewCreator(ParagraphBasedPreviewCreatorConfig newConfig, CreateHTMLDocumentDelegate newHTMLCreator)
		{
			fileSystem = DocConverterFileSystem.Default;
			if (newConfig == null)
				throw new ArgumentNullException("newConfig");
			if (newHTMLCreator == null)
				throw new ArgumentNullException("newHTMLCreator");

			this.htmlCreator = newHTMLCreator;
			this.config = newConfig;
		}

		public void CreatePreviewFile(ParagraphBasedImportOptions pbio, ParagraphBasedImportResult importResult)
		{
			if (pbio.CreatePreview)
			{
				string htmlTempPath;
				using (TempPathHelper.GetTempFileForScope(out htmlTempPath))
				{
					List<string> iTagKeys;
					// iTagKeys is filled in the order inline tags are met, and that index is the
					// number written after each comment starter, which CollectAndRemoveITags later
					// looks up.
					List<TranslatableSection> dummySections = CreateDummySections(importResult.Sections, out iTagKeys);
					string tempFilePath;
					using (TempPathHelper.GetTempFileForScope(out tempFilePath))
					{
						this.htmlCreator(pbio, importResult, dummySections, tempFilePath);
						List<ITagPreviewInfo> iTagPreviewInfoList;
						TranslatePreviewFile(tempFilePath, Path.Combine(pbio.PreviewStorageDir, PreviewFileName), iTagKeys, out iTagPreviewInfoList);
						if (config.ITagPreviewEnabled)
							MemoQITagReplacementHelper.SaveITagConversationTable(pbio.PreviewStorageDir, iTagPreviewInfoList);
					}
				}
				// Set only when the whole pipeline returns without an exception; with
				// CreatePreview off the state is left as it was.
				importResult.PreviewSucceeded = PreviewState.Succeeded;
			}
		}

		public List<TranslatableSection> CreateDummySections(List<TranslatableSection> originalSections, out List<string> iTagKeys)
		{
			var DummySections = new List<TranslatableSection>();
			iTagKeys = new List<string>();
			foreach (TranslatableSection workingSection in originalSections)
			{
				SectionText DummySectionText = createDummySectionText(workingSection.MetaList, workingSection.Source, iTagKeys);
				var DummySection = new TranslatableSection(workingSection.Source, DummySectionText, workingSection.SegmentationMode, workingSection.SplitJoinMode, true);
				foreach (var meta in workingSection.MetaList)
				{
					var newMeta = DummySection.CreateNewMeta();
					copyMetaForExport(meta, newMeta);
				}
				DummySections.Add(DummySection);
			}
			return DummySections;
		}
		/// <summary>
		/// The result holds structural tags, inline-tag comment wrappers and one keyword per part.
		/// Plain characters are collected only to know whether any text has been seen and are not
		/// written out. metaIndex and partLabelIndex walk the part labels of metaList in order, one
		/// per placeholder.
		/// </summary>
		private SectionText createDummySectionText(List<SectionMeta> metaList, SectionText sourceSection, List<string> iTagKeys)
		{
			var dummySectionText = new SectionText();
			var dummySectionTargetText = new SectionText();
			int metaIndex = 0;
			int partLabelIndex = 0;
			foreach (SectionChar workingSectionChar in sourceSection.Chars)
			{
				if (workingSectionChar.IsStructuralTag)
				{ // Check existing dummy section text and save ( #starter #num# ) in the end of line.
					// The collected text is never cleared: once text was seen, every later structural
					// tag adds a placeholder, so an empty part between two tags still takes its own
					// part label (a section has one label per part, structural tags plus one).
					if (dummySectionTargetText.Chars.Any())
						updateDummySectionText(metaList, dummySectionText, ref metaIndex, ref partLabelIndex);
						
					dummySectionText.Chars.Add(workingSectionChar);
				}
				else if (workingSectionChar.ITag != null)
				{
					if (config.ITagPreviewEnabled)
					{
						dummySectionText.AppendString(config.InlineCommentStarter);
						dummySectionText.AppendString(iTagKeys.Count.ToString() + config.NumberEndChar);
						dummySectionText.AppendITag(workingSectionChar.ITag);
						dummySectionText.AppendString(config.InlineCommentEnder);
						iTagKeys.Add(SectionTag.GetPreviewKeyForSectionTag(workingSectionChar.ITag));
					}
				}
				else
				{
					dummySectionTargetText.Chars.Add(workingSectionChar);
				}
			}
			// The last placeholder is added unconditionally, so the final part always takes a part
			// label. metaList must supply at least as many part labels as placeholders, or the
			// indexing in updateDummySectionText goes out of range.
			updateDummySectionText(metaList, dummySectionText, ref metaIndex, ref partLabelIndex);
			return dummySectionText;
		}

		private void updateDummySectionText(List<SectionMeta> metaList, SectionText dummySectionTargetText, ref int metaIndex, ref int partLabelIndex)
		{
			// Example with the default config, metas with PartLabels [3,4] and [5]: the first call
			// writes #p_a_r_a_g#3# and moves to index 1. The second writes …4#; index 2 exceeds
			// the count, so it resets to 0 on meta 1. The third writes …5# and leaves metaIndex at
			// 2, past the list.
			int currentPartLabel = metaList[metaIndex].PartLabels[partLabelIndex];
			string replacement = config.DummyKeywordStarter + currentPartLabel + config.NumberEndChar;
			foreach (char replacementChar in replacement)
			{
				dummySectionTargetText.Chars.Add(SectionChar.CreateChar(replacementChar));
			}
			partLabelIndex++;
			// The loop also skips metas that have no part labels.
			while (metaIndex < metaList.Count && partLabelIndex >= metaList[metaIndex].PartLabels.Count)
			{
				partLabelIndex = 0;
				metaIndex++;
			}
		}

		internal void TranslatePreviewFile(string inputHTMLFile, string outputHTMLFile, List<string> iTagKeys, out List<ITagPreviewInfo> iTagPreviewInfoList)
		{
			var iTagPreviewMap = new Dictionary<string, string>();
			using (FileSystemStream inputStream = fileSystem.File.OpenRead(inputHTMLFile))
			using (StreamReader reader = new StreamReader(inputStream))
			using (FileSystemStream outputStream = fileSystem.File.Create(outputHTMLFile))
			using (StreamWriter writer = new StreamWriter(outputStream))
			{
				// One state object for the whole file lets an inline comment opened on one line
				// close on a later one.
				var state = new ITagCollectorState();
				// Every line is read, processed and written until the end of the stream.
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					// ReadLine strips the line break, so it is restored; a comment spanning lines
					// then keeps its break in the collected tag HTML.
					line = line + Environment.NewLine;
					line = this.CollectAndRemoveITags(line, iTagKeys, iTagPreviewMap, state);
					line = this.ReplaceDummyKeywords(line);
					writer.Write(line);
				}
			}

			iTagPreviewInfoList = new List<ITagPreviewInfo>();
			foreach (var pair in iTagPreviewMap)
			{
				iTagPreviewInfoList.Add(new ITagPreviewInfo(pair.Key, pair.Value));
			}
		}
		/// <summary>
		/// Alternates between looking for a comment starter and its ender. Text outside comments
		/// goes to the output. After a starter, the digits up to NumberEndChar index iTagKeys.
		/// Everything up to the ender, possibly over several calls, is the tag's rendered HTML; it
		/// is dropped from the output and recorded. Example with defaults:
		/// "a#i_n_l_i_n_e__s_t_a_r_t_e_r2#&lt;b&gt;#i_n_l_i_n_e__e_n_d_e_r#c" returns "ac" and
		/// offers "&lt;b&gt;" for iTagKeys[2].
		/// </summary>
		public string CollectAndRemoveITags(string input, List<string> iTagKeys, Dictionary<string, string> iTagPreviewMap, ITagCollectorState state)
		{
			var output = new StringBuilder();
			int startPos = 0;
			while (startPos < input.Length)
			{
				if (state.InComment)
				{
					int endPos = input.IndexOf(config.InlineCommentEnder, startPos);
					if (endPos < 0)
					{
						state.TextCommenetedOut += input.Substring(startPos);
						startPos = input.Length;
					}
					else
					{
						string iTag = state.TextCommenetedOut + input.Substring(startPos, endPos - startPos);
						extendITagPreviewMap(iTagPreviewMap, iTagKeys[state.CommentID], iTag);
						state.CommentID = -1;
						state.TextCommenetedOut = "";
						state.InComment = false;
						startPos = endPos + config.InlineCommentEnder.Length;
					}
				}
				else
				{
					int commentStartPos = input.IndexOf(config.InlineCommentStarter, startPos);
					if (commentStartPos < 0)
					{
						output.Append(input.Substring(startPos));
						startPos = input.Length;
					}
					else
					{
						output.Append(input.Substring(startPos, commentStartPos - startPos));
						int idPos = commentStartPos + config.InlineCommentStarter.Length;
						int idEndPos = input.IndexOf(config.NumberEndChar, idPos);
						// The id must end on the same line as its starter.
						if (idEndPos < 0)
							throw new ApplicationException("ITag comment id not found!");

						state.InComment = true;
						// int.Parse throws if the text between the starter and the end character
						// is not a number.
						state.CommentID = int.Parse(input.Substring(idPos, idEndPos - idPos));
						state.TextCommenetedOut = "";
						startPos = idEndPos + 1;
					}
				}
			}
			return output.ToString();
		}
		private void extendITagPreviewMap(Dictionary<string, string> iTagPreviewMap, string iTagKey, string iTagHTML)
		{
			// Empty renderings are ignored. For a key met more than once the shortest HTML wins,
			// e.g. a 12-character rendering replaces a stored 20-character one, not the reverse.
			if (iTagHTML.Length > 0)
			{
				string currentITagHTML;
				if (iTagPreviewMap.TryGetValue(iTagKey, out currentITagHTML))
				{
					if (iTagHTML.Length < currentITagHTML.Length)
						iTagPreviewMap[iTagKey] = iTagHTML;
				}
				else
				{
					iTagPreviewMap.Add(iTagKey, iTagHTML);
				}
			}
		}
		/// <summary>
		/// Turns each keyword, digits, end-character run into a label span. Example with defaults:
		/// "x#p_a_r_a_g#7#y" gives "x&lt;span data-labIdx="7"&gt;LAB7&lt;/span&gt;y". A keyword
		/// followed directly by the end character yields nothing.
		/// </summary>
		public string ReplaceDummyKeywords(string input)
		{
			StringBuilder sb = new StringBuilder();
			int startPos = 0;
			int foundPos = input.IndexOf(config.DummyKeywordStarter, startPos);
			
			while (foundPos != -1)
			{
				// get the content before the starter and the first number
				if (foundPos > startPos)
				{
					// add the part before the keyword
					sb.Append(input.Substring(startPos, foundPos - startPos));
				}
				int starterPos = foundPos;
				startPos = foundPos + config.DummyKeywordStarter.Length;
				foundPos = input.IndexOf(config.NumberEndChar, startPos);
				// If the end character is missing, the rest of the line is kept as it is.
				if (foundPos < 0)
				{
					startPos = starterPos;
					break;
				}
				if (foundPos > startPos)
				{
					// int.Parse throws if the text between the keyword and the end character is
					// not a number.
					int key = int.Parse(input.Substring(startPos, foundPos - startPos));
					sb.Append(LabelSpanStarter + key + LabelSpanMiddle + key + LabelSpanEnder);
				}
				startPos = foundPos + 1;
				if (startPos < input.Length)
				{
					foundPos = input.IndexOf(config.DummyKeywordStarter, startPos);
				}
				else
				{
					foundPos = -1;  // there is no more
				}
			}
			// any content left?
			if (startPos < input.Length)
			{
				sb.Append(input.Substring(startPos));
			}

			return sb.ToString();
		}
		/// <summary>
		/// Attributes with a Set flag are copied only when set, so unset values keep the new meta's
		/// defaults. Comments are rebuilt as new Comment objects from each entry's fields.
		/// PartLabels are copied last, giving the dummy section the labels its placeholders used.
		/// </summary>
		private static void copyMetaForExport(SectionMeta originalMeta, SectionMeta newMeta)
		{
			if (originalMeta.CommentSet)
			{
				foreach (CommentEntry currentComment in originalMeta.AllComments)
					newMeta.AddComment(new Comment(currentComment.Text, currentComment.CreatorUser, currentComment.CreationTime, currentComment.Category, currentComment.Origin, currentComment.AppliesTo));
			}

			if (originalMeta.ContextSet)
				newMeta.Context = originalMeta.Context;

			newMeta.ChangedBy = originalMeta.ChangedBy;

			foreach (EmbeddedSegmentMatch currentEmbeddedMatch in originalMeta.EmbeddedSegmentMatches)
				newMeta.EmbeddedSegmentMatches.Add(currentEmbeddedMatch);

			foreach (SegmentCheckInfo currentEmbeddedWarning in originalMeta.EmbeddedWarnings)
				newMeta.EmbeddedWarnings.Add(currentEmbeddedWarning);

			if (originalMeta.StartingWsSet)
			{
				newMeta.StartingWs = originalMeta.StartingWs;
				newMeta.StartingWsCount = originalMeta.StartingWsCount;
			}

			if (originalMeta.EndingWsSet)
			{
				newMeta.EndingWs = originalMeta.EndingWs;
				newMeta.EndingWsCount = originalMeta.EndingWsCount;
			}

			newMeta.IsExportTime = originalMeta.IsExportTime;

			if (originalMeta.InsertedMatchSet)
				newMeta.InsertedMatch = originalMeta.InsertedMatch;

			newMeta.LastModified = originalMeta.LastModified;

			if (originalMeta.MaxLengthSet)
				newMeta.MaxLength = originalMeta.MaxLength;

			newMeta.AddSourceHighlights(originalMeta.SourceHighlights);
			newMeta.AddTargetHighlights(originalMeta.TargetHighlights);

			if (originalMeta.TranslationStateSet)
				newMeta.TranslationState = originalMeta.TranslationState;

			if (originalMeta.LockedSet)
				newMeta.Locked = originalMeta.Locked;

			foreach (int currentPartLabel in originalMeta.PartLabels)
				newMeta.PartLabels.Add(currentPartLabel);
		}

		/// <summary>
		/// Does nothing when the file does not exist. Rewritten lines go to a temporary file that
		/// is then copied over the original, so the input is never read and written at once.
		/// </summary>
		public static void ApplyLabelMapping(string htmlFilePath, LabelTransformationDictionary labelMapping)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;

			if (!fileSystem.File.Exists(htmlFilePath))
				return;
			string htmlTempPath;
			using (TempPathHelper.GetTempFileForScope(out htmlTempPath))
			{
				using (FileSystemStream inputStream = fileSystem.FileStream.New(htmlFilePath, FileMode.Open))
				using (StreamReader reader = new StreamReader(inputStream))
				using (FileSystemStream outputStream = fileSystem.FileStream.New(htmlTempPath, FileMode.Create))
				using (StreamWriter writer = new StreamWriter(outputStream))
				{
					string line = reader.ReadLine();
					while (line != null)
					{
						line = ApplyLabelMappingToLine(line, labelMapping);
						writer.WriteLine(line);
						line = reader.ReadLine();
					}
				}
				fileSystem.File.Copy(htmlTempPath, htmlFilePath, overwrite: true);
			}
		}

		/// <summary>
		/// This method replaces the label numbers in the preview according to the label mapping.
		/// </summary>
		internal static string ApplyLabelMappingToLine(string input, LabelTransformationDictionary labelMapping)
		{
			StringBuilder sb = new StringBuilder();
			int startPos = 0;
			// The loop increment runs after startPos has been set to the position of </span>, so
			// adding LabelSpanEnder.Length moves past that closing tag.
			for (; startPos < input.Length; startPos += LabelSpanEnder.Length)
			{
				int foundPos = input.IndexOf(LabelSpanStarter, startPos);
				if (foundPos == -1)
				{
					break;
				}
				sb.Append(input.Substring(startPos, foundPos - startPos));
				int labStart = foundPos + LabelSpanStarter.Length;

				// endAttr is the attribute value's length. A quote right after the starter, or
				// none on the line (IndexOf -1 gives a negative value), throws.
				int endAttr = input.IndexOf('"', labStart) - labStart;
				if (endAttr <= 0)
				{
					throw new ApplicationException("The attribute should end in the same line where it started.");
				}
				int labEnd = input.IndexOf(LabelSpanMiddleWithoutQuote, labStart);
				if (labEnd == -1)
				{
					throw new ApplicationException("Text \">LAB\" is expected after: \"<span data-labIdx=\"\"!");
				}
				// mmm is the text from the closing quote up to >LAB, normally just the quote, and
				// is written back unchanged. Example: with 7 mapped to 2, <span
				// data-labIdx="7">LAB7</span> becomes the same span with 2 in both places.
				string mmm = input.Substring(labStart + endAttr, labEnd - labStart - endAttr);

				int oldLab = int.Parse(input.Substring(labStart, endAttr));
				int newLab;
				// Labels missing from the mapping keep their number.
				if (labelMapping.IsOldLabelMapped(oldLab))
				{
					newLab = labelMapping.GetNewLabel(oldLab);
				}
				else
				{
					newLab = oldLab;
				}
				sb.Append(LabelSpanStarter + newLab.ToString() + mmm + LabelSpanMiddleWithoutQuote + newLab.ToString() + LabelSpanEnder);

				// The old number between >LAB and </span> is skipped, since the new one was
				// written above.
				startPos = input.IndexOf(LabelSpanEnder, labEnd);
				if (startPos == -1)
				{
					throw new ApplicationException("Text \"</span>\" is expected after: \">LAB\"!");
				}
			}
			if (startPos < input.Length)
			{
				sb.Append(input.Substring(startPos));
			}
			return sb.ToString();
		}
		/// <summary>
		/// Carries an open inline comment across calls: whether one is open, its index into the tag
		/// keys, and the HTML gathered so far.
		/// </summary>
		public class ITagCollectorState
		{
			public bool InComment = false;
			public string TextCommenetedOut = "";
			public int CommentID = -1;
		}
	}
}
