/*
 * Turns a MIF text stream into XML in a single pass, mostly one char at a time, through a
 * three-state machine: between tags, inside a tag after '<', and inside a '#' comment. A tag whose
 * content starts on a new line or with another '<' becomes an open container element that a later
 * '>' closes. A tag with a value on the same line becomes an empty element that holds the
 * unescaped, char-mapped value in a "val" attribute. Binary inset text under a tag listed in
 * MifConstStrings.TagsWithBinaryContent is copied into a CDATA section, and everything is wrapped
 * in a "ConvertedMif" root whose nesting is tracked by a stack of open element names.
 */
using RentaZo.Common;
using RentaZo.Common.Resources;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Converts the mif file into an xml structure.
    /// </summary>
    public class MifXmlConverter
    {
        /// <summary>
        /// All file opening in this class goes through this abstraction; the parameterless
        /// constructor sets it to DocConverterFileSystem.Default and nothing else in the class
        /// replaces it.
        /// </summary>
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// It might be there are attr values where no double backslashes should be converted into one backslash
        /// This is to make the old behavior survive
        /// </summary>
        private List<string> escapedBackSlashShouldNotBeRemoved = new List<string>
        {
            "AttrValue"
        };

        public MifXmlConverter()
        {
            fileSystem = DocConverterFileSystem.Default;
        }

        /// <summary>
        /// Reads the file with the store's EncodingForImport; when that is null, the StreamReader
        /// uses its own default encoding detection. The conversion finishes and closes the
        /// XmlWriter passed in, so the caller must not write to it afterwards.
        /// </summary>
        public void ConvertMifToXml(string origFileName, XmlWriter writer, MifElementStore mifElementStore)
        {
            if (mifElementStore.EncodingForImport != null)
            {
                using (FileSystemStream fspace = fileSystem.File.OpenRead(origFileName))
                using (StreamReader orig = new StreamReader(fspace, mifElementStore.EncodingForImport))
                {
                    this.convertMifToXml(orig, writer, mifElementStore);
                }
            }
            else
            {
                using (FileSystemStream fspace = fileSystem.File.OpenRead(origFileName))
                using (StreamReader orig = new StreamReader(fspace))
                {
                    this.convertMifToXml(orig, writer, mifElementStore);

                }
            }
        }

        

        /// <summary>
        /// sbase is between tags, stag is entered right after '&lt;' and scomment right after '#';
        /// each handler sets the state back to sbase when done, except for a container tag directly
        /// followed by '&lt;'.
        /// </summary>
        enum states
        {
            sbase, // Base
            stag, 
            scomment
        };

        /// <summary>
        /// Converts MIF to XML
        /// </summary>
        /// <param name="orig"></param>
        /// <param name="writer"></param>
        private void convertMifToXml(StreamReader orig, XmlWriter writer, MifElementStore mifElementStore)
        {
            // Stack of the names of elements still open in the writer; it starts with the root, so
            // it is empty only after a surplus '>' has closed the root.
            List<string> openElements = new List<string>();
            writer.WriteStartDocument();
            states mifTextState = states.sbase;
            writer.WriteStartElement("ConvertedMif");
            openElements.Add("ConvertedMif");
            while (!orig.EndOfStream)
            {
                // EndOfStream was checked just above, so this Read does not return -1; inside a
                // tag readNextChar is used instead, so an early end throws.
                char c = (char)orig.Read();
                switch (mifTextState)
                {
                    // Base state
                    case states.sbase:
                        switch (c)
                        {
                            case '<':
                                mifTextState = states.stag;
                                break;
                            case '#':
                                mifTextState = states.scomment;
                                break;
                            // Closes the innermost container element and pops its name, so the
                            // stack stays in step with the writer.
                            case '>':
                                writer.WriteEndElement();
                                openElements.RemoveAt(openElements.Count - 1);
                                break;
                            default:
                                if (openElements.Count == 0)
                                {
                                    throw new Exception("Unexpected right angle bracket.");
                                }
                                // Any other char between tags is either whitespace, which is
                                // skipped, or the '=' that starts binary inset data under a
                                // binary-content tag; the helper consumes that data and returns
                                // the following char in c, so a leftover non-whitespace c means
                                // stray text and throws.
                                writeImportObjectTextIntoCDATA(openElements, ref c, orig, writer);
                                //if we get here and we did not skip any c-char-s, its an error
                                if (!char.IsWhiteSpace(c))
                                {
                                    throw new Exception("Unhandled textdata content in MIF!");
                                }
                                break;
                        }
                        break;
                    // Tag state
                    case states.stag:
                        // Read the tag out
                        StringBuilder tagName = new StringBuilder();
                        // c holds the first char after '<'; for "<Foo 12>" the name becomes "Foo"
                        // and c stops at the space.
                        while (!char.IsWhiteSpace(c) && c != '>')
                        {
                            tagName.Append(c);
                            c = readNextChar(orig);
                        }
                        if(tagName.ToString() == "Book")
                        {
                            string message = RentaZoResourceManager.Instance.GetString("MifConverter.BooksAreNotImportable");
                            throw new Exception(message);
                        }
                        // A tag closed right after its name, as in "<Foo>", becomes an empty
                        // element and nothing is pushed.
                        if (c == '>')
                        {
                            writer.WriteStartElement(tagName.ToString());
                            writer.WriteEndElement();
                            mifTextState = states.sbase;
                            break;
                        }

                        // Spaces, tabs and '\r' are skipped but '\n' stops the loop, so with CRLF
                        // endings "<Foo\r\n" still ends here with c being '\n'.
                        while ((char.IsWhiteSpace(c) && c != '\n' && c != '<'))
                        {
                            c = readNextChar(orig);
                        }

                        // A newline or '<' right after the name marks a container whose children
                        // follow, and the element stays open until a '>' in the base state.
                        // DocFileInfo is never opened this way and falls through, so its text up
                        // to the next '>' is stored as its value.
                        if (c == '\n' || c == '<')
                        {
                            if (tagName.ToString() != "DocFileInfo")
                            {
                                writer.WriteStartElement(tagName.ToString());
                                openElements.Add(tagName.ToString());

                                // Staying in the tag state works because this '<' has already been
                                // read, so the next char read is the first of the child tag's
                                // name.
                                if (c == '<')
                                {
                                    break;
                                }
                                mifTextState = states.sbase;
                                break;
                            }
                        }

                        string tagValue = "";
                        // A backquoted string value runs up to the closing quote. Its remaining
                        // chars up to '>' are thrown away, and a whitespace char after '>' is dropped too.
                        if (c == '`')
                        {
                            while (c != '\'')
                            {
                                tagValue += c;
                                c = readNextChar(orig);
                            }

                            tagValue += c;
                            while (c != '>') c = readNextChar(orig);
                            if (char.IsWhiteSpace((char)orig.Peek())) orig.Read(); //get rid of \n , or \r ?
                        }
                        else
                        {
                            // An unquoted value, such as "12" in "<Foo 12>", runs up to the first
                            // '>', with the leading whitespace already skipped.
                            while (c != '>')
                            {
                                tagValue += c;
                                c = readNextChar(orig);
                            }
                        }
                        // Unescaping runs only for tags in MifXmlManipulator.ImportedElements, and
                        // its order matters: the quote replacement counts the backslashes before
                        // each \q or \Q, so double backslashes must still be intact then and are
                        // collapsed to one only afterwards, except for names in
                        // escapedBackSlashShouldNotBeRemoved.
                        if (MifXmlManipulator.ImportedElements.Contains(tagName.ToString()))
                        {
                            if (MifXmlManipulator.ElementNeedsGreaterThanSignEscaping.Contains(tagName.ToString()))
                            {
                                tagValue = replaceEscapedGreaterThanSigns(tagValue);
                            }
                            
                            tagValue = replaceEscapedQuotationMarks(tagValue);
                            
                            if (!escapedBackSlashShouldNotBeRemoved.Contains(tagName.ToString()))
                            {
                                tagValue = tagValue.Replace("\\\\", "\\");
                            }
                        }
                        // Char code mapping runs for every value-carrying tag, not only the
                        // imported ones.
                        tagValue = CharacterMapping.Instance.ReplaceAsciiCharCodes(tagValue, mifElementStore);
                        // The name is pushed and popped around the write, so a value tag leaves
                        // the stack unchanged; it is written as an empty element with its value in
                        // the val attribute.
                        openElements.Add(tagName.ToString());
                        writer.WriteStartElement(tagName.ToString());
                        writer.WriteStartAttribute("val");
                        writer.WriteValue(tagValue);
                        writer.WriteEndAttribute();
                        writer.WriteEndElement();

                        openElements.RemoveAt(openElements.Count - 1);
                        mifTextState = states.sbase;
                        break;

                    // Comment state
                    case states.scomment:
                        // A comment that ends straight after '#' writes an empty comment.
                        // Otherwise the rest of the line after the char just taken is read; that
                        // char is the space of "# end of ...", which the export writes back.
                        if (c == '\n')
                        {
                            writer.WriteComment("");
                        }
                        else if (c == '\r' && (orig.Peek() != '\n'))
                        {
                            writer.WriteComment("");
                        }
                        else
                        {
                            writer.WriteComment(orig.ReadLine());
                        }
                        mifTextState = states.sbase;
                        break;
                }
            }
            // Assuming the enf file is coorrect
            writer.WriteEndElement();
            // Pops the root; the WriteEndElement above closes the root only if every container in
            // the file was closed by its own '>'.
            openElements.RemoveAt(openElements.Count - 1);
            orig.Close();
            writer.WriteEndDocument();
            // Closing the writer here ends it for the caller as well; the reader is closed here
            // too, and the caller's using blocks dispose it again.
            writer.Close();
        }

        /// <summary>
        /// Handles \q before \Q; each pass leaves an escape untouched when its backslash is itself
        /// escaped.
        /// </summary>
        private string replaceEscapedQuotationMarks(string text)
        {
            string converted = this.replaceEscapedQuotationMarks(text, "\\q", "'");
            converted = this.replaceEscapedQuotationMarks(converted, "\\Q", "`");
            return converted;
        }

        /// <summary>
        /// Splits on the escape and rebuilds the text, deciding for each gap from the backslash run
        /// at the end of the token before it. For "a\qb" the tokens are "a" and "b", with no
        /// trailing backslash, so the result is "a'b". For "a\\qb" the first token is "a\", an odd
        /// run, so "\q" is written back, and the later backslash collapse turns the text into
        /// "a\qb".
        /// </summary>
        private string replaceEscapedQuotationMarks(string text, string escapedValue, string replacedValue)
        {
            if (!text.Contains(escapedValue)) return text;

            StringBuilder sb = new StringBuilder();
            string[] tokens = text.Split(new string[] { escapedValue }, StringSplitOptions.None);
            if (tokens.Length < 1)
            {
                sb.Append(replacedValue);
                return sb.ToString();
            }

            sb.Append(tokens[0]);
            for (int i = 1; i < tokens.Length; i++)
            {
                if (this.oddNumberOfBackSlashesAtEnd(tokens[i - 1]))
                {
                    sb.Append(escapedValue);
                }
                else
                {
                    sb.Append(replacedValue);
                }
                sb.Append(tokens[i]);
            }

            return sb.ToString();
        }
        /// <summary>
        /// Unescapes \&gt; only outside restricted spans. Because the pattern has capturing groups,
        /// Regex.Split returns the matched spans among the parts, and IsMatch picks them out so
        /// they are kept verbatim. For "a\&gt; &lt;$x\&gt; b" the result is "a&gt; &lt;$x\&gt; b".
        /// </summary>
        private string replaceEscapedGreaterThanSigns(string text)
        {
            if (!text.Contains(@"\>"))
            {
                return text;
            }
            StringBuilder sb = new StringBuilder();

            // First alternation matches the code of a variable link for example: < @P $PLACE_HOLDER_ID\>
            // Second alternation is used to jump over the MIF codes of hypertext-tag links.
            string restrictedContentMatchPattern = @"(< *\$[^\$\<\>]+\\>)|(<[^\$\<\>]+\\>)";

            string[] parts = System.Text.RegularExpressions.Regex.Split(text, restrictedContentMatchPattern);
            for (int i = 0; i < parts.Length; i++)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(parts[i], restrictedContentMatchPattern))
                {
                    sb.Append(parts[i]);
                }
                else
                {
                    sb.Append(parts[i].Replace(@"\>", ">"));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Used wherever a tag or inset is still incomplete, so an end of stream inside one throws
        /// instead of casting -1 to a char.
        /// </summary>
        private static char readNextChar(StreamReader orig)
        {
            int next = orig.Read();
            if (next < 0)
            {
                throw new Exception("Unexpected end of MIF file.");
            }
            return (char)next;
        }

        /// <summary>
        /// Counts the run of backslashes at the end of text; for "x\\\" that run is 3, which is
        /// odd, so the last backslash escapes whatever follows. Empty text gives 0 and false.
        /// </summary>
        private bool oddNumberOfBackSlashesAtEnd(string text)
        {
            int nrOfBackSlashes = 0;
            for (int i = text.Length - 1; i >= 0; i--)
            {
                if (text[i] != '\\')
                {
                    break;
                }
                nrOfBackSlashes++;
            }

            return nrOfBackSlashes % 2 != 0;
        }


        /// <summary>
        /// If the innermost open tag has binary content, the content up to "=EndInset" is written into CData.
        /// </summary>
        /// <param name="c"></param>
        private void writeImportObjectTextIntoCDATA(List<string> tagStack, ref char c, StreamReader orig, XmlWriter textWriter)
        {

            // Only the innermost open element is checked, and only a '=' starts the data;
            // otherwise c is left as it was, so the caller can reject it.
            if (MifConstStrings.TagsWithBinaryContent.Contains(tagStack[tagStack.Count - 1]))
            {
                if (c == '=')
                {
                    StringBuilder sb = new StringBuilder();
                    // previousChars holds the last nine chars of the buffer, the length of
                    // "=EndInset"; while the buffer is shorter, the unfilled slots stay '\0' and
                    // cannot match.
                    char[] previousChars = new char[9];
                    char[] lastChars = new char[3]{' ',' ',' '};
                    sb.Append(c);
                    do
                    {
                        lastChars[2] = lastChars[1];
                        lastChars[1] = lastChars[0];
                        lastChars[0] = readNextChar(orig);
                        // When "]]>" arrives, a backslash goes in before the '>', so the buffer
                        // never holds the run that would end the CDATA section; the text is stored
                        // as "]]\>".
                        if ((lastChars[2] == ']') && (lastChars[1] == ']') && (lastChars[0] == '>'))
                        {
                            sb.Append('\\');
                        }
                        sb.Append(lastChars[0]);
                        sb.CopyTo((sb.Length > 9 ? sb.Length - 9 : 0), previousChars, 0, (sb.Length > 9 ? 9 : sb.Length));
                    } while (new String(previousChars).IndexOf("=EndInset") < 0);

                    textWriter.WriteCData(sb.ToString());
                    // The char after "=EndInset" is handed back to the caller, which requires it
                    // to be whitespace, normally the line end.
                    c = (char)orig.Read();
                }

                return;
            }
            
        }
    }
}
