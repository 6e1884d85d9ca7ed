/*
 * Runs an import by reading a character-based document converter one character at a time and
 * building translation rows from that stream. Escape sequences switch formatting flags, insert
 * inline tags, open and close change-tracking ranges, and end segment parts or sections; all other
 * characters go into the current ContentSection. When a section ends, finishSection splits it into
 * spans with the segment matcher and the boundary adjuster, and createSegmentFromSpan turns each
 * span into a row whose segment parts get labels. After the stream ends, the converter may
 * post-process the rows, and CorrectLabelsAndExternalPreviewInfo then renumbers the labels;
 * labels, config and preview files are saved to the task's storage folder. The constructor
 * configures the converter before ImportDocument runs, and segmentPartCount keeps counting across
 * all sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.TranslationEnvironment;
using RentaZo.Languages;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework
{
    public class CharacterBasedConvertController : ConvertControllerBase
	{
		//import options

		private Sdk.ICharacterBasedConverter documentConverter;
		private Sdk.DocumentConverterConfigurationBase configuration;
		public readonly Sdk.ImportTask ImportTask;
		private IProgressContext progressListener;
		private ISegmentMatcher segmentMatcher;
		/// <summary>
		/// Running number of segment parts created during the import, shared by all sections. Each
		/// new value is mapped as the old label of the current new label, so it is never reset
		/// between sections.
		/// </summary>
		private int segmentPartCount;

		public override Sdk.IDocumentConverter DocumentConverter => documentConverter;

		public bool CreatePreview { get; private set; }

		public override ISegmentMatcher SegmentMatcher => segmentMatcher;

		/// <summary>
		/// Throws when the factory's converter does not implement ICharacterBasedConverter, because
		/// the as-cast then yields null. Otherwise it copies import options, configuration,
		/// language pair, working location and progress reporting onto the converter before any
		/// import runs.
		/// </summary>
		public CharacterBasedConvertController(Sdk.ImportTask importTask, ISegmentMatcher segmentMatcher, IProgressContext progressListener, Sdk.ConverterPool converterPool = null)
        {
			this.segmentMatcher = segmentMatcher;
			ImportTask = importTask;
			configuration = importTask.ImportOptions.ImportConfig;
			documentConverter = DocumentConverterFactory.GetConverterForConfiguration(importTask.ImportOptions.ImportConfig, converterPool) as Sdk.ICharacterBasedConverter;
			if (documentConverter != null)
			{
				documentConverter.CreatePreview = importTask.ImportOptions.CreatePreview;
			}
			if (documentConverter == null)
			{
				throw new Exception(RentaZoResourceManager.Instance.GetString("DocConverterFramework.ConvertController.ConverterNotFound.Text"));
			}
			this.progressListener = progressListener;
			this.segmentMatcher = segmentMatcher;

			documentConverter.CanEmitBreakingWS= importTask.ImportOptions.CanEmitBreakingWS;
			documentConverter.Configuration = configuration;
			importTask.FilterName = configuration.ConverterName;
			documentConverter.SetProgressListener(progressListener);

			// Fixed default target code, used only when the options list no target language;
			// otherwise the first listed target is used.
			string targetLangCodeToSetInDocConverter = "hun";
			if (importTask.ImportOptions.TargetLangCodes != null && importTask.ImportOptions.TargetLangCodes.Count > 0)
			{
				targetLangCodeToSetInDocConverter = importTask.ImportOptions.TargetLangCodes[0];
			}
			documentConverter.LanguagePair = new LanguagePair(importTask.SourceLangCode,targetLangCodeToSetInDocConverter );

			documentConverter.WorkingDirectory = ImportTask.StorageFolder;
			// The preview folder path is later built from WorkingDirectory, WorkingFileName and
			// ".preview", so these two values decide where ImportDocument looks for preview
			// output.
			documentConverter.WorkingFileName = "doc";
			documentConverter.OnProgressChanged += handleProgressChange;
		}

		/// <summary>
		/// Runs only for a task whose status is NotStarted. A ProcessingCancelledException sets the
		/// Cancelled status, and any other exception sets Error and stores it in ImportError; in
		/// both cases the converter is asked to clean up.
		/// </summary>
		public override void ImportDocument()
		{
			if (ImportTask.Status != Sdk.ImportTask.ImportStatus.NotStarted)
			{
				return;
			}
			bool isBilingRtf = false;
			bool bilingMetadataLoaded = false;

			try
			{
				// An escape character starts a two-character sequence, and the character after it
				// selects the action. An escape followed by a second escape stands for one literal
				// escape character.
				const char escapeChar = '\uE033';
				const char endOfDocument = '\0';
				const char segmentPartBreak = '\uE020';
				const char sectionBreak = '\uE021';
				const char noSegmentSectionStart = '\uE022';
				const char boldStart = '\uE000';
				const char boldEnd = '\uE001';
				const char italicStart = '\uE002';
				const char italicEnd = '\uE003';
				const char underlineStart = '\uE004';
				const char underlineEnd = '\uE005';
				const char superscriptStart = '\uE036';
				const char superscriptEnd = '\uE037';
				const char subscriptStart = '\uE038';
				const char subscriptEnd = '\uE039';
				const char rtlStart = '\uE034';
				const char rtlEnd = '\uE035';
				const char inlineTagOpen = '\uE010';
				const char inlineTagClose = '\uE011';
				const char inlineTagSingle = '\uE012';
				const char sourceTextStart = '\uE030';
				const char sourceTextEnd = '\uE031';
				const char changeTrackStart = '\uE040';
				const char changeTrackStop = '\uE041';

				// Label 1 is the first open new label; createSegmentFromSpan adds more labels as
				// segment parts use them, and RemoveLastNewLabelIfNotUsed drops the last one after
				// the stream ends.
				Sdk.LabelTransformationDictionary labelTransformationDictionary = new Sdk.LabelTransformationDictionary();
				labelTransformationDictionary.AddNewLabel(1);

				// Starts with empty preview info; preview ids are added per label as segment parts
				// are created.
				ImportTask.ExternalPreviewInfo = new ExternalPreviewInfo(null, null);

				ContentSection section = new ContentSection();

				bool inNoSegmentText = false;
				bool isBold = false;
				bool isItalic = false;
				bool isUnderline = false;
				bool isRtl = false;
				bool isSuperscript = false;
				bool isSubscript = false;
				List<Sdk.ExChangeTrackInfo> tcInfos = new List<Sdk.ExChangeTrackInfo>();
				// Passed to finishSection, which hands it to the segment matcher, so source-text
				// and non-source-text markers can change how later sections are split.
				bool isSource = true;

				documentConverter.OpenDocument(ImportTask.ImportOptions.OriginalPath, ImportTask);
				if (documentConverter.Cancelled)
				{
					documentConverter.Cancel();
					return;
				}

				bool end = false;
				while (!end)
				{
					char c = documentConverter.GetNextChar();
					// Cancellation is checked after opening the document and after every character
					// read.
					if (documentConverter.Cancelled)
					{
						documentConverter.Cancel();
						return;
					}
					if (c == escapeChar)
					{
						c = documentConverter.GetNextChar();
						switch (c)
						{
							// Closes the current section as ordinary text. The text that follows,
							// up to the next section break, becomes one span that is not
							// segmented.
							case noSegmentSectionStart:
								finishSection(section, inNoSegmentText, labelTransformationDictionary, isSource, isBilingRtf, tcInfos);
								section = new ContentSection();
								ImportTask.TransformInlineTagTranslatableArributes();
								inNoSegmentText = true;
								break;
							case segmentPartBreak:
								// The break records the current RTL state, which
								// GetSegmentFromBuilder later reads back for the structural tag of
								// that part.
								section.AddSegmentPartBreak(isRtl);
								break;
							// Both cases add a final part break and close the section, but only
							// the escaped end-of-document code stops the loop. An unescaped null
							// character is stored as an ordinary character.
							case endOfDocument:
							case sectionBreak:
								section.AddSegmentPartBreak(isRtl);
								finishSection(section, inNoSegmentText, labelTransformationDictionary, isSource, isBilingRtf, tcInfos);
								section = new ContentSection();
								ImportTask.TransformInlineTagTranslatableArributes();
								inNoSegmentText = false;
								if (c == endOfDocument)
								{
									end = true;
								}
								break;
							case boldStart:
								isBold = true;
								break;
							case boldEnd:
								isBold = false;
								break;
							case italicStart:
								isItalic = true;
								break;
							case italicEnd:
								isItalic = false;
								break;
							case underlineStart:
								isUnderline = true;
								break;
							case underlineEnd:
								isUnderline = false;
								break;
							case superscriptStart:
								isSuperscript = true;
								break;
							case superscriptEnd:
								isSuperscript = false;
								break;
							case subscriptStart:
								isSubscript = true;
								break;
							case subscriptEnd:
								isSubscript = false;
								break;
							case rtlStart:
								isRtl = true;
								break;
							case rtlEnd:
								isRtl = false;
								break;
							case inlineTagOpen:
							case inlineTagClose:
							case inlineTagSingle:
								{
									// The escape code sets only the tag type. The converter fills
									// in the name and attributes, and the tag is then stored with
									// the current formatting flags.
									Sdk.ExITag exTag = new Sdk.ExITag();
									switch (c)
									{
										case inlineTagOpen:
											exTag.Type = Sdk.ExITagType.Open;
											break;
										case inlineTagSingle:
											exTag.Type = Sdk.ExITagType.OpenClose;
											break;
										case inlineTagClose:
											exTag.Type = Sdk.ExITagType.Close;
											break;
									}
									exTag = documentConverter.FillTag(exTag);
									InlineTag myInlineTag = GetUpgragedITagForm(exTag);
									section.AddInlineTag(myInlineTag, isBold, isItalic, isUnderline, isRtl, isSuperscript, isSubscript);
								}
								break;
							case sourceTextStart:
								isSource = true;
								break;
							case sourceTextEnd:
								isSource = false;
								break;
							case changeTrackStart:
								{
									// Start is the current section length, and Length -1 marks the
									// entry as still open. The entry is inserted at the front, so
									// a stop closes the most recently opened entry that is still
									// open. Example: open A at 5, open B at 10, stop at 12 gives B
									// a length of 2 and leaves A open.
									Sdk.ExChangeTrackInfo tc = new Sdk.ExChangeTrackInfo();
									tc = documentConverter.FillChangeTrackInfo(tc);
									tc.Start = section.Length;
									tc.Length = -1;
									tcInfos.Insert(0, tc);
								}
								break;
							case changeTrackStop:
								for (int j = 0; j < tcInfos.Count; j++)
								{
									if (tcInfos[j].Length == -1)
									{
										tcInfos[j].Length = section.Length - tcInfos[j].Start;
										break;
									}
								}
								break;
							// An escaped escape character is added as text.
							case escapeChar:
								section.AddCharacter(c, isBold, isItalic, isUnderline, isRtl, isSuperscript, isSubscript);
								break;
							default:
								// Any other code after an escape aborts the import; the general
								// catch records this as an Error status.
								throw new Exception("ConvertConrolerEscapeChar used in a wrong way.");
						}
						continue;
					}
					// The bilingual check compares the configured converter name with one fixed
					// name, and it runs once, at the first plain character.
					if (!bilingMetadataLoaded)
					{
						isBilingRtf = (((Sdk.IDocumentConverter)documentConverter).Configuration.ConverterName == "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter");
						bilingMetadataLoaded = true;
					}
					section.AddCharacter(c, isBold, isItalic, isUnderline, isRtl, isSuperscript, isSubscript);
				}
				labelTransformationDictionary.RemoveLastNewLabelIfNotUsed();
				documentConverter.ImportFinished();

				// A null PreviewCreationFailed counts as success; any other value marks the
				// preview as failed and logs a warning.
				ImportTask.PreviewStatus =	documentConverter.PreviewCreationFailed == null ? Sdk.ImportTask.PreviewCreationStatus.Successful	: Sdk.ImportTask.PreviewCreationStatus.Failed;
				if (ImportTask.PreviewStatus == Sdk.ImportTask.PreviewCreationStatus.Failed)
				{
					progressListener?.LogWarningLocalized(ExceptionMessageSources.ServerSide, "Import.CreatePreviewFailed", new object[0]);
					Sdk.Logger.WriteWarning("Preview creation failed.");
				}
				// Filters that are part of a chain skip saving doc.config and building the tag
				// definition.
				if (!ImportTask.ImportOptions.IsPartOfChainFilter)
				{
					saveConfigFileForExport(((Sdk.IDocumentConverter)documentConverter).Configuration);

					Sdk.TagDefinitionConverter tagDefinitionConverter = new Sdk.TagDefinitionConverter(((Sdk.IDocumentConverter)documentConverter).Configuration);
					ImportTask.TagDefinition = tagDefinitionConverter.GetTagDefinition();
				}

				// The rows are taken out of the task so the converter can change them. Only when
				// PostProcessSegmentCollections returns true is the task content replaced and are
				// the labels renumbered.
				List<TranslationRowImpl> rows = ImportTask.Content.Rows.Select<Sdk.ImportResultRow, TranslationRowImpl>((Sdk.ImportResultRow r) => r.TranslationRow).ToList();
				Sdk.EmbeddedMatchCollection embeddedMatchCollection = new Sdk.EmbeddedMatchCollection();
				if (documentConverter.PostProcessSegmentCollections(rows, embeddedMatchCollection, labelTransformationDictionary, ImportTask.ExternalPreviewInfo))
				{
					Sdk.LabelTransformationDictionary postProcessedLabelTranslationDictionary = new Sdk.LabelTransformationDictionary();
					documentConverter.PostProcessLabelTransformDictionary(labelTransformationDictionary, rows, postProcessedLabelTranslationDictionary);
					labelTransformationDictionary = postProcessedLabelTranslationDictionary;
					// Renumbering comes after the converter's own label post-processing, so the
					// final ids are consecutive over the rows as they are after post-processing.
					labelTransformationDictionary = CorrectLabelsAndExternalPreviewInfo(rows, labelTransformationDictionary);
					ImportTask.Content.Clear();
					ImportTask.Content.Add(rows);
					foreach (Sdk.ImportResultRow r in ImportTask.Content.Rows)
					{
						// Embedded matches are attached again by row ID, because the content was
						// rebuilt from the post-processed rows.
						r.EmbeddedSegmentMatches = embeddedMatchCollection.GetRegisteredMatches(r.TranslationRow.Meta.RowID);
					}
				}
				// The converter is told about the final label mapping before that mapping is saved
				// as LabConversionTable.dat in the storage folder.
				documentConverter.AnnounceLabelMappingChange(labelTransformationDictionary);
				labelTransformationDictionary.Save(ImportTask.StorageFolder, "LabConversionTable.dat");

				//serialize the SegmentableRangeBoundaryInformation separately.
				labelTransformationDictionary.SegmentableRangeBoundaryInformation.Save(ImportTask.StorageFolder);

				if (documentConverter.ExternalPreviewInfoBaseUrl != null)
				{
					ImportTask.ExternalPreviewInfo.DocumentData["WebPreviewBaseUrl"] = documentConverter.ExternalPreviewInfoBaseUrl;
				}

				// The converter writes its preview files here. They are converted to the final
				// label mapping, copied to the task's preview folder, and the working folder is
				// then deleted.
				string previewFolder = documentConverter.WorkingDirectory + "\\" + documentConverter.WorkingFileName + ".preview";
				if (((Sdk.IDocumentConverter)documentConverter).FileSystem.Directory.Exists(previewFolder))
				{
					Sdk.PreviewConverter.ConvertPreviewFiles(previewFolder, labelTransformationDictionary);
					IOHelper.CopyContentOfFolder(previewFolder, ImportTask.PreviewStorageFolder);
					IOHelper.DeleteDirectoryRetry(previewFolder);
				}

				// The task is marked Successful only after every step above has finished without
				// an exception.
				ImportTask.Status = Sdk.ImportTask.ImportStatus.Successful;
				ImportTask.Content.FilterLevelVersionRequirements = documentConverter.MinRequiredVersion;
			}
			catch (ProcessingCancelledException)
			{
				// Cancellation through an exception ends in the Cancelled status, unlike the early
				// returns in the read loop, which leave the status unchanged.
				ImportTask.Status = Sdk.ImportTask.ImportStatus.Cancelled;
				if (documentConverter != null) {
						documentConverter.CleanupAfterException();
					}
			}
			catch (Exception e)
			{
				ImportTask.Status = Sdk.ImportTask.ImportStatus.Error;
				ImportTask.ImportError = e;
				if (documentConverter != null)
				{
					documentConverter.CleanupAfterException();
				}
			}

			// Runs outside the try block, after a failed import too, so a whitespace violation
			// thrown here reaches the caller instead of being stored as ImportError.
			if (!isBilingRtf && !documentConverter.CanEmmitStartingAndEndingWS)
			{
				CheckWSCorrectness();
			}
		}

		private void saveConfigFileForExport(Sdk.DocumentConverterConfigurationBase configToSave)
        {
			// Prunes the result of Clone() and stores it in binary form as doc.config in the
			// storage folder.
			var newConfig = configToSave.Clone();
			newConfig.PruneAfterImport();

			Sdk.BinarySerializationHelper.SerializeBinary(newConfig, Path.Combine(ImportTask.StorageFolder, "doc.config"));
		}

		/// <summary>
		/// Each row's source and target text must not begin or end with a structural tag or with a
		/// non-marker whitespace character. Its starting and ending whitespace strings may hold
		/// only whitespace or bidi marks, and no markers.
		/// </summary>
		private void CheckWSCorrectness()
		{
			foreach (Sdk.ImportResultRow row in ImportTask.Content.Rows)
			{
				checkSegmentWSCorrectness(row.TranslationRow.Source.Text);
				checkSegmentWSCorrectness(row.TranslationRow.Target.Text);
				checkWSCorrectness(row.TranslationRow.Meta.StartingWhitespaces);
				checkWSCorrectness(row.TranslationRow.Meta.EndingWhitespaces);
			}
		}

		private void checkSegmentWSCorrectness(SegmentText segmentText)
		{
			// Empty text passes without any check.
			if (segmentText.Length>0)
			{
				FormattedChar first = segmentText[CharIndex.Zero];
				if (first.IsStructuralTag)
				{
					throw new Exception("no ws and segpart at segment start please");
				}
				if (!first.IsMarker && CharType.IsWhiteSpace(first.CharValue))
				{
					throw new Exception("no ws and segpart at segment start please");
				}
				FormattedChar last = segmentText[(CharIndex)segmentText.Length - 1];
				if (last.IsStructuralTag)
				{
					throw new Exception("no ws and segpart at segment end please");
				}
				if (!last.IsMarker && CharType.IsWhiteSpace(last.CharValue))
				{
					throw new Exception("no ws and segpart at segment end please");
				}

			}

		}

		private void checkWSCorrectness(FormattedString formattedString)
		{
			foreach (FormattedChar fc in formattedString)
			{
				if (fc.IsMarker)
				{
					throw new Exception("no marker in wstext please");
				}
				if (!CharType.IsWhiteSpace(fc.CharValue) &&
						!IsBidiMarker(fc.CharValue))
				{
					throw new Exception("no nonws char in wstext please");
				}
			}
		}

		/// <summary>
		/// Accepts only U+200E and U+200F, which are allowed inside the whitespace strings.
		/// </summary>
		private bool IsBidiMarker(char c)
		{
			if (c == '\u200e' /*LeftToRigthMarker*/ ||
					c == '\u200f' /*RightToLeftMarker*/)
				return true;
			return false;
		}

		/// <summary>
		/// In this method we issue new label id's for all new labels of all rows. This way the label id's will be consecutive for all
		/// labels, and they will be suitable for text extraction on the preview renderer side. 
		/// </summary>
		private Sdk.LabelTransformationDictionary CorrectLabelsAndExternalPreviewInfo(List<TranslationRowImpl> rows, Sdk.LabelTransformationDictionary labelTransformationDictionary)
		{
			// labelDisplacement is the new label given to the current row's first label. It
			// advances by one only when a row's old first label is greater than the previous row's
			// old last label; a row that shares its first label with the previous row's last label
			// keeps the same new label. Example: old ranges [3..4], [4..6], [9..9] become [1..2],
			// [2..4], [5..5].
			int labelDisplacement = 0;
			int lastRowsFirstLabelIndex = 0;

			Sdk.LabelTransformationDictionary newLabelTransformationDictionary = new Sdk.LabelTransformationDictionary();
			ExternalPreviewInfo oldExternalPreviewInfo = ImportTask.ExternalPreviewInfo;
			// Document-level data is kept, while preview ids are rebuilt under the new label
			// numbers.
			ExternalPreviewInfo newExternalPreviewInfo = new ExternalPreviewInfo(oldExternalPreviewInfo.DocumentData, null);

			// Maps each old label to its new label. It checks that an old label shared by two rows
			// gets the same new label both times, and it is used to translate the segmentable
			// ranges.
			Dictionary<int, int> originalLabelToLabel = new Dictionary<int, int>();

			for (int i = 0; i < rows.Count; i++)
			{
				if (rows[i].Meta.FirstStructuralTagLabel >= 0)
				{
					if (rows[i].Meta.FirstStructuralTagLabel > lastRowsFirstLabelIndex)
					{
						labelDisplacement++;
					}
					lastRowsFirstLabelIndex = rows[i].Meta.LastStructuralTagLabel;

					RowMeta oldMeta = rows[i].Meta;
					TranslationRowImpl newRow = new TranslationRowImpl(rows[i].Source, rows[i].Target,
						new RowMeta(
							oldMeta.RowID,
							oldMeta.ContextId,
							oldMeta.StructuralPosition,
							oldMeta.StartingWhitespaces,
							oldMeta.EndingWhitespaces,
							labelDisplacement,
							labelDisplacement + oldMeta.LastStructuralTagLabel - oldMeta.FirstStructuralTagLabel
						),
						rows[i].__Decoration
					);
					rows[i] = newRow;

					for (int j = 0; j <= oldMeta.LastStructuralTagLabel - oldMeta.FirstStructuralTagLabel; j++)
					{
						//we need to do the same operation for all the labels incide the structure tag range, that we do on the structure tag label itself.
						newLabelTransformationDictionary.AddNewLabel(labelDisplacement + j);
						foreach (int oldLabelId in labelTransformationDictionary.GetOldLabelsSorted(oldMeta.FirstStructuralTagLabel + j))
						{
							newLabelTransformationDictionary.MapOldLabel(labelDisplacement + j, oldLabelId);
						}
						newExternalPreviewInfo.AddExternalPreviewId(labelDisplacement + j, oldExternalPreviewInfo.GetExternalPreviewId(oldMeta.FirstStructuralTagLabel + j));
						if (originalLabelToLabel.ContainsKey(oldMeta.FirstStructuralTagLabel + j))
						{
							if (originalLabelToLabel[oldMeta.FirstStructuralTagLabel + j] != labelDisplacement + j)
							{
								throw new Exception("Label mapping is not consistent.");
							}
						}
						else
						{
							originalLabelToLabel.Add(oldMeta.FirstStructuralTagLabel + j, labelDisplacement + j);
						}
					}
					// rows[i] now holds the new row, so the next row is placed relative to this
					// row's new last label.
					labelDisplacement = rows[i].Meta.LastStructuralTagLabel;
				}
			}

			// A range is carried over only when all of its labels were mapped, and it is then
			// translated through originalLabelToLabel. A range with no mapped labels is dropped,
			// and a range that is only partly mapped throws.
			for (int i = 0; i < labelTransformationDictionary.SegmentableRangeBoundaryInformation.RangeCount; i++)
			{
				Sdk.SegmentableRangeBoundaryInformation.RangeInformation range = labelTransformationDictionary.SegmentableRangeBoundaryInformation.GetSortedRange(i);
				bool allLabelsAdded = true;
				bool oneLabelAdded = false;
				for (int l = range.StartingLabel; l <= range.EndingLabel; l++)
				{
					if (!originalLabelToLabel.ContainsKey(l))
					{
						allLabelsAdded = false;
					}
					else
					{
						oneLabelAdded = true;
					}
				}

				if (oneLabelAdded && !allLabelsAdded)
				{
					throw new Exception("This situation is not handled in the range mapping");
				}

				if (oneLabelAdded)
				{
					if (allLabelsAdded)
					{
						newLabelTransformationDictionary.SegmentableRangeBoundaryInformation.AddRange(originalLabelToLabel[range.StartingLabel], originalLabelToLabel[range.EndingLabel]);
					}
				}
			}

			ImportTask.ExternalPreviewInfo = newExternalPreviewInfo;

			return newLabelTransformationDictionary;
		}

		/// <summary>
		/// Converts the converter's tag to an InlineTag, mapping OpenClose to Empty. Attributes
		/// whose TextHolderSegment is 0 are registered with the task as translatable;
		/// ImportDocument then calls TransformInlineTagTranslatableArributes each time a section is
		/// closed.
		/// </summary>
		private InlineTag GetUpgragedITagForm(Sdk.ExITag itag)
		{
			InlineTagTypes tg;
			switch (itag.Type)
			{
				case Sdk.ExITagType.Open:
					tg = InlineTagTypes.Open;
					break;
				case Sdk.ExITagType.Close:
					tg = InlineTagTypes.Close;
					break;
				case Sdk.ExITagType.OpenClose:
					tg = InlineTagTypes.Empty;
					break;
				default:
					// Any tag type other than the three that ImportDocument sets is rejected.
					throw new ArgumentOutOfRangeException();
			}
			AttrValPair[] atts = new AttrValPair[itag.Attributes.Length];
			for (int i = 0; i < itag.Attributes.Length; i++)
			{
				atts[i] = new AttrValPair(itag.Attributes[i].Name, itag.Attributes[i].Value, false);
				if (itag.Attributes[i].TextHolderSegment == 0)
				{
					ImportTask.AddTranslatableAttibute(atts[i]);
				}
			}
			InlineTag gi = new InlineTag(tg, itag.Name, atts);
			return gi;
		}

		private void finishSection(ContentSection section, bool inNoSegmentText, Sdk.LabelTransformationDictionary labelTransformationDictionary, bool source, bool isBilingRtf, List<Sdk.ExChangeTrackInfo> tcInfos)
        {
			// A section without importable content is skipped and is not marked Finished.
			if (!section.ContainsImportableContent) return;
			// Open change-tracking entries are turned into ranges on the section before it is
			// split into rows.
			closeChangeTrackInfo(section, tcInfos);
			if (section.IsOnlyWhiteSpace)
			{
                // A section that holds only whitespace is reported to the converter as part number
                // 0 covering its full length, and it creates no row.
                documentConverter.HandleSegmentPartCreated(0, section.TextWithInlineTags.Length, 0);
			}
			else
			{
				List<SegmentSpan> segmentSpans = new List<SegmentSpan>();
				if(inNoSegmentText)
				{
					if(section.Length != 0)
					{
						segmentSpans.Add(new SegmentSpan{StartPosition = 0, Length = section.Length});
					}
				}
				else
				{
					// The spans follow one another in the section, but each span is processed from
					// position 0. This works because the content of each finished span is removed
					// from the section after its row is built.
					string[] splitString = SegmentTextWithInlineTags(section, source);
					if (splitString == null)
					{
						// A null result from the boundary adjuster stops the import through the
						// Error path.
						throw new ApplicationException("Segmentation rules removed.");
					}

					int accumulatedOffset = 0;
					foreach (string str in splitString)
					{
						if (str.Length != 0)
						{
							segmentSpans.Add(new SegmentSpan{StartPosition = accumulatedOffset, Length = str.Length});
							accumulatedOffset += str.Length;
						}
					}
				}

				int rowsCountBeforeCreatingNewSegments = ImportTask.Content.Rows.Count;

				foreach (SegmentSpan segmentSpan in segmentSpans)
				{
					createSegmentFromSpan(section, segmentSpan, labelTransformationDictionary, isBilingRtf, documentConverter.TrimStartingAndEndingWs);
					//we remove the already created table row from the the section.
					section.RemoveContent(IntRange.CreateFromStartLength(0, segmentSpan.Length));
				}

				// When rows were created, the label range from the first new row's first label to
				// the last new row's last label is recorded as one segmentable range.
				if (ImportTask.Content.Rows.Count > rowsCountBeforeCreatingNewSegments)
				{
					int startLabel = ImportTask.Content.Rows[rowsCountBeforeCreatingNewSegments].TranslationRow.Meta.FirstStructuralTagLabel;
					int endLabel = ImportTask.Content.Rows.Last().TranslationRow.Meta.LastStructuralTagLabel;
					labelTransformationDictionary.SegmentableRangeBoundaryInformation.AddRange(startLabel, endLabel);
				}
			}
			section.Finished = true;
		}

		/// <summary>
		/// Walks the entries from the back. An entry that started before the current section length
		/// becomes an insertion or deletion range, with an open entry extended to the section end,
		/// and it is then removed. An entry that starts exactly at the end has no content yet, so
		/// it is kept with Start set to 0 for the next section. Example: with length 20, an open
		/// entry at 15 becomes a range of length 5, and one at 20 is carried over.
		/// </summary>
		private void closeChangeTrackInfo(ContentSection section, List<Sdk.ExChangeTrackInfo> tcInfos)
		{
			for (int i = tcInfos.Count - 1; i >= 0; i--)
			{
				if (tcInfos[i].Start != section.Length)
				{
					int length = tcInfos[i].Length == -1 ? (section.Length - tcInfos[i].Start) : tcInfos[i].Length;
					Sdk.ChangeTrackSection cts = new Sdk.ChangeTrackSection(new CharIndex(tcInfos[i].Start), length, tcInfos[i].Author, tcInfos[i].TimeStamp);
					if (tcInfos[i].IsDeletion)
						section.AddChangeTrackDeletionRange(cts);
					else
						section.AddChangeTrackInsertionRange(cts);
					tcInfos.RemoveAt(i);
				}
				else
				{
					tcInfos[i].Start = 0;
				}
			}
		}

		private string[] SegmentTextWithInlineTags(ContentSection section, bool source)
        {
			// The matcher works on the section's plain text. The adjuster maps its split positions
			// to substrings of the text that includes inline tags, and it may return null.
			var splitPositions = segmentMatcher.GetSplitPositions(section.GetText(), source);

			SegmentBoundaryAdjuster segmentBoundaryAdjuster =new SegmentBoundaryAdjuster(section, splitPositions.ToArray(), progressListener);

            return segmentBoundaryAdjuster.Subsegments;
        }

		/// <summary>
		/// Walks positions 0 to segmentSpan.Length inclusive, building the row in segmentBuilder
		/// and removing parts that hold only whitespace from a copy of the section. At each part
		/// break, and at the end, the current part is closed and reported to the converter together
		/// with the section length still left after it. A part with content gets the next
		/// segmentPartCount, which is mapped to the current new label; when more non-whitespace
		/// content follows, a structural tag is appended.
		/// </summary>
		private void createSegmentFromSpan(ContentSection section, SegmentSpan segmentSpan, Sdk.LabelTransformationDictionary labelTransformationDictionary, bool isBilingRtf, bool trimWs)
		{
			SegmentBuilder segmentBuilder = new SegmentBuilder();
			ContentSection sectionHandledCopy = new ContentSection(section);
			int sectionHandledCopyLength = section.Length;
			int segmentPartLength = 0;
			Sdk.SegmentPartInfo segpartInfo = null;
			List<int> labels = new List<int>();
			// Starts with the label of the first part; each structural tag adds the label of the
			// next part. The first and last entries become the row's label range.
			labels.Add(labelTransformationDictionary.MaxNewLabel);
			List<int> lineBreakPositions = new List<int>();

			var trackChangeInfos = Sdk.TrackChangeHelper.CreateTrackChangeInfos(section.Insertions, section.Deletions);

			for (int i = 0; i <= segmentSpan.Length; i++)
			{
				var currentChangeTrackInfo = trackChangeInfos.ContainsKey((CharIndex)i) ? trackChangeInfos[(CharIndex)i] : null;

				bool splitHere = section.ContainsSegmentPartBeforePosition(i);
				// Only one line break per position
				if (splitHere && !lineBreakPositions.Contains(i) || i == segmentSpan.Length)
				{
					// Remember that we've already created a segmentpart out of this position
					if (splitHere)
						lineBreakPositions.Add(i);

					if (OnlyWhiteSpaceAtTheEnd(segmentBuilder, segmentPartLength) && !isBilingRtf)
					{
						// Treat it as plain whitespace up to this point, no segmentpart
						segpartInfo = documentConverter.HandleSegmentPartCreated(0, segmentPartLength, sectionHandledCopyLength);
						// Builder positions minus structural tags give positions in the section
						// copy, which has no structural tags. Example: builder length 12 with 1
						// structural tag and a part length of 3 removes copy positions 8 to 10.
						sectionHandledCopy.RemoveContent(IntRange.CreateFromStartLength(segmentBuilder.Length - segmentBuilder.StructuralTagCount - segmentPartLength, segmentPartLength));

						for (int j = 0; j < segmentPartLength; ++j)
						{
							segmentBuilder.RemoveAt(segmentBuilder.Length - 1);
						}

						// A new label is opened only at a real break and only when the current
						// label has been used, so a part that holds only whitespace does not waste
						// a label.
						if (section.ContainsSegmentPartBeforePosition(i) && labelTransformationDictionary.LastLabelAlreadyUsed)
						{
							labelTransformationDictionary.AddNewLabel(labelTransformationDictionary.MaxNewLabel + 1);
						}
					}
					else
					{
						// Create a segment based on the portion of text in the segment spanner.
						segpartInfo = documentConverter.HandleSegmentPartCreated(++this.segmentPartCount, segmentPartLength, sectionHandledCopyLength);
						labelTransformationDictionary.MapOldLabel(labelTransformationDictionary.MaxNewLabel, this.segmentPartCount);
						if (segpartInfo != null && !string.IsNullOrEmpty(segpartInfo.previewId))
						{
							ImportTask.ExternalPreviewInfo.AddExternalPreviewId(labelTransformationDictionary.MaxNewLabel, segpartInfo.previewId);
						}
						if (section.ContainsSegmentPartBeforePosition(i) && labelTransformationDictionary.LastLabelAlreadyUsed)
						{
							labelTransformationDictionary.AddNewLabel(labelTransformationDictionary.MaxNewLabel + 1);
						}
						// A structural tag is appended only when non-whitespace content follows
						// later in the span, so no row ends with an empty part.
						if (i < segmentSpan.Length && section.ContainsNonWsContentAfterPos(i, (segmentSpan.Length - 1)))
						{
							labels.Add(labelTransformationDictionary.MaxNewLabel);
							segmentBuilder.AppendStructuralTag(currentChangeTrackInfo);
						}
					}
					// Rewind the spanner position, we'll work on the same position again.
					if (i < segmentSpan.Length)
						i--;
					// And reset the length count for the new segment part.
					segmentPartLength = 0;
				}
                else if (i < segmentSpan.Length)
                {
					// Add the next character to the segment part being created.
					segmentPartLength++;
					// Counts down the section length left after the current position; it is
					// reported to the converter with each part.
					sectionHandledCopyLength--;

					// Each unit holds either a character or an inline tag; a unit with neither is
					// treated as an error.
					var contentUnitAtPosition = section.UnitAtPosition(i);
					if (contentUnitAtPosition.c.HasValue)
					{
						segmentBuilder.AppendChar(contentUnitAtPosition.c.Value, contentUnitAtPosition.b, contentUnitAtPosition.i, contentUnitAtPosition.u, contentUnitAtPosition.superscript, contentUnitAtPosition.subscript, currentChangeTrackInfo);
					}
					else if (contentUnitAtPosition.tag != null)
					{
						segmentBuilder.AppendInlineTag(contentUnitAtPosition.tag, contentUnitAtPosition.b, contentUnitAtPosition.i, contentUnitAtPosition.u, contentUnitAtPosition.superscript, contentUnitAtPosition.subscript, currentChangeTrackInfo);
					}
					else
					{
						throw new ApplicationException("This is not expected.");
					}
				}
			}

			// Only create a segment if there was actual plain text content in it.
			if (segmentBuilder.Length > 0)
			{
				// When trimming is on and the section is not bilingual, the leading and trailing
				// whitespace counts split the row into starting whitespace, content and ending
				// whitespace. Example: "  ab " gives 2 leading, 1 trailing and content "ab".
				int startingWsPos = 0;
				if (trimWs)
				{
					for (; !isBilingRtf && startingWsPos < segmentBuilder.Length; startingWsPos++)
					{
						if (!segmentBuilder.IsWhiteSpace(startingWsPos))
						{
							break;
						}
					}
				}
				int endingWsPos = 0;
				if (trimWs)
				{
					// The bound excludes characters already counted as leading whitespace. A row
					// of whitespace only, such as three spaces, gives 3 leading, 0 trailing and
					// empty content.
					for (; !isBilingRtf && endingWsPos < segmentBuilder.Length - startingWsPos; endingWsPos++)
					{
						if (!segmentBuilder.IsWhiteSpace(segmentBuilder.Length - endingWsPos - 1))
						{
							break;
						}
					}
				}

				segmentBuilder.BackPropFormatsToTags();
				bool isRtl = LanguageData.IsRTL(ImportTask.SourceLangCode);
				// The base RTL flag comes from the source language; rtl flags for each element are
				// added only for converters that provide them.
				Segment sourceSegment = GetSegmentFromBuilder(sectionHandledCopy, segmentBuilder, 0, startingWsPos, isRtl);
				Segment content = GetSegmentFromBuilder(sectionHandledCopy, segmentBuilder, startingWsPos, segmentBuilder.Length - startingWsPos - endingWsPos, isRtl);
				Segment endingWs = GetSegmentFromBuilder(sectionHandledCopy, segmentBuilder, segmentBuilder.Length - endingWsPos, endingWsPos, isRtl);


				SegmentBuilder segmentBuilder2 = new SegmentBuilder();
				// The target starts as an empty segment.
				Segment targetSegment = segmentBuilder2.ToSegment();
				RowMeta rowMeta = new RowMeta(Guid.NewGuid(), segpartInfo?.context, segpartInfo?.structuralcontext, sourceSegment.Text as FormattedString, endingWs.Text as FormattedString, (labels.Count > 0) ? labels[0] : (-1), (labels.Count > 0) ? labels[labels.Count - 1] : (-1));

				RowDecorationImpl rowDecorations = new RowDecorationImpl();

				if (segpartInfo != null && !string.IsNullOrEmpty(segpartInfo.comment))
				{
					// The comment's author text is a resource string keyed by the converter's
					// ToString() value, with the current UTC time as its timestamp.
					rowDecorations.AddComment(new Comment(segpartInfo.comment, RentaZoResourceManager.Instance.GetString("DocConverters." + documentConverter.ToString()), new TimeStamp(DateTime.Now.ToUniversalTime()), 0, CommentOrigin.SourceFile, CommentAppliesTo.Row));
				}

				if (segpartInfo != null && segpartInfo.maxLengthChars > 0)
				{
					rowDecorations.MaxLengthChars = segpartInfo.maxLengthChars;
				}
				TranslationRowImpl row = new TranslationRowImpl(content, targetSegment, rowMeta, rowDecorations);
				ImportTask.AddRow(row);
			}
		}

		/// <summary>
		/// Looks at the last segmentPartLength elements of the builder. Any inline tag or
		/// non-whitespace character returns false, and a structural tag or marker throws. A part of
		/// length 0 counts as whitespace only.
		/// </summary>
		private static bool OnlyWhiteSpaceAtTheEnd(SegmentBuilder sbSource, int segmentPartLength)
		{
			for (int i = 0; i < segmentPartLength; i++)
			{
				FormattedChar fc = sbSource.GetElementAt(sbSource.Length - 1 - i);
				if (fc.IsInlineTag)
				{
					return false;
				}
				if (fc.IsStructuralTag)
				{
					throw new Exception("There should not be a segpart in the given length since it is a segpart length.");
				}
				if (fc.IsMarker)
				{
					throw new Exception("This should be unreachable.");
				}
				if (!CharType.IsWhiteSpace(fc.CharValue))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Builds one RTL flag per builder element in the requested range. A structural tag takes
		/// the flag of its segment part, and any other element takes the flag of the matching
		/// section unit. sectionRtlPos follows the section position by skipping structural tags,
		/// which the section copy does not contain.
		/// </summary>
		private Segment GetSegmentFromBuilder(ContentSection section, SegmentBuilder sb, int start, int length, bool isRtl)
		{
            if (length == 0)
                return Segment.Empty;

			List<bool> rtlRangesList = new List<bool>();
			int sectionRtlPos = start - 1;
			for (int pos = 0; pos < start; pos++)
			{
				if (sb.GetElementAt(pos).IsStructuralTag) sectionRtlPos--; //needed because of the staggering due to the skipped segpart.
			}
			for (int pos = start; pos - start < length; pos++)
			{
				if (sb.GetElementAt(pos).IsStructuralTag)
				{
					// pos minus sectionRtlPos equals the one-based count of structural tags up to
					// and including this one. Example: in "ab|c" the tag at position 2 has
					// sectionRtlPos 1, so it reads segment part 1.
					rtlRangesList.Add(section.SegmentPart(pos - sectionRtlPos).Rtl);
					continue;
				}
				sectionRtlPos++;
				if (section.UnitAtPosition(sectionRtlPos).c != null)
				{
					if (!sb.GetElementAt(pos).IsMarker)
					{
						// Comparing the characters checks that the builder and the section copy
						// are still aligned, so that flags are not taken from the wrong positions.
						if (section.UnitAtPosition(sectionRtlPos).c != sb.GetElementAt(pos).CharValue)
						{
							throw new Exception("Rtl flag determination out of sync.");
						}
					}
				}
				rtlRangesList.Add(section.UnitAtPosition(sectionRtlPos).rtl);
			}

			// The flags are passed only when the converter says it provides RTL ranges explicitly;
			// otherwise ToSegment gets null.
			bool[] rtlRanges = documentConverter.ProvidesRtlRangesExplicitely ? rtlRangesList.ToArray() : null;

			Segment content = sb.ToSegment(start, length, isRtl, rtlRanges);
			return content;
		}

		//totalprogress,progress
		private void handleProgressChange(int maxProgress, int progress)
		{
			// Progress events are ignored when no listener was given.
			if (progressListener == null) return;
			progressListener.MaxProgress = maxProgress;
			progressListener.CurrentProgress = progress;
		}

		/// <summary>
		/// Offsets within the section's text that includes inline tags, built by finishSection for
		/// one row each.
		/// </summary>
		class SegmentSpan
		{
			public int StartPosition;
			public int Length;
		}
	}
}
