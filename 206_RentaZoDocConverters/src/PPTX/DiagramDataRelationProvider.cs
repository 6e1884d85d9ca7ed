/*
 * Loads the diagram data XML parts of an unpacked presentation into TransUnitElement trees and
 * writes edited trees back to the same parts. AddDiagramDataRelation must first register each
 * relation id with a part path under the ppt folder, because GetDiagramDataElement and
 * ReplaceDiagramDataElement find files only through that map. GetDiagramDataElement wraps each
 * tree in an mmq-dataModel element that carries the relId, and can nest a referenced extension
 * model as mmq-dataModelExt. ReplaceDiagramDataElement reads that wrapper back to rewrite both
 * parts. RemoveMmqDataModelTags strips the mmq-dataModel tags from a set of files in a preview
 * folder.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Xml;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.PPTX
{
    class DiagramDataRelationProvider
    {
        /// <summary>
        /// Maps a relation id to a part path relative to the ppt folder; every lookup and
        /// GetRelatedFiles read from it.
        /// </summary>
        private readonly Dictionary<string, string> diagramDataRelations = new Dictionary<string, string>();
        private readonly IFileSystem fileSystem;

        public DiagramDataRelationProvider()
        {
            this.fileSystem = DocConverterFileSystem.Default;
        }

        internal void AddDiagramDataRelation(string p, string dataFileRelativePath)
        {
            // Dictionary.Add throws on a duplicate relation id, so each id can be registered only
            // once.
            diagramDataRelations.Add(p, dataFileRelativePath);
        }

        /// <summary>
        /// Returns null when the part holds no element; otherwise it returns a wrapper whose single
        /// child is the parsed root.
        /// </summary>
        internal TransUnitElement GetDiagramDataElement(string relId, string temporaryFolder,bool loadExtension,bool isExtension = false)
        {
            TransUnitElement root = null;
            // An unregistered relId throws KeyNotFoundException here.
            string fileName = diagramDataRelations[relId];
            string filepath = Path.Combine(Path.Combine(temporaryFolder, "ppt"), fileName);
            using (var stream = fileSystem.File.OpenRead(filepath))
            using (var reader = new XmlTextReader(stream))
            {
                // Turns off resolution of external DTDs and entities while the part is parsed.
                reader.XmlResolver = null;
                // Skips the declaration, comments and whitespace so that ReadFromStream starts on
                // the root element.
                while (reader.NodeType != XmlNodeType.Element && !reader.EOF)
                {
                    reader.Read();
                }
                if (reader.EOF)
                {
                    return null;
                }
                root = TransUnitElement.ReadFromStream(reader) as TransUnitElement;
                // Extensions are looked up only for diagram data parts and only when loadExtension
                // is true; the recursive call passes false, so at most one extension level is
                // loaded.
                if (fileName.Contains(Path.Combine("diagrams", Path.DirectorySeparatorChar.ToString(), "data")) && loadExtension)
                {
                    var extensionRelId = FindDiagramExtensionRelationId(root);
                    if (extensionRelId != null)
                    {
                        // Builds the extension's id from the text of relId up to and including its
                        // first separator: relId "x\rId5" with extension id "rId7" gives "x\rId7".
                        // With no separator the prefix is empty.
                        extensionRelId = relId.Substring(0, relId.IndexOf(Path.DirectorySeparatorChar) + 1) + extensionRelId;
                        var extDataModel = GetDiagramDataElement(extensionRelId, temporaryFolder, false,true);
                        TryToInsertDiagramExtensionDataModel(root, extDataModel);
                    }
                }
                // The wrapper name lets FindDiagramExtensionDataModel tell the extension apart
                // from the main model, and the relId attribute lets ReplaceDiagramDataElement find
                // the part path again.
                var rootWithAttribute = new TransUnitElement(isExtension?"mmq-dataModelExt":"mmq-dataModel",null, false, false,false,null);
                rootWithAttribute.AddAttribute(new TransUnitAttribute("relId", null, relId));
                rootWithAttribute.Childs.Add(root);
                return rootWithAttribute;
            }
        }

        /// <summary>
        /// Searches depth-first for the first dataModelExt element and returns its relId attribute,
        /// or null if there is none.
        /// </summary>
        private string FindDiagramExtensionRelationId(TransUnitElement element)
        {
            string found = null;
            foreach (var child in element.Childs)
            {
                if (child is TransUnitElement)
                {
                    var childElement = child as TransUnitElement;
                    if (childElement.LocalName=="dataModelExt")
                    {
                        return childElement.GetAttributeValue("relId",true);
                    } else
                    {
                        found = FindDiagramExtensionRelationId(childElement);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Appends the extension wrapper to the children of an element that directly holds a
        /// dataModelExt element, then stops scanning that element; a null extension from an empty
        /// part is ignored.
        /// </summary>
        private void TryToInsertDiagramExtensionDataModel(TransUnitElement element, TransUnitElement extDataModel)
        {
            if (extDataModel == null)
            {
                return;
            }
            for (int i=0; i<element.Childs.Count; i++)
            {
                var child = element.Childs[i];
                if (child is TransUnitElement)
                {
                    var childElement = child as TransUnitElement;
                    if (childElement.LocalName == "dataModelExt")
                    {
                        // Adding at the end during the index loop is harmless because the method
                        // returns right away.
                        element.Childs.Add(extDataModel);
                        return;
                    } else
                    {
                        TryToInsertDiagramExtensionDataModel(childElement,extDataModel);
                    }
                }
            }
        }


        /// <summary>
        /// Writes the single child of dataModel back to the part named by its relId attribute; only
        /// the part's original XML declaration is kept, and the rest of its content is replaced.
        /// </summary>
        internal void ReplaceDiagramDataElement(TransUnitElement dataModel, string temporaryFolder,bool loadExtension,bool isExtension = false)
        {
            string relId = dataModel.GetAttributeValue("relId");
            string fileName = diagramDataRelations[relId];
            string filepath = Path.Combine(Path.Combine(temporaryFolder, "ppt"), fileName);
            // The new XML is buffered in memory because the part stays open for reading until the
            // using block ends.
            var stream = new MemoryStream();
            var memoryWriter = new XmlTextWriter(new StreamWriter(stream));
            using (var reader = new XmlTextReader(fileSystem.File.OpenRead(filepath)))
            {
                reader.XmlResolver = null;
                // Read runs before the type is checked, so the declaration node is seen and copied
                // as a processing instruction before the first element ends the loop.
                while (reader.NodeType != XmlNodeType.Element && !reader.EOF)
                {
                    reader.Read();
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.XmlDeclaration:
                            {
                                memoryWriter.WriteProcessingInstruction(reader.Name, reader.Value);
                                break;
                            }
                    }
                }
                if (fileName.Contains(Path.Combine("diagrams", "data")) && loadExtension)
                {
                    // The extension wrapper is written to its own part first and then detached, so
                    // its content is not serialized into the main data part.
                    var extDataModel = FindDiagramExtensionDataModel(dataModel);
                    if (extDataModel != null)
                    {
                        ReplaceDiagramDataElement(extDataModel, temporaryFolder, false, true);
                        TryToRemoveDiagramExtensionDataModel(dataModel);
                    }
                }
                (dataModel.Childs[0] as TransUnitElement).WriteSimpleXmlForm(memoryWriter, null);
            }
            memoryWriter.Flush();
            stream.Position = 0;
            // The part is deleted and recreated from the buffered text only after the reader has
            // been closed.
            fileSystem.File.Delete(filepath);
            using (var writeStream = fileSystem.File.Create(filepath))
            using (var writer = new StreamWriter(writeStream))
            {
                writer.Write(new StreamReader(stream).ReadToEnd());
            }
        }

        /// <summary>
        /// Searches depth-first for the first mmq-dataModelExt wrapper and returns it, or null.
        /// </summary>
        private TransUnitElement FindDiagramExtensionDataModel(TransUnitElement element)
        {
            TransUnitElement found = null;
            foreach (var child in element.Childs)
            {
                if (child is TransUnitElement)
                {
                    var childElement = child as TransUnitElement;
                    if (childElement.LocalName == "mmq-dataModelExt")
                    {
                        return childElement;
                    }
                    else
                    {
                        
                        found = FindDiagramExtensionDataModel(childElement);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Removes the mmq-dataModelExt child of an element and stops scanning that element;
        /// RemoveAt is safe because the loop ends right after it.
        /// </summary>
        private void TryToRemoveDiagramExtensionDataModel(TransUnitElement element)
        {
            for (int i = 0; i<element.Childs.Count; i++)
            {
                var child = element.Childs[i];
                if (child is TransUnitElement)
                {
                    var childElement = child as TransUnitElement;
                    if (childElement.LocalName == "mmq-dataModelExt")
                    {
                        element.Childs.RemoveAt(i);
                        return;
                    } else
                    {
                        TryToRemoveDiagramExtensionDataModel(childElement);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites each file under previewFolderName node by node and drops the mmq-dataModel
        /// wrapper tags while keeping the content between them.
        /// </summary>
        internal void RemoveMmqDataModelTags(string[] transfiles, string previewFolderName)
        {
            foreach (var file in transfiles)
            {
                string fileName = Path.Combine(previewFolderName, file);
                var stream = new MemoryStream();
                var memoryWriter = new XmlTextWriter(new StreamWriter(stream));
                using (var reader = new XmlTextReader(fileSystem.File.OpenRead(fileName)))
                {
                    reader.XmlResolver = null;
                    reader.Read();
                    while (!reader.EOF)
                    {
                        // reader.Name matches both the start and the end node of the wrapper, so
                        // skipping here removes both tags but keeps its children.
                        if (reader.Name == "mmq-dataModel")
                        {
                            reader.Read();
                            continue;
                        }
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                {
                                    // Write the start tag.
                                    memoryWriter.WriteStartElement(reader.Name);
                                    // Write attributes.
                                    while (reader.MoveToNextAttribute())
                                    {
                                        memoryWriter.WriteAttributeString(reader.Name, reader.Value);
                                    }
                                    // Move the reader back to the element node.
                                    reader.MoveToElement();
                                    // The reader gives no end node for an empty element, so it is
                                    // closed here; a non-empty element stays open until its end
                                    // tag reaches WriteNode below.
                                    if (reader.IsEmptyElement)
                                    {
                                        memoryWriter.WriteEndElement();
                                    }
                                    reader.Read();
                                    break;
                                }
                            default:
                                {
                                    // WriteNode copies the current node, such as an end tag, text
                                    // or whitespace, and advances the reader itself, so no extra
                                    // Read is needed.
                                    memoryWriter.WriteNode(reader, true);
                                    break;
                                }
                        }
                    }
                }
                memoryWriter.Flush();
                stream.Position = 0;
                fileSystem.File.Delete(fileName);
                using (var writeStream = fileSystem.File.Create(fileName))
                using (var writer = new StreamWriter(writeStream))
                {
                    writer.Write(new StreamReader(stream).ReadToEnd());
                }

            }
        }

        /// <summary>
        /// Lists each registered part path with a ppt prefix and a separator, matching the location
        /// GetDiagramDataElement reads from.
        /// </summary>
        internal List<string> GetRelatedFiles()
        {
            List<string> result = new List<string>();
            foreach (var relation in diagramDataRelations)
            {
                result.Add("ppt"+Path.DirectorySeparatorChar+relation.Value);
            }
            return result;
        }
    }
}
