/*
 * Converts the stored rows of a version 1 corpus document into the current binary row format. For
 * each row, Migrate decodes the source and target segment blobs and the tag blob, upgrades the
 * segments, and rebuilds the tag according to the document type. Once every row is read, it
 * repairs translatable-attribute row ids against the collected row GUIDs, serializes everything
 * back into rows, then copies and converts the preview folder. The source SegPartConverter is
 * shared by all rows, and its label transformation dictionary drives the preview conversion.
 * GetDocProperty reports a value that only Migrate sets. TagDefinitionFromFilterConfig separately
 * turns a zipped filter configuration into a zipped tag definition.
 */
using System;
using System.Collections.Generic;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using System.Runtime.Serialization.Formatters.Binary;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.DocConverters.XML;
using RentaZo.CoreStructures.RowDecorations;
using System.Runtime.Serialization;
using RentaZo.Migration.Document;

namespace RentaZo.Migration.Corpus
{
    /// <summary>
    /// ICorpusDocumentMigrater implementation to convert corpus documents from version 1.
    /// </summary>
    public class CorpusDocumentMigraterV1 : ICorpusDocumentMigrater
    {
        /// <summary>
        /// Set by the factory. It selects which legacy tag reader, tag upgrade and tag serializer
        /// every row goes through.
        /// </summary>
        readonly RefDocType docType;
        /// <summary>
        /// Migrate sets this to true only for alignment documents in which at least one source or
        /// target comment differs from "N/A". Nothing resets it, and GetDocProperty reports it.
        /// </summary>
        bool structuralAlignment;

        public CorpusDocumentMigraterV1(RefDocType docType)
        {
            this.docType = docType;
        }

