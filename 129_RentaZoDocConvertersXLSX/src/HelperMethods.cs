/*
 * Both methods add a shared-strings entry to a package XML part only when it is missing: they
 * stream the XML node by node into a temporary file, copying elements, attributes and other nodes,
 * note whether a matching entry already exists, and write the new entry just before the root's
 * closing tag. The temporary file then overwrites the source path. InsertSharedStringsRelationship
 * works on a relationships part and also tracks the highest numeric relationship Id so the new
 * entry gets the next number. InsertSharedStringsContentType works on the content types part and
 * adds an Override entry.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.IO;
using System.Xml;

namespace RentaZo.DocConverters.XLSX
{
    public static class HelperMethods
    {
        public static void InsertSharedStringsRelationship(string relsPath)
        {
            var fs = DocConverterFileSystem.Default;
            // Highest number seen after the three-character Id prefix; it stays -1 when no
            // Relationship has an Id, so the added entry would then be rId0.
            int maxRelationshipNo = -1;
            // True when the previous iteration's WriteNode already moved the reader onto the next
            // node; that node must then be handled without another Read, or it would be skipped.
            bool noNodeWrite = false;
            bool sharedStringsFound = false;

            using (Bridarix.Utils.TempPathHelper.GetTempFileForScope(out string tempFile))
            {
                // XmlResolver is null so no external resources are fetched while parsing; the
                // output writer takes the reader's Encoding.
                using (var inputStream = fs.File.OpenRead(relsPath))
                using (var reader = new XmlTextReader(inputStream) { XmlResolver = null })
                using (var outputStream = fs.File.Create(tempFile))
                using (var writer = new XmlTextWriter(outputStream, reader.Encoding))
                {
                    while (!(reader.EOF))
                    {
                        if (!noNodeWrite)
                        {
                            //continue to read the next node in the list because we did not write the current node yet.
                            reader.Read();
                        }
                        noNodeWrite = false;


                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == "Relationship")
                            {
                                // Target must equal sharedStrings.xml exactly; a path such as
                                // /xl/sharedStrings.xml or a different casing does not count as
                                // found.
                                if (reader.MoveToAttribute("Target"))
                                {
                                    if (reader.Value == "sharedStrings.xml")
                                        sharedStringsFound = true;
                                }
                                if (reader.MoveToAttribute("Id"))
                                {
                                    // The first three characters are dropped before parsing, so
                                    // the Id needs at least three; when the rest is not a number
                                    // TryParse yields 0. Example: rId7 gives 7.
                                    int RelationshipNo = -1;
                                    //expected: rId1
                                    int.TryParse(reader.Value.Substring(3), out RelationshipNo);
                                    if (RelationshipNo > maxRelationshipNo)
                                        maxRelationshipNo = RelationshipNo;
                                }
                            }

                            // MoveToAttribute left the reader on an attribute; going back makes
                            // Name and the attribute loop below refer to the element again.
                            reader.MoveToElement();
                            // Only the qualified name is written; namespace declarations come back
                            // as the copied xmlns attributes.
                            writer.WriteStartElement(reader.Name);

                            while (reader.MoveToNextAttribute())
                            {
                                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                            }
                            // Back on the element so IsEmptyElement reports on it; a non-empty
                            // element stays open until its EndElement, where WriteFullEndElement
                            // closes it.
                            reader.MoveToElement();
                            //the element is empty: write begin tag and end tag. otherwise shared string relationship will be written afterwards
                            if (reader.IsEmptyElement)
                                writer.WriteEndElement();
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            // The root's closing tag is the last point where a child can be added,
                            // so the new Relationship becomes the final child.
                            if (reader.Name == "Relationships")
                            {
                                //if not found we write a new shared string relationship now!
                            
                                if (!sharedStringsFound)
                                {
                                    writer.WriteStartElement("Relationship");
                                    writer.WriteAttributeString("Target", "sharedStrings.xml");
                                    writer.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings");
                                    // Next free number, e.g. existing rId1 to rId3 give rId4.
                                    writer.WriteAttributeString("Id", $"rId{ maxRelationshipNo + 1}");
                                    writer.WriteEndElement();
                                }
                            }
                            writer.WriteFullEndElement();
                        }
                        else
                        {
                            // Declarations, whitespace, text and comments are copied as they are;
                            // WriteNode also advances the reader, hence the flag.
                            writer.WriteNode(reader, false);
                            noNodeWrite = true;
                        }
                    }
                }

                // Runs after the reader and writer are disposed, so the output is flushed and the
                // source is no longer open when it is overwritten.
                fs.File.Copy(tempFile, relsPath, true);
            }
        }

        public static void InsertSharedStringsContentType(string contentTypesPath)
        {
            var fs = DocConverterFileSystem.Default;
            bool noNodeWrite = false;
            // Set only by an Override whose PartName is exactly /xl/sharedStrings.xml; Default
            // entries are not considered.
            bool sharedStringsFound = false;

            using (Bridarix.Utils.TempPathHelper.GetTempFileForScope(out string tempFile))
            {
                using (var inputStream = fs.File.OpenRead(contentTypesPath))
                using (var reader = new XmlTextReader(inputStream) { XmlResolver = null })
                using (var outputStream = fs.File.Create(tempFile))
                using (var writer = new XmlTextWriter(outputStream, reader.Encoding))
                {
                    while (!(reader.EOF))
                    {
                        if (!noNodeWrite)
                        {
                            //continue to read the next node in the list because we did not write the current node yet.
                            reader.Read();
                        }
                        noNodeWrite = false;

                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            // Because of the &&, MoveToAttribute runs only for Override elements,
                            // and it leaves the reader on PartName when that attribute exists.
                            if (reader.Name == "Override" && reader.MoveToAttribute("PartName"))
                            {
                                if (reader.Value == "/xl/sharedStrings.xml")
                                    sharedStringsFound = true;
                            }

                            // Returns from PartName, if the reader moved there, before the element
                            // is copied.
                            reader.MoveToElement();
                            writer.WriteStartElement(reader.Name);

                            while (reader.MoveToNextAttribute())
                            {
                                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                            }
                            reader.MoveToElement();
                            //the element is empty: write begin tag and end tag. otherwise shared string relationship will be written afterwards
                            if (reader.IsEmptyElement)
                                writer.WriteEndElement();
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            // Content types have no ids to number, so only presence matters; the
                            // Override is appended as the last child of Types.
                            if (reader.Name == "Types")
                            {
                                //if not found we write a new shared string relationship now!

                                if (!sharedStringsFound)
                                {
                                    writer.WriteStartElement("Override");
                                    writer.WriteAttributeString("PartName", "/xl/sharedStrings.xml");
                                    writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml");
                                    writer.WriteEndElement();
                                }
                            }
                            writer.WriteFullEndElement();
                        }
                        else
                        {
                            // WriteNode copies the node and advances the reader, so the next
                            // iteration must not Read again.
                            writer.WriteNode(reader, false);
                            noNodeWrite = true;
                        }
                    }
                }

                // Overwrites the content types part only after both streams are closed.
                fs.File.Copy(tempFile, contentTypesPath, true);
            }
        }
    }
}
