/*
 * Streams the trimmed text of each <source> element inside a <trans-unit> element of an XLIFF
 * file, one string per non-empty source. The reader walks the file once with a small state
 * machine. Because the method is an iterator, the file is opened only when enumeration starts and
 * is closed when it finishes or is disposed.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace RentaZo.FenneVia.Core.Document
{
    public class XliffDocumentContent : DocumentContent
    {
        private readonly string filePath;

        public XliffDocumentContent(string filePath)
        {
            this.filePath = filePath;
        }

        public IEnumerable<string> Enumerator()
        {
            var state = 0;
            var text = new StringBuilder();
            // DTDs are parsed, but with no XmlResolver nothing external is loaded to resolve them.
            using (var reader = XmlReader.Create(new StreamReader(filePath, Encoding.UTF8),
                       new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null }))
            {
                reader.MoveToContent();
                while (reader.Read())
                {
                    // State 0 is outside any trans-unit, 1 is inside one, and 2 is inside its
                    // source element; text is gathered only in state 2.
                    switch (state)
                    {
                        case 0:
                            if (reader.NodeType == XmlNodeType.Element && reader.Name == "trans-unit")
                            {
                                state = 1;
                            }
                            break;
                        case 1:
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "trans-unit")
                            {
                                state = 0;
                            }
                            else if (reader.NodeType == XmlNodeType.Element && reader.Name == "source" && !reader.IsEmptyElement)
                            {
                                // Entered only for a non-empty <source>: an empty one has no end
                                // tag, and state 2 would then wait for the next unit's </source>.
                                state = 2;
                            }
                            break;
                        case 2:
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "source")
                            {
                                var line = text.ToString().Trim();
                                text.Clear();
                                state = 1;
                                if (line.Length > 0)
                                {
                                    yield return line;
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.Text)
                            {
                                // Text nodes split by inline elements are joined with one space,
                                // so nodes "a" and "b" become "a b"; trimming later touches only
                                // the ends.
                                if (text.Length > 0)
                                {
                                    text.Append(' ');
                                }

                                text.Append(reader.Value);
                            }
                            break;
                    }
                }
            }
        }
    }
}
