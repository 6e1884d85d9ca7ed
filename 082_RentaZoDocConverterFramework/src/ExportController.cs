/*
 * Writes a translated document to its target path from translation rows, using the converter the
 * factory returns for the stored configuration and pool. A character-based converter gets the rows
 * wrapped in a segment-collection adapter built with the label conversion table. Any other
 * converter is treated as paragraph-based and gets a list of sections built here. Section building
 * reads one label table from the skeleton folder and one from the label-mapping folder, then walks
 * the rows with one shared index, so each section starts at the row where the previous one
 * stopped. The constructor only stores its arguments; all work happens in ExportDocument.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using RentaZo.Languages;
using RentaZo.Common.Job;
using RentaZo.Common;
using System.Xml.Linq;
using System.Linq;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Controls document export inside RentaZo.
    /// </summary>
    public class ExportController
    {
        readonly DocumentConverterConfigurationBase docConfig;
        readonly IList<TranslationRowImpl> rows;
        readonly string targetPath;
        /// <summary>
        /// Holds LocationMemorizer.dat for the paragraph path and serves as the converter's working
        /// directory on the character path.
        /// </summary>
        readonly string skeletonDir;
        /// <summary>
        /// Both export paths read LabConversionTable.dat from this folder.
        /// </summary>
        readonly string labelMappingContainingFolderPath;
        readonly IProgressContext progress;
        readonly DocumentExportInfo documentExportInfo;
        private readonly ConverterPool converterPool;

        /// <summary>
        /// Creates a new Exporter
        /// </summary>
        /// <param name="docConfig">currently active document config</param>
        /// <param name="targetPath">where to write</param>
        /// <param name="rows">rows</param>
        /// <param name="skeletonDir">Persistent folder for meta information (label numbering stuff)</param>
        /// <param name="labelMappingContainingFolderPath">
        /// the folder to read LabConversionTable.dat from.  May be same as skeletonDir.
        /// </param>
        /// <param name="progress">The progress context.</param>
        public ExportController(
            DocumentConverterConfigurationBase docConfig, 
            IList<TranslationRowImpl> rows, 
            string targetPath, 
            string skeletonDir,
            string labelMappingContainingFolderPath, 
            IProgressContext progress, 
            DocumentExportInfo documentExportInfo, ConverterPool converterPool)
        {
            this.docConfig = docConfig;
            this.rows = rows;
            this.targetPath = targetPath;
            this.skeletonDir = skeletonDir;
            this.labelMappingContainingFolderPath = labelMappingContainingFolderPath;
            this.progress = progress;
            this.documentExportInfo = documentExportInfo;
            this.converterPool = converterPool;
        }

        /// <summary>
        /// Exports the document from rows.
        /// </summary>
        internal void ExportDocument()
        {
            // Every converter that does not implement ICharacterBasedConverter goes down the
            // paragraph path.
            IDocumentConverter converter = DocumentConverterFactory.GetConverterForConfiguration(docConfig, converterPool);
            if (converter is ICharacterBasedConverter)
            {
                ICharacterBasedConverter characterBasedConverter = converter as ICharacterBasedConverter;
                ExportCharacterBasedDocument(characterBasedConverter);
            }
            else
            {
                IParagraphBasedConverter paragraphBasedConverter = converter as IParagraphBasedConverter;
                ExportParagraphBasedDocument(paragraphBasedConverter);
            }
        }

        /// <summary>
        /// Exports the document from rows with paragraph based converter.
        /// </summary>
        /// <param name="converter"></param>
        private void ExportParagraphBasedDocument(IParagraphBasedConverter converter)
        {
            // Copies the document fields from documentExportInfo and adds the target path,
            // skeleton folder and progress listener, so the converter gets everything in one
            // object.
            ParagraphBasedDocumentExportInfo exportInfo = new ParagraphBasedDocumentExportInfo(
                documentExportInfo.DocumentName, documentExportInfo.DocumentGuid, documentExportInfo.DocumentBirthId,
                documentExportInfo.LanguagePair, targetPath, skeletonDir, sourceFilePath: documentExportInfo.SourceFilePath,
                userNameInProject: documentExportInfo.UserNameInProject, translatedImageFileName: documentExportInfo.TranslatedImageFileName,
                progressListener: progress, exportOptions: documentExportInfo.ExportExtraInfo, isSelectionExport: documentExportInfo.IsSelectionExport)
            {
                EmbeddedDocuments = documentExportInfo.EmbeddedDocuments
            };

            // Sections are built before any folder is created. The selection flag lets sections
            // that contain no structural rows be dropped.
            List<TranslatableSection> sections = CreateTranslatableSections(skeletonDir, rows, documentExportInfo.IsSelectionExport);
            // For one converter filter name the target folder is not created here. For all others,
            // the folder is created through the converter's own file system object rather than
            // directly through System.IO.
            if (converter.FilterName != "RentaZo.DocConverters.StarTransit.TransitConverter")
            {
                string dirPath = Path.GetDirectoryName(targetPath);
                if (!converter.FileSystem.Directory.Exists(dirPath))
                {
                    converter.FileSystem.Directory.CreateDirectory(dirPath);
                }
            }
            // The cast throws InvalidCastException if the active configuration is not a
            // paragraph-based converter configuration.
            converter.ExportDocument(sections, exportInfo, (ParagraphBasedConverterConfigBase)docConfig);
        }

        private List<TranslatableSection> CreateTranslatableSections(string skeletonDir, IList<TranslationRowImpl> rows, bool isSelectionExport)
        {
            // This table maps each new section label to the old labels that make up that section.
            // Its MaxNewLabel fixes how many sections are built.
            LabelTransformationDictionary normalizedLabels = new LabelTransformationDictionary(
                skeletonDir, "LocationMemorizer.dat");
            // This table is passed on to GetTranslatableSection, which uses it to turn the running
            // labels into the labels recorded in each row meta's PartLabels.
            LabelTransformationDictionary originalLabels = new LabelTransformationDictionary(
                labelMappingContainingFolderPath, "LabConversionTable.dat");

            var rowIndex = 0;

            // New labels run from zero, so a MaxNewLabel of 3 gives four sections, labelled 0 to
            // 3.
            int sectionCount = normalizedLabels.MaxNewLabel + 1;
            List<TranslatableSection> sections = new List<TranslatableSection>(sectionCount);

            for (int i = 0; i < sectionCount; i++)
            {
                // rowIndex is passed by reference and advanced by each call. The next section
                // therefore resumes at the first row the previous section did not consume.
                var section = GetTranslatableSection(normalizedLabels.GetOldLabelsSorted(i), ref rowIndex, originalLabels, rows, isSelectionExport);
                // A section is null only during a selection export in which it met no structural
                // row.
                if (section != null) 
                {
                    sections.Add(section);
                }
            }

            return sections;
        }

        /// <summary>
        /// this method is also used for the export of termbase for documents. (-> for the export of xlf for termbase index creation)
        /// </summary>
        /// <param name="orderedLabels"></param>
        /// <param name="rowIX"></param>
        /// <param name="normalizedLabels"></param>
        /// <param name="rows"></param>
        /// <param name="isSelectionExport"></param>
        /// <returns></returns>
        private TranslatableSection GetTranslatableSection(IList<int> orderedLabels, ref int rowIX, LabelTransformationDictionary normalizedLabels, IList<TranslationRowImpl> rows, bool isSelectionExport)
        {
            SectionText sourceText = new SectionText();
            SectionText targetText = new SectionText();
            TranslatableSection result = new TranslatableSection(
                sourceText, targetText,
                SectionSegmentationMode.SegmentSource, SectionSplitJoinMode.KeepStructure
                , true);

            List<int> srcPoints = result.SourceSegEndPoints;
            List<int> tgtPoints = result.TargetSegEndPoints;

			// The section spans from its lowest to its highest old label. For example, old labels
			// [5, 6, 7] give a start of 5 and an end of 7. The list must not be empty, because
			// index 0 is read. sectionLabelC is the running label and stays -1 until the first
			// structural row sets it.
			int sectionStartS = orderedLabels[0], sectionEndS = orderedLabels[orderedLabels.Count - 1];
			int sectionLabelC = -1;

			// Becomes false when a row's text runs past the section's last label. The row is then
			// left unconsumed, and the trailing skip after the loop is not run.
			bool isWithinSectionRange = true;

            // all rows of a section.
            int rowIdxForSection = rowIX; // we will return this to actually mark those rows as consumed.

            bool hasStructuralTags = false;

            for (; isWithinSectionRange && rowIdxForSection < rows.Count; rowIdxForSection++)
            {
                // The incoming row can begin with labels that belong to the previous section. Only
                // this row has that leading content skipped.
                bool isFirstRow = rowIdxForSection == rowIX; // the first row passed in is supposed to be the first row of the first section. The rest is standard skeleton-based processing :)

                TranslationRowImpl thisRow = rows[rowIdxForSection];

                // Only process if this one is structural.
                if (thisRow.Meta.FirstStructuralTagLabel != -1)
                {
                    // If the last label of the row is not within the range of the section: we're done.
                    if (thisRow.Meta.FirstStructuralTagLabel > sectionEndS)
                    {
                        // Breaking before the loop increment leaves this row unconsumed, so the
                        // next section begins with it.
                        break;
                    }

                    hasStructuralTags = true;

                    #region Add and translate meta

                    // Add row-related meta, do some hashing to see if the row matches the prior one.
                    SectionMeta rowMeta = result.CreateNewMeta(isExportTime: true,
                        srcEndPos: -1, trgEndPos: -1, segmentSegMode: SectionSegmentationMode.FromTranslationSection, segmentSJMode: SectionSplitJoinMode.FromTranslationSection);

                    // Comments tied to source or target text are copied only for ranges whose
                    // stored hash equals the current text's hash. Ranges recorded on text that has
                    // changed since are dropped. Comments on anything else are added without a
                    // range.
                    foreach (Comment comment in thisRow.Decoration.Comments)
                    {
                        Comment convertedComment = new Comment(
                            comment.Text, comment.CreatorUser,
                            comment.CreationTime, comment.Category, comment.Origin, comment.AppliesTo);
                        if (comment.IsDeleted)
                        {
                            convertedComment = convertedComment.AsDeleted();
                        }
                        if (comment.AppliesTo == CommentAppliesTo.Source ||
                            comment.AppliesTo == CommentAppliesTo.Target)
                        {
                            foreach (var range in thisRow.Decoration.GetSegmentRangesForObject(comment.AppliesTo == CommentAppliesTo.Source, comment.CommentID))
                            {
                                if (range.SegmentHashAtCreation == (comment.AppliesTo == CommentAppliesTo.Source ? thisRow.Source.GetHashCode() : thisRow.Target.GetHashCode()))
                                {
                                    rowMeta.AddComment(convertedComment, true, range.Range.Start, range.Range.Length);
                                }
                            }
                        }
                        else
                        {
                            rowMeta.AddComment(convertedComment);
                        }
                    }

                    // Enforces label continuity between rows. For example, with the counter at 6,
                    // a row starting at 7 gives a diff of 1: one empty structural tag is appended
                    // on each side and the counter becomes 7. A row starting at 9 gives a diff of
                    // 2 and throws. A row starting at 6 or lower adds no padding.
                    if (sectionLabelC == -1)
                    {
                        sectionLabelC = thisRow.Meta.FirstStructuralTagLabel;
                    }
                    else
                    {
                        if (thisRow.Meta.FirstStructuralTagLabel > sectionLabelC)
                        {
                            int diff = thisRow.Meta.FirstStructuralTagLabel - sectionLabelC;
                            if (diff != 1)
                            {
                                // get out with exception
                                throw new ApplicationException("First label of row must be equal to, or 1 greater than, last label of previous row.");
                            }

                            // Pad with missing struct tag
                            sourceText.AppendStructuralTag(false, false, false, false, false);
                            targetText.AppendStructuralTag(false, false, false, false, false);
                            sectionLabelC++;
                        }
                    }

                    // The section text lengths are taken before this row's text is appended, so
                    // they mark where the row's segment starts.
                    var segmentTextLength = sourceText.Length;
                    // Add soon-to-be-known segment border info
                    var targetTextLength = targetText.Length;
                    // A boundary is recorded whenever text already exists. At position zero it is
                    // recorded only if the previous row had empty source and ended on the label
                    // this row starts with. A normal first row at position zero therefore adds no
                    // start boundary.
                    if (segmentTextLength > 0 || (segmentTextLength == 0 && rowIdxForSection > 0 && rows[rowIdxForSection - 1].Source.Length == 0 && rows[rowIdxForSection - 1].Meta.LastStructuralTagLabel == rows[rowIdxForSection].Meta.FirstStructuralTagLabel))
                    {
                        srcPoints.Add(segmentTextLength);
                        tgtPoints.Add(targetTextLength);
                    }

                    // Fill in meta and text, do label remapping and enumeration within section
                    MakeMeta(rowMeta, thisRow.Meta, thisRow.Decoration);

                    int sourcePos = 0, targetPos = 0;

                    if (isFirstRow)
                    {
                        // Skips source characters until enough structural tags have been passed to
                        // reach the section start. For example, a row starting at label 3 in a
                        // section starting at 5 stops just after the second structural tag.
                        int calculatedLabel = thisRow.Meta.FirstStructuralTagLabel;
                        while (sourcePos < thisRow.Source.FinalText.Length && calculatedLabel < sectionStartS)
                        {
                            if (thisRow.Source.FinalView[sourcePos].IsStructuralTag)
                            {
                                ++calculatedLabel;
                            }

                            ++sourcePos;
                        }

                        // Running out of text before reaching the section start means this row
                        // holds nothing for the section.
                        if (calculatedLabel < sectionStartS)
                        {
                            throw new ApplicationException("First row provided for section has no content for section in the source.");
                        }

                        // From here on the running label equals the section start, because the
                        // loop above stopped exactly there.
                        sectionLabelC = calculatedLabel;

                        // The target side is skipped on its own, since its structural tags can sit
                        // at different character positions than in the source.
                        calculatedLabel = thisRow.Meta.FirstStructuralTagLabel;
                        while (targetPos < thisRow.Target.FinalText.Length && calculatedLabel < sectionStartS)
                        {
                            if (thisRow.Target.FinalView[targetPos].IsStructuralTag)
                            {
                                ++calculatedLabel;
                            }

                            ++targetPos;
                        }

                        if (calculatedLabel < sectionStartS)
                        {
                            throw new ApplicationException("First row provided for section has no content for section in the target.");
                        }
                    }

                    // starting :(
                    if (sourcePos == 0)
                    {
                        // Starting whitespace is added only when no source characters were
                        // skipped. A first row that began in the previous section therefore does
                        // not repeat it.
                        sourceText.AppendFormattedString(thisRow.Meta.StartingWhitespaces);
                        targetText.AppendFormattedString(thisRow.Meta.StartingWhitespaces);
                        rowMeta.StartingWsCount = thisRow.Meta.StartingWhitespaces.Length;
                        SectionText startWs = new SectionText();
                        startWs.AppendFormattedString(thisRow.Meta.StartingWhitespaces);
                        rowMeta.StartingWs = startWs;
                    }

                    // srcIdx counts labels while the source is copied. Each structural tag first
                    // records its mapped label in PartLabels and then moves the count on.
                    int srcIdx = sectionLabelC;

                    for (; sourcePos < thisRow.Source.Text.Length; sourcePos++)
                    {
                        FormattedChar fchar = thisRow.Source.Text[new CharIndex(sourcePos)];

                        if (fchar.IsStructuralTag)
                        {
                            rowMeta.PartLabels.Add(normalizedLabels.GetFirstOldFromNew(srcIdx));
                            srcIdx++;
                            // Passing the section's last label stops the copy without adding that
                            // tag. sourcePos then stays below the text length, which later marks
                            // the row as continuing into the next section.
                            if (srcIdx > sectionEndS)
                            {
                                break;
                            }

                            sourceText.Chars.Add(SectionChar.CreateStructuralTag(fchar));
                        }

                        // Inline tags are rebuilt so that their translatable attribute values
                        // carry the current text. Marker characters are not copied.
                        if (fchar.IsInlineTag)
                        {
                            var tag = GetInlineTagWithAttributeValues(thisRow.Source.GetInlineTagAtPos(new CharIndex(sourcePos)), rowIdxForSection, isSource: true, rows);
                            sourceText.Chars.Add(SectionChar.CreateITag(fchar, tag));
                        }
                        else if (!fchar.IsMarker)
                        {
                            sourceText.Chars.Add(SectionChar.CreateChar(fchar));
                        }
                    }

                    // Change-tracking data is placed relative to segmentTextLength, the offset at
                    // which this row's source starts in the section text.
                    sourceText.AddChangeTrackDataForSegment(thisRow.Source.Insertions, thisRow.Source.Deletions, segmentTextLength);

                    // The target is counted from the same starting label, so both sides can be
                    // compared once copied.
                    int tgtIdx = sectionLabelC;

                    for (; targetPos < thisRow.Target.Text.Length; targetPos++)
                    {
                        FormattedChar fchar = thisRow.Target.Text[new CharIndex(targetPos)];

                        if (fchar.IsStructuralTag)
                        {
                            tgtIdx++;
                            if (tgtIdx > sectionEndS)
                            {
                                break;
                            }

                            targetText.Chars.Add(SectionChar.CreateStructuralTag(fchar));
                        }

                        if (fchar.IsInlineTag)
                        {
                            var tag = GetInlineTagWithAttributeValues(thisRow.Target.GetInlineTagAtPos(new CharIndex(targetPos)), rowIdxForSection, isSource: false, rows);
                            targetText.Chars.Add(SectionChar.CreateITag(fchar, tag));
                        }
                        else if (!fchar.IsMarker)
                        {
                            targetText.Chars.Add(SectionChar.CreateChar(fchar));
                        }
                    }

                    // Target change tracking is offset by targetTextLength, the target text length
                    // taken before this row was appended.
                    targetText.AddChangeTrackDataForSegment(thisRow.Target.Insertions, thisRow.Target.Deletions, targetTextLength);

                    // LQA errors from decor to meta
                    CopyLQAErrorsFromDecorToMeta(rowMeta, thisRow);
					
					// Both sides must have crossed the same number of structural tags. Otherwise
					// the section's labelling would differ between source and target, so the
					// export throws.
					sectionLabelC = tgtIdx;
                    if (srcIdx != tgtIdx)
                    {
                        throw new Exception("Source and target labeling out of sync.");
                    }

                    // Only when the whole source was copied does the row count as finished. It
                    // then receives ending whitespace and a last PartLabels entry for the label it
                    // ends on.
                    if (sourcePos == thisRow.Source.Text.Length) // we passed the last label for this row on both sides.
                    {
                        // - ending :(
                        sourceText.AppendFormattedString(thisRow.Meta.EndingWhitespaces);
                        targetText.AppendFormattedString(thisRow.Meta.EndingWhitespaces);
                        rowMeta.EndingWsCount = thisRow.Meta.EndingWhitespaces.Length;
                        SectionText endWs = new SectionText();
                        endWs.AppendFormattedString(thisRow.Meta.EndingWhitespaces);
                        rowMeta.EndingWs = endWs;
                        rowMeta.PartLabels.Add(normalizedLabels.GetFirstOldFromNew(sectionLabelC));
                    }
                    else
                    {
                        // The row continues beyond this section. Leaving the loop without
                        // incrementing keeps it as the first row of the next section.
                        isWithinSectionRange = false;
                        break;
                    }

                    #endregion
                }
            }

            // Closes the last segment at the current end of both texts.
            srcPoints.Add(sourceText.Length);
            tgtPoints.Add(targetText.Length);

            // After a section ends normally, rows without structural labels that follow it are
            // skipped, so they are not carried into the next section.
            if (isWithinSectionRange)
            {
                // consume everything that's on the same skeleton.
                for (; rowIdxForSection < rows.Count && rows[rowIdxForSection].Meta.FirstStructuralTagLabel < 0; rowIdxForSection++) { }
            }

            // Hands the consumed position back to CreateTranslatableSections for the next section.
            rowIX = rowIdxForSection;
            // During a selection export, a section with no structural rows is discarded rather
            // than exported empty.
            if (!hasStructuralTags & isSelectionExport)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// An LQA error is copied only when it has exactly one target range, the false argument
        /// selecting target ranges as in the comment code above. Errors with no range or with
        /// several ranges are not carried into the section meta.
        /// </summary>
        private void CopyLQAErrorsFromDecorToMeta(SectionMeta meta, TranslationRowImpl row)
        {
            foreach (var error in row.__Decoration.LQAErrors)
            {
                var visibleRanges = row.__Decoration.GetSegmentRangesForObject(false, error.ErrorID);
                if (visibleRanges != null && visibleRanges.Count == 1)
                {
                    meta.AddLQAError(error, visibleRanges[0].Range);
                }
            }
        }

        /// <summary>
        /// Copies row context, limits, state, lock and author data into the section meta,
        /// converting the last-modified time to local time. Only segment warnings that are not
        /// ignored are embedded; the ignore details are discarded.
        /// </summary>
        private void MakeMeta(SectionMeta sm, RowMeta rm, RowDecoration rd)
        {
            sm.Context = rm.ContextId;
            sm.MaxLength = rd.MaxLengthChars;
            sm.StructuralContext = rm.StructuralPosition;
            sm.TranslationState = rd.TranslationState;
            sm.Locked = rd.Locked;
            sm.InsertedMatch = rd.InsertedMatch;
            sm.LastModified = rd.LastModified.AsLocalDateTime();
            sm.ChangedBy = rd.LastModifyingUser;

            IgnoreInfo ignore;
            foreach (SegmentCheckInfo sci in rd.Warnings)
            {
                if (!rd.IsSegmentCheckIgnored(sci, out ignore))
                {
                    sm.EmbeddedWarnings.Add(sci);
                }
            }
        }

        /// <summary>
        /// Builds a new tag with three kinds of attribute. Self-contained translatable values are
        /// kept and flagged translatable. Separate-row values are replaced by the text of another
        /// row. All other values are kept and flagged as not translatable.
        /// </summary>
        private InlineTag GetInlineTagWithAttributeValues(InlineTag inlineTag, int rowIdx, bool isSource, IList<TranslationRowImpl> rows)
        {
            List<AttrValPair> attVals = new List<AttrValPair>();
            foreach (AttrValPair itAttr in inlineTag.Attributes)
            {
                if (itAttr.IsSelfContainedTranslatable)
                {
                    attVals.Add(new AttrValPair(itAttr.Name, itAttr.ValueString, true));
                }
                else if (itAttr.IsSeparateRowTranslatable)
                {
                    string sep = "";
                    // The referenced row is searched from the current row onward, so it must come
                    // at or after the row holding the tag.
                    for (; rowIdx < rows.Count; rowIdx++)
                    {
                        if (rows[rowIdx].Meta.RowID == itAttr.ValueRowGuid)
                        {
                            break;
                        }
                    }

                    // The value is the referenced row's starting whitespace, then its source or
                    // target plain text as the isSource flag selects, then its ending whitespace.
                    sep = sep + rows[rowIdx].Meta.StartingWhitespaces.StoredText
                            + (isSource ? rows[rowIdx].Source : rows[rowIdx].Target).FinalView.PlainText
                            + rows[rowIdx].Meta.EndingWhitespaces.StoredText;
                    attVals.Add(new AttrValPair(itAttr.Name, sep, true));
                }
                else
                {
                    attVals.Add(new AttrValPair(itAttr.Name, itAttr.ValueString, false));
                }
            }

            return new InlineTag(inlineTag.TagType, inlineTag.Name, attVals.ToArray());
        }

        /// <summary>
        /// Exports the document from rows with character converter.
        /// </summary>
        /// <param name="converter"></param>
        private void ExportCharacterBasedDocument(ICharacterBasedConverter converter)
        {
            // The character path reads only the label conversion table and does not use
            // LocationMemorizer.dat.
            LabelTransformationDictionary conversionTable = new LabelTransformationDictionary(
                labelMappingContainingFolderPath, "LabConversionTable.dat");

            // The adapter turns the rows into source and target segment collections plus a status
            // collection, using the conversion table and the right-to-left setting of each
            // language in the pair.
            RowToSegmentCollectionAdapter rowToSegmentAdapter = new RowToSegmentCollectionAdapter(
                rows, conversionTable, true,
                LanguageData.IsRTL(documentExportInfo.LanguagePair.Source), 
                LanguageData.IsRTL(documentExportInfo.LanguagePair.Target),
                revertTextReplacingTagsToText: true, converter);

            // Configuration, working directory, file name and progress listener are set before
            // ExportDocument, which runs inside the try block below.
            converter.Configuration = docConfig;
            converter.WorkingDirectory = skeletonDir;
            converter.WorkingFileName = "doc";
            converter.SetProgressListener(progress);

            try
            {
                if (!converter.FileSystem.Directory.Exists(Path.GetDirectoryName(targetPath)))
                {
                    converter.FileSystem.Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                }

                // The source text is written only when XML leverage options exist and ask for it.
                // Otherwise, including when no options are given, the target text is written.
                bool isSourceSelectedInXmlExportDialog = this.documentExportInfo.XMLLeverageExportOptions != null &&
                                                         this.documentExportInfo.XMLLeverageExportOptions.ExportSourceText;
                ExSegmentCollection outputCollection;

                if (isSourceSelectedInXmlExportDialog)
                {
                    outputCollection = rowToSegmentAdapter.Source;
                }
                else
                {
                    outputCollection = rowToSegmentAdapter.Target;
                }
                // The converter receives a List copy of the rows alongside the chosen segment
                // collection and the status data.
                converter.ExportDocument(outputCollection, rowToSegmentAdapter.Status, targetPath, documentExportInfo, rows.ToList());
            }
            catch
            {
                // exception cleanup
                converter.CleanupAfterException();
                // After the converter's cleanup the original exception is rethrown with its stack
                // trace intact.
                throw;
            }
        }
    }
}
