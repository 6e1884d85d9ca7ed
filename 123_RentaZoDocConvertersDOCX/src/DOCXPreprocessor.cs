using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;
using Bridarix.Utils;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// Static class for DOCX preprocessing.
    /// </summary>
    internal static class DOCXPreprocessor
    {
        /// <summary>
        /// Streams the main document part once and rewrites it to a temporary file. It moves
        /// commentRangeStart and commentRangeEnd markers that sit outside any w:p into the next
        /// paragraph. The original file is replaced only when something was moved.
        /// </summary>
        public static void FixCommentRanges(string fileName)
        {
            IFileSystem fs = DocConverterFileSystem.Default;

            // Stack of namespace-qualified names for the open elements. It is pushed in
            // CopyElement for non-empty elements and popped on each EndElement, so it must stay
            // balanced with the writer.
            List<string> currentPath = new List<string>();
            // Ids held back until a paragraph can take them. Starts are released after the next
            // w:pPr closes inside a w:p, and ends before the next w:r inside a w:p. Ids still
            // pending at end of file are never written. A start is also released before the first
            // other child of a w:p that has no w:pPr.
            List<string> pendingCommentStartTags = new List<string>();
            List<string> pendingCommentEndTags = new List<string>();
            bool changed = false;
            // Set after WriteNode, which already advances the reader to the next node. The next
            // iteration must then process the current node without calling Read again, or that
            // node would be skipped.
            bool movedToElement = false;
            string tmpFile;
            using (var temoraryFileScope = TempPathHelper.GetTempFileForScope(out tmpFile))
            {
            using (FileSystemStream orig = fs.File.OpenRead(fileName))
            using (XmlTextReader reader = new XmlTextReader(new StreamReader(orig)))
            using (FileSystemStream final = fs.File.Create(tmpFile))
            using (XmlTextWriter writer = new XmlTextWriter(final, reader.Encoding))
            {
                // A null resolver stops the reader from fetching external DTDs or entities while
                // it parses the part.
                reader.XmlResolver = null;
                // Whitespace is kept so that text nodes such as xml:space="preserve" content
                // round-trip unchanged.
                reader.WhitespaceHandling = WhitespaceHandling.All;
                while (!reader.EOF)
                {
                    if (!movedToElement)
                        reader.Read();
                    else
                        movedToElement = false;
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // Built the same way as the entries checked against currentPath, for
                            // example "<main ns>:p" for a paragraph.
                            string fullName = reader.NamespaceURI + ":" + reader.LocalName;
                            // only process comment ranges in word main document
                            if (reader.NamespaceURI == OpenXml.MainDocumentNsUri)
                            {
                                string localName = reader.LocalName;
                                switch (localName)
                                {
                                    case "commentRangeStart":
                                    case "commentRangeEnd":
                                        // A marker without a w:id attribute falls through to be
                                        // copied as a normal element.
                                        if (reader.MoveToAttribute("id", OpenXml.MainDocumentNsUri))
                                        {
                                            string commentId = reader.Value;
                                            // outside of a paragraph the comment range is held back and written into the next paragraph
                                            if (!currentPath.Contains(OpenXml.MainDocumentNsUri + ":p"))
                                            {
                                                //add issue data
                                                if (localName == "commentRangeStart")
                                                {
                                                    pendingCommentStartTags.Add(commentId);
                                                }
                                                else
                                                {
                                                    pendingCommentEndTags.Add(commentId);
                                                }
                                                // The marker is dropped from output here and only
                                                // re-emitted later from the pending lists.
                                                // Skip also passes any end tag of the marker and
                                                // leaves the reader on the following node.
                                                reader.MoveToElement();
                                                reader.Skip();
                                                movedToElement = true;
                                                continue;
                                            }

                                            // Only a non-empty marker, one with an explicit end
                                            // tag, is rewritten here. A self-closing marker inside
                                            // a paragraph breaks out and is copied by CopyElement.
                                            reader.MoveToElement();
                                            if (!reader.IsEmptyElement)
                                            {
                                                // Writes the marker as a self-closing element and
                                                // then skips the reader to its end tag. Any content
                                                // between start and end tags is dropped, and the end
                                                // tag is not pushed onto currentPath.
                                                writer.WriteStartElement(reader.Prefix, reader.LocalName, OpenXml.MainDocumentNsUri);
                                                // copy original attributes
                                                while (reader.MoveToNextAttribute())
                                                {
                                                    writer.WriteAttributeString(
                                                        reader.Prefix,
                                                        reader.LocalName,
                                                        reader.NamespaceURI,
                                                        reader.Value);
                                                }

                                                writer.WriteEndElement();

                                                reader.MoveToElement();
                                                // Advances until the reader is on the EndElement of
                                                // either marker name. This assumes no nested marker
                                                // element appears in between.
                                                while (reader.LocalName != "commentRangeStart" && reader.LocalName != "commentRangeEnd" ||
                                                       reader.NodeType != XmlNodeType.EndElement)
                                                {
                                                    reader.Read();
                                                }

                                                changed = true;
                                                continue;
                                            }
                                        }
                                        break;
                                }

                                // Returns from any attribute the id check may have moved to, so
                                // the checks below and CopyElement see the element node.
                                reader.MoveToElement();
                                if (pendingCommentStartTags.Any() &&
                                    reader.LocalName != "pPr" &&
                                    currentPath.LastOrDefault() == OpenXml.MainDocumentNsUri + ":p"
                                    )
                                {
                                    WritePendingMarkers(writer, "commentRangeStart", pendingCommentStartTags);
                                    changed = true;
                                }
                                //try repare
                                if (pendingCommentEndTags.Any() &&
                                    reader.LocalName == "r" &&
                                    reader.NamespaceURI == OpenXml.MainDocumentNsUri &&
                                    currentPath.Contains(OpenXml.MainDocumentNsUri + ":p")
                                    )
                                {
                                    //add end comment range to just inside the parent
                                    //write all pendings
                                    // Ends are placed immediately before the first run of a
                                    // paragraph, so the comment range closes at the start of
                                    // that paragraph's content.
                                    WritePendingMarkers(writer, "commentRangeEnd", pendingCommentEndTags);
                                    changed = true;
                                }
                            }

                            // Only elements that will receive an EndElement are pushed. Empty
                            // elements are closed inside CopyElement.
                            if (CopyElement(reader, writer))
                            {
                                currentPath.Add(fullName);
                            }

                            break;

                        case XmlNodeType.EndElement:
                            // Pop and write before the pPr check, so that currentPath's last entry
                            // is the enclosing w:p.
                            currentPath.RemoveAt(currentPath.Count - 1);
                            writer.WriteFullEndElement();

                            //try repare
                            if (pendingCommentStartTags.Any() &&
                                reader.LocalName == "pPr" &&
                                reader.NamespaceURI == OpenXml.MainDocumentNsUri &&
                                currentPath.LastOrDefault() == OpenXml.MainDocumentNsUri + ":p"
                                )
                            {
                                //add start comment range to end just after paragraph start tag
                                //write all pendings
                                WritePendingMarkers(writer, "commentRangeStart", pendingCommentStartTags);
                                changed = true;
                            }
                            break;

                        default:
                            // Text, whitespace, declarations and other non-element nodes are
                            // copied as they are. WriteNode leaves the reader on the following
                            // node.
                            writer.WriteNode(reader, false);
                            movedToElement = true;
                            break;
                    }
                }
            }

            if (changed)
            {
                // Runs after all streams are disposed, so neither the source nor the temporary
                // file is still open when deleted or moved.
                fs.File.Delete(fileName);
                IOHelper.MoveFileRetry(tmpFile, fileName);
            }
            }
        }

        /// <summary>
        /// Writes one empty w: marker element of the given name for each pending comment id, then
        /// clears the pending list.
        /// </summary>
        private static void WritePendingMarkers(XmlTextWriter writer, string localName, List<string> commentIds)
        {
            foreach (string item in commentIds)
            {
                writer.WriteStartElement("w", localName, OpenXml.MainDocumentNsUri);
                writer.WriteAttributeString("id", OpenXml.MainDocumentNsUri, item);
                writer.WriteEndElement();
            }
            commentIds.Clear();
        }

        /// <summary>
        /// Writes the start tag and all attributes of the current element. It closes the element
        /// right away when it is empty. Returns true when a matching EndElement will follow and the
        /// caller must track it.
        /// </summary>
        private static bool CopyElement(XmlTextReader orig, XmlTextWriter dest)
        {
            var isEmpty = orig.IsEmptyElement;
            dest.WriteStartElement(orig.Prefix, orig.LocalName, orig.NamespaceURI);
            while (orig.MoveToNextAttribute())
            {
                dest.WriteAttributeString(orig.Prefix, orig.LocalName, orig.NamespaceURI, orig.Value);
            }
            orig.MoveToElement();
            // The reader is back on the element after MoveToElement, so this equals isEmpty.
            // isEmpty is read first because attribute navigation changes which node IsEmptyElement
            // reports on.
            if (orig.IsEmptyElement)
                dest.WriteEndElement();
            return !isEmpty;
        }
    }
}
