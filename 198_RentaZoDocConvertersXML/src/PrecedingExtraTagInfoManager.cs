/*
 * Collects comments, contexts and preview ids found on tags and attributes while parsing, then
 * applies them to translation rows once the rows exist. AddSegmentPartInfo records one
 * SegmentPartInformation per segment part. AddInfoForTag and AddInfoForAttribute record one
 * ExtraTagInformation, which keeps the segment part index saved by the latest
 * SetLastValidSegmentPartInfoIndex call. AddInfoToPrecedingRows first maps rows to segment parts.
 * Then, for each recorded item, it walks backward from the last row of that saved segment part,
 * decorating rows whose structural info lies under the item's parent path and replacing those rows
 * in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.DocConverters.XML
{
    class PrecedingExtraTagInfoManager
    {
        #region Private fields
        /// <summary>
        /// Copied into each ExtraTagInformation by the AddInfoFor methods. It is 0 until
        /// SetLastValidSegmentPartInfoIndex runs, and -1 when that call saw no segment parts;
        /// AddInfoToPrecedingRows treats -1 as a tag that starts no segment.
        /// </summary>
        private int lastValidSegmentPartInfoIndex;

        /// <summary>
        /// Kept in parse order, and AddInfoToPrecedingRows applies them in this order, so a later
        /// item can replace a context set by an earlier one.
        /// </summary>
        private readonly List<ExtraTagInformation> precedingSiblingExtraInfos = new List<ExtraTagInformation>();
        /// <summary>
        /// Indexed by segment part number minus one, which matches the key computed in
        /// CreateMappingsForRowsAndSpis.
        /// </summary>
        private readonly List<SegmentPartInformation> segmentPartInformations = new List<SegmentPartInformation>();

        #endregion

        /// <summary>
        /// Positions that AddInfoToPrecedingRows must not report again as context redefinitions;
        /// this class reads the list but never adds to it.
        /// </summary>
        public List<PositionInFile> ContextRedefinitionPositions = new List<PositionInFile>();

        /// <summary>
        /// The caller sets this before each AddSegmentPartInfo call, and the value is copied into
        /// the new SegmentPartInformation as IsAttribute.
        /// </summary>
        public bool IsAtAttribute;

        #region Public API

        /// <summary>
        /// Saves Count - 1 so that infos added afterwards point at the newest segment part; with no
        /// segment parts recorded this gives -1.
        /// </summary>
        public void SetLastValidSegmentPartInfoIndex()
        {
            lastValidSegmentPartInfoIndex = segmentPartInformations.Count - 1;
        }

        /// <summary>
        /// Appends one segment part in call order, so its list index is the key used later. When an
        /// empty-tag info is given, a literal suffix is appended to xPath and the context depth
        /// grows by one. The suffix keeps StructuralInfo from equalling the bare path in the
        /// attribute check of AddInfoToPrecedingRows, while StartsWith still matches it.
        /// </summary>
        public void AddSegmentPartInfo(EmptyTagExtraInfo etei, Stack stack, string segmentPartStringID, string xPath)
        {
            // True only when neither the empty-tag info nor the stack supplies a structural
            // context; AddInfoToPrecedingRows then uses the item's context as the row's structural
            // position.
            bool isStructuralContextCalculatedFromContextOrXPath = (etei == null || string.IsNullOrEmpty(etei.StrucutralContext)) &&
                                                                   string.IsNullOrEmpty(stack.StructuralContext);
            string structuralInfo = xPath + (etei == null ? "" : "dummy");
            int contextDepth = stack.ContextDepth + (etei != null ? 1 : 0);
            segmentPartInformations.Add(new SegmentPartInformation(segmentPartStringID,
                                                                   structuralInfo,
                                                                   IsAtAttribute,
                                                                   isStructuralContextCalculatedFromContextOrXPath,
                                                                   contextDepth));
        }

        public void AddInfoForTag(string xPath, string comment, string context, string previewId, int line, int column)
        {
            // Stores the tag's parent path rather than its own, because the info applies to the
            // tag's siblings and their descendants.
            string parentStructuralInfo = GetParentFromStructuralPosition(xPath);
            int lastValidSegmentPartInfoIndex = this.lastValidSegmentPartInfoIndex;

            precedingSiblingExtraInfos.Add(new ExtraTagInformation(comment, context, previewId,
                new PositionInFile(line, column), parentStructuralInfo, lastValidSegmentPartInfoIndex));
        }

        public void AddInfoForAttribute(string structuralPosition, string comment, string context,
                                        string previewId, int line, int column, bool hasEmptyExtraInfo)
        {
            // An attribute belongs to the element at structuralPosition, so that path is kept as
            // it is; with hasEmptyExtraInfo its parent is used instead, as for a tag.
            string parentStructuralInfo = hasEmptyExtraInfo ? GetParentFromStructuralPosition(structuralPosition) : structuralPosition;
            int lastValidSegmentPartInfoIndex = this.lastValidSegmentPartInfoIndex;
            precedingSiblingExtraInfos.Add(new ExtraTagInformation(comment, context, previewId,
                new PositionInFile(line, column), parentStructuralInfo, lastValidSegmentPartInfoIndex));
        }

        /// <returns>Returns whether there were duplicated contexts.</returns>
        public bool AddInfoToPrecedingRows(List<TranslationRowImpl> rows, LabelTransformationDictionary labelTransformationDictionary, ExternalPreviewInfo externalPreviewInfo,
            out ICollection<PositionInFile> contextRedefinitions, string converterName)
        {
            // Visited rows are replaced in the list by new TranslationRowImpl objects carrying the
            // updated meta and decoration, so callers must read the list afterwards instead of row
            // references taken before the call.
            Dictionary<TranslationRowImpl, SegmentPartInformation> rowToSpiMap;
            Dictionary<int, int> spiIdToLastRowIdMap;
            CreateMappingsForRowsAndSpis(rows, labelTransformationDictionary, out rowToSpiMap, out spiIdToLastRowIdMap);

            contextRedefinitions = new List<PositionInFile>();
            bool hadDuplicatedContexts = false;

            foreach (ExtraTagInformation precedingExtraInfo in precedingSiblingExtraInfos)
            {
                string currentStructuralInfo = precedingExtraInfo.ParentStructuralInfo;
                int currentStructuralInfoDepth = GetStructuralPositionDepth(currentStructuralInfo);

                int lastValidSegmentPartInfoIndex = precedingExtraInfo.LastValidSegmentPartInfoIndex;
                if (lastValidSegmentPartInfoIndex == -1)
                {
                    continue; // this is for tags that do not start a segment
                }
                // The dictionary lookup throws if no row maps to the saved segment part. The walk
                // starts at the last row of that part and moves toward the start of the document.
                int lastValidWrittenRowId = spiIdToLastRowIdMap[lastValidSegmentPartInfoIndex];
                for (int i = lastValidWrittenRowId; i >= 0; i--)
                {
                    TranslationRowImpl row = rows[i];
                    SegmentPartInformation spi = rowToSpiMap[row];
                    string structuralInfo = spi.StructuralInfo;
                    // Rows are in document order, so the first row outside the parent path ends
                    // the walk. Example: parent "doc / p#2" covers a row at "doc / p#2 / b#1" but
                    // stops at one at "doc / p#1".
                    if (!(structuralInfo.StartsWith(currentStructuralInfo)))
                    {
                        break;
                    }
                    // An attribute row at exactly the parent path belongs to the parent element
                    // itself, not to a sibling, so it is left unchanged.
                    if (spi.IsAttribute && spi.StructuralInfo.Equals(currentStructuralInfo))
                    {
                        continue;
                    }

                    RowDecorationImpl decorationClone = (RowDecorationImpl)row.Decoration; // the cast to RowDecorationImpl is OK because it is null at the beginning and only modified by the DocImporter
                    if (!string.IsNullOrEmpty(precedingExtraInfo.Comment))
                    {
                        // handling comments
                        decorationClone = decorationClone.CloneWithoutComments();
                        // Only the text of the first existing comment is kept, joined to the new
                        // comment with a newline; any other existing comments are dropped by
                        // CloneWithoutComments.
                        decorationClone.AddComment(new Comment((row.Decoration.Comments.Any() ? row.Decoration.Comments[0].Text + Environment.NewLine + precedingExtraInfo.Comment : precedingExtraInfo.Comment),
                            RentaZoResourceManager.Instance.GetString("DocConverters." + converterName), new TimeStamp(DateTime.Now.ToUniversalTime()),
                                                   0, CommentOrigin.SourceFile, CommentAppliesTo.Target));
                        hadDuplicatedContexts = true;
                    }

                    // handling context - XPath is stored in the structural position of row meta
                    RowMeta newMeta = row.Meta;
                    if (!string.IsNullOrEmpty(precedingExtraInfo.Context))
                    {
                        // A row without a context takes this one directly, and the segment part
                        // records the depth the context came from.
                        if (row.Meta.ContextId == null)
                        {
                            string newStructuralPosition = spi.IsStructuralContextCalculatedFromContextOrXPath ? precedingExtraInfo.Context : row.Meta.StructuralPosition;
                            newMeta = new RowMeta(Guid.NewGuid(), precedingExtraInfo.Context, newStructuralPosition,
                                                  row.Meta.StartingWhitespaces, row.Meta.EndingWhitespaces,
                                                  row.Meta.FirstStructuralTagLabel, row.Meta.LastStructuralTagLabel);
                            spi.ContextDepth = currentStructuralInfoDepth;
                            hadDuplicatedContexts = true;
                        }
                        else
                        {
                            PositionInFile contextDefPosition = precedingExtraInfo.PositionInFile;
                            // Each defining position is reported at most once per call, and not at
                            // all if it is already in ContextRedefinitionPositions.
                            if (!ContextRedefinitionPositions.Contains(contextDefPosition) && !contextRedefinitions.Contains(contextDefPosition))
                            {
                                contextRedefinitions.Add(precedingExtraInfo.PositionInFile);
                            }
                            if (spi.ContextDepth <= currentStructuralInfoDepth)
                            {
                                // the position is equal to handle hierarchies like this: a/b/c, a/b/c/d
                                // because the b context would not be overwritten otherwise and this is not good
                                //formally: this SPI is deeper or at same level, because the row has already gotten a context
                                string newStructuralPosition = spi.IsStructuralContextCalculatedFromContextOrXPath ? precedingExtraInfo.Context : row.Meta.StructuralPosition;
                                // Example: a context whose parent depth is 2 replaces one set at
                                // depth 2 or 1 but not one set at depth 3, so the deepest context
                                // stays on the row.
                                newMeta = new RowMeta(Guid.NewGuid(), precedingExtraInfo.Context, newStructuralPosition,
                                                      row.Meta.StartingWhitespaces, row.Meta.EndingWhitespaces,
                                                      row.Meta.FirstStructuralTagLabel, row.Meta.LastStructuralTagLabel);
                                spi.ContextDepth = currentStructuralInfoDepth;
                                hadDuplicatedContexts = true;
                            }
                        }
                    }

                    if (externalPreviewInfo != null && !string.IsNullOrEmpty(precedingExtraInfo.PreviewId))
                    {
                        // The preview id is registered for every structural tag label of the row's
                        // new meta.
                        foreach (int labelOfThisTag in newMeta.StructuralTagLabels)
                        {
                            externalPreviewInfo.AddExternalPreviewId(labelOfThisTag, precedingExtraInfo.PreviewId);
                        }
                    }

                    // creating a new row
                    row = new TranslationRowImpl(row.Source, row.Target, newMeta, decorationClone);

                    // putting back the row and the SPI into the dictionary
                    rowToSpiMap.Remove(row);
                    // The new row goes back at the same index and is mapped to the same segment
                    // part, so later extra infos that reach index i see the updated meta and
                    // decoration.
                    rows[i] = row;
                    rowToSpiMap.Add(row, spi);
                }
            }

            // True when a comment or a context was applied to at least one row.
            return hadDuplicatedContexts;
        }
        #endregion

        #region Private helpers

        /// <summary>
        /// Builds two maps: each row to its segment part, and each segment part index to the
        /// highest row index that uses it, because later rows overwrite earlier entries.
        /// </summary>
        void CreateMappingsForRowsAndSpis(List<TranslationRowImpl> rows, LabelTransformationDictionary labelTransformationDictionary,
            out Dictionary<TranslationRowImpl, SegmentPartInformation> rowToSpiMap, out Dictionary<int, int> spiIdToLastRowIdMap)
        {
            rowToSpiMap = new Dictionary<TranslationRowImpl, SegmentPartInformation>();
            spiIdToLastRowIdMap = new Dictionary<int, int>();
            // I don't use ID because it might be duplicated if any exception happens above, but it is never written to the spiDictionary
            Dictionary<Guid, Tuple<TranslationRowImpl, int>> valueRowToParentRowWithSpiIdMap = new Dictionary<Guid, Tuple<TranslationRowImpl, int>>();
            for (int i = 0; i < rows.Count; i++)
            {
                TranslationRowImpl row = rows[i];

                int lastStructuralTagLabel = row.Meta.LastStructuralTagLabel;
                // A label of -1 marks a row holding a separately translated attribute value. It
                // takes its parent row's segment part, so the parent row must come earlier in the
                // list or the lookup throws.
                if (lastStructuralTagLabel == -1)
                {
                    Tuple<TranslationRowImpl, int> parentRowInfo = valueRowToParentRowWithSpiIdMap[row.RowID];
                    TranslationRowImpl parentRow = parentRowInfo.Item1;
                    rowToSpiMap.Add(row, rowToSpiMap[parentRow]);
                    // The value row becomes the last row of the parent's segment part, so the
                    // backward walk includes it.
                    spiIdToLastRowIdMap[parentRowInfo.Item2] = i;
                    continue;
                }
                // Segment part numbers are one-based. Example: if new label 5 maps to old labels
                // [3, 4], the key is 3, which is the fourth recorded segment part.
                int key = labelTransformationDictionary.NewLabelToOldLabels[lastStructuralTagLabel].Last() - 1;
                rowToSpiMap.Add(row, segmentPartInformations[key]);
                spiIdToLastRowIdMap[key] = i;

                // Registers every separately translatable attribute value so that its later row
                // can find this row; a duplicate ValueRowGuid makes Add throw.
                foreach (InlineTag inlineTag in row.Source.FinalITags)
                {
                    foreach (AttrValPair attrValPair in inlineTag.Attributes.Where(((a) => a.IsTranslatable && a.IsSeparateRowTranslatable)))
                    {
                        Tuple<TranslationRowImpl, int> parentRowInfo = new Tuple<TranslationRowImpl, int>(row, key);
                        valueRowToParentRowWithSpiIdMap.Add(attrValPair.ValueRowGuid, parentRowInfo);
                    }
                }
            }
        }

        static string GetParentFromStructuralPosition(string structuralPosition)
        {
            int pos = structuralPosition.LastIndexOf('/');
            if (pos == -1)
            {
                return "";
            }
            // Drops the last " / " separator and everything after it, so "doc / p#2 / b#1"
            // yields "doc / p#2".
            return structuralPosition.Substring(0, pos - 1);
        }

        /// <summary>
        /// Counts path levels: "" gives 0, "doc" gives 1 and "doc / p#2 / b#1" gives 3.
        /// </summary>
        static int GetStructuralPositionDepth(string structuralPosition)
        {
            if (string.IsNullOrEmpty(structuralPosition))
            {
                return 0;
            }
            return structuralPosition.Count(x => x.Equals('/')) + 1;
        }
        #endregion

        #region Inner classes

        /// <summary>
        /// Read-only record of one tag's or attribute's extra info, tied to the segment part that
        /// was the newest when it was recorded.
        /// </summary>
        public class ExtraTagInformation
        {
            public readonly string Comment;
            public readonly string Context;
            public readonly PositionInFile PositionInFile;
            public readonly string ParentStructuralInfo;
            public readonly int ParentStructuralInfoDepth;
            public readonly int LastValidSegmentPartInfoIndex;
            public readonly string PreviewId;

            public ExtraTagInformation(string comment, string context, string previewId, PositionInFile positionInFile, string parentStructuralInfo, int lastValidSegmentPartInfoIndex)
            {
                Comment = comment;
                Context = context;
                PreviewId = previewId;
                PositionInFile = positionInFile;
                ParentStructuralInfo = parentStructuralInfo;
                ParentStructuralInfoDepth = GetStructuralPositionDepth(parentStructuralInfo);
                LastValidSegmentPartInfoIndex = lastValidSegmentPartInfoIndex;
            }
        }

        /// <summary>
        /// One entry per segment part. ContextDepth is its only mutable field, and
        /// AddInfoToPrecedingRows updates it when it assigns a context.
        /// </summary>
        public class SegmentPartInformation
        {
            public readonly string Id;
            public readonly string StructuralInfo;
            public readonly int StructuralInfoDepth;
            public readonly bool IsAttribute;
            public readonly bool IsStructuralContextCalculatedFromContextOrXPath;
            public int ContextDepth;

            public SegmentPartInformation(string id, string structuralInfo, bool isAttribute, bool isStructuralContextCalculatedFromContextOrXPath, int contextDepth)
            {
                Id = id;
                StructuralInfo = structuralInfo;
                StructuralInfoDepth = GetStructuralPositionDepth(StructuralInfo);
                IsAttribute = isAttribute;
                IsStructuralContextCalculatedFromContextOrXPath = isStructuralContextCalculatedFromContextOrXPath;
                ContextDepth = contextDepth;
            }
        }
        #endregion
    }
}
