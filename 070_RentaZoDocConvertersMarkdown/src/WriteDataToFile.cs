using RentaZo.DocConverterFramework.Sdk;
using Markdig;
using Markdig.Helpers;
using Markdig.Syntax;
using System.IO;
using System.Linq;

namespace RentaZo.DocConverters.Markdown
{
    internal class WriteDataToFile
    {
        /// <summary>
        /// Writes the RentaZo label of part i to the skeleton file.
        /// </summary>
        /// <param name="partLabel">The part label.</param>
        public static void WriteRentaZoLabelToFile(StreamWriter writer, int partLabel)
        {
            // The label is written with no line break, so it is joined to the text around it; part
            // 3 gives "MEMOQLABELFORMARKDOWN_3_NWODKRAMROFLEBALQOMEM".
            writer.Write($"MEMOQLABELFORMARKDOWN_{partLabel}_NWODKRAMROFLEBALQOMEM");
        }

        /// <summary>
        /// Writes the RentaZo label for fencedcodeblocks to the skeleton file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public static void WriteRentaZoLabelForFencedCodeBlockToFile(StreamWriter writer, string filename)
        {
            writer.Write("MEMOQLABELFORFENCEDCODEBLOCKS_" + filename + "_SKCOLBEDOCDECNEFROFLEBALQOMEM");
        }

        /// <summary>
        /// Writes the RentaZo label for yaml frontmatter to the skeleton file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public static void WriteRentaZoLabelForYamlFrontmatterToFile(StreamWriter writer, string filename)
        {
            writer.Write("MEMOQLABELFORYAML_" + filename + "_LMAYROFLEBALQOMEM");
        }

        /// <summary>
        /// Writes the RentaZo label for html block to the skeleton file.
        /// </summary>
        /// <param name="writer">The StreamWriter.</param>
        /// <param name="filename">The filename.</param>
        public static void WriteRentaZoLabelForHtmlBlockToFile(StreamWriter writer, string filename)
        {
            // Unlike the other labels, this one sits on its own lines between CRLF breaks, with
            // the name on a separate line.
            writer.Write("\r\n<MEMOQLABELFORHTMLBLOCKS>\r\n" + filename + "\r\n<SKCOLBLMTHROFLEBALQOMEM>\r\n");
        }

        /// <summary>
        /// Writes the value.
        /// </summary>
        /// <param name="writer">The stream writer.</param>
        /// <param name="markdownString">The content from the markdown file to a string.</param>
        /// <param name="startIndexInFile">The start value in file.</param>
        /// <param name="startIndex">The end valie in file.</param>
        public static void WriteValueToFile(StreamWriter writer, string markdownString, int startIndexInFile, int startIndex)
        {
            // The last argument is an end position, not a length; copying 4 to 10 writes six
            // characters. An end before the start makes Substring throw.
            writer.Write(markdownString.Substring(startIndexInFile, startIndex - startIndexInFile));
        }

        /// <summary>
        /// Read the lines from the given file and write it into the skeleton file.
        /// </summary>
        /// <param name="filePath">The filepath.</param>
        /// <param name="writer">The stream writer.</param>
        /// <returns>The number of lines written.</returns>
        public static int WriteLinesToFile(string filePath, StreamWriter writer)
        {
            // Line endings are removed here and rebuilt by WriteLines, so the count returned is
            // the number of lines read.
            string[] lines = DocConverterFileSystem.Default.File.ReadAllLines(filePath);
            WriteLines(lines, writer);

            return lines.Length;
        }

        public static void WriteLines(string[] lines, StreamWriter writer)
        {
            for (int i = 0; i < lines.Length; i++)
            {
                // The last line gets no line break, so the skeleton does not gain a trailing
                // newline that the source text may not have had. An empty array writes nothing.
                if (i != lines.Length - 1)
                {
                    writer.WriteLine(lines[i]);
                }
                else
                {
                    writer.Write(lines[i]);
                }
            }
        }
    }
}