        /// <summary>
        /// Returns one new row per legacy row, at the same index. A row without a source or target
        /// blob keeps null for that blob. Preview failures don't abort the call: they are caught
        /// and handed back through previewException, and the migrated rows are still returned.
        /// </summary>
        public CorpusBinaryRow[] Migrate(CorpusBinaryRow[] legacyRows, string legacyPreviewFolder, string targetPreviewFolder, 
            out Exception previewException, bool sourceIsRtl, bool targetIsRtl)
        {
            previewException = null;

            bool anyRealStructuralComment = false;

            // One converter per side, created once and reused for every row so that state built up
            // across rows survives. Only the source converter is later asked for the label
            // transformation dictionary; the target converter is used only for alignment targets.
            SegPartConverter segPartConverter = new SegPartConverter();
            SegPartConverter trgSegPartConverter = new SegPartConverter();

            int i = 0;

            // Parallel arrays indexed by row position. Every row's intermediate results are kept
            // because fixing translatable attributes after the loop needs the GUIDs of all rows at
            // once.
            LegacySegment[] legacySources = new LegacySegment[legacyRows.Length];
            LegacySegment[] legacyTargets = new LegacySegment[legacyRows.Length];

            LegacyRowTagBase[] legacyDocTags = new LegacyRowTagBase[legacyRows.Length];

            Segment[] newSources = new Segment[legacyRows.Length];
            Segment[] newTargets = new Segment[legacyRows.Length];
            RowTagBase[] newDocTags = new RowTagBase[legacyRows.Length];

            // Filled from each legacy source segment's Id. A row with no source blob leaves
            // Guid.Empty at its index.
            Guid[] rowGuids = new Guid[legacyRows.Length];

            foreach (CorpusBinaryRow row in legacyRows)
            {
                // read legacy binaries
                if (row.BlobSource != null)
                {
                    legacySources[i] = new LegacySegment();
                    legacySources[i].CompactLoad(new LegacyByteBuffer(row.BlobSource, row.BlobSource.Length));
                    rowGuids[i] = legacySources[i].Id;
                }

                if (row.BlobTarget != null)
                {
                    legacyTargets[i] = new LegacySegment();
                    legacyTargets[i].CompactLoad(new LegacyByteBuffer(row.BlobTarget, row.BlobTarget.Length));
                }

                //read legacy tag
                if (docType == RefDocType.Bilingual)
                {
                    // The tag blob is read for every row, whether or not a source or target
                    // exists. Anything other than Bilingual or Monolingual is read as an alignment
                    // tag, and the factory only lets Alignment reach that branch.
                    legacyDocTags[i] = new LegacyBiLingRowTag();
                    (legacyDocTags[i] as LegacyBiLingRowTag).CompactLoad(new LegacyByteBuffer(row.BlobTag, row.BlobTag.Length));
                }
                else if (docType == RefDocType.Monolingual)
                {
                    legacyDocTags[i] = new LegacyMonoLingRowTag();
                    (legacyDocTags[i] as LegacyMonoLingRowTag).CompactLoad(new LegacyByteBuffer(row.BlobTag, row.BlobTag.Length));
                }
                else
                {
                    legacyDocTags[i] = new LegacyAlignmentRowTag();
                    (legacyDocTags[i] as LegacyAlignmentRowTag).CompactLoad(new LegacyByteBuffer(row.BlobTag, row.BlobTag.Length));
                }

                //upgrade segments
                if (legacySources[i] != null)
                {
                    // Each side is upgraded with its own direction flag: sourceIsRtl for sources,
                    // targetIsRtl for targets.
                    newSources[i] = LegacyMigrater.UpgradeSegment(legacySources[i], sourceIsRtl);
                }

                if (legacyTargets[i] != null)
                {
                    newTargets[i] = LegacyMigrater.UpgradeSegment(legacyTargets[i], targetIsRtl);
                }

                //upgrade tags
                if (docType == RefDocType.Bilingual)
                {
                    // Bilingual and monolingual tags take their id, context, whitespace and part
                    // range from the legacy source segment; the tag blob supplies comment, status
                    // and user data.
                    newDocTags[i] = upgradeLegacyBiLingRowTag(segPartConverter, legacyDocTags[i] as LegacyBiLingRowTag,
                        legacySources[i]);
                }
                else if (docType == RefDocType.Monolingual)
                {
                    newDocTags[i] = upgradeLegacyMonoLingRowTag(segPartConverter, legacyDocTags[i] as LegacyMonoLingRowTag,
                        legacySources[i]);
                }
                else
                {
                    // Alignment rows can lack either side, so both the legacy and the upgraded
                    // segments are passed. The flag is passed by ref so that any single row can
                    // turn it on.
                    newDocTags[i] = upgradeLegacyAlignmentRowTag(segPartConverter, trgSegPartConverter, legacyDocTags[i] as LegacyAlignmentRowTag,
                        legacySources[i], legacyTargets[i], newSources[i], newTargets[i], ref anyRealStructuralComment);
                }
                i++;
            }

            //process label transformation and filter config
            LabelTransformationDictionary docLabelTransformationDictionary = segPartConverter.GetLabelTransformationDictionary();

            //Fix segments if the GUIDs are wrong (SDLX tag translatability workaround)
            if (docType != RefDocType.Alignment)
            {
                // This runs after the loop because a row's fix may look up the GUIDs of other
                // rows. Sources are fixed for bilingual and monolingual documents, and targets too
                // for bilingual ones, always against the source-derived GUIDs. Alignment segments
                // stay as upgraded.
                fixTranslatableAttributes(newSources, rowGuids);
            }
            if (docType == RefDocType.Bilingual)
            {
                fixTranslatableAttributes(newTargets, rowGuids);
            }

            //merge into new final corpus binary structure
            CorpusBinaryRow[] newRows = new CorpusBinaryRow[legacyRows.Length];
            // Serializes the upgraded parts back to bytes. A missing segment stays null, while the
            // tag is always written, cast to the concrete tag type that matches docType.
            for (int j = 0; j != newRows.Length; j++)
            {
                byte[] newSrc = newSources[j] != null ? ByteBuffer.CompactSaveAndGetBytes(newSources[j]) : null;
                byte[] newTrg = newTargets[j] != null ? ByteBuffer.CompactSaveAndGetBytes(newTargets[j]) : null;
                byte[] newTag;

                if (docType == RefDocType.Bilingual)
                {
                    newTag = ByteBuffer.CompactSaveAndGetBytes(newDocTags[j] as BiLingRowTag);
                }
                else if (docType == RefDocType.Monolingual)
                {
                    newTag = ByteBuffer.CompactSaveAndGetBytes(newDocTags[j] as MonoLingRowTag);
                }
                else
                {
                    newTag = ByteBuffer.CompactSaveAndGetBytes(newDocTags[j] as AlignmentRowTag);
                }

                newRows[j] = new CorpusBinaryRow(newSrc, newTrg, newTag);
            }

            //do preview file stuff
            if (legacyPreviewFolder != null)
            {
                try
                {
                    // Clearing an existing target folder first means the copy ends up with exactly
                    // the legacy folder's contents, with nothing left over from an earlier run.
                    if (Directory.Exists(targetPreviewFolder))
                    {
                        Directory.Delete(targetPreviewFolder, true);
                    }

                    IOHelper.RecursiveCopyDirectory(legacyPreviewFolder, targetPreviewFolder);
                    // Conversion runs on the copy, so the legacy preview folder is not modified.
                    // It uses the label transformations collected from the source segments of all
                    // rows.
                    PreviewConverter.ConvertPreviewFiles(targetPreviewFolder, docLabelTransformationDictionary, 0);
                }
                catch (Exception ex)
                {
                    // Any failure while deleting, copying or converting is stored here instead of
                    // thrown. Whatever was already deleted or copied stays as it is.
                    previewException = ex;
                }
            }

            // Only alignment documents can set the property, and once a Migrate call has set it,
            // it stays true.
            if (docType == RefDocType.Alignment & anyRealStructuralComment)
                structuralAlignment = true;

            return newRows;
        }


