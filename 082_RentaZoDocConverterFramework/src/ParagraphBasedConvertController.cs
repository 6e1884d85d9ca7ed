using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.ParagraphBased;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;
using RowDecorations = RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.DocConverterFramework
{
	// This class controls Paragraph Based Converters'.
	// The converter has only one function, ImportDocument.
	internal class ParagraphBasedConvertController : ConvertControllerBase
	{
		public override IDocumentConverter DocumentConverter
		{
			get { return documentConverter; }
		}
		public override ISegmentMatcher SegmentMatcher
		{
			get { return segmentMatcher; }
		}

		internal const string LocationMemorizerFileName = "LocationMemorizer.dat";

		private IParagraphBasedConverter documentConverter;
		private ImportTask importTask;
		private ISegmentMatcher segmentMatcher;
		private IProgressContext progressListener;
		private ConverterPool converterPool;

		private List<string> newlines = new List<string> { "\n", "\r", "\r\n" };
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="importTask">An ImportTask instance as created by the caller.</param>
		public ParagraphBasedConvertController(ImportTask importTask, ISegmentMatcher segmentMatcher, IProgressContext progressListener, ConverterPool converterPool)
		{
			this.importTask = importTask;
			this.segmentMatcher = segmentMatcher;
			this.progressListener = progressListener;
			this.converterPool = converterPool;
			documentConverter = DocumentConverterFactory.GetConverterForConfiguration(importTask.ImportOptions.ImportConfig, converterPool) as IParagraphBasedConverter;
		}

		#region Import (Create Envelope)

		// Responsible for taking a document, converting it to a project-tm-row-sized data bank to be aggregated 
		// by the document aggregator into the final envelope. Does not directly handle Storing, Previewing, etc. 
		public override void ImportDocument()
		{
			try
			{
				IParagraphBasedConverter documentConverter = DocumentConverterFactory.GetConverterForConfiguration(importTask.ImportOptions.ImportConfig, converterPool) as IParagraphBasedConverter;

				importTask.FilterName = documentConverter.FilterName;

				string tmpFolder;
				using (TempPathHelper.GetTempFolderForScope(out tmpFolder))
				{
					doImportDocument(documentConverter, tmpFolder);
				}

				if (importTask.Status != ImportTask.ImportStatus.Cancelled)
				{
					importTask.Status = ImportTask.ImportStatus.Successful;
				}
			}
			catch (Exception ex)
			{
				importTask.Status = ImportTask.ImportStatus.Error;
				importTask.ImportError = ex;
			}
		}



		#endregion Import (Create Envelope)

		// import the document and store it in the envelope
		private void doImportDocument(IParagraphBasedConverter converter, string tmpFolder)
		{
			// create the previews:
			string tmpPrvFolder = Path.Combine(tmpFolder, "prv");

			// create the skeleton:
			string tmpSklFolder = Path.Combine(tmpFolder, "skl");

			converter.FileSystem.Directory.CreateDirectory(tmpSklFolder);
			converter.FileSystem.Directory.CreateDirectory(tmpPrvFolder);

			// import the document
			ParagraphBasedImportOptions ImportOpt = new ParagraphBasedImportOptions(importTask.ImportOptions.OriginalPath, importTask.ImportOptions.CreatePreview, progressListener, tmpSklFolder, tmpPrvFolder, importTask.CommonStorageFolder, !importTask.ImportOptions.CanEmitBreakingWS, importTask.SourceLangCode, importTask.ImportOptions.TargetLangCodes.ToArray(), importTask.ImportOptions.AllTargetLanguageCodesInEnvironment, importTask.ImportOptions.IsPartOfChainFilter, importTask.EmbeddedObjects, importTask.ImportOptions.ImportEmbeddedObjects);

			ParagraphBasedImportResult importResult = converter.ImportDocument(ImportOpt, importTask.ImportOptions.ImportConfig as ParagraphBasedConverterConfigBase);

			// do some basic validation of the results:
			importResult.Validate(ImportOpt.MustNotEmitBreakingWS);

			if (progressListener != null && progressListener.IsCancelled)
			{
				importTask.Status = ImportTask.ImportStatus.Cancelled;
				return;
			}

			// copy the files from tmp to target:
			string[] files = converter.FileSystem.Directory.GetFiles(tmpSklFolder, "*.*", SearchOption.AllDirectories);
			foreach (var file in files)
			{
				IOHelper.FileSetAttributesRetry(file, FileAttributes.Normal);
			}

			IOHelper.CopyContentOfFolder(tmpSklFolder, importTask.StorageFolder, false);

			if (importResult.PreviewCreationError != null)
			{
				Logger.WriteError("Preview creation failed.", importResult.PreviewCreationError);
			}

			switch (importResult.PreviewSucceeded)
			{
				case PreviewState.Succeeded:
					files = converter.FileSystem.Directory.GetFiles(tmpPrvFolder, "*.*", SearchOption.AllDirectories);
					foreach (string file in files)
					{
						IOHelper.FileSetAttributesRetry(file, FileAttributes.Normal);
					}
					IOHelper.CopyContentOfFolder(tmpPrvFolder, importTask.PreviewStorageFolder, false);
					break;

				case PreviewState.Failed:
					if (progressListener != null)
					{
						progressListener.LogWarningLocalized(ExceptionMessageSources.Filter, "Import.CreatePreviewFailed");
					}

					Logger.WriteWarning("Preview creation failed.");
					break;

				case PreviewState.NotSupported:
					break;

				default:
					throw new Exception("Preview State Not Recognised");
			}

			if (!importTask.ImportOptions.IsPartOfChainFilter)
			{
				using (Stream docConfigStream = converter.FileSystem.FileStream.New(Path.Combine(importTask.StorageFolder, "doc.config"), System.IO.FileMode.OpenOrCreate))
				{
					importResult.ConfigAfterImport.PruneAfterImport();
					importResult.ConfigAfterImport.SaveDataContent(docConfigStream);
				}
			}

			LabelTransformationDictionary normalizedLabels = new LabelTransformationDictionary();
			LabelTransformationDictionary oldLabels = new LabelTransformationDictionary();

			for (int i = 0; i < importResult.Sections.Count; i++)
			{
				TranslatableSection section = importResult.Sections[i];
				List<ImportResultRow> rows = splitIntoRows(section, normalizedLabels);
				importTask.Content.Add(rows);

				IEnumerable<int> newLabelsForSection = rows.SelectMany(x => Enumerable.Range(x.TranslationRow.Meta.FirstStructuralTagLabel, x.TranslationRow.Meta.LastStructuralTagLabel - x.TranslationRow.Meta.FirstStructuralTagLabel + 1)).Except(new int[] { -1 }).Distinct();

				oldLabels.MapOldLabels(i, newLabelsForSection);
			}

			normalizedLabels.Save(importTask.StorageFolder, "LabConversionTable.dat");
			oldLabels.Save(importTask.StorageFolder, LocationMemorizerFileName);
			normalizedLabels.SegmentableRangeBoundaryInformation.Save(importTask.StorageFolder);

			if (importResult.PreviewSucceeded == PreviewState.Succeeded)
			{
				ParagraphBasedPreviewCreator.ApplyLabelMapping(Path.Combine(importTask.PreviewStorageFolder, "doc.htmlp"), normalizedLabels);
			}

			importTask.TagDefinition = importResult.TagDefinition;
			importTask.ExternalPreviewInfo = ExternalPreviewInfoHelper.GetNormalizedExternalPreviewInfo(importResult.ExternalPreviewInfo, normalizedLabels);
			importTask.DocumentLevelComments = importResult.DocumentLevelComments;
			importTask.Content.SuggestedExportPath = importResult.SuggestedExportPath;
			importTask.Content.FilterLevelVersionRequirements = importResult.MinRequiredVersion;
		}

		/// <summary>
		/// Splits one translatable section into translation rows according to its segmentation
		/// mode. The rows are returned in order, and the rows made for translatable attributes
		/// always come after them. Source structural tag labels are renumbered into
		/// normalizedLabels as a side effect, so sections must be processed in document order.
		/// </summary>
		private List<ImportResultRow> splitIntoRows(TranslatableSection section, LabelTransformationDictionary normalizedLabels)
		{
			List<ImportResultRow> rows = new List<ImportResultRow>();

			// The additions to this list of rows are local rows, rows that carry translatable
			// tag attibutes that are to be inserted into the finished document model.
			List<TranslationRowImpl> localRows = new List<TranslationRowImpl>();

			// Idx of transatable attr's localrow -> guid of localrow in localRows list.
			Dictionary<int, Guid> transAttrRowGuids = new Dictionary<int, Guid>();

			// Labels in normalizedLabels grow monotonically across sections. This section's first
			// new label is one past the largest label handed out so far.
			int firstLabelInTheSegment = normalizedLabels.MaxNewLabel + 1;

			FormattedString startingParaWs = FormattedString.Empty;
			if (section.MetaList[0].StartingWsSet)
			{
				startingParaWs = section.MetaList[0].StartingWs.ToNormalFormattedString();
			}

			FormattedString endingParaWs = FormattedString.Empty;
			if (section.MetaList[section.MetaList.Count - 1].EndingWsSet)
			{
				endingParaWs = section.MetaList[section.MetaList.Count - 1].EndingWs.ToNormalFormattedString();
			}

			SegmentBuilder sbSource, sbTarget;
			// The regex-based modes build their builders per segment later on. Only NoSegmentation
			// and SourceBased convert the whole section text here.
			if (section.SegmentationMode != SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit && section.SegmentationMode != SectionSegmentationMode.UseSegmentationMarkersFromUnitAndRegexBasedRules)
			{
				sbSource = convertSectionText(section.Source, true, normalizedLabels, section.MetaList[0].PartLabels, true,
											   localRows, transAttrRowGuids, section.TransAttrMap);

				if (section.Target != null)
				{
					// Target labels are never mapped. Only the source side calls MapOldLabel, so
					// the target conversion only reuses the part labels and records attribute
					// rows.
					sbTarget = convertSectionText(section.Target, false, normalizedLabels, section.MetaList[0].PartLabels, true,
												   localRows, transAttrRowGuids, section.TransAttrMap);
				}
				else
				{
					sbTarget = new SegmentBuilder();
				}
			}
			else
			{
				sbSource = new SegmentBuilder();
				sbTarget = new SegmentBuilder();
			}

			// NoSegmentation makes exactly one row for the whole section, and the row can never be
			// segmented further.
			if(section.SegmentationMode == SectionSegmentationMode.NoSegmentation)
			{
				if (!section.segmentsAndUnitHaveTheSameSegMode() || !section.segmentsAndUnitHaveTheSameSplitJoinMode())
				{
					throw new Exception("Individual segmentation and splitjoin mode for segments is not supported in case of NoSegmentation segmentation mode.");
				}

				// Every label the source conversion created belongs to this one row. The row's
				// label range therefore runs from firstLabelInTheSegment to the current maximum.
				var lastLabelInTheSegment = normalizedLabels.MaxNewLabel;
				var sectionMeta = section.MetaList[0];

				FormattedString startingWs = null, endingWs = null;
				// Common leading and trailing whitespace is moved off both sides into startingWs
				// and endingWs. The section's own paragraph whitespace is then wrapped around it:
				// starting whitespace goes in front, ending whitespace goes behind.
				sbSource.TrimCommonWhitespace(ref sbTarget, out startingWs, out endingWs);

				//If we set the pWithSpaces parameter like we have at the segmentSection method, the separated ws-s here could not be added to the ws at the sectionMeta
				if (sectionMeta.StartingWsSet)
				{
					SegmentBuilder s = new SegmentBuilder();
					s.AppendFormattedString(sectionMeta.StartingWs.ToNormalFormattedString());
					s.AppendFormattedString(startingWs);
					startingWs = s.ToSegment().FinalText;
				}

				if (sectionMeta.EndingWsSet)
				{
					SegmentBuilder s = new SegmentBuilder();
					s.AppendFormattedString(endingWs);
					s.AppendFormattedString(sectionMeta.EndingWs.ToNormalFormattedString());
					endingWs = s.ToSegment().FinalText;
				}

				// Empty whitespace is stored as null, not as an empty string. This matches rows
				// that have no surrounding whitespace at all.
				var rowMeta = new RowMeta(Guid.NewGuid(), sectionMeta.ContextSet ? sectionMeta.Context : null, sectionMeta.StructuralContextSet ? sectionMeta.StructuralContext : null, startingWs.Length > 0 ? startingWs : null, endingWs.Length > 0 ? endingWs : null, firstLabelInTheSegment, lastLabelInTheSegment);
				var rowDecor = new RowDecorationImpl();
				var source = sbSource.ToSegment();
				var target = sbTarget.ToSegment();
				copyCommentsFromMetaToDecor(source, target, sectionMeta, rowDecor, section.SegmentationMode);

				if (sectionMeta.LockedSet)
				{
					rowDecor.Locked = sectionMeta.Locked;
				}

				if (sectionMeta.InsertedMatchSet && sectionMeta.InsertedMatch != null)
				{
					// A match with a zero rate and an empty source is treated as no match and is
					// not attached to the row.
					if (sectionMeta.InsertedMatch.MatchRate > 0 || sectionMeta.InsertedMatch.Source.FinalView.Length > 0)
					{
						if (sectionMeta.InsertedMatch.SetSegmentsWhenSplittingIntoRows)
						{
							// The match is rebuilt around this row's actual source and target
							// segments, with the flag cleared so it is not rebuilt again. The meta
							// object is mutated, so the row decoration and the meta share the new
							// match.
							sectionMeta.InsertedMatch = new InsertedMatch(sectionMeta.InsertedMatch.MatchType, source, target, sectionMeta.InsertedMatch.MatchSource, sectionMeta.InsertedMatch.MatchRate, sectionMeta.InsertedMatch.OriginalMatchRateIfPatched, sectionMeta.InsertedMatch.MultipleExactMatches, false);
						}

						rowDecor.InsertedMatch = sectionMeta.InsertedMatch;
					}
				}

				if(sectionMeta.MaxLengthSet)
				{
					rowDecor.MaxLengthChars = sectionMeta.MaxLength;
				}

				if (sectionMeta.TranslationStateSet)
					rowDecor.TranslationState = sectionMeta.TranslationState;

				rowDecor.SetWarnings(sectionMeta.EmbeddedWarnings);

				normalizedLabels.SegmentableRangeBoundaryInformation.AddRange(firstLabelInTheSegment, lastLabelInTheSegment);

				// A LastModified year of 2007 or earlier is treated as unset, and the current UTC
				// time is stored instead. The timestamp is only written when an author name is
				// present.
				if (!String.IsNullOrEmpty(sectionMeta.ChangedBy))
				{
					((IRowDecorationStorage)rowDecor).SetLastModified(sectionMeta.LastModified.Year > 2007 ?
											  new TimeStamp(sectionMeta.LastModified) : TimeStamp.UtcNow, sectionMeta.ChangedBy);
				}

				// NoJoin blocks joining in both directions. NoJoinWithNext blocks only the join
				// with the following row, and NoSplit blocks only splitting.
				if (sectionMeta.Section.SplitJoinMode == SectionSplitJoinMode.NoJoinPrevNext)
				{
					rowDecor.AddNoSplitJoinReason(new NoSplitJoinReason("filter", NoSplitJoinReason.Kind.JoinNext));
					rowDecor.AddNoSplitJoinReason(new NoSplitJoinReason("filter", NoSplitJoinReason.Kind.JoinPrevious));
				}
				else if (sectionMeta.Section.SplitJoinMode == SectionSplitJoinMode.NoJoinNext)
				{
					rowDecor.AddNoSplitJoinReason(new NoSplitJoinReason("filter", NoSplitJoinReason.Kind.JoinNext));
				}
				else if (sectionMeta.Section.SplitJoinMode == SectionSplitJoinMode.NothingAllowed)
				{
					rowDecor.AddNoSplitJoinReason(new NoSplitJoinReason("filter", NoSplitJoinReason.Kind.SplitJoin));
				}

				var thisRow = new TranslationRowImpl(source, target, rowMeta, rowDecor);
				copyLQAErrorsFromMetaToDecor(sectionMeta, thisRow);
				// Terminology matches are re-keyed to this row's source hash. Other match kinds
				// pass through unchanged.
				rows.Add(new ImportResultRow(thisRow)
				{
					EmbeddedSegmentMatches = fixEmbeddedSegmentMatches(sectionMeta.EmbeddedSegmentMatches, thisRow),
					CreatedBy = sectionMeta.CreatedBy,
					CreatedTime = sectionMeta.CreatedTime,
					FurtherSegmentationAllowed = false,
				});

			}
			else if (section.SegmentationMode == SectionSegmentationMode.SegmentSource)
			{
				if (!section.segmentsAndUnitHaveTheSameSegMode() || !section.segmentsAndUnitHaveTheSameSplitJoinMode())
				{
					throw new Exception("Individual segmentation and splitjoin mode for segments is not supported in case of SegmentSource segmentation mode.");
				}

				// Source segmentation produces rows with empty targets. An existing target could
				// not be aligned to the new splits, so it is rejected.
				if (sbTarget.Length > 0)
				{
					throw new InvalidOperationException("Target must be empty if source segmentation is requested.");
				}

				ParagraphSegmentationResult[] psResult = segmentSection(sbSource, new SegmentBuilder(), true, startingParaWs,
																		 endingParaWs);

				// lastLabel walks through the labels the source conversion already created. Each
				// row takes a range as wide as its structural tag count. A row that ends on a
				// segment part consumes one extra label, which is the boundary tag between rows.
				var lastLabel = firstLabelInTheSegment;
				var firstLabelForSection = firstLabelInTheSegment;
				int startPosition = 0;
				foreach (var r in psResult)
				{
					// For example, with lastLabel 10 and 2 structural tags, the row range is
					// 10..12 and lastLabel becomes 12, or 13 when the row ends with a segment
					// part.
					var rowMeta = new RowMeta(Guid.NewGuid(), section.MetaList[0].ContextSet ? section.MetaList[0].Context : null, section.MetaList[0].StructuralContextSet ? section.MetaList[0].StructuralContext : null, r.StartingWS, r.EndingWS, lastLabel, lastLabel + r.SourceSegment.FinalView.NumberOfStructuralTags);
					lastLabel += r.SourceSegment.FinalView.NumberOfStructuralTags;

					if (r.SourceEndsWithSegmentPart)
					{
						lastLabel++;
					}
					var rowDecor = new RowDecorationImpl();
					var target = sbTarget.ToSegment();
					// startPosition is this row's offset in the whole section text, including
					// whitespace. It lets segment-level comments be clipped to the part that
					// overlaps this row.
					copyCommentsFromMetaToDecor(r.SourceSegment, target, section.MetaList[0], rowDecor, section.SegmentationMode, rowMeta, startPosition);

					if (section.MetaList[0].MaxLengthSet)
					{
						rowDecor.MaxLengthChars = section.MetaList[0].MaxLength;
					}

					if (section.SplitJoinMode == SectionSplitJoinMode.NothingAllowed)
					{
						rowDecor.AddNoSplitJoinReason(new NoSplitJoinReason("filter", NoSplitJoinReason.Kind.SplitJoin));
					}

					var thisRow = new TranslationRowImpl(r.SourceSegment, Segment.Empty, rowMeta, rowDecor);
					// The offset advances by the row's starting whitespace, its source and its
					// ending whitespace. This must stay in step with how the splits partitioned
					// the text, or later comments will be clipped at the wrong place.
					startPosition += rowMeta.StartingWhitespaces.Length + thisRow.Source.Length + rowMeta.EndingWhitespaces.Length;
					copyLQAErrorsFromMetaToDecor(section.MetaList[0], thisRow);
					// Embedded matches and warnings belong to the unsplit paragraph and cannot be
					// distributed across the new rows. They fail the import instead.
					if (section.MetaList[0].EmbeddedSegmentMatches != null && section.MetaList[0].EmbeddedSegmentMatches.Count != 0)
						throw new ApplicationException("Embedded matches are not supported when segmentation is performed.");

					if (section.MetaList[0].EmbeddedWarnings != null && section.MetaList[0].EmbeddedWarnings.Count != 0)
						throw new ApplicationException("Embedded warnings are not supported when segmentation is performed.");

					rows.Add(new ImportResultRow(thisRow));
				}

				addSplitJoinBarrierIfNeeded(section, rows);

				// The whole section's label span is registered as a single segmentable range.
				normalizedLabels.SegmentableRangeBoundaryInformation.AddRange(firstLabelForSection, normalizedLabels.MaxNewLabel);
			}
			else if (section.SegmentationMode == SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit ||
					 section.SegmentationMode == SectionSegmentationMode.UseSegmentationMarkersFromUnitAndRegexBasedRules)
			{
				// RegexBased first splits the existing segments again by the rules. This inserts
				// extra metas and end points into the section. RegexBasedWithoutSwitch keeps the
				// segments the filter supplied.
				if (section.SegmentationMode == SectionSegmentationMode.UseSegmentationMarkersFromUnitAndRegexBasedRules)
				{
					// A non-empty target is only rejected when the rules apply to every segment.
					// With mixed segment modes, targets may survive.
					if (sbTarget.Length > 0 && section.regexBasedRulesCanBeAppliedToAllSegments())
					{
						throw new Exception("Target must be empty if source segmentation is requested.");
					}

					insertRegexBasedMetasAndEndPoints(section, sbSource, sbTarget, endingParaWs);
				}

				for (int i = 0; i < section.SourceSegEndPoints.Count; i++)
				{
					//We do not want to create a new normalizedLabel at the beginning of the first segment only.
					//Starting @ft segment has to continue from parent label.
					//Second segment has to CREATE ITS OWN NEW LABEL.
					bool firstLabelNeedsMapping = true;
					// When two consecutive segments share a boundary part label, the second one
					// continues the previous label. It does not open a new one, and its first
					// label is not mapped again.
					if (i == 0)
					{
						firstLabelInTheSegment = normalizedLabels.MaxNewLabel + 1;//we start here a new label
					}
					else
					{
						int lastLabelOfPrevSegment = section.MetaList[i - 1].PartLabels.Last();
						int firstLabelOfCurrSegment = section.MetaList[i].PartLabels.First();

						if (lastLabelOfPrevSegment == firstLabelOfCurrSegment)
						{
							firstLabelInTheSegment = normalizedLabels.MaxNewLabel;//We will continue from parent label.	
							firstLabelNeedsMapping = false;
						}
						else
						{
							firstLabelInTheSegment = normalizedLabels.MaxNewLabel + 1;//this segment has its own new label
						}
					}

					// Segment i covers the half-open range from the previous end point up to its
					// own end point. The first segment starts at 0.
					int startS = (i > 0 ? section.SourceSegEndPoints[i - 1] : 0);
					int endS = section.SourceSegEndPoints[i];

					//This operations could be amobitious in performance point of view.
					//Strip starting and ending structural tags

					SectionText subText = new SectionText();
					for (int k = startS; k < endS; k++)
					{
						// Structural tags sitting exactly at the segment's first or last position
						// are segment boundaries. They are dropped so the row does not start or
						// end with one.
						if ((k == startS || k == endS - 1) && section.Source.Chars[k].IsStructuralTag) continue;
						subText.Chars.Add(section.Source.Chars[k]);
					}

					// The change-track data is sliced to the same range as the characters, so
					// insertions and deletions keep matching their characters.
					subText.SetChangeTrackData(section.Source.GetChangeTrackDataForSegment(startS, endS, i != 0));

					sbSource = convertSectionText(subText, true, normalizedLabels, section.MetaList[i].PartLabels, firstLabelNeedsMapping, localRows, transAttrRowGuids, section.TransAttrMap);

					if (section.Target != null && section.Target.Length != 0)
					{
						int startT = (i > 0 ? section.TargetSegEndPoints[i - 1] : 0);
						int endT = section.TargetSegEndPoints[i];

						SectionText sectionText = new SectionText();
						for (int k = startT; k < endT; k++)
						{
							if ((k == startT || k == endT - 1) && section.Target.Chars[k].IsStructuralTag) continue;
							sectionText.Chars.Add(section.Target.Chars[k]);
						}

						sectionText.SetChangeTrackData(section.Target.GetChangeTrackDataForSegment(startT, endT, i != 0));

						sbTarget = convertSectionText(sectionText, false, normalizedLabels, section.MetaList[i].PartLabels, false, localRows, transAttrRowGuids, section.TransAttrMap);
					}

					//The last structural tag label of the input segment. 
					var lastStructuralTagLabelOfSegment = normalizedLabels.MaxNewLabel;
					// Only labels above the largest label already registered are added as a new
					// segmentable range. Labels that a continued segment shares are never
					// registered twice.
					if (lastStructuralTagLabelOfSegment > normalizedLabels.SegmentableRangeBoundaryInformation.MaxAddedLabel)
					{
						// For example, if MaxAddedLabel is 7, firstLabelInTheSegment is 7 and the
						// new maximum is 9, the range added is 8..9.
						normalizedLabels.SegmentableRangeBoundaryInformation.AddRange(Math.Max(firstLabelInTheSegment, normalizedLabels.SegmentableRangeBoundaryInformation.MaxAddedLabel + 1), lastStructuralTagLabelOfSegment);
					}

					startingParaWs = section.MetaList[i].StartingWsSet ? section.MetaList[i].StartingWs.ToNormalFormattedString() : FormattedString.Empty;
					endingParaWs = section.MetaList[i].EndingWsSet ? section.MetaList[i].EndingWs.ToNormalFormattedString() : FormattedString.Empty;

					var rowMeta = new RowMeta(Guid.NewGuid(), section.MetaList[i].ContextSet ? section.MetaList[i].Context : null, section.MetaList[i].StructuralContextSet ? section.MetaList[i].StructuralContext : null, startingParaWs, endingParaWs, firstLabelInTheSegment, lastStructuralTagLabelOfSegment);
					var rowDecor = new RowDecorationImpl();

					var sm = section.MetaList[i];
					var source = sbSource.ToSegment();
					var target = sbTarget.ToSegment();
					copyCommentsFromMetaToDecor(source, target, sm, rowDecor, section.SegmentationMode);

					if (sm.LockedSet)
					{
						rowDecor.Locked = sm.Locked;
					}

					if (sm.InsertedMatchSet && sm.InsertedMatch != null)
					{
						if (sm.InsertedMatch.MatchRate > 0 || sm.InsertedMatch.Source.FinalView.Length > 0)
						{
							if (sm.InsertedMatch.SetSegmentsWhenSplittingIntoRows)
							{
								sm.InsertedMatch = new InsertedMatch(sm.InsertedMatch.MatchType, source, target, sm.InsertedMatch.MatchSource, sm.InsertedMatch.MatchRate, sm.InsertedMatch.OriginalMatchRateIfPatched, sm.InsertedMatch.MultipleExactMatches, false);
							}

							rowDecor.InsertedMatch = sm.InsertedMatch;
						}
					}

					if (sm.MaxLengthSet)
					{
						rowDecor.MaxLengthChars = sm.MaxLength;
					}

					if (sm.TranslationStateSet)
					{
						rowDecor.TranslationState = sm.TranslationState;
					}

					if (sm.SegmentSplitJoinMode == SectionSplitJoinMode.NothingAllowed)
					{
						rowDecor.AddNoSplitJoinReason(new NoSplitJoinReason("filter", NoSplitJoinReason.Kind.SplitJoin));
					}

					// A segment-level join barrier is only added when the section-level one will
					// not already add the same reason through addSplitJoinBarrierIfNeeded.
					if (sm.SegmentSplitJoinMode == SectionSplitJoinMode.NoJoinNext && section.SplitJoinMode != SectionSplitJoinMode.NoJoinNext)
					{
						rowDecor.AddNoSplitJoinReason(new NoSplitJoinReason("filter", NoSplitJoinReason.Kind.JoinNext));
					}

					if (sm.SegmentSplitJoinMode == SectionSplitJoinMode.NoJoinPrevNext && section.SplitJoinMode != SectionSplitJoinMode.NoJoinPrevNext)
					{
						rowDecor.AddNoSplitJoinReason(new NoSplitJoinReason("filter", NoSplitJoinReason.Kind.JoinPrevious));
						rowDecor.AddNoSplitJoinReason(new NoSplitJoinReason("filter", NoSplitJoinReason.Kind.JoinNext));
					}

					rowDecor.SetWarnings(sm.EmbeddedWarnings);

					if (!String.IsNullOrEmpty(sm.ChangedBy))
					{
						((IRowDecorationStorage)rowDecor).SetLastModified(sm.LastModified.Year > 2007 ?
												  new TimeStamp(sm.LastModified) : TimeStamp.UtcNow, sm.ChangedBy);
					}

					// The builders are converted again here. The row gets segments built from the
					// same builders as the ones the comments and the inserted match were anchored
					// to.
					var thisRow = new TranslationRowImpl(sbSource.ToSegment(), sbTarget.ToSegment(), rowMeta, rowDecor);
					copyLQAErrorsFromMetaToDecor(sm, thisRow);

					rows.Add(new ImportResultRow(thisRow)
					{
						EmbeddedSegmentMatches = fixEmbeddedSegmentMatches(section.MetaList[i].EmbeddedSegmentMatches, thisRow),
						CreatedBy = section.MetaList[i].CreatedBy,
						CreatedTime = section.MetaList[i].CreatedTime,
						FurtherSegmentationAllowed = (section.SegmentationMode == SectionSegmentationMode.UseSegmentationMarkersFromUnitAndRegexBasedRules)
					});
				}

				addSplitJoinBarrierIfNeeded(section, rows);
			}
			else
			{
				throw new NotImplementedException();
			}

			// Attribute rows have no structural labels (-1..-1). They are appended after every
			// content row of the section.
			rows.AddRange(localRows.Select(r => new ImportResultRow(r)));

			return rows;
		}

		/// <summary>
		/// Builds a plain builder for rule matching. Inline tags keep only a newline value
		/// attribute, because segmentSection later looks for exactly that attribute to find line
		/// breaks.
		/// </summary>
		private void convertSectionTextToSegmentBuilder(SectionText sectionText, SegmentBuilder segmentBuilder)
		{
			if (sectionText == null) return;
			foreach (var sc in sectionText.Chars)
			{
				if (sc.Char != null)
				{
					segmentBuilder.AppendChar((char)sc.Char, sc.FmtBold, sc.FmtItalic, sc.FmtUnderline, sc.FmtSuper, sc.FmtSub);
				}
				else if (sc.IsStructuralTag)
				{
					segmentBuilder.AppendStructuralTag(sc.FmtBold, sc.FmtItalic, sc.FmtUnderline, sc.FmtSuper, sc.FmtSub);
				}
				else if (sc.ITag != null)
				{
					var atrrValBuilder = new List<AttrValPair>();
					foreach (var att in sc.ITag.Attributes)
					{
						if (att.Name == "val" && newlines.Contains(att.Value)) atrrValBuilder.Add(new AttrValPair(att.Name, att.Value, false));
					}
					var tag = new InlineTag(SectionTag.ToCoreStruct(sc.ITag.TagType), sc.ITag.Name, atrrValBuilder.Count == 0 ? null : atrrValBuilder.ToArray());

					segmentBuilder.AppendInlineTag(tag, sc.FmtBold, sc.FmtItalic, sc.FmtUnderline, sc.FmtSuper, sc.FmtSub);
				}
			}
		}

		/// <summary>
		/// Re-splits the section's segments by the segmentation rules. For every split it inserts a
		/// new SectionMeta and its end points into the section. The section's Source, Target,
		/// MetaList and end-point lists are all mutated in place, and splitIntoRows then reads them
		/// back.
		/// </summary>
		private void insertRegexBasedMetasAndEndPoints(TranslatableSection section, SegmentBuilder sbSource, SegmentBuilder sbTarget, FormattedString paraEndingWs = null)
		{
			convertSectionTextToSegmentBuilder(section.Source, sbSource);
			convertSectionTextToSegmentBuilder(section.Target, sbTarget);

			ParagraphSegmentationResult[] psResult = segmentSection(sbSource, sbTarget, false, null, null, getSegmentableRanges(section.MetaList, section.SourceSegEndPoints), getSegmentableRanges(section.MetaList, section.TargetSegEndPoints), section.TrimLeadingTrailingSpaces);

			// j indexes source metas and end points, and k indexes target end points. Both only
			// move forward, because the splits are ordered.
			int j = 0;
			int k = 0;

			int segmentStartPosInCurrentMeta = 0;

			int targetStartInLoop = 0;

			for (int index = 0; index < psResult.Length; index++)
			{
				ParagraphSegmentationResult current = psResult[index];

				// Find the source meta that contains the end of the current split.
				int sourceSplitLength = current.SourceSegment.FinalView.Length + current.StartingWS.Length + current.EndingWS.Length;
				for (; j < section.SourceSegEndPoints.Count && segmentStartPosInCurrentMeta + sourceSplitLength > section.SourceSegEndPoints[j]; j++)
				{
				}

				// Find the target end point that contains the end of the current split.
				int targetSplitLength = current.TargetSegment.FinalView.Length + current.StartingWS.Length + current.EndingWS.Length;
				for (; k < section.TargetSegEndPoints.Count && targetStartInLoop + targetSplitLength > section.TargetSegEndPoints[k]; k++)
				{
				}

				SectionMeta newMeta = new SectionMeta(false);
				SectionMeta previousMeta = section.MetaList[j];

				// q is the index of the last character of the meta's starting whitespace. Removal
				// starts there.
				int q = previousMeta.StartingWsSet && previousMeta.StartingWs.Length != 0 ? previousMeta.StartingWs.Length - 1 : 0;

				//Transfer meta data
				newMeta.CopyContentForFurtherSegmentation(previousMeta);

				//Change StartingWs, EndingWs properly, and clear the StartingWs of previousMeta
				if (previousMeta.StartingWsSet)
				{
					// The starting whitespace moves to the new meta, so the old meta must not keep
					// it. If it did, the whitespace would be emitted twice.
					previousMeta.StartingWs.Chars.Clear();
					previousMeta.StartingWsCount = 0;
				}
				if (!newMeta.StartingWsSet)
					newMeta.StartingWs = new SectionText();
				newMeta.StartingWs.AppendFormattedString(current.StartingWS);

				newMeta.EndingWs = new SectionText();
				newMeta.EndingWs.AppendFormattedString(current.EndingWS);

				//Remove the whitespaces from the segment if the regex can match that.
				RemoveEndingWhitespaces(section, segmentStartPosInCurrentMeta, targetStartInLoop, current, newMeta);
				RemoveStartingWhitespaces(section, segmentStartPosInCurrentMeta, targetStartInLoop, current, newMeta, q, current.StartingWS.Length);

				//There could be boundaries between structural tag and regex.
				int startM = j > 0 ? section.SourceSegEndPoints[j - 1] : 0;
				// If the split reaches an existing boundary with only whitespace between them, no
				// new meta is needed. The existing meta's whitespace is updated instead.
				if (isSectionSubPartOnlyWs(section, startM, segmentStartPosInCurrentMeta +
															 current.SourceSegment.FinalView.Length) ||
					(j < section.SourceSegEndPoints.Count &&
					isSectionSubPartOnlyWs(section, segmentStartPosInCurrentMeta +
													 current.SourceSegment.FinalView.Length,
											section.SourceSegEndPoints[j])))
				{
					// The meta is found by stepping back from j by the split's structural tag
					// count, which gives the meta where this split began.
					if (!section.TrimLeadingTrailingSpaces &&
						section.MetaList[j - current.SourceSegment.NumberOfStructuralTags].StartingWsSet != newMeta.StartingWsSet)
					{
						//If the tw is at the start of a segmentable range (the left boundary is part of the segRule), stw will be null in the first segmentable range
						//This might happen in higher level segment rules (like paraned) if the outer punctuation rule matched at the start of a paragraph and the paragraph split has only one split (node).
						section.MetaList[j - current.SourceSegment.NumberOfStructuralTags].StartingWs = newMeta.StartingWs;
						section.MetaList[j - current.SourceSegment.NumberOfStructuralTags].StartingWsCount = newMeta.StartingWsCount;
					}
					else if (!section.TrimLeadingTrailingSpaces &&
							 section.MetaList[j - current.SourceSegment.NumberOfStructuralTags].StartingWsSet &&
							 section.MetaList[j - current.SourceSegment.NumberOfStructuralTags].StartingWs !=
							 newMeta.StartingWs)
					{
						//We must overwrite the formatting of the whitespace at the start of the paragraph, because the whitespace matched by an inner segrule might have different formatting
						//than the whitespace matched by an outer segrule.
						section.MetaList[j - current.SourceSegment.NumberOfStructuralTags].StartingWs = newMeta.StartingWs;
						section.MetaList[j - current.SourceSegment.NumberOfStructuralTags].StartingWsCount = newMeta.StartingWsCount;
					}

					if (!section.TrimLeadingTrailingSpaces && section.MetaList[j].EndingWsSet != newMeta.EndingWsSet)
					{
						//If the paragraph ending whitespace is at the end of a segmentable range (the right boundary is part of the segRule), stw will be null in the last segmentable range
						section.MetaList[j].EndingWs = newMeta.EndingWs;
						section.MetaList[j].EndingWsCount = newMeta.EndingWsCount;
					}
					else if (!section.TrimLeadingTrailingSpaces && section.MetaList[j].EndingWsSet &&
							 section.MetaList[j].EndingWs != newMeta.EndingWs)
					{
						//We must overwrite the formatting of the whitespace at the end of the paragraph, because the whitespace matched by an inner segrule might have different formatting
						//than the whitespace matched by an outer segrule.
						section.MetaList[j].EndingWs = newMeta.EndingWs;
						section.MetaList[j].EndingWsCount = newMeta.EndingWsCount;
					}

					//Move forward in the list and update end points.
					segmentStartPosInCurrentMeta += current.SourceSegment.FinalView.Length + (current.SourceEndsWithSegmentPart ? 1 : 0);

					if (current.TargetSegment.Length != 0)
					{
						//If boundary ws only, this creates an empty segment, so we must avoid it!
						targetStartInLoop += current.TargetSegment.FinalView.Length + (current.TargetEndsWithSegmentPart ? 1 : 0);
					}
				}
				else
				{
					//creating a new split
					int newPartLabel = section.MetaList[j].PartLabels.First();
					newMeta.PartLabels.Add(newPartLabel);

					// Only the last split of the paragraph carries the paragraph's ending
					// whitespace.
					if (index == psResult.Length - 1)
						newMeta.EndingWs.AppendFormattedString(paraEndingWs);

					// Inserting at j and then incrementing j keeps j pointing at the remainder of
					// the original meta. The next split is matched against that remainder.
					section.MetaList.Insert(j, newMeta);

					segmentStartPosInCurrentMeta += current.SourceSegment.FinalView.Length + (current.SourceEndsWithSegmentPart ? 1 : 0);
					section.SourceSegEndPoints.Insert(j, segmentStartPosInCurrentMeta);

					targetStartInLoop += current.TargetSegment.FinalView.Length + (current.TargetEndsWithSegmentPart ? 1 : 0);
					section.TargetSegEndPoints.Insert(k, targetStartInLoop);

					j++;
					k++;
				}
			}
		}

		/// <summary>
		/// Removes a split's starting whitespace from the section text. It removes the same
		/// character at a fixed index each time, because every removal shifts the next whitespace
		/// character into that slot. The end points are adjusted as it goes.
		/// </summary>
		public static void RemoveStartingWhitespaces(TranslatableSection section, int sourceSegmentLength, int targetSegmentLength, ParagraphSegmentationResult psr,
													  SectionMeta sectionMeta, int metaStartingWsEndIndex, int startingWSLength)
		{
			for (int i = 0; i < startingWSLength; i++)
			{
				//If we remove the ws from the starting position, we remove ws-s from the left hence the indices of ws-s before the actual will decrease.
				//That is why we use the consant value for index calculation now.
				int index = sourceSegmentLength;

				removeWsFromSectionSegmentAt(section.Source, section.SourceSegEndPoints, index,
											  sectionMeta.StartingWs.Chars[i + metaStartingWsEndIndex].Char);

				if (psr.TargetSegment.Length != 0)
				{
					index = targetSegmentLength;

					removeWsFromSectionSegmentAt(section.Target, section.TargetSegEndPoints, index,
												  sectionMeta.StartingWs.Chars[i + metaStartingWsEndIndex].Char);
				}
			}
		}

		/// <summary>
		/// Removes the ending whitespace from its last character back to its first. Removing from
		/// the right leaves the indices of the earlier whitespace characters unchanged.
		/// </summary>
		public static void RemoveEndingWhitespaces(TranslatableSection section, int sourceSegmentLength, int targetSegmentLength, ParagraphSegmentationResult psr,
													SectionMeta sectionMeta)
		{
			for (int i = sectionMeta.EndingWs.Length - 1; i >= 0; i--)
			{
				// The index is the split start plus the starting whitespace, the text and any
				// boundary marker, plus the whitespace character's offset.
				int index = sourceSegmentLength + psr.StartingWS.Length + psr.SourceSegment.FinalView.Length + (psr.SourceEndsWithSegmentPart ? 1 : 0) + i;//index of the first char we must remove from the source

				removeWsFromSectionSegmentAt(section.Source, section.SourceSegEndPoints, index,
											  sectionMeta.EndingWs.Chars[i].Char);

				if (psr.TargetSegment.Length != 0)
				{
					index = targetSegmentLength + psr.StartingWS.Length + psr.TargetSegment.FinalView.Length + (psr.TargetEndsWithSegmentPart ? 1 : 0) + i;//index of the first char we must remove from the target

					removeWsFromSectionSegmentAt(section.Target, section.TargetSegEndPoints, index,
												  sectionMeta.EndingWs.Chars[i].Char);
				}
			}
		}

		/// <summary>
		/// Returns only the segments whose own mode allows rule-based splitting, as half-open
		/// ranges between end points. It returns null when there are no end points, and then the
		/// whole text is treated as segmentable.
		/// </summary>
		private SegmentableRangeMarkers[] getSegmentableRanges(List<SectionMeta> metaList, List<int> segEndPoints)
		{
			if (segEndPoints == null || segEndPoints.Count == 0)
			{
				return null;
			}

			List<SegmentableRangeMarkers> ranges = new List<SegmentableRangeMarkers>();

			for (int i = 0; i < segEndPoints.Count; i++)
			{
				if (metaList[i].SegmentSegmentationMode == SectionSegmentationMode.UseSegmentationMarkersFromUnitAndRegexBasedRules ||
					metaList[i].SegmentSegmentationMode == SectionSegmentationMode.SegmentSource)
				{
					ranges.Add(new SegmentableRangeMarkers(i > 0 ? segEndPoints[i - 1] : 0, segEndPoints[i]));
				}
			}

			return ranges.ToArray();
		}

		/// <summary>
		/// Throws when the character at index is not the expected whitespace. A mismatch means the
		/// split positions and the section text are out of step. Every end point after the removed
		/// character moves left by one.
		/// </summary>
		private static void removeWsFromSectionSegmentAt(SectionText sectionText, List<int> segEndPoints, int index,
														  char? removableWsChar)
		{
			if (sectionText.Chars[index].Char != removableWsChar)
			{
				throw new Exception("The character we try to remove is not the " +
									 "removable starting whitespace character.");
			}

			sectionText.Chars.RemoveAt(index);

			//Adjust the rule matcher boundaries.
			for (int k = 0; k < segEndPoints.Count; k++)
			{
				if (index < segEndPoints[k])
					segEndPoints[k]--;
			}
		}

		/// <summary>
		/// Structural tags, inline tags and non-whitespace characters all count as content. An
		/// empty range counts as whitespace only.
		/// </summary>
		private static bool isSectionSubPartOnlyWs(TranslatableSection section, int start, int end)
		{
			for (int k = start; k < end; k++)
			{
				SectionChar currC = section.Source.Chars[k];

				if (currC.Char != null)
				{
					if (Char.IsWhiteSpace((char)currC.Char))
					{
						continue;
					}
				}
				return false;
			}

			return true;
		}

		private class SplitItem
		{
			public readonly SegmentBuilder Content;
			public int StartInInput;

			public SplitItem(SegmentBuilder content, int startInInput)
			{
				Content = content;
				StartInInput = startInInput;
			}
		}

		/// <summary>
		/// For NoJoin, the first row may not join with the previous row and the last row may not
		/// join with the next. Rows inside the section can still join each other. rows must not be
		/// empty.
		/// </summary>
		private static void addSplitJoinBarrierIfNeeded(TranslatableSection section, List<ImportResultRow> rows)
		{
			// a "SplitJoinMode.NoJoin" section is a section that is not to be joined.
			if (section.SplitJoinMode == SectionSplitJoinMode.NoJoinPrevNext)
			{
				(rows[0].TranslationRow.Decoration as RowDecorationImpl).AddNoSplitJoinReason(new NoSplitJoinReason("filter", NoSplitJoinReason.Kind.JoinPrevious));
				(rows[rows.Count - 1].TranslationRow.Decoration as RowDecorationImpl).AddNoSplitJoinReason(new NoSplitJoinReason("filter", NoSplitJoinReason.Kind.JoinNext));
			}

			if (section.SplitJoinMode == SectionSplitJoinMode.NoJoinNext)
			{
				(rows[rows.Count - 1].TranslationRow.Decoration as RowDecorationImpl).AddNoSplitJoinReason(new NoSplitJoinReason("filter", NoSplitJoinReason.Kind.JoinNext));
			}
		}

		/// <summary>
		/// Returns the input itself when it is null or empty. Otherwise it returns a new list, so
		/// the meta's own list is not changed.
		/// </summary>
		private static List<EmbeddedSegmentMatch> fixEmbeddedSegmentMatches(List<EmbeddedSegmentMatch> matches, TranslationRowImpl currentRow)
		{
			if (matches == null || matches.Count == 0)
				return matches;

			List<EmbeddedSegmentMatch> result = new List<EmbeddedSegmentMatch>();

			foreach (EmbeddedSegmentMatch match in matches)
			{
				if (match is EmbeddedTerminologyMatch)
				{
					result.Add(((EmbeddedTerminologyMatch)match).WithSourceHash(currentRow.Source.GetHashCode()));
				}
				else
				{
					result.Add(match);
				}
			}
			return result;
		}

		// Converts SectionText into SegmentBuilder and in the case of inline structural tags,
		// it inserts the proper label (found in rcLabelDict) into the structural tag.
		private static SegmentBuilder convertSectionText(SectionText st, bool isSource, LabelTransformationDictionary normalizedLabels,
														  IList<int> sectionPartLabels, bool firstLabelNeedsMapping, List<TranslationRowImpl> transAttRows,
														  Dictionary<int, Guid> transAttRowGuids, TranslatableAttributeMap transAttrMap)
		{
			var builder = new SegmentBuilder();
			var tagCount = 0;

			var changeTrackInfos = TrackChangeHelper.CreateTrackChangeInfos(st.Insertions, st.Deletions);

			for (int i = 0; i < st.Chars.Count; i++)
			{
				var ch = st.Chars[i];

				// Gets and passes it to the SegmentBuilder.AppendChar/AppendString method. The we do 
				// not need to create a string with all the indexes for each segment 
				SegmentBuilder.ChangeTrackInfo changeTrackInfo = changeTrackInfos.
																	ContainsKey(new CharIndex(i)) ?
																	changeTrackInfos[new CharIndex(i)] : null;

				if (ch.Char != null)
				{
					builder.AppendChar((char)ch.Char, ch.FmtBold, ch.FmtItalic, ch.FmtUnderline,
										ch.FmtSuper, ch.FmtSub, changeTrackInfo);
				}
				else if (ch.IsStructuralTag)
				{
					// The closing structural tag is counted and mapped but not emitted. Its label
					// becomes the first label of the next row.
					if (ch != st.Chars[st.Chars.Count - 1]) //We must skip the last one
					{
						builder.AppendStructuralTag(ch.FmtBold, ch.FmtItalic, ch.FmtUnderline, ch.FmtSuper, ch.FmtSub, changeTrackInfo);
					}

					if (isSource)
					{
						// normalize the labels!!!!
						// for older documents we cannot confirm that all sections are segmented independently (without considering other sections)
						// e.g. in mswordfilter 10.1.4.26
						// so we cannot assume that the first label in a section was segmented independently
						// this is a problem if two segments after refiltering get two independent new labels assigned,
						// but in the old document they were part of an earlier segment (earlier label) 
						// and therefore tagReordering in project/TM/TB concordance breaks
						// to solve this we must create a new lab definition for the first label in every section
						// so tags are reused correctly that were associated with the earlier label in the old document

						if ((tagCount != 0) || firstLabelNeedsMapping)
						{
							normalizedLabels.MapOldLabel(normalizedLabels.MaxNewLabel + 1, sectionPartLabels[tagCount], false);
						}

						tagCount++;
					}

				}
				else if (ch.ITag != null)
				{
					var attrList = new List<AttrValPair>();
					foreach (var att in ch.ITag.Attributes)
					{
						int attrIdx;

						if (!att.IsTranslatable)
						{
							attrList.Add(new AttrValPair(att.Name, att.Value, false));
						}
						else if (transAttrMap.IsSelfContainedTranslatable(att))
						{
							attrList.Add(new AttrValPair(att.Name, att.Value, true));
						}
						else
						{
							// Translatable attributes are matched between source and target
							// through a shared index. The source creates the holder row, and the
							// target fills that row's target text.
							attrIdx = isSource ? transAttrMap.GetIndexForSrcAttr(att) : transAttrMap.GetIndexForTrgAttr(att);
							if (attrIdx == -1)
								throw new ApplicationException("Filter did not record translatable attribute's text holder ID.");

							if (transAttRowGuids.ContainsKey(attrIdx))
							{
								if (isSource)
								{
									throw new ApplicationException("Different translatable attributes must not point to the same text holder row.");
								}
								else
								{
									attrList.Add(new AttrValPair(att.Name, transAttRowGuids[attrIdx]));

									// A target attribute fills the holder row's target. The row is
									// replaced in place, so the rows keep their order.
									TranslationRowImpl tr = transAttRows.First(x => x.RowID == transAttRowGuids[attrIdx]);

									var sb = new SegmentBuilder();
									//there is a changetracking inside the Attewr, this is why we must pass the cti
									sb.AppendString(att.Value, changeTrackInfo);

									int movingRowPosition = transAttRows.IndexOf(tr);
									var tran = transAttRows[movingRowPosition];

									// A holder row may receive only one target. A second target
									// attribute pointing to the same row fails.
									if (!tran.Target.Equals(Segment.Empty))
										throw new ApplicationException("Two target-side translatable tag attributes must not point to the same text holder row.");

									transAttRows.RemoveAt(movingRowPosition);
									transAttRows.Insert(movingRowPosition, new TranslationRowImpl(tr.Source, sb.ToSegment(), tr.Meta, tr.__Decoration));

								}
							}
							else
							{
								if (!isSource)
								{
									throw new ApplicationException("Translatable attribute in the target, but there is no " +
																	"corresponding source tag with the same attribute.");
								}
								var sb = new SegmentBuilder();
								//Don't just sb.AppendString(att.Value). You lose the change tracking; this is how you keep the CT
								sb.AppendString(att.Value, changeTrackInfo);

								var rowDecoration = new RowDecorationImpl();
								rowDecoration.AddNoSplitJoinReason(new NoSplitJoinReason("TranslatableAttribute",
																						  NoSplitJoinReason.Kind.SplitJoin));

								// Holder rows have no labels (-1) and may not be split, so the
								// attribute text stays whole.
								var t = new TranslationRowImpl(sb.ToSegment(), Segment.Empty,
																new RowMeta(Guid.NewGuid(), null, null, null, null, -1, -1),
																rowDecoration);

								transAttRowGuids.Add(attrIdx, t.RowID);
								transAttRows.Add(t);

								attrList.Add(new AttrValPair(att.Name, transAttRowGuids[attrIdx]));
							}
						}
					}

					var tag = new InlineTag(SectionTag.ToCoreStruct(ch.ITag.TagType), ch.ITag.Name, attrList.ToArray());

					builder.AppendInlineTag(tag, ch.FmtBold, ch.FmtItalic, ch.FmtUnderline, ch.FmtSuper, ch.FmtSub, changeTrackInfo);
				}
				else
				{
					throw new ApplicationException("If SectionChar is neither a character or a structural tag, inline tag must not be null.");
				}
			}

			if (isSource)
			{
				// The situation is the same as in the case of refiltering
				// for older documents we cannot confirm that there is no increment or decrement of the split label in the first label of the segment
				// so we cannot assume that the first label in a section was segmented independently
				// this is a problem if two segments after refiltering get two independent new labels assigned,
				// but in the old document they were part of an earlier segment (earlier label) 
				// and therefore tagReordering in project/TM/TB concordance breaks
				// to solve this we must create a new lab definition for the first label in every section
				// so tags are reused correctly that were associated with the earlier label in the old document
				if ((tagCount != 0) || firstLabelNeedsMapping)
				{
					normalizedLabels.MapOldLabel(normalizedLabels.MaxNewLabel + 1, sectionPartLabels[tagCount], false);
				}
			}

			return builder;
		}

        /// <summary>
        /// Do the regex based paragraph segmentation. The source and target builders contain the change track information in case of mswordfilter
        /// paragraph split.
        /// 
        /// </summary>
        /// <param name="sbSource"></param>
        /// <param name="sbTarget"></param>
        /// <param name="appendParaWs"></param>
        /// <param name="paraStartingWs"></param>
        /// 
        /// <param name="segmentableRangesForSource">A list of marker pairs (begin and end) for all segmentable
        /// ranges of the sourceText. The boundaries are segEndPoints, that aim to an addExclusive position
        /// relative to its position in the original sourceText.</param>
        /// 
        /// <param name="segmentableRangesForTarget"></param>
        ///
        /// <returns></returns>
        private ParagraphSegmentationResult[] segmentSection(SegmentBuilder sbSource, SegmentBuilder sbTarget,
													  bool appendParaWs,
													  FormattedString paraStartingWs = null,
													  FormattedString paraEndingWs = null,
													  SegmentableRangeMarkers[] segmentableRangesForSource = null,
													  SegmentableRangeMarkers[] segmentableRangesForTarget = null,
													  bool trimSpaces = true)
		{
			//The length of the null array is null and the length of the empty array is 0. Segmentable ranges can be null or empty, but the summary length of those should be the same.
			if (segmentableRangesForSource?.Length != segmentableRangesForTarget?.Length)
			{
				throw new Exception("The defined segmentable ranges are not equally long.");
			}

			var srcSegmPositions = new List<int>();
			var trgSegmPositions = new List<int>();

			var original = sbSource.ToSegment();
			var target = sbTarget.ToSegment();

			// Inline newline characters split the text into chunks. Source and target chunks are
			// paired by index and segmented independently. The loop runs until both lists are used
			// up, and the final chunk runs to the end.
			List<CharIndex> indOfSourceInlineTagsBeforeLineBreak = original.ITags.Where(x => x.Name == "mq:ch" && x.Attributes.Any(att => (att.Name == "val" && newlines.Contains(att.ValueString)))).Select(x => original.GetInlineTagPosition(x)).ToList();
			List<CharIndex> indOfTargetInlineTagsBeforeLineBreak = target.ITags.Where(x => x.Name == "mq:ch" && x.Attributes.Any(att => (att.Name == "val" && newlines.Contains(att.ValueString)))).Select(x => target.GetInlineTagPosition(x)).ToList();

			int i = 0, j = 0;

			int startS = 0, startT = 0;
			for (i = 0, j = 0; (i <= indOfSourceInlineTagsBeforeLineBreak.Count) || (j <= indOfTargetInlineTagsBeforeLineBreak.Count); i++, j++)
			{
				int endS = (i < indOfSourceInlineTagsBeforeLineBreak.Count) ? indOfSourceInlineTagsBeforeLineBreak[i].Value : sbSource.Length;
				int endT = (j < indOfTargetInlineTagsBeforeLineBreak.Count) ? indOfTargetInlineTagsBeforeLineBreak[j].Value : sbTarget.Length;

				var sourceTxt = startS < sbSource.Length && endS - startS != 0 ? sbSource.Subsegment(startS, endS - startS) : new SegmentBuilder();
				var targetTxt = startT < sbTarget.Length && endT - startT != 0 ? sbTarget.Subsegment(startT, endT - startT) : new SegmentBuilder();

				SegmentBoundaryAdjuster adjusterS = DoTheRegexSplit(sourceTxt, true, startS, segmentableRangesForSource);
				SegmentBoundaryAdjuster adjusterT = DoTheRegexSplit(targetTxt, false, startT, segmentableRangesForTarget);

				if (segmentableRangesForSource != null && segmentableRangesForTarget != null)
				{
					for (int segmentableRangeIdx = 0; segmentableRangeIdx < segmentableRangesForSource.Length; segmentableRangeIdx++)
					{
						int[] sourceSplitPositionsWithinSegmentableRange = collectSplitPositionsWithinSegmentableRange(adjusterS.SplitPositions, startS, segmentableRangesForSource[segmentableRangeIdx]);
						int[] targetSplitPositionsWithinSegmentableRange = collectSplitPositionsWithinSegmentableRange(adjusterT.SplitPositions, startT, segmentableRangesForTarget[segmentableRangeIdx]);

						//No targetSegmentPosition matches to the source + the target will be empty
						//If the number of split positions in the target SB within a segmentable range is 1,  but that segmentable range is empty in the source, ok, that is probably caused by lowering the marker in change track situation.
						if (sourceSplitPositionsWithinSegmentableRange.Length == targetSplitPositionsWithinSegmentableRange.Length || (segmentableRangesForTarget[segmentableRangeIdx].SegEndPointAfterSegmentableRange - segmentableRangesForTarget[segmentableRangeIdx].SegEndPointBeforeSegmentableRange == 0))
						{
							srcSegmPositions.AddRange(sourceSplitPositionsWithinSegmentableRange.Select(x => x + startS));

							if (sourceSplitPositionsWithinSegmentableRange.Length == targetSplitPositionsWithinSegmentableRange.Length)
							{
								trgSegmPositions.AddRange(targetSplitPositionsWithinSegmentableRange.Select(x => x + startT));
							}
							else
							{
								trgSegmPositions.AddRange(sourceSplitPositionsWithinSegmentableRange.Select(sp => segmentableRangesForTarget[segmentableRangeIdx].SegEndPointBeforeSegmentableRange));
							}
						}
					}
				}
				else if (adjusterS.SplitPositions.Length == adjusterT.SplitPositions.Length || targetTxt.Length == 0)
				{
					srcSegmPositions.AddRange(adjusterS.SplitPositions.Select(x => x + startS));
					trgSegmPositions.AddRange(adjusterT.SplitPositions.Select(x => x + startT));
				}

				startS = endS;
				startT = endT;
			}

			var sourceParts = getSubsegmentPartsList(srcSegmPositions.ToArray(), sbSource, true);
			var targetParts = getSubsegmentPartsList(trgSegmPositions.ToArray(), sbTarget, false);
			var results = new ParagraphSegmentationResult[sourceParts.Count];
			for (int k = 0; k != sourceParts.Count; k++)
			{
				var content = sourceParts[k].Content;
				// Missing target parts become empty builders, so a row never gets a target that
				// belongs to another split.
				var targetContent = sbTarget.Length == 0 || k >= targetParts.Count ? new SegmentBuilder() : targetParts[k].Content;
				results[k] = prepareParagraphSegmentationResult(content, targetContent, k,
																 sourceParts.Count, trimSpaces, appendParaWs, paraStartingWs, paraEndingWs);
			}

			return results;
		}

		private int[] collectSplitPositionsWithinSegmentableRange(int[] splitPositions, int offset, SegmentableRangeMarkers segmentableRange)
		{
			// Split positions are chunk-relative, so offset makes them absolute before the
			// half-open range test.
			return splitPositions.Where(sp => (sp + offset) >= segmentableRange.SegEndPointBeforeSegmentableRange && (sp + offset) < segmentableRange.SegEndPointAfterSegmentableRange).ToArray();
		}

        /// <summary>
        /// segmentableRanges contain the original SectionText's segment point information. If the textOffset is 0 it cteats suboptimal segment boundaries,
        /// therefore the virtual text in the matcher must only contain the text of the segmentable range.
        /// In case of formatting changes and structural tags originally we cannot assume that we operate with raw texts. The SegmentBuilder object might contain
        /// structural tags and changetracking chars inside.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="isSource"></param>
        /// <param name="textOffset"></param>
        /// <param name="segmentableRanges"></param>
        /// <returns></returns>
        internal SegmentBoundaryAdjuster DoTheRegexSplit(SegmentBuilder sb, bool isSource, int textOffset, SegmentableRangeMarkers[] segmentableRanges = null)
		{
			// Split positions come both from the whole text and from each range matched on its
			// own. The union is used, so rules anchored to a range start still fire inside a
			// larger text.
			Segment originalSourceSegment = sb.ToSegment();

			HashSet<int> splitPositionsWhichDoesNotIncludeAdjustments = new HashSet<int>(segmentMatcher.GetSplitPositions(originalSourceSegment.ChangeTrackedPlainText(), isSource));

			List<int> indicesOfTags = this.GetIndicesOfTagsInOriginalSegment(originalSourceSegment);

			if (segmentableRanges != null)
			{
				for (int i = 0; i < segmentableRanges.Length; i++)
				{
					var currMarkerPair = segmentableRanges[i];

					int startSegEndPoint = currMarkerPair.SegEndPointBeforeSegmentableRange;
					// The end point is exclusive, so subtracting one makes it inclusive. The range
					// is then clipped to this chunk and converted to chunk-relative offsets.
					int endSegEndPoint = currMarkerPair.SegEndPointAfterSegmentableRange - 1;

					if ((startSegEndPoint <= originalSourceSegment.Length + textOffset) && endSegEndPoint >= textOffset)
					{
						if (startSegEndPoint < textOffset)
						{
							startSegEndPoint = textOffset;
						}
						if (endSegEndPoint > originalSourceSegment.Length + textOffset)
						{
							endSegEndPoint = originalSourceSegment.Length + textOffset;
						}

						startSegEndPoint = startSegEndPoint - textOffset;
						endSegEndPoint = endSegEndPoint - textOffset;

						//The tags are split positions inside the string, therefore we see more characters than the original.
						//100 characters before a segmentable range start position will be different when there are structural tags before that position inside the original.
						//The same is true for the segmentableRanges.
						int offsetBecauseTags = indicesOfTags.Count(index => index < startSegEndPoint);

						Segment virtualSegment;	//This solves the problem of the input being null or empty in general.

						if (endSegEndPoint == originalSourceSegment.Length)
						{
							virtualSegment = originalSourceSegment.Subsegment(startSegEndPoint, -1);
						}
						else
						{
							virtualSegment = originalSourceSegment.Subsegment(startSegEndPoint, endSegEndPoint - startSegEndPoint + 1);
						}


						HashSet<int> splitPositionsInVirtualSource = new HashSet<int>();

						foreach (int pos in segmentMatcher.GetSplitPositions(virtualSegment.ChangeTrackedPlainText(), isSource))
						{
							splitPositionsInVirtualSource.Add(pos);
						}

						//We add the starting position offset and we remove the offset of the tags (is the inbetween cahracter-distance of the tags)
						splitPositionsInVirtualSource = new HashSet<int>(splitPositionsInVirtualSource.Select(pos => pos + startSegEndPoint - offsetBecauseTags));
						splitPositionsWhichDoesNotIncludeAdjustments = new HashSet<int>(splitPositionsWhichDoesNotIncludeAdjustments.Concat(splitPositionsInVirtualSource));
					}
				}
			}

			// A HashSet does not guarantee its enumeration order, so this ordering is not
			// dependable. The filter method below receives the array as enumerated.
			splitPositionsWhichDoesNotIncludeAdjustments = new HashSet<int>(splitPositionsWhichDoesNotIncludeAdjustments.OrderBy(pos => pos));

			int[] filteredSplitPosition = SegmentBoundaryAdjuster.FilterTCPlaneTextSplitPositionsAgainstNormalSegmentableRanges(splitPositionsWhichDoesNotIncludeAdjustments.ToArray(), segmentableRanges, sb, textOffset);
			return new SegmentBoundaryAdjuster(originalSourceSegment, filteredSplitPosition, progressListener);
		}

		private List<int> GetIndicesOfTagsInOriginalSegment(Segment segment)
		{
			var result = new List<int>();
			for (CharIndex i = new CharIndex(0); i < segment.Text.Length; i++)
			{
				FormattedChar ch = segment.Text[i];
				if (ch.IsMarker) result.Add(i.Value);
			}
			return result;
		}

		/// <summary>
		/// Cuts sb at the split positions. Source positions must strictly increase. Equal target
		/// positions are allowed and yield empty target parts.
		/// </summary>
		private List<SplitItem> getSubsegmentPartsList(int[] splitPositions, SegmentBuilder sb, bool isSource)
		{
			var result = new List<SplitItem>(splitPositions.Length + 1);

			int start = 0;
			foreach (int splitPos in splitPositions)
			{
				int pos = splitPos;
				if (pos - start < 0 || (isSource && (pos - start) == 0))
				{
					throw new ApplicationException("Invalid split positions returned by segment matcher: empty range, or positions not incremental.");
				}

				SegmentBuilder subSeg;
				if (pos - start == 0)
				{
					subSeg = new SegmentBuilder();
				}
				else
				{
					subSeg = sb.Subsegment(start, pos - start);
				}
				result.Add(new SplitItem(subSeg, start));
				start = pos;
			}

			// An empty builder gives no trailing part. A source with no splits therefore gives
			// zero parts.
			if (sb.Length == 0)
			{
				return result; //No additional element at the end if the source is null or empty.
			}

			//All split positions are processed, add rest
			if (start >= sb.Length && isSource)
			{
				throw new ApplicationException("Invalid split positions returned by segment matcher: empty range, or positions not incremental.");
			}
			SegmentBuilder remaining;
			if (sb.Length - start == 0)
			{
				remaining = new SegmentBuilder();
			}
			else
			{
				remaining = sb.Subsegment(start, sb.Length - start);
			}
			result.Add(new SplitItem(remaining, start));

			return result;
		}

		private ParagraphSegmentationResult prepareParagraphSegmentationResult(SegmentBuilder source, SegmentBuilder target,
																				int i, int subsegmentPartCount, bool trimSpaces, bool appendParaWs, FormattedString paraStartingWs = null, FormattedString paraEndingWs = null)
		{
			FormattedString sourceStartWs = null, sourceEndWs = null;
			// With a target, only the whitespace common to both sides is trimmed, which keeps
			// source and target aligned. Without a target, the source is trimmed on its own.
			if (trimSpaces)
			{
				//target may be empty (null) if it was newly added segment during tracked changes OR if the target is empty in the original doc.
				if (target.Length != 0)
				{
					source.TrimCommonWhitespace(ref target, out sourceStartWs, out sourceEndWs);
				}
				else
				{
					source.TrimWhitespace(out sourceStartWs, out sourceEndWs);
				}
			}
			else
			{
				sourceStartWs = FormattedString.Empty;
				sourceEndWs = FormattedString.Empty;
			}

			//For proper display of start and end paragraph white space in case of paragraph based trans filters
			var paraStaringSpace = (i == 0 && appendParaWs) ? paraStartingWs : FormattedString.Empty;
			var paraEndingSpace = ((i == subsegmentPartCount - 1) && appendParaWs) ? paraEndingWs : FormattedString.Empty;
			ParagraphSegmentationResult result = new ParagraphSegmentationResult(paraStaringSpace + sourceStartWs,
				paraEndingSpace + sourceEndWs,
				source, target);

			return result;
		}

		/// <summary>
		/// Copies filter comments into the row decoration. Segment-level comments get a source
		/// range, and TargetSegment comments are dropped when the target is empty. In SourceBased
		/// mode, newMeta must not be null, and comments are clipped to the part that overlaps this
		/// row.
		/// </summary>
		private static void copyCommentsFromMetaToDecor(Segment source, Segment target, SectionMeta smeta, RowDecorationImpl decor, SectionSegmentationMode SegmentationMode, RowMeta newMeta = null, int startPositionOfRow = 0)
		{
			List<RowDecorations.SegmentRange> isrList = new List<RowDecorations.SegmentRange>();
			List<RowDecorations.SegmentRange> tsrList = new List<RowDecorations.SegmentRange>();

			foreach (CommentEntry ce in smeta.AllComments)
			{
				if (ce.AppliesTo == CommentAppliesTo.Row || ce.AppliesTo == CommentAppliesTo.Source || ce.AppliesTo == CommentAppliesTo.Target)
				{
					Comment c = new Comment(ce.Text, ce.CreatorUser, ce.CreationTime, ce.Category, ce.Origin, ce.AppliesTo);
					if (ce.IsDeleted)
					{
						c = c.AsDeleted();
					}
					decor.AddComment(c);
				}
				else if (ce.AppliesTo == CommentAppliesTo.SourceRange) //isr: localguid, segrange
				{
					if (SegmentationMode == SectionSegmentationMode.SegmentSource)
					{
						// The overlap test is inclusive at both ends. A comment that only touches
						// the row boundary is still copied.
						if (startPositionOfRow <= ce.StartPosition.Value + ce.Length && startPositionOfRow + source.Length >= ce.StartPosition.Value)	// check for overlap.
						{
							//Step1. Create a copy of the comment and insert it in the commentList with a new commentID
							Comment c = new Comment(ce.Text, ce.CreatorUser, ce.CreationTime, ce.Category, ce.Origin, ce.AppliesTo);
							if (ce.IsDeleted)
							{
								c = c.AsDeleted();
							}
							decor.AddComment(c);
							//Step2. Calculate the overlap.
							int startPosition, length ;
							calculateStartPositionAndLength(out startPosition, out length, ce.Length, ce.StartPosition.Value, source.Length, startPositionOfRow, (int)newMeta.StartingWhitespaces.Length);

							//Step3. create a new segrange only for the overlap within the commentcolumn. 
							RowDecorations.SegmentRange isr = new RowDecorations.SegmentRange(c.CommentID, (CharIndex)startPosition, length, source);
							//Step4. add the new segrange to the isrlist
							isrList.Add(isr);
						}
					}
					else
					{
						var c = new Comment(ce.Text, ce.CreatorUser, ce.CreationTime, ce.Category, ce.Origin, ce.AppliesTo);
						if (ce.IsDeleted)
						{
							c = c.AsDeleted();
						}
						decor.AddComment(c);

						RowDecorations.SegmentRange isr = new RowDecorations.SegmentRange(c.CommentID, ce.StartPosition, ce.Length, source);
						isrList.Add(isr);
					}
				}
				else if (ce.AppliesTo == CommentAppliesTo.TargetRange)
				{
					if (target.FinalView.Length > 0)
					{
						var c = new Comment(ce.Text, ce.CreatorUser, ce.CreationTime, ce.Category, ce.Origin, ce.AppliesTo);
						if (ce.IsDeleted)
						{
							c = c.AsDeleted();
						}
						decor.AddComment(c);

						RowDecorations.SegmentRange tsr = new RowDecorations.SegmentRange(c.CommentID, ce.StartPosition, ce.Length, target);
						tsrList.Add(tsr);
					}
				}
				else
				{
					throw new Exception("Only row, source, target and selection level comments can come from filters.");
				}
			}

			decor.SetSourceSegmentRanges(isrList.ToArray());
			decor.SetTargetSegmentRanges(tsrList.ToArray());
		}

		/// <summary>
		/// Converts a section-relative comment span into a row-relative range. swCount is the row's
		/// starting whitespace length, which is not part of the source segment.
		/// </summary>
		private static void calculateStartPositionAndLength(out int startPosition, out int length, int commentLength, int commentStartPos, int rowLength, int rowStartPos, int swCount)
		{
			startPosition = 0;
			length = 0;

			//Subsegment of row.
			if (commentStartPos >= rowStartPos)
			{
				// For example, a comment at 15 with row start 10 and 2 whitespace characters
				// starts at 3 within the row.
				startPosition = commentStartPos - rowStartPos - swCount;

				if ((commentLength + startPosition - 1) < rowLength)	//The tail is in the row.
				{
					length = commentLength;
				}
				else
				{
					length = rowLength - startPosition; //The tail is in the next row (segment).
				}
			}
			else //parent of row.
			{
				startPosition = swCount;

				if (commentLength + commentStartPos - 1 < rowStartPos + rowLength)	//The beak of the comment is the last in the previous row
				{
					length = commentLength - (rowStartPos - commentStartPos);		//The length is the commentlength - the length of the beak in the previous segment.
				}
				else
				{
					length = (int)rowLength; //The whole row is covered by the comment
				}
			}

		}

		/// <summary>
		/// LQA error ranges are taken against the target. Each error stores the target text it
		/// covers and is anchored to the row's target segment.
		/// </summary>
		private static void copyLQAErrorsFromMetaToDecor(SectionMeta meta, TranslationRowImpl row)
		{
			foreach (LQAErrorInfo byLineInfo in meta.LQAErrors)
			{
				CharRange range = meta.GetLQAErrorRange(byLineInfo.ErrorID);
				row.__Decoration.AddLQAError(
					new LQAErrorInfo(byLineInfo, row.Target.ChangeTrackedSubsegment(range.Start, range.Length), null),
					range.Start, range.Length, row.Target);
			}
		}
	}
}
