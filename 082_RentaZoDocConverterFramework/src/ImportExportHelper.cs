/*
 * Runs a single-language import through ImportTask and ImportWorker, then turns each imported row
 * into a TranslatableSection whose meta holds part labels and a context taken from the caller's
 * trans-unit mapping, and copies the task's storage folder into the skeleton path. Export goes the
 * other way: it rebuilds one row per section from the section's target, finds each row's starting
 * label through the FilterLabelMapping list that Import returned, and hands the rows and the same
 * skeleton folder to ExportWorker. labelDiff is passed by reference, so the running label offset
 * is written back to the caller. ImportExportHelperInstance exposes both methods through
 * IImportExportHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ImportExport;
using RentaZo.CoreStructures;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using RentaZo.TranslationEnvironment;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework
{
    public static class ImportExportHelper
    {
        /// <summary>
        /// Holds no state and forwards each call unchanged to the static methods of the outer
        /// class.
        /// </summary>
        public class ImportExportHelperInstance : IImportExportHelper
        {
            /// <summary>
            /// The only instance; the private constructor below keeps other code from creating
            /// more.
            /// </summary>
            public static ImportExportHelperInstance Instance = new ImportExportHelperInstance();

            private ImportExportHelperInstance()
            {
            }

            public List<SectionImportResult> Import(ParagraphBasedImportOptions pbio, DocumentConverterConfigurationBase config, string skeletonPath, string filePath, ISegmentMatcherProvider segmentMatcherProvider, List<TransUnitMapping> transUnitMapping, Regex sectionRegex, ref int labelDiff, SectionSegmentationMode segmentationMode)
            {
                return ImportExportHelper.Import(pbio, config, skeletonPath, filePath, segmentMatcherProvider, transUnitMapping, sectionRegex, ref labelDiff, segmentationMode);
            }

            public void Export(List<TranslatableSection> sections, List<FilterLabelMapping> labelMappings, string skeletonPath, string targetPath, ParagraphBasedDocumentExportInfo docExportInfo, string docConverterName)
            {
                ImportExportHelper.Export(sections, labelMappings, skeletonPath, targetPath, docExportInfo, docConverterName);
            }
        }

        public static ImportExportHelperInstance ImpoExpHelperInstance
        {
            get
            {
                return ImportExportHelperInstance.Instance;
            }
        }

        /// <summary>
        /// Preconditions: pbio.TargetLangCodes needs at least one entry and transUnitMapping needs
        /// at least one unit, because unit positions are 1-based and are read at currentTuIndex -
        /// 1. With sectionRegex, each row picks its unit from its structural position. Without it,
        /// rows take consecutive units until the mapping runs out.
        /// </summary>
        public static List<SectionImportResult> Import(ParagraphBasedImportOptions pbio, DocumentConverterConfigurationBase config, string skeletonPath, string filePath, ISegmentMatcherProvider segmentMatcherProvider, List<TransUnitMapping> transUnitMapping, Regex sectionRegex, ref int labelDiff, SectionSegmentationMode segmentationMode)
        {
            var transMemories = new Dictionary<string, ISegmentMatcher>();
            // Only the first target language gets a segment matcher, and it is the provider's
            // matcher.
            transMemories.Add(pbio.TargetLangCodes[0], segmentMatcherProvider.SegmentMatcher);
            List<SectionImportResult> res = new List<SectionImportResult>();
            var importOptions = new ImportOptions(filePath, null, pbio.TargetLangCodes, null, null);
            importOptions.SetImportConfigAndMetaData(config, new ImportMetaData(MetaDataType.None, null), false);
            // The task is disposed when this block ends, so the skeleton copy at the end must stay
            // inside it.
            using (var importTask = new ImportTask(pbio.SourceLangCode, importOptions, Array.Empty<object>()))
            {
                ImportTask temp = importTask;
                temp.UpdateDocumentImportTelemetryAspect(delegate (DocumentImportTelemetryAspect aspect)
                {
                    aspect.IsInternalTask = true;
                });
                var importworker = new ImportWorker(transMemories, importTask);
                // Passing false for autoPopulateTarget keeps targets empty; the bilingual check in
                // the row loop throws on any row whose target is filled.
                importworker.DoImport(pbio.ProgressListener, false);
                // currentTuIndex is a 1-based unit position, where 0 means no unit chosen yet;
                // prevSectionIndex starts at -1 so the first row never counts as sharing a
                // section.
                int currentTuIndex = 0;
                int prevSectionIndex = -1;

                // Count is read again on each pass because rows that hold external attribute
                // values are removed from the list further down.
                for (int i = 0; i < importTask.Content.Rows.Count; ++i)
                {
                    TranslatableAttributeMap tam=new TranslatableAttributeMap();
                    int transAttrsCount = 0;

                    var currentRow = importTask.Content.Rows[i];
                    var importedBuilder = new SectionText();
                    // itagIdx moves through FinalITags in step with the inline-tag characters.
                    // structuralIdx counts structural tags, and each one later adds an extra part
                    // label.
                    int itagIdx = 0;
                    int structuralIdx = 0;

                    foreach (FormattedChar fc in currentRow.TranslationRow.Source.FinalText)
                    {
                        // The check runs inside the character loop, so a row whose source has no
                        // characters is never checked.
                        if (!currentRow.TranslationRow.Target.IsEmpty)
                            throw new ApplicationException("ImportExportHelper is not prepared to handle bilingual content.");

                        if (fc.IsInlineTag)
                        {
                            InlineTag csItag = currentRow.TranslationRow.Source.FinalITags[itagIdx];
                            SectionTag itag = new SectionTag(SectionTag.FromCoreStruct(csItag.TagType), csItag.Name);

                            foreach (AttrValPair csAttr in csItag.Attributes)
                            {
                                if (!csAttr.IsTranslatable)
                                {
                                    itag.Attributes.Add(new SectionAttribute(csAttr.Name, csAttr.ValueString));
                                }
                                else
                                {
                                    SectionAttribute attr;
                                    // A self-contained value is stored on the attribute itself, so
                                    // no other row has to be looked up.
                                    if (csAttr.IsSelfContainedTranslatable)
                                    {
                                        attr = new SectionAttribute(csAttr.Name, csAttr.ValueString);
                                        attr.IsTranslatable = true;
                                        tam.RecordSelfContainedTranslatable(attr);
                                    }
                                    else
                                    {
                                        // An external value lives in a later row whose RowID
                                        // equals ValueRowGuid, and the search covers only rows
                                        // after i. That row is then removed so it does not become
                                        // a section of its own. Example: a tag in row 3 whose
                                        // value is in row 5 takes row 5's plain text, and the rows
                                        // after it move up by one.
                                        string extAttrValue = null;
                                        for (int r = i + 1; r < importTask.Content.Rows.Count; r++)
                                        {
                                            if (importTask.Content.Rows[r].TranslationRow.RowID == csAttr.ValueRowGuid)
                                            {
                                                extAttrValue = importTask.Content.Rows[r].TranslationRow.Source.FinalPlainText;
                                                importTask.Content.Rows.RemoveAt(r);
                                                break;
                                            }
                                        }
                                        if (extAttrValue == null)
                                            throw new ApplicationException("Value of translatable attribute not found.");
                                        attr = new SectionAttribute(csAttr.Name, extAttrValue);
                                        // External translatable attributes are numbered from 1
                                        // within each row: the first one gets index 1 and the
                                        // second gets 2.
                                        ++transAttrsCount;
                                        attr.IsTranslatable = true;
                                        tam.RecordIndex(transAttrsCount);
                                        tam.RecordSourceForIndex(transAttrsCount, attr);
                                    }
                                    itag.Attributes.Add(attr);
                                }
                            }

                            importedBuilder.AppendITag(itag, fc.IsFmtBold, fc.IsFmtItalic, fc.IsFmtUnderline, fc.IsFmtSuper, fc.IsFmtSub);
                            itagIdx++;
                        }
                        else if (fc.IsStructuralTag)
                        {
                            // Formatting is dropped for structural tags; only their position in
                            // the text is kept.
                            importedBuilder.AppendStructuralTag(false, false, false, false, false);
                            structuralIdx++;
                        }
                        else
                            importedBuilder.AppendString(fc.CharValue.ToString(), fc.IsFmtBold, fc.IsFmtItalic, fc.IsFmtUnderline, fc.IsFmtSuper, fc.IsFmtSub);
                    }

                    TranslatableSection ts = new TranslatableSection(importedBuilder, null, segmentationMode, SectionSplitJoinMode.Segment, true);
                    ts.TransAttrMap = tam;


                    // The row's meta in the section's own modes (the caller's), which the controller requires of a section's segments.
                    SectionMeta sectionMeta = ts.CreateNewMeta(false, ts.Source.Length, 0);

                    // The regex must capture an integer section number in group 1. The number is
                    // used as a 1-based unit position, and it is not checked against the mapping's
                    // size.
                    if (sectionRegex != null)
                    {
                        Match match = sectionRegex.Match(currentRow.TranslationRow.Meta.StructuralPosition);
                        if (!match.Success)
                        {
                            throw new Exception("No section found for row.");
                        }
                        // int.Parse throws if the captured group is not an integer.
                        currentTuIndex = int.Parse(match.Groups[1].Value);
                        // Example: rows in sections 2, 2 and 3 raise labelDiff once, on the second
                        // row.
                        if (currentTuIndex == prevSectionIndex)
                        {
                            ++labelDiff; // if it's in the same section as the previous one, there's a labeldiff
                        }
                        prevSectionIndex = currentTuIndex;
                    }
                    else
                    {
                        // Example: with 3 units and 5 rows, rows 1 to 3 get units 1 to 3. Rows 4
                        // and 5 stay on unit 3, and each raises labelDiff by one so their labels
                        // still differ.
                        if (currentTuIndex < transUnitMapping.Count)
                        {
                            ++currentTuIndex;
                        }
                        else
                        {
                            ++labelDiff;
                        }
                    }

                    int sectionLabel = transUnitMapping[currentTuIndex - 1].LabelId;

                    // The first part label is the unit's label shifted by the offset built up so
                    // far.
                    sectionMeta.PartLabels.Add(sectionLabel + labelDiff);

                    // Example: unit label 10, labelDiff 0 and two structural tags give PartLabels
                    // 10, 11, 12. labelDiff ends at 2, so every later row's labels move up by 2.
                    for (int j = 0; j < structuralIdx; j++)
                    {
                        ++labelDiff;
                        sectionMeta.PartLabels.Add(sectionLabel + labelDiff);
                    }

                    sectionMeta.Context = transUnitMapping[currentTuIndex-1].TransUnitId;

                    // Leading and trailing whitespace are kept on the meta, and each count equals
                    // the length of its text.
                    sectionMeta.StartingWs = new SectionText();
                    sectionMeta.StartingWs.AppendFormattedString(currentRow.TranslationRow.Meta.StartingWhitespaces);
                    sectionMeta.StartingWsCount = sectionMeta.StartingWs.Length;
                    sectionMeta.EndingWs = new SectionText();
                    sectionMeta.EndingWs.AppendFormattedString(currentRow.TranslationRow.Meta.EndingWhitespaces);
                    sectionMeta.EndingWsCount = sectionMeta.EndingWs.Length;

                    // Export finds this mapping again by matching a section's first part label
                    // against FirstSectionLabel and reads FirstSubFilterLabel from it.
                    res.Add(new SectionImportResult(new FilterLabelMapping(sectionLabel, sectionMeta.PartLabels.First(), currentRow.TranslationRow.Meta.FirstStructuralTagLabel), ts));
                }


                // Existing files with the same name in the skeleton folder are overwritten.
                importTask.FileSystem.Directory.CreateDirectory(skeletonPath);
                string[] fileNames = importTask.FileSystem.Directory.GetFiles(importTask.StorageFolder);
                foreach (string sourceFile in fileNames)
                {
                    importTask.FileSystem.File.Copy(sourceFile, Path.Combine(skeletonPath, Path.GetFileName(sourceFile)), true);
                }
            }
            return res;
        }

        /// <summary>
        /// Each section needs a MetaList[0] with at least one part label, and a mapping whose
        /// FirstSectionLabel equals that first part label; otherwise First throws. Only the
        /// section's target is exported.
        /// </summary>
        public static void Export(List<TranslatableSection> sections, List<FilterLabelMapping> labelMappings, string skeletonPath, string targetPath, ParagraphBasedDocumentExportInfo docExportInfo, string docConverterName)
        {
            List<TranslationRowImpl> rows = new List<TranslationRowImpl>();
            foreach (TranslatableSection section in sections)
            {
                SegmentBuilder translatedBuilder = new SegmentBuilder();
                // Character formatting is not carried over; only inline tags, structural tags and
                // plain characters are rebuilt.
                foreach (SectionChar sc in section.Target.Chars)
                {
                    if (sc.ITag != null)
                    {
                        List<AttrValPair> attributes = new List<AttrValPair>();
                        foreach (var attr in sc.ITag.Attributes)
                        {
                            attributes.Add(new AttrValPair(attr.Name, attr.Value, attr.IsTranslatable));
                        }
                        translatedBuilder.AppendInlineTag(new InlineTag(SectionTag.ToCoreStruct(sc.ITag.TagType), sc.ITag.Name, attributes.ToArray()));
                    }
                    else if (sc.IsStructuralTag)
                    {
                        translatedBuilder.AppendStructuralTag(null);
                    }
                    else
                        translatedBuilder.AppendChar(sc.Char.Value);
                }
                int sectionLabel = labelMappings.First(m => (m.FirstSectionLabel == section.MetaList[0].PartLabels.First())).FirstSubFilterLabel;
                // The row covers a label range as wide as the section's part-label list. Example:
                // start label 40 with three part labels gives 40 to 42. The whitespace is left
                // empty.
                RowMeta rowMeta = new RowMeta(Guid.NewGuid(), null, null, FormattedString.Empty, FormattedString.Empty, sectionLabel, sectionLabel + section.MetaList[0].PartLabels.Count-1);
                RowDecorationImpl rowDecoration = new RowDecorationImpl();

                // The translated segment is used as both the row's source and its target.
                TranslationRowImpl row = new TranslationRowImpl(translatedBuilder.ToSegment(), translatedBuilder.ToSegment(), rowMeta, rowDecoration);

                rows.Add(row);
            }

            // skeletonPath must be the folder that Import filled for this document.
            ExportTask export = new ExportTask(new ReadOnlyRowCollection(rows), docConverterName, targetPath, skeletonPath, docExportInfo, null, null, (ExportTask.SourceExportModes)0);
            ExportWorker exporter = new ExportWorker(export, docExportInfo.ProgressListener, null);
            exporter.Export();
        }
    }
}
