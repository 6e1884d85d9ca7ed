/*
 * Holds the settings used to read and write delimited files: separator, import and export code
 * pages, BOM mode and a sample file. Assigning a non-empty SampleFilePath reads up to 64 rows of
 * that file through DocConverterFileSystem.Default, using the current import code page. Those rows
 * are stored as PreviewLines, and the separator is replaced by whichever of comma, semicolon or
 * tab appears most often outside quotes. Headers and SplitPreviewRowBySeparator then cut the
 * stored rows into columns. SaveDataContent and LoadDataContent round-trip the settings as XML,
 * and CopyData clones them without reopening the file.
 */
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System;

namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// Contains configuration options for the CSV import and set up
    /// </summary>
    [Serializable]
    public class CsvConfigOptions
    {
        //separator sign
        private char separator = '\t';
        /// <summary>
        /// The characted separator used in the CSV file
        /// </summary>
        public char Separator
        {
            get { return separator; }
            set { separator = value; }
        }

        //import code page
        private EncodingInfo importCodePage = MuLiDelimitedConfig.Encodings.Single(f => f.CodePage == Encoding.UTF8.CodePage);
        /// <summary>
        /// The chosen code page for reading the CSV file
        /// </summary>
        public EncodingInfo ImportCodePage
        {
            get { return importCodePage; }
            set { importCodePage = value; }
        }

        //export code page
        private EncodingInfo exportCodePage;
        /// <summary>
        /// The chosen code page for writing the CSV file: Same as input or specified charset
        /// </summary>
        public EncodingInfo ExportCodePage
        {
            get { return exportCodePage; }
            set { exportCodePage = value; }
        }

        /// <summary>
        /// Modes for writing BOMs for UTF-8, UTF-16 and UTF-32 encodings.
        /// </summary>
        public enum WriteBomMode
        {
            /// <summary>
            /// Writes a BOM if and only if the input file also begisn with a BOM.
            /// </summary>
            SameAsImport,
            /// <summary>
            /// Always writes a BOM for an encoding where BOM is an option.
            /// </summary>
            Write,
            /// <summary>
            /// Never writes a BOM for an encoding where BOM is an option.
            /// </summary>
            DoNotWrite
        }

        /// <summary>
        /// Marked optional so serialized data lacking this field still loads; the field then holds
        /// SameAsImport, the enum's zero value.
        /// </summary>
        [OptionalField]
        private WriteBomMode writeBom;

        /// <summary>
        /// Determine when to write a BOM for the encodings in which such the BOM marker is an option.
        /// </summary>
        public WriteBomMode WriteBom
        {
            get { return writeBom; }
            set { writeBom = value; }
        }

        private string sampleFilePath;

        /// <summary>
        /// Gets or sets the sample file path.
        /// </summary>
        public string SampleFilePath
        {
            get { return sampleFilePath; }
            set
            {
                // The preview is re-read whenever a non-empty path is assigned, even the same path
                // again, so each assignment resets Separator to the detected one; assigning null
                // or empty keeps the old PreviewLines.
                if (sampleFilePath != value)
                {
                    sampleFilePath = value;
                }
                if (!string.IsNullOrEmpty(sampleFilePath))
                {
                    readPreviewLines();
                }
            }
        }

        /// <summary>
        /// Resolved on each access rather than stored, so preview reads always go through the file
        /// system the framework currently provides.
        /// </summary>
        private System.IO.Abstractions.IFileSystem fileSystem
        {
            get
            {
                return DocConverterFileSystem.Default;
            }
        }

        //the preview lines from the file, first line is considers as the header
        private List<string> previewLines;
        /// <summary>
        /// The list of all the rows from the file
        /// </summary>
        public List<string> PreviewLines
        {
            get { return previewLines; }
        }

        /// <summary>
        /// The headers of the file
        /// </summary>
        public string[] Headers
        {
            get
            {
                // Uses a plain Split on the first preview row, so unlike
                // SplitPreviewRowBySeparator a separator inside a quoted header still splits it;
                // null when no preview has been read.
                if (previewLines != null && previewLines.Count > 0)
                {
                    return previewLines[0].Split(new char[] { separator });
                }

                return null;
            }
        }

        /// <summary>
        /// Copies a CSVConfig into this object
        /// </summary>
        public void CopyData(CsvConfigOptions config)
        {
            // Assigns the field rather than the property so the setter does not reopen the sample
            // file; PreviewLines is copied into a new list so later changes to either object's
            // list do not reach the other.
            this.sampleFilePath = config.sampleFilePath;
            this.Separator = config.Separator;
            this.importCodePage = config.ImportCodePage;
            this.exportCodePage = config.ExportCodePage;
            this.writeBom = config.WriteBom;

            if (config.previewLines == null)
            {
                this.previewLines = null;
                return;
            }

            this.previewLines = new List<string>();
            this.previewLines.AddRange(config.previewLines);
        }

        private const string Att_SampleFilePath = "SampleFilePath";
        private const string Tag_Separator = "Separator";
        private const string Tag_ImportCodePage = "ImportCodePage";
        private const string Tag_ExportCodePage = "ExportCodePage";
        private const string Tag_WriteBom = "WriteBom";
        private const string Att_Value = "Value";

        /// <summary>
        /// Saves the data content starting with &lt;Data&gt; tag
        /// </summary>
        public void SaveDataContent(XmlTextWriter writer)
        {
            // Must run while the writer is still on the open Data start tag, because the path is
            // written as an attribute of that element and attributes can only precede child
            // elements; null is written as empty.
            writer.WriteAttributeString(Att_SampleFilePath, this.SampleFilePath ?? "");

            writer.WriteStartElement(Tag_Separator);
            writer.WriteAttributeString(Att_Value, this.separator.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(Tag_ImportCodePage);
            // importCodePage must be non-null here; its numeric code page is stored, and
            // LoadDataContent looks it up again by that number.
            writer.WriteAttributeString(Att_Value, this.importCodePage.CodePage.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(Tag_ExportCodePage);
            writer.WriteAttributeString(Att_Value, this.exportCodePage != null ? this.exportCodePage.CodePage.ToString() : "");
            writer.WriteEndElement();

            writer.WriteStartElement(Tag_WriteBom);
            writer.WriteAttributeString(Att_Value, this.writeBom.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Loads the data content starting with &lt;Data&gt; tag
        /// </summary>
        public void LoadDataContent(XmlTextReader reader)
        {
            // Going through the property means the sample file, if it exists, is read and its
            // separator detected with the import code page held before this call; the stored
            // Separator read next then overwrites the detected one.
            if (reader.MoveToAttribute(Att_SampleFilePath))
            {
                this.SampleFilePath = reader.Value;
                reader.MoveToElement();
            }

            // ReadToDescendant finds the first child and each later tag is found with
            // ReadToNextSibling, so tags must come in the order SaveDataContent writes them; once
            // a tag is not found the reader has passed the remaining siblings, and later settings
            // keep their current values.
            if (reader.ReadToDescendant(Tag_Separator))
            {
                if (reader.MoveToAttribute(Att_Value))
                {
                    // char.Parse throws unless the value is exactly one character.
                    this.separator = char.Parse(reader.Value);
                    reader.MoveToElement();
                }
            }

            if (reader.ReadToNextSibling(Tag_ImportCodePage))
            {
                if (reader.MoveToAttribute(Att_Value))
                {
                    // Throws if the value is not an integer or matches no entry, or more than one,
                    // in MuLiDelimitedConfig.Encodings.
                    this.importCodePage = MuLiDelimitedConfig.Encodings.Single(f => f.CodePage == int.Parse(reader.Value));
                    reader.MoveToElement();
                }
            }

            if (reader.ReadToNextSibling(Tag_ExportCodePage))
            {
                if (reader.MoveToAttribute(Att_Value))
                {
                    // An empty Value is the saved form of a null export code page and is mapped
                    // back to null.
                    if (!string.IsNullOrEmpty(reader.Value))
                    {
                        this.exportCodePage = MuLiDelimitedConfig.Encodings.Single(f => f.CodePage == int.Parse(reader.Value));
                    }
                    else
                    {
                        this.exportCodePage = null;
                    }
                    reader.MoveToElement();
                }
            }

            // Data without a WriteBom tag leaves writeBom unchanged, and an unrecognised value
            // falls back to SameAsImport.
            if (reader.ReadToNextSibling(Tag_WriteBom))
            {
                if (reader.MoveToAttribute(Att_Value))
                {
                    if (!Enum.TryParse(reader.Value, out this.writeBom))
                    {
                        this.writeBom = WriteBomMode.SameAsImport;
                    }
                    reader.MoveToElement();
                }
            }
        }

        private void readPreviewLines()
        {
            // A missing file leaves PreviewLines and Separator as they were; an existing file
            // starts a fresh list.
            if (!this.fileSystem.File.Exists(this.sampleFilePath))
            {
                return;
            }

            previewLines = new List<string>();            

            using (var textStream = this.fileSystem.File.OpenRead(this.sampleFilePath))
            using (var streamReader = new StreamReader(textStream, this.importCodePage.GetEncoding()))
            {
                // Detection fills previewLines while it scans, so the preview and the chosen
                // separator come from the same first 64 rows.
                this.separator = tryDetectSeparator(streamReader, 64, new List<char>() { ',', ';', '\t' });
            }
        }

        /// <summary>
        /// Reads one character at a time, ending rows on LF outside quotes and counting each
        /// candidate separator seen outside quotes, summed over all scanned rows. The highest total
        /// wins, ties go to the earlier entry in separators, and tab is returned when no candidate
        /// occurs. Example: rows a;b;c and 1,5;2;3 give comma 1 and semicolon 4, so ';' is chosen.
        /// </summary>
        private char tryDetectSeparator(TextReader reader, int maxRowCount, List<char> separators)
        {
            IList<int> separatorCounts = new int[separators.Count];
            // atLineStart is true at the start of a row and right after a counted separator, that
            // is, at the start of a field; only a quote in that position opens a quoted field.
            bool isQuoted = false, atLineStart = true;
            int rowId = 0;
            int charAsInt;
            string currentRow = string.Empty;
            // The row limit is checked after Read, so once rowId reaches maxRowCount one more
            // character is consumed and dropped before the loop ends.
            while ((charAsInt = reader.Read()) != -1 && rowId < maxRowCount)
            {
                switch (charAsInt)
                {
                    case 13:
                        {
                            // CR is dropped when LF follows, so CRLF ends a row exactly like LF; a
                            // lone CR stays in the row text and does not end the row.
                            if (reader.Peek() != 10)
                            {
                                currentRow += ((char)charAsInt).ToString();
                            }
                            break;
                        }
                    case 10:
                        {
                            if (!isQuoted)
                            {
                                rowId++;
                                atLineStart = true;
                                previewLines.Add(currentRow);
                                currentRow = string.Empty;
                                // continue skips the reset below, so the next row starts with
                                // atLineStart still true.
                                continue;
                            }

                            currentRow += ((char)charAsInt).ToString();
                            break;
                        }
                    case 34:
                        {
                            if (isQuoted)
                            {
                                // Inside quotes, a doubled quote is an escaped quote and both
                                // characters are kept in the row; any other quote closes the
                                // field. A quote met mid-field outside quotes is kept as plain
                                // text.
                                if (reader.Peek() != 34)
                                {
                                    isQuoted = false;
                                }
                                else
                                {
                                    currentRow += ((char)reader.Read()).ToString();
                                }
                            }
                            else if (atLineStart)
                            {
                                isQuoted = true;
                            }
                            currentRow += ((char)charAsInt).ToString();
                            break;
                        }
                    default:
                        {
                            if (!isQuoted)
                            {
                                var separatorIndex = separators.IndexOf(((char)charAsInt));

                                if (separatorIndex != -1)
                                {
                                    separatorCounts[separatorIndex]++;
                                    atLineStart = true;
                                    currentRow += ((char)charAsInt).ToString();
                                    // continue keeps atLineStart true so a quote right after this
                                    // separator can open the next field.
                                    continue;
                                }
                            }

                            currentRow += ((char)charAsInt).ToString();
                            break;
                        }
                }

                if (atLineStart)
                {
                    atLineStart = false;
                }
            }

            // Keeps a final row that has no trailing line break.
            if (!string.IsNullOrEmpty(currentRow))
            {
                previewLines.Add(currentRow);
            }

            // separatorCounts is sized to separators, so Max has values to compare whenever at
            // least one candidate is given.
            var max = separatorCounts.Max();
            if (max != 0)
            {
                return separators[separatorCounts.IndexOf(max)];
            }

            return '\t';
        }

        /// <summary>
        /// Splits the preview row by the separator
        /// </summary>
        /// <param name="index">index of the row</param>
        public string[] SplitPreviewRowBySeparator(int index)
        {
            // Splits on the current separator, respecting quotes but keeping the quote characters
            // in the field text. For example, "a,b",c with ',' gives "a,b" with its quotes, and c.
            // An escaped "" pair stays as two quotes. Any quote outside a quoted field opens one,
            // not only at a field's start as in detection. An empty row yields one empty column,
            // and index must be a valid PreviewLines position.
            var columns = new List<string>();

            bool isQuoted = false;
            string previewLine = previewLines[index];
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < previewLine.Length; i++)
            {
                if (previewLine[i] == '\"')
                {
                    if (isQuoted)
                    {
                        if (i < previewLine.Length - 1 && previewLine[i + 1] == '\"')
                        {
                            sb.Append(previewLine[i]);
                            // Skips past the second quote of the pair; with the append below, both
                            // quotes of the pair end up in the field.
                            i++;
                        }
                        else
                        {
                            isQuoted = false;
                        }
                    }
                    else
                    {
                        isQuoted = true;
                    }

                    sb.Append(previewLine[i]);

                }
                else if (previewLine[i] == separator && !isQuoted)
                {
                    columns.Add(sb.ToString());
                    sb = new StringBuilder();
                }
                else
                {
                    sb.Append(previewLine[i]);
                }
            }
            // The last field has no trailing separator, so it is added after the loop.
            columns.Add(sb.ToString());

            return columns.ToArray();
        }
    }
}