        /// <summary>
        /// Get a property value associated with a document. At the moment, only StructuralAlignment is supported.
        /// </summary>
        /// <param name="key">Property name.</param>
        /// <returns>Property value if exists, null otherwise.</returns>
        public object GetDocProperty(string key)
        {
            // Returns a boxed bool, which stays false until Migrate finds a real structural
            // comment. Any other key, including a different letter case, gives null.
            if (key == "StructuralAlignment")
                return structuralAlignment;
            return null;
        }

        /// <summary>
        /// Returns null for null input, or when the upgrade yields no tag definition. Otherwise it
        /// returns a zip archive holding a single entry named "tagdefinition" with the
        /// compact-saved definition.
        /// </summary>
        public byte[] TagDefinitionFromFilterConfig(byte[] zippedFilterConfigBytes)
        {
            if (zippedFilterConfigBytes == null)
                return null;

            DocumentConverterConfigurationBase filterConfigFromDB;
            using (ZipInputStream inStream = new ZipInputStream(new MemoryStream(zippedFilterConfigBytes)))
            {
                MemoryStream outStream = new MemoryStream();

                // Only the first entry of the archive is read; any further entries are ignored.
                inStream.GetNextEntry();
                int size;
                byte[] cur_buffer = new byte[1024 * 64];
                do
                {
                    // Copies in 65536-byte chunks until Read returns 0. The final zero-length
                    // Write adds nothing.
                    size = inStream.Read(cur_buffer, 0, cur_buffer.Length);
                    outStream.Write(cur_buffer, 0, size);
                }
                while (size > 0);

                // Rewinds the buffered copy so that deserialization starts at its first byte.
                outStream.Seek(0, SeekOrigin.Begin);

                IFormatter serializer = new BinaryFormatter();
                // The binder redirects legacy type names to the migration's legacy classes.
                // TranslationDocView stays false here, so the base converter configuration name is
                // resolved by Type.GetType.
                serializer.Binder = new LegacyDocDataSerializationBinder();
                filterConfigFromDB = (DocumentConverterConfigurationBase)serializer.Deserialize(outStream);
            }

            TagDefinition tagDefinition = LegacyMigrater.UpgradeTagDefinitions(filterConfigFromDB, "");

            if (tagDefinition == null)
                return null;

            ByteBuffer outputBuffer = new ByteBuffer(16384);
            tagDefinition.CompactSave(outputBuffer);

            byte[] output = outputBuffer.GetRawBufferCopy();
            MemoryStream outputStream = new MemoryStream();
            using (ZipOutputStream zipOutputStream = new ZipOutputStream(outputStream))
            {
                zipOutputStream.UseZip64 = UseZip64.Off;
                zipOutputStream.PutNextEntry(new ZipEntry("tagdefinition"));
                zipOutputStream.Write(output, 0, output.Length);
                zipOutputStream.Finish();

                // Finish writes the archive's closing records before Close. MemoryStream.ToArray
                // still returns the contents after the stream is closed, so reading outputStream
                // afterwards works.
                zipOutputStream.Close();

                return outputStream.ToArray();
            }
        }

