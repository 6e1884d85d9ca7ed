/*
 * Rewrites shared formulas in a SpreadsheetML worksheet XML file so that groups whose master cell
 * lies in a column that is neither a source nor a translated column get fresh si values and
 * explicit formula text. Two streaming scans supply that kind of input. GetMaxUsedSharedFormulaId
 * finds the highest si per column letter, and GetNonTranslatedSharedFormulas finds the masters,
 * meaning the shared f elements that carry ref, in such columns. FixUsedSharedFormulaIds filters
 * those masters and rewrites the file in place in two passes through a temp file, updating the
 * matching CellInfo entries in sheetCells as it goes. AdjustSharedFormulaValue shifts relative
 * references by a cell offset, and FixColumnInSharedFormulaReference narrows each range to its
 * start column.
 */
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace RentaZo.DocConverters.MuLiDelimited
{
    internal static class SharedFormulaHelper
    {
        /// <summary>
        /// Pairs an old si with the new si that replaces it during the first rewrite pass; the
        /// second pass looks groups up by OldId to learn which ones were renumbered.
        /// </summary>
        private class SharedFormulaIdMapping
        {
            public readonly string OldId;
            public readonly string NewId;
            /// <summary>
            /// Stays false until the first rewritten cell of the group has received the shifted ref
            /// attribute, so only that one cell becomes the master of the new group.
            /// </summary>
            public bool IsAdded { get; set; }

            public SharedFormulaIdMapping(string oldId, string newId, bool isAdded)
            {
                OldId = oldId;
                NewId = newId;
                IsAdded = isAdded;
            }
        }

        /// <summary>
        /// Adjust formula while multiplying by cell at new location
        /// </summary>
        public static string AdjustSharedFormulaValue(string sourceCellIndex, string cellIndex, string formula)
        {
            int rowIndex, sourceRowIndex;
            string colIndex, sourceColIndex;

            CellInfo.ColumnAndRowFromIndex(cellIndex, out colIndex, out rowIndex);
            CellInfo.ColumnAndRowFromIndex(sourceCellIndex, out sourceColIndex, out sourceRowIndex);

            // This is the offset from the source cell to the target cell. With source B2 and
            // target D5, rowDiff is 3 and colDiff is 2, so "A1+C2" becomes "C4+E5". A reference
            // with "$" before its row, such as "A$1", has no letters directly followed by digits
            // and is not matched.
            int rowDiff = rowIndex - sourceRowIndex;
            int colDiff = MuLiDelimitedConfig.GetNumberFromExcelColumn(colIndex) - MuLiDelimitedConfig.GetNumberFromExcelColumn(sourceColIndex);

            // The lookbehind rejects a "$" or a letter right before the column letters, so "$A1"
            // and "$AB1" are skipped, and the lookahead skips function names such as "LOG10(".
            // Matches come from the original string, and each replacement changes its length, so
            // they are applied from last to first to keep earlier match offsets valid.
            MatchCollection referencesMatches = Regex.Matches(formula, @"(?<![A-Z$])[A-Z]+[0-9]+(?![0-9(])");

            foreach (Match match in referencesMatches.Cast<Match>().Reverse())
            {
                int oldRefRowIndex;
                string oldRefColIndex;

                CellInfo.ColumnAndRowFromIndex(match.Value, out oldRefColIndex, out oldRefRowIndex);
                oldRefRowIndex = oldRefRowIndex + rowDiff;
                // Columns are shifted as numbers and turned back into letters, so a shift can
                // carry past the last single letter into two-letter columns.
                oldRefColIndex = MuLiDelimitedConfig.GetExcelColumnLetter(MuLiDelimitedConfig.GetNumberFromExcelColumn(oldRefColIndex) + colDiff);

                formula = formula.Substring(0, match.Index) + oldRefColIndex + oldRefRowIndex.ToString() + formula.Substring(match.Index + match.Length);
            }

            return formula;
        }

        /// <summary>
        /// Replaces the column letters when dragging is not performed horizontally or vertically (i.e. diagnonly) - cells can be horizontally or vertically aligned
        /// </summary>
        public static string FixColumnInSharedFormulaReference(string sourceCellIndex, string cellIndex, string reference)
        {
            // Each match is a start:end range, and the end keeps its row but takes the start's
            // column. So "C2:E9" becomes "C2:C9", a range that covers only the start column.
            MatchCollection referencesMatches = Regex.Matches(reference, @"([A-Z]+[0-9]+):((?<!\$)[A-Z]+[0-9]+)");

            foreach (Match match in referencesMatches)
            {
                Group startGroup = match.Groups[1];
                Group endGroup = match.Groups[2];

                int startRowIndex, endRowIndex;
                string startColIndex, endColIndex;

                CellInfo.ColumnAndRowFromIndex(startGroup.Value, out startColIndex, out startRowIndex);
                CellInfo.ColumnAndRowFromIndex(endGroup.Value, out endColIndex, out endRowIndex);

                reference = reference.Substring(0, endGroup.Index) + startColIndex + endRowIndex.ToString() + reference.Substring(endGroup.Index + endGroup.Length);
            }

            return reference;
        }

        /// <summary>
        /// Finds the max used shared formula ID
        /// </summary>
        public static Dictionary<string, int> GetMaxUsedSharedFormulaId(string file)
        {
            // Streams the file once, and colIndex carries the column of the most recent c element
            // so each following f element is counted under that column.
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            Dictionary<string, int> maxUsedSharedFormulaId = new Dictionary<string, int>();
            string colIndex = null;

            using (FileSystemStream fileStream = fileSystem.File.OpenRead(file))
            using (XmlTextReader reader = new XmlTextReader(fileStream))
            {
                while (!reader.EOF)
                {
                    /// Read the next node
                    reader.Read();

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "c")
                        {
                            // This is reset before r is read, so a cell without r does not inherit
                            // the previous cell's column; formulas inside such a cell are ignored.
                            colIndex = null;
                            if (reader.MoveToAttribute("r"))
                            {
                                int parsedRow;
                                CellInfo.ColumnAndRowFromIndex(reader.Value, out colIndex, out parsedRow);
                                reader.MoveToElement();
                            }
                        }
                        else if (reader.Name == "f")
                        {
                            if (reader.MoveToAttribute("t") && reader.Value == "shared")
                            {
                                if (reader.MoveToAttribute("si"))
                                {
                                    int sharedFormulaId = -1;
                                    // If si is not an integer, TryParse leaves 0, and that 0 can
                                    // still be recorded as a column's maximum.
                                    Int32.TryParse(reader.Value, out sharedFormulaId);

                                    if (colIndex != null
                                        && (!maxUsedSharedFormulaId.ContainsKey(colIndex)
                                        || sharedFormulaId > maxUsedSharedFormulaId[colIndex]))
                                    {
                                        // This keeps the largest si per column letter; for
                                        // example, si values 2, 5 and 3 found in column D leave D
                                        // mapped to 5.
                                        maxUsedSharedFormulaId[colIndex] = sharedFormulaId;
                                    }
                                }
                            }
                            // Returns the reader from whichever attribute it last visited to the
                            // element, so the next Read carries on from the element itself.
                            reader.MoveToElement();
                        }
                    }
                }
            }

            return maxUsedSharedFormulaId;
        }

        /// <summary>
        /// Collects, keyed by si, the master of each shared group whose column is neither a source
        /// nor a translated column, keeping its cell index, formula text and ref. A second master
        /// with the same si in such columns makes Add throw.
        /// </summary>
        public static Dictionary<string, SharedFormulaReference> GetNonTranslatedSharedFormulas(string file, MuLiDelimitedConfig config, int sheetIndex)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            Dictionary<string, SharedFormulaReference> sharedFormulaRefs = new Dictionary<string, SharedFormulaReference>();
            string curColumIndex = null;
            int curRowIndex = -1;

            using (FileSystemStream fileStream = fileSystem.File.OpenRead(file))
            using (XmlTextReader reader = new XmlTextReader(fileStream))
            {
                while (!reader.EOF)
                {
                    reader.Read();

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "c")
                        {
                            curColumIndex = null;
                            if (reader.MoveToAttribute("r"))
                            {
                                CellInfo.ColumnAndRowFromIndex(reader.Value, out curColumIndex, out curRowIndex);
                                reader.MoveToElement();
                            }
                        }
                        else if (reader.Name == "f" && reader.MoveToAttribute("t") && reader.Value == "shared" && reader.MoveToAttribute("ref"))
                        {
                            // The ref value is taken before moving to si, because after each
                            // MoveToAttribute call reader.Value reflects the newly selected
                            // attribute.
                            string reference = reader.Value;
                            if (reader.MoveToAttribute("si"))
                            {
                                string id = reader.Value;
                                // The reader goes back to the element so that
                                // ReadElementContentAsString below can read the formula text; that
                                // call also moves the reader past the f element.
                                reader.MoveToElement();

                                if (!String.IsNullOrEmpty(id)
                                    && !String.IsNullOrEmpty(curColumIndex)
                                    && !config.IsSourceCell(curColumIndex, sheetIndex)
                                    && !config.IsTranslatedCell(curColumIndex, sheetIndex)
                                    )
                                {
                                    // The cell index is rebuilt from column and row, for example
                                    // "D7".
                                    SharedFormulaReference sharedFormulaRef = new SharedFormulaReference(id, curColumIndex + curRowIndex.ToString(), reader.ReadElementContentAsString(), reference, false);
                                    sharedFormulaRefs.Add(sharedFormulaRef.Id, sharedFormulaRef);
                                }
                            }
                        }
                    }
                }
            }

            return sharedFormulaRefs;
        }

        /// <summary>
        /// Renumbers shared groups whose master lies in a non-source, non-translated column and
        /// whose same-row source cell, found through the sheet's column mapping, is present and is
        /// not itself a shared formula. New ids continue from maxUsedSharedFormulaId, the file is
        /// replaced in place, and the matching sheetCells entries get the rewritten formula text.
        /// </summary>
        public static void FixUsedSharedFormulaIds(string filePath, MuLiDelimitedConfig config, int sheetIndex, Dictionary<string, SharedFormulaReference> sharedFormulaRefs, int maxUsedSharedFormulaId, List<CellInfo> sheetCells)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            string colIndex = null;
            int rowIndex = -1;
            List<SharedFormulaReference> validSharedFormulaRefs = new List<SharedFormulaReference>();

            foreach (KeyValuePair<string, SharedFormulaReference> kvp in sharedFormulaRefs)
            {
                SheetMappingInfo mapping = config.ColMappings[sheetIndex];

                CellInfo.ColumnAndRowFromIndex(kvp.Value.CellIndex, out colIndex, out rowIndex);
                string sourceColumn = mapping.GetSourceColumnHeaderForTarget(colIndex);

                if (sourceColumn != null)
                {
                    // The source cell is looked up by the mapped column and the master's row. For
                    // example, a master at F4 whose column F maps to source column B checks cell
                    // B4.
                    CellInfo sourceCell = sheetCells.FirstOrDefault(c => c.CellIndex == sourceColumn + rowIndex.ToString());
                    if (sourceCell != null && sourceCell.CellType != CellType.SharedFormula)
                    {
                        validSharedFormulaRefs.Add(kvp.Value);
                    }
                }
            }

            // No group qualifies, so the file is left untouched and no temp file is made.
            if (!validSharedFormulaRefs.Any())
                return;

            string tempFile = null;
            string cellIndex = null;
            List<SharedFormulaIdMapping> mappings = new List<SharedFormulaIdMapping>();

            // Each of the two passes copies its temp output back over filePath. The second pass
            // therefore reads what the first pass wrote and depends on the id mappings the first
            // pass built.
            for (int iteration = 1; iteration <= 2; iteration++)
            {
                /// Use temp file
                using (TempPathHelper.GetTempFileForScope(out tempFile))
                {
                    using (FileSystemStream fileStream = fileSystem.File.OpenRead(filePath))
                    using (XmlTextReader reader = new XmlTextReader(fileStream))
                    using (FileSystemStream tempStream = fileSystem.File.Create(tempFile))
                    using (XmlTextWriter writer = new XmlTextWriter(tempStream, reader.Encoding))
                    {
                        /// Only read root
                        reader.Read();

                        // The loop never calls Read itself, so every branch must leave the reader
                        // past the node it handled, or that node would be processed again.
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name == "c")
                                {
                                    cellIndex = null;
                                    if (reader.MoveToAttribute("r"))
                                    {
                                        CellInfo.ColumnAndRowFromIndex(reader.Value, out colIndex, out rowIndex);
                                        cellIndex = colIndex + rowIndex.ToString();
                                        reader.MoveToElement();
                                    }
                                }

                                if (reader.Name == "f" && reader.MoveToAttribute("t") && reader.Value == "shared")
                                {
                                    string reference = null;
                                    if (reader.MoveToAttribute("ref"))
                                    {
                                        reference = reader.Value;
                                    }

                                    if (reader.MoveToAttribute("si"))
                                    {
                                        string id = reader.Value;
                                        reader.MoveToElement();

                                        Dictionary<string, string> attributes = new Dictionary<string, string>();

                                        switch (iteration)
                                        {
                                            case 1:
                                                // Pass 1 rewrites shared formulas in non-source,
                                                // non-translated cells whose si matches a qualifying
                                                // master.
                                                if (!String.IsNullOrEmpty(id)
                                                    && !String.IsNullOrEmpty(cellIndex)
                                                    && !config.IsSourceCell(colIndex, sheetIndex) && !config.IsTranslatedCell(colIndex, sheetIndex)
                                                    )
                                                {
                                                    SharedFormulaReference referenceInfo = validSharedFormulaRefs.FirstOrDefault(f => f.Id == id);

                                                    if (referenceInfo != null)
                                                    {
                                                        SharedFormulaIdMapping mapping = mappings.FirstOrDefault(m => m.OldId == id);
                                                        if (mapping == null)
                                                        {
                                                            // The first cell seen with a given old si takes the
                                                            // next free id. For example, with a maximum of 7,
                                                            // groups "0" then "3" become "8" and "9", and later
                                                            // cells in those groups reuse the same mapping.
                                                            maxUsedSharedFormulaId++;
                                                            mapping = new SharedFormulaIdMapping(id, maxUsedSharedFormulaId.ToString(), false);
                                                            mappings.Add(mapping);
                                                        }

                                                        // Only cells without ref, the dependent cells of a
                                                        // group, are rewritten here. The old master keeps
                                                        // its ref and old si and falls through to the
                                                        // unchanged write below.
                                                        if (String.IsNullOrEmpty(reference))
                                                        {
                                                            bool isEmpty = reader.IsEmptyElement;
                                                            attributes.Add("si", mapping.NewId);
                                                            if (!mapping.IsAdded)
                                                            {
                                                                // The first rewritten cell becomes the new master
                                                                // and receives the old master's ref shifted by its
                                                                // own offset; for example, ref D2:D9 from master D2
                                                                // becomes D3:D10 for cell D3.
                                                                attributes.Add("ref", AdjustSharedFormulaValue(referenceInfo.CellIndex, cellIndex, referenceInfo.Reference));
                                                                mapping.IsAdded = true;
                                                            }
                                                            ExcelPreprocessor.WriteOpenElement(reader, writer, true, true, attributes);

                                                            if (!isEmpty)
                                                            {
                                                                // write reference formula and skip reader
                                                                reader.Skip();
                                                            }

                                                            // Every rewritten cell carries the master's formula
                                                            // shifted to its own position, not just the new si.
                                                            string newFormula = AdjustSharedFormulaValue(referenceInfo.CellIndex, cellIndex, referenceInfo.Formula);
                                                            writer.WriteString(newFormula);

                                                            CellInfo cellInfo = sheetCells.FirstOrDefault(c => c.CellIndex == cellIndex);
                                                            if (cellInfo != null)
                                                            {
                                                                // pass extra cell info explicitly here so the original flag won't be set like it would be using text.Text.ExtraCellInfo
                                                                cellInfo.BuildText(newFormula, cellInfo.ExtraCellInfo);
                                                            }

                                                            // This skips the generic write below, which would
                                                            // otherwise emit the f element a second time.
                                                            continue;
                                                        }
                                                    }
                                                }
                                                break;
                                            case 2:
                                                // Pass 2 covers source and translated columns. A
                                                // shared f that has a ref and whose old si was
                                                // renumbered in pass 1 gets that ref narrowed to its
                                                // start column.
                                                if (!String.IsNullOrEmpty(id) && !String.IsNullOrEmpty(cellIndex))
                                                {
                                                    if (config.IsSourceCell(colIndex, sheetIndex) || config.IsTranslatedCell(colIndex, sheetIndex))
                                                    {
                                                        SharedFormulaIdMapping mapping = mappings.FirstOrDefault(f => f.OldId == id);
                                                        if (mapping != null)
                                                        {
                                                            if (!String.IsNullOrEmpty(reference))
                                                            {
                                                                attributes.Add("ref", FixColumnInSharedFormulaReference(cellIndex, cellIndex, reference));

                                                                ExcelPreprocessor.WriteOpenElement(reader, writer, true, true, attributes);
                                                                continue;
                                                            }
                                                        }
                                                    }
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }

                                /// Write out as is (modified later)
                                reader.MoveToElement();
                                // Earlier attribute lookups can leave the reader on an attribute,
                                // so it is moved back to the element before the element is written
                                // with its attributes unchanged.
                                ExcelPreprocessor.WriteOpenElement(reader, writer, true, true);
                            }
                            else
                            {
                                // WriteNode copies the current non-element node and moves the
                                // reader past it, which is what advances the loop in this case.
                                writer.WriteNode(reader, false);
                            }
                        }
                    }

                    // move temp file to original file
                    fileSystem.File.Copy(tempFile, filePath, true);
                }
            }
        }
    }
}
