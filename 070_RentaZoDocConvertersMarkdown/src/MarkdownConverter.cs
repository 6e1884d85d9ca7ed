/*
 * Connects Markdown to the paragraph-based converter framework. Import reads the source file and
 * passes its text to MarkdownImporter. Export reads the skeleton copy doc.mrd from the skeleton
 * directory, lets MarkdownExporter write the output file while it is being constructed, and then
 * rewrites table lines in the finished file. Empty files skip parsing in both directions and are
 * copied unchanged. Post-processing uses the exporter's two maps keyed by output line index:
 * header separator widths are applied first, then spaces are inserted into empty cells, both on
 * the same array of lines before it is written back.
 */
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using RentaZo.DocConverters.Markdown;
using RentaZo.Common;
using RentaZo.Common.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
#pragma warning disable 1591

namespace RentaZo.DocConverters.Markdown
{
    public class MarkdownConverter : ParagraphBasedConverterBase, IParagraphBasedConverter, IDocumentConverter, IDocumentExaminer
    {
        public const string ExtensionDescriptionConst = "Markdown Files (*.md, *.markdown)";

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null)
        {
            return new MarkdownConfiguration();
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is MarkdownConfiguration;
        }

        public override string ToString()
        {
            return "Markdown Filter";
        }

        /// <summary>
        /// A configuration of another type is rejected with a plain Exception before the file is
        /// opened. The progress maximum is set only when a listener exists, and Result is read
        /// straight after the importer is constructed from the full text.
        /// </summary>
        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            if (pbio.ProgressListener != null)
            {
                pbio.ProgressListener.MaxProgress = 100;
            }
            if (!IsMyConfiguration(documentConverterConfigurationBase))
            {
                throw new Exception("The given configuration is not this filter's configuration.");
            }
            bool emptyFile;
            using (var inputFileStream = FileSystem.File.OpenRead(pbio.FilePath))
            {
                emptyFile = XmlHelper.IsEmptyFile(inputFileStream);
            }
            // An empty source still needs a skeleton, so it is copied as doc.mrd, overwriting any
            // earlier one, and an empty result is returned without parsing.
            if (emptyFile)
            {
                FileSystem.File.Copy(pbio.FilePath, Path.Combine(pbio.SkeletonStorageDir, "doc.mrd"), true);
                return ParagraphBasedImportResult.CreateEmptyParagraphBasedImportResult(documentConverterConfigurationBase as MarkdownConfiguration);
            }
            string markdownString = FileSystem.File.ReadAllText(pbio.FilePath);
            MarkdownImporter markdownImporter = new MarkdownImporter(pbio, documentConverterConfigurationBase as MarkdownConfiguration, markdownString);
            return markdownImporter.Result;
        }

        /// <summary>
        /// Works from the skeleton doc.mrd, not the original file. An empty skeleton is copied to
        /// the target unchanged and no post-processing runs.
        /// </summary>
        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
        {
            var markdownFileWithNeededData = Path.Combine(docExportInfo.SkeletonStorageDir, "doc.mrd");
            bool emptyFile = false;
            using (var streamReader = FileSystem.File.OpenRead(markdownFileWithNeededData))
            {
                emptyFile = XmlHelper.IsEmptyFile(streamReader);
            }
            if (emptyFile)
            {
                FileSystem.File.Copy(markdownFileWithNeededData, docExportInfo.TargetPath, true);
                return;
            }
            string markdownString = FileSystem.File.ReadAllText(markdownFileWithNeededData);
            var outputFilePath = docExportInfo.TargetPath;
            MarkdownExporter markdownExporter;
            // The exporter writes through this writer while it is constructed. The using block
            // must end, flushing and closing the file, before PostProcessExportedFile reopens and
            // reads it back.
            using (StreamWriter markdownStreamWriter = new StreamWriter(FileSystem.File.Create(outputFilePath)))
            {
                docExportInfo.ProgressListener.MaxProgress = sections.Count;
                markdownExporter = new MarkdownExporter(markdownString, markdownStreamWriter, sections, config as MarkdownConfiguration, docExportInfo);
            }

            PostProcessExportedFile(markdownExporter, outputFilePath);
        }

        /// <summary>
        /// Rewrites the file only when at least one header separator was recorded. Each table's
        /// measuring pass records its first row, so a file without tables is left as written.
        /// Empty-cell padding also sits inside this check, after the separators, because both edit
        /// the same lines array by output line index.
        /// </summary>
        internal static void PostProcessExportedFile(MarkdownExporter markdownExporter, string outputFilePath)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;

            if (markdownExporter.HeaderSeparatorLines.Count > 0)
            {
                var lines = fileSystem.File.ReadAllLines(outputFilePath);
                lines = AdjustHeaderSeparators(markdownExporter, lines);
                lines = AdjustEmptyCells(markdownExporter, lines);
                using (var streamWriter = new StreamWriter(fileSystem.File.Create(outputFilePath)))
                {
                    WriteDataToFile.WriteLines(lines, streamWriter);
                }
            }
        }

        /// <summary>
        /// For each recorded separator row, rebuilds the line cell by cell. The outer pipes are
        /// stripped, and each segment up to the next pipe becomes dashes whose width equals the
        /// column's widest content, with alignment colons kept inside that width. Example: width 5
        /// with segment ':-:' contains both ':-' and '-:', so 5-2=3 dashes give ':---:'.
        /// </summary>
        private static string[] AdjustHeaderSeparators(MarkdownExporter markdownExporter, string[] lines)
        {
            foreach (int row in markdownExporter.HeaderSeparatorLines.Keys)
            {
                string line = lines[row];
                TrimPipeChars(line, out line, out Match prefix, out Match sufix);
                StringBuilder sb = new StringBuilder();
                sb.Append(prefix?.Value);
                int posOfPipe = line.IndexOf('|');
                int lineIndexOfPipe = posOfPipe == -1 ? line.Length : posOfPipe;

                foreach (int col in markdownExporter.HeaderSeparatorLines[row])
                {
                    string valueBetweenPipes = line.Substring(0, lineIndexOfPipe);
                    bool leftAlignment = valueBetweenPipes.Contains(":-");
                    bool rightAlignment = valueBetweenPipes.Contains("-:");
                    var newValueBetweenPipes = new string('-', col - (leftAlignment ? 1 : 0) - (rightAlignment ? 1 : 0));
                    sb.Append((leftAlignment ? ":" : "") + newValueBetweenPipes + (rightAlignment ? ":" : ""));

                    // A segment and its pipe are consumed only when a pipe follows. The last
                    // segment has none, so no pipe is appended for it and the original suffix is
                    // restored after the loop.
                    if (lineIndexOfPipe != line.Length)
                    {
                        sb.Append("|");
                        line = line.Remove(0, lineIndexOfPipe + 1);
                        posOfPipe = line.IndexOf('|');
                        lineIndexOfPipe = posOfPipe == -1 ? line.Length : posOfPipe;
                    }
                }

                sb.Append(sufix?.Value);
                lines[row] = sb.ToString();
            }

            return lines;
        }

        /// <summary>
        /// Pads each empty cell so it matches the width the exporter measured for its column. Item1
        /// is the space count and Item2 the output line index. Spaces go just after the pipe that
        /// opens the cell in the trimmed line, so column 0 is padded at the very start. Example:
        /// trimmed 'a||b' with column 1 gives index 2, producing 'a|' + spaces + '|b'.
        /// </summary>
        private static string[] AdjustEmptyCells(MarkdownExporter markdownExporter, string[] lines)
        {
            foreach (var EmptyTableCellInfo in markdownExporter.EmptyTableCells.Keys)
            {
                int numberOfSpaceCharsToBeInserted = markdownExporter.EmptyTableCells[EmptyTableCellInfo].Item1;
                int rowIndex = markdownExporter.EmptyTableCells[EmptyTableCellInfo].Item2;

                string line = lines[rowIndex];
                TrimPipeChars(line, out line, out Match prefix, out Match sufix);
                StringBuilder sb = new StringBuilder();
                sb.Append(prefix?.Value);
                int indexOfPipeCharBeforeCell = GetIndexOfNthPipeCharFromLine(EmptyTableCellInfo.TableColumn, line);

                sb.Append(line.Substring(0, indexOfPipeCharBeforeCell));

                string numberOfSpaceChars = new string(' ', numberOfSpaceCharsToBeInserted);
                sb.Append(numberOfSpaceChars);
                sb.Append(line.Substring(indexOfPipeCharBeforeCell));
                sb.Append(sufix?.Value);
                lines[rowIndex] = sb.ToString();
            }

            return lines;
        }

        /// <summary>
        /// Separates an optional opening pipe (after up to three spaces) and a closing pipe with
        /// trailing spaces, returning both matches so callers can put them back. Regex.Match
        /// returns an unsuccessful Match with an empty Value, not null, so a line without outer
        /// pipes is trimmed by zero characters.
        /// </summary>
        private static void TrimPipeChars(string line, out string trimmedLine, out Match prefix, out Match sufix)
        {
            prefix = Regex.Match(line, @"^[ ]{0,3}\|");
            sufix = Regex.Match(line, @"\|[ ]*$");
            int prefixLength = prefix != null ? prefix.Value.Length : 0;
            int sufixLength = sufix != null ? sufix.Value.Length : 0;
            trimmedLine = line.Remove(line.Length - sufixLength, sufixLength).Remove(0, prefixLength);
        }

        /// <summary>
        /// Returns the position just after the nth pipe by repeatedly cutting the line past its
        /// next pipe and adding up the cut lengths; n of 0 gives 0. With fewer than n pipes, the
        /// end of the line is returned. Example: n=2 and 'ab|c|d' cut 3 and then 2 characters,
        /// giving 5, the index of 'd'.
        /// </summary>
        private static int GetIndexOfNthPipeCharFromLine(int n, string line)
        {
            int count = 0;
            int result = 0;
            while (count < n)
            {
                int index = line.IndexOf('|');
                if (index == -1)
                {
                    return result + line.Length;
                }
                line = line.Remove(0, index+1);
                result += index+1;
                count++;
            }
            return result;
        }

        #region IDocumentExaminer

        /// <summary>
        /// The examiner members hand only the import task, or nothing, to ConverterExaminer; the
        /// progress and factory arguments are not passed on.
        /// </summary>
        public List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            return ConverterExaminer.ExamineFile(input);
        }

        public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            return ConverterExaminer.ExamineAfterUserConfigurations(input);
        }

        public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
        {
            return ConverterExaminer.GetEmbeddedFilesRelativePathList();
        }

        /// <summary>
        /// This converter does not support this check and always throws NotSupportedException.
        /// </summary>
        public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
