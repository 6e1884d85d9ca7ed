/*
 * Handles the quoting indentation of email thread text. FindIndents picks the longest leading run
 * of '>' and space characters across the lines. RemoveIndentValue strips such characters from each
 * line, and the Prepare methods put a given indent back in front of every line before export.
 * ReplaceUnimportantNewLines joins lines back into paragraphs while keeping blank lines and bullet
 * lines on their own lines. A handler carries only an email id, which is written to and read from
 * XML.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using SC = System.Globalization.CultureInfo;
using IO = System.IO;

namespace RentaZo.DocConverters.MSG
{
    public class EmailThreadIndentationHandler
    {
        /// <summary>
        /// LoadEmailThreadIndentations looks for the element name and the EmailId attribute, so
        /// those names must match what SaveEmailThreadIndentation writes.
        /// </summary>
        const string Att_EmailThreadIndentationHandler = "EmailThreadIndentationHandler";
        const string Att_EmailId = "EmailId";
        const string Att_BodyMedian = "BodymMedian";
        const string Att_HeaderMedian = "HeaderMedian";

        public int EmailId { get; set; }

        public EmailThreadIndentationHandler(int emailId)
        {
            EmailId = emailId;
        }

        /// <summary>
        /// Splits the text with SplitToArrayOfLines, prefixes every line with indentValue and joins
        /// the lines with newlines, e.g. "a\r\nb" with "&gt; " gives "&gt; a" and "&gt; b" on two
        /// lines; an empty string stays empty.
        /// </summary>
        public string PrepareBodyForExport(string emailAsString, string indentValue)
        {
            string[] prepared = putBackIndentations(emailAsString, indentValue);

            string body = prepared.ConvertToString();

            return body;
        }

        /// <summary>
        /// Produces exactly the same result as PrepareBodyForExport for the same input.
        /// </summary>
        public string PrepareHeaderForExport(string emailHeaderAsString, string indentValue)
        {
            string[] prepared = putBackIndentations(emailHeaderAsString, indentValue);

            string header = prepared.ConvertToString();

            return header;
        }

        /// <summary>
        /// Returns a new array, so the caller's array is left unchanged.
        /// </summary>
        string[] putBackIndentations(string[] sourceArray, string indentationValue)
        {
            string[] original = new string[sourceArray.Length];

            for (int i = 0; i < sourceArray.Length; i++)
            {
                original[i] = indentationValue + sourceArray[i];
            }

            return original;
        }

        string[] putBackIndentations(string sourceString, string indentationValue)
        {
            string[] lines = sourceString.SplitToArrayOfLines();

            return putBackIndentations(lines, indentationValue);
        }

        static public string[] RemoveIndentValue(string source, string indent)
        {
            return removeIndents(source, indent);
        }

        /// <summary>
        /// sourceArray needs at least one element, because the last element is read after the loop
        /// and an empty array throws IndexOutOfRangeException.
        /// </summary>
        static public string ReplaceUnimportantNewLines(string[] sourceArray, List<string> bulletSequences, bool mergeLinesToParagraph)
        {
            StringBuilder sb = new StringBuilder();

            //If this is the last item, we don't add a newline at the end.
            for (int i = 0; i < sourceArray.Length - 1; i++)
            {
                sb.Append(sourceArray[i]);

                // For example, ["a","b","","- c"] with merging on and "-" as a bullet gives "a b",
                // a newline, an empty line, and then "- c".
                if (sourceArray[i] != "" && sourceArray[i + 1] != "" && //in this cases the indent disappears
                    !startsWithBulletSequence(sourceArray[i + 1], bulletSequences) && // if the next line is a bullet line, the indent don't disapear
                    mergeLinesToParagraph) //in this case we concatenate that lines, the other way if the line is ending with an indent the indent disapear
                    {
                        sb.Append(" ");
                }
                else
                {
                    sb.AppendLine();
                }
            }

            //This is a hack, so that we don't lose the newline at the end.
            if (sourceArray[sourceArray.Length - 1] == string.Empty)
            {
                sb.AppendLine();
            }
            else
            {
                sb.Append(sourceArray[sourceArray.Length - 1]);
            }

            return sb.ToString();
        }

        static bool startsWithBulletSequence(string line, List<string> bulletSequences)
        {
            // Leading whitespace is ignored, so "   - item" still counts as starting with the
            // bullet sequence "-".
            string exactLine = line.TrimStart();// olyan esetre amikor utana nem space van a definialt stringnek

            foreach (string bulletSequence in bulletSequences)
            {
                if (exactLine.StartsWith(bulletSequence))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses SplitToArrayOfLines, so an empty string gives no lines and therefore an empty
        /// indent.
        /// </summary>
        static public string FindIndents(string source)
        {
            string[] lines = source.SplitToArrayOfLines();
            return FindIndents(lines);
        }

        static public string FindIndents(string[] sourceLines)
        {
            if (sourceLines.Length == 0)
            {
                return string.Empty;
            }

            string ret;

            // Matches the first character that is neither '>' nor a space, so the match index is
            // the length of the line's leading indent.
            Regex regex = new Regex(@"((?!(>| )).)");
            Match match;

            int indentCount = 0;
            int medianIndent = 0;
            int resultLineIdx = 0;

            for (int i = 0; i < sourceLines.Length; i++)
            {
                match = regex.Match(sourceLines[i]);

                // A line with no such character keeps the count from the previous line.
                if (match.Success) // ha null dolgozok a regi indentation felel
                {
                    indentCount = match.Index;
                }

                // Only a strictly larger count moves the result, so ties go to the first line,
                // e.g. "> > hi" (4) beats "> x" (2), and the method returns "> > ".
                if (indentCount > medianIndent)
                {
                    medianIndent = indentCount;

                    resultLineIdx = i;
                }
            }

            // With no indent found, resultLineIdx is still 0. If the first line holds only '>' and
            // spaces, e.g. ">>>", that whole line is returned; otherwise the result is an empty
            // string.
            if (medianIndent != 0)
            {
                ret = sourceLines[resultLineIdx].Substring(0, medianIndent);
            }
            else
            {
                string indent = sourceLines[resultLineIdx].TrimStart(new char[] { '>', ' ' });

                if (indent == string.Empty)
                {
                    ret = sourceLines[resultLineIdx];
                }
                else
                {
                    ret = string.Empty;
                }
            }

            return ret;
        }

        static string[] removeIndents(string source, string indentValue)
        {
            string[] lines = source.SplitToArrayOfLines();
            return removeIndents(lines, indentValue);
        }

        /// <summary>
        /// Strips every leading '&gt;' and space, e.g. "&gt; &gt;  text" becomes "text"; the passed
        /// array is changed in place and also returned.
        /// </summary>
        static string[] removeIndents(string[] sourceLines, string indentValue)
        {
            for (int i = 0; i < sourceLines.Length; i++)
            {
                sourceLines[i] = sourceLines[i].TrimStart(new char[] { '>', ' ' });
            }

            return sourceLines;
        }

        #region Internal serialization

        public void SaveEmailThreadIndentation(XmlWriter writer)
        {
            writer.WriteStartElement(Att_EmailThreadIndentationHandler);

            writer.WriteAttributeString(Att_EmailId, EmailId.ToString("G", SC.InvariantCulture));
            writer.WriteAttributeString(Att_BodyMedian, int.MaxValue.ToString("G", SC.InvariantCulture));
            writer.WriteAttributeString(Att_HeaderMedian, int.MaxValue.ToString("G", SC.InvariantCulture));

            writer.WriteEndElement();
        }

        /// <summary>
        /// The reader must be on an IndentationInfo start element, otherwise ArgumentException is
        /// thrown. An empty element gives an empty list. Reading stops at the first IndentationInfo
        /// end element.
        /// </summary>
        public static List<EmailThreadIndentationHandler> LoadEmailThreadIndentations(XmlReader reader)
        {
            int emailId = 0;

            List<EmailThreadIndentationHandler> retval = new List<EmailThreadIndentationHandler>();

            if (reader.IsStartElement("IndentationInfo"))
            {
                if (reader.IsEmptyElement)
                {
                    return retval;
                }
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name == Att_EmailThreadIndentationHandler)
                            {
                                // int.Parse throws when the EmailId attribute is missing or is not
                                // an integer.
                                emailId = int.Parse(reader.GetAttribute(Att_EmailId));

                                retval.Add(new EmailThreadIndentationHandler(emailId));
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (reader.Name == "IndentationInfo")
                            {
                                return retval;
                            }
                            break;
                    }
                }
            }
            else
            {
                throw new ArgumentException("The XmlReader's current node should be an EmailThreadIndentationHandler node.");
            }

            return retval;
        }

        #endregion
    }
}