        /// <summary>
        /// Replaces a segment in place only when the helper returns a new one; a null result leaves
        /// the segment as it was. The index passed is the row's position, which is also its slot in
        /// rowGuids.
        /// </summary>
        private void fixTranslatableAttributes(Segment[] segs, Guid[] rowGuids)
        {
            for (int j = 0; j < segs.Length; ++j)
            {
                Segment newSeg = ExSegmentCollectionToRowAdapter.FixSegmentTranslatableAttributeRowIds(segs[j], j, rowGuids);
                if (newSeg != null)
                {
                    segs[j] = newSeg;
                }
            }
        }

        /// <summary>
        /// <para>Upgrades a legacy bilingual row tag to the current format.</para>
        /// </summary>
        BiLingRowTag upgradeLegacyBiLingRowTag(SegPartConverter segPartConverter, LegacyBiLingRowTag legTag,
            LegacySegment legSrc)
        {
            // ConvertSegParts fills start and count from the shared converter. The legacy
            // whitespace strings go through SegmentBuilder so that only their final text is stored
            // in the tag.
            int start, count;
            segPartConverter.ConvertSegParts(legSrc, out start, out count);
            // The legacy status is cast by its numeric value, so 1, 2 and 3 carry over unchanged
            // into BiLingRowStatusValues.
            return new BiLingRowTag(legSrc.Id, legTag.Comment, legSrc.Context, legTag.LastChanged, legTag.UserName, (BiLingRowStatusValues)legTag.Status, start, count,
                SegmentBuilder.CreateFromString(legSrc.StartingWSWithoutFormating).FinalText,
                SegmentBuilder.CreateFromString(legSrc.EndingWSWithoutFormating).FinalText);
        }

        MonoLingRowTag upgradeLegacyMonoLingRowTag(SegPartConverter segPartConverter, LegacyMonoLingRowTag legTag,
            LegacySegment legSrc)
        {
            int start, count;
            segPartConverter.ConvertSegParts(legSrc, out start, out count);
            return new MonoLingRowTag(legSrc.Id, legTag.Comment, legSrc.Context, legTag.LastChanged, legTag.UserName, start, count,
                SegmentBuilder.CreateFromString(legSrc.StartingWSWithoutFormating).FinalText,
                SegmentBuilder.CreateFromString(legSrc.EndingWSWithoutFormating).FinalText);
        }

        AlignmentRowTag upgradeLegacyAlignmentRowTag(SegPartConverter srcSegPartConverter, SegPartConverter trgSegPartConverter,
            LegacyAlignmentRowTag legTag, LegacySegment legSrc, LegacySegment legTrg, Segment newSrc, Segment newTrg, ref bool anyRealStructuralComment)
        {
            // -1 marks a missing side. A side with no legacy segment keeps -1 and a null RowMeta,
            // and its split and lookup lists stay empty rather than null.
            int srcStart = -1, srcCount = -1, trgStart = -1, trgCount = -1;
            RowMeta srcMeta = null, trgMeta = null;
            List<int> splitsSrc = new List<int>();
            List<int> splitsTrg = new List<int>();
            List<SubSegmentLookupInfo> srcSubSegLookup = new List<SubSegmentLookupInfo>();
            List<SubSegmentLookupInfo> trgSubSegLookup = new List<SubSegmentLookupInfo>();

            if (legSrc != null)
            {
                srcSegPartConverter.ConvertSegParts(legSrc, out srcStart, out srcCount);
                // If the converter reports -1 for either value, both are set to -1, so a part
                // range is never half valid.
                if (srcStart == -1 || srcCount == -1)
                {
                    srcStart = srcCount = -1;
                }

                srcMeta = new RowMeta(legSrc.Id, legSrc.Context, null,
                    SegmentBuilder.CreateFromString(legSrc.StartingWSWithoutFormating).FinalText,
                    SegmentBuilder.CreateFromString(legSrc.EndingWSWithoutFormating).FinalText,
                    srcStart, srcCount);

                if (legSrc.SplitPosList != null)
                {
                    foreach (object splitPos in legSrc.SplitPosList)
                    {
                        int pos = (int)splitPos;
                        // Legacy split positions count plain-text characters. Each one is mapped
                        // to the matching position in the upgraded segment's formatted text, so
                        // newSrc must be the upgrade of legSrc.
                        splitsSrc.Add(newSrc.FinalView.FormattedTextPosFromPlain(pos, true));
                    }
                }

                if (legSrc.SubSegmentLookupInfos != null)
                {
                    foreach (LegacySubSegmentLookupInfo si in legSrc.SubSegmentLookupInfos)
                    {
                        // Each legacy lookup range, given as a plain-text start and length, is
                        // mapped to the change-tracked range of the upgraded segment, keeping its
                        // ID.
                        CharRange newRange = newSrc.FinalPlainTextRange2ChangeTrackedRange(
                            IntRange.CreateFromStartLength(si.StartPos, si.Length));
                        srcSubSegLookup.Add(new SubSegmentLookupInfo(newRange.Start, newRange.Length, si.ID));
                    }
                }

                // Any comment other than the literal "N/A" counts as a real structural comment.
                // One such source or target in any row marks the whole document.
                if (legSrc.Comment != "N/A")
                {
                    anyRealStructuralComment = true;
                }
            }

            if (legTrg != null)
            {
                trgSegPartConverter.ConvertSegParts(legTrg, out trgStart, out trgCount);
                if (trgStart == -1 || trgCount == -1)
                {
                    trgStart = trgCount = -1;
                }

                trgMeta = new RowMeta(legTrg.Id, legTrg.Context, null,
                    SegmentBuilder.CreateFromString(legTrg.StartingWSWithoutFormating).FinalText,
                    SegmentBuilder.CreateFromString(legTrg.EndingWSWithoutFormating).FinalText,
                    trgStart, trgCount);

                if (legTrg.SplitPosList != null)
                {
                    foreach (object splitPos in legTrg.SplitPosList)
                    {
                        int pos = (int)splitPos;
                        splitsTrg.Add(newTrg.FinalView.FormattedTextPosFromPlain(pos, true));
                    }
                }

                if (legTrg.SubSegmentLookupInfos != null)
                {
                    foreach (LegacySubSegmentLookupInfo si in legTrg.SubSegmentLookupInfos)
                    {
                        CharRange newRange = newTrg.FinalPlainTextRange2ChangeTrackedRange(
                            IntRange.CreateFromStartLength(si.StartPos, si.Length));
                        trgSubSegLookup.Add(new SubSegmentLookupInfo(newRange.Start, newRange.Length, si.ID));
                    }
                }

                if (legTrg.Comment != "N/A")
                {
                    anyRealStructuralComment = true;
                }
            }

            AlignmentLinkType type = AlignmentLinkType.Auto;
            // KeepOrderUser keeps its name and User becomes CrossingUser; Auto, or any other
            // value, maps to Auto.
            if (legTag.Type == LegacyAlignmentLinkType.KeepOrderUser)
                type = AlignmentLinkType.KeepOrderUser;
            else if (legTag.Type == LegacyAlignmentLinkType.User)
                type = AlignmentLinkType.CrossingUser;

            // The null is cast to select the constructor overload that takes a SourceRowInfo.
            // Confidence and cross GUID are copied from the legacy tag, which leaves them at 0 and
            // Guid.Empty when its header flags were not all set.
            AlignmentRowTag ret = new AlignmentRowTag(srcMeta, trgMeta, splitsSrc, splitsTrg, srcSubSegLookup, trgSubSegLookup, (SourceRowInfo)null);
            ret.Type = type;
            ret.Confidence = legTag.Confidence;
            ret.CrossGuid = legTag.CrossGuid;

            return ret;
        }
    }
}
