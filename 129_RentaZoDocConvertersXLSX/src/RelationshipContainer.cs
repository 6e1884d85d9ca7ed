/*
 * Reads the relationship files (.rels) of parts in an unpacked spreadsheet package and builds a
 * map from each part's full path to the related parts it actually references. ReadRelationsForFile
 * handles one part: it gathers the relationship ids used inside the part, then keeps only the
 * matching entries of seven known types from its .rels file. ReadRelationsIteratively then follows
 * the non-hyperlink targets breadth-first so that nested parts are read too. The two lookup
 * methods walk this shared map from one part to every transitive relationship below it, so both
 * reading steps must run before any lookup.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XLSX
{
    internal class RelationshipContainer
    {
        /// <summary>
        /// All file access goes through this abstraction, so the class reads whatever file system
        /// DocConverterFileSystem.Default provides.
        /// </summary>
        private readonly IFileSystem fileSystem;
        /// <summary>
        /// Keyed by the absolute path of the source part; each list keeps the accepted
        /// relationships in the order they appear in that part's .rels file. A part with no
        /// accepted relationship gets no key.
        /// </summary>
        private readonly Dictionary<string, List<Relationship>> relationships = new Dictionary<string, List<Relationship>>();

        internal RelationshipContainer()
        {
            fileSystem = DocConverterFileSystem.Default;
        }
        internal void ReadRelationsForFile(string path)
        {
            // First pass: collects every value of an attribute named id in the relationships
            // namespace (r:id) on any element of the part. Only .rels entries whose Id is in this
            // list are kept later, so relationships the part never references are dropped.
            List<string> relationIds = new List<string>();
            using (FileSystemStream stream = fileSystem.FileStream.New(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                using (XmlTextReader documentReader = new XmlTextReader(stream))
                {
                    // Disables resolution of external DTDs and entities while parsing the part.
                    documentReader.XmlResolver = null;
                    while (!documentReader.EOF)
                    {
                        documentReader.Read();
                        if ((documentReader.NodeType == XmlNodeType.Element) && documentReader.MoveToAttribute("id", @"http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
                        {
                            relationIds.Add(documentReader.Value);
                        }
                    }
                }
            }

            List<Relationship> relations = new List<Relationship>();
            // The .rels file sits in a _rels folder beside the part and is named after it, e.g.
            // xl/worksheets/sheet1.xml maps to xl/worksheets/_rels/sheet1.xml.rels.
            string fileName = fileSystem.Path.Combine(fileSystem.Path.GetDirectoryName(path), "_rels", fileSystem.Path.GetFileName(path) + ".rels");
            if (!fileSystem.File.Exists(fileName))
            {
                // A part without a .rels file adds nothing to the map, and the ids gathered above
                // are discarded.
                return;
            }

            using (FileSystemStream stream = fileSystem.FileStream.New(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                using (XmlTextReader documentReader = new XmlTextReader(stream))
                {
                    documentReader.XmlResolver = null;
                    while (!documentReader.EOF)
                    {
                        documentReader.Read();

                        if ((documentReader.NodeType == XmlNodeType.Element) && (documentReader.Name == "Relationship") && documentReader.MoveToAttribute("Id"))
                        {
                            string id = documentReader.Value;

                            // Id match is exact and case-sensitive, against the ids found in the
                            // first pass.
                            if (relationIds.Contains(id))
                            {
                                if (documentReader.MoveToAttribute("Type"))
                                {
                                    string type = documentReader.Value;

                                    // Only these seven relationship types are recorded; entries of
                                    // any other type, or entries without a Target attribute, are
                                    // skipped silently.
                                    switch (type)
                                    {
                                        case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart":
                                            if (documentReader.MoveToAttribute("Target"))
                                            {
                                                // Targets are relative to the source part's folder
                                                // and are made absolute, e.g.
                                                // ../drawings/drawing1.xml from
                                                // xl/worksheets/sheet1.xml becomes the full path of
                                                // xl/drawings/drawing1.xml. The same form is used
                                                // for dictionary keys, which lets lookups chain from
                                                // one part to the next.
                                                string targetPath = fileSystem.Path.GetFullPath(fileSystem.Path.Combine(fileSystem.Path.GetDirectoryName(path), documentReader.Value));
                                                Relationship relation = new Relationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart", targetPath, id);
                                                relations.Add(relation);
                                            }
                                            break;
                                        case "http://schemas.microsoft.com/office/2014/relationships/chartEx":
                                            if (documentReader.MoveToAttribute("Target"))
                                            {
                                                string targetPath = fileSystem.Path.GetFullPath(fileSystem.Path.Combine(fileSystem.Path.GetDirectoryName(path), documentReader.Value));
                                                Relationship relation = new Relationship("http://schemas.microsoft.com/office/2014/relationships/chartEx", targetPath, id);
                                                relations.Add(relation);
                                            }
                                            break;
                                        case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing":
                                            if (documentReader.MoveToAttribute("Target"))
                                            {
                                                string targetPath = fileSystem.Path.GetFullPath(fileSystem.Path.Combine(fileSystem.Path.GetDirectoryName(path), documentReader.Value));
                                                Relationship relation = new Relationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing", targetPath, id);
                                                relations.Add(relation);
                                            }
                                            break;
                                        case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes":
                                            if (documentReader.MoveToAttribute("Target"))
                                            {
                                                string targetPath = fileSystem.Path.GetFullPath(fileSystem.Path.Combine(fileSystem.Path.GetDirectoryName(path), documentReader.Value));
                                                Relationship relation = new Relationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes", targetPath, id);
                                                relations.Add(relation);
                                            }
                                            break;
                                        case "http://schemas.microsoft.com/office/2007/relationships/slicer":
                                            if (documentReader.MoveToAttribute("Target"))
                                            {
                                                string targetPath = fileSystem.Path.GetFullPath(fileSystem.Path.Combine(fileSystem.Path.GetDirectoryName(path), documentReader.Value));
                                                Relationship relation = new Relationship("http://schemas.microsoft.com/office/2007/relationships/slicer", targetPath, id);
                                                relations.Add(relation);
                                            }
                                            break;
                                        case "http://schemas.microsoft.com/office/2011/relationships/timeline":
                                            if (documentReader.MoveToAttribute("Target"))
                                            {
                                                string targetPath = fileSystem.Path.GetFullPath(fileSystem.Path.Combine(fileSystem.Path.GetDirectoryName(path), documentReader.Value));
                                                Relationship relation = new Relationship("http://schemas.microsoft.com/office/2011/relationships/timeline", targetPath, id);
                                                relations.Add(relation);
                                            }
                                            break;
                                        case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink":
                                            if (documentReader.MoveToAttribute("Target"))
                                            {
                                                // Hyperlink targets are kept as written, with no
                                                // path resolution, because they point outside the
                                                // package.
                                                string targetPath = documentReader.Value;
                                                Relationship relation = new Relationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink", targetPath, id);
                                                relations.Add(relation);
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (relations.Count > 0)
            {
                // The key is the absolute form of path, matching how targets are stored above.
                // Dictionary.Add throws if this key is already present.
                relationships.Add(fileSystem.Path.GetFullPath(path), relations);
            }
        }
        
        /// <summary>
        /// Needs ReadRelationsForFile to have been called first for the root parts; it then reads
        /// every part reachable through non-hyperlink targets. Each target path is queued once, so
        /// a cycle of parts cannot make it loop forever.
        /// </summary>
        internal void ReadRelationsIteratively()
        {
            List<string> iteratedRelations = new List<string>();

            foreach (var relation in relationships)
            {
                foreach (var subRelation in relation.Value)
                {
                    if (!iteratedRelations.Contains(subRelation.Path))
                    {
                        if (subRelation.Type != "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink")
                        {
                            iteratedRelations.Add(subRelation.Path);
                        }
                    }
                }
            }
            // The bound is re-checked on each pass while the list grows, so this acts as a
            // breadth-first queue. For example, a sheet's drawing is read first, and the chart it
            // names is queued and read in a later pass.
            for (int i = 0; i < iteratedRelations.Count; i++)
            {
                ReadRelationsForFile(iteratedRelations[i]);
                // Rescans the whole map after each read and queues any new non-hyperlink target
                // not seen before.
                foreach (var relation in relationships)
                {
                    foreach (var subRelation in relation.Value)
                    {
                        if (!iteratedRelations.Contains(subRelation.Path))
                        {
                            if (subRelation.Type != "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink")
                            {
                                iteratedRelations.Add(subRelation.Path);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// sheetPath must be the absolute path used as a key, or the result is empty. The result
        /// lists the sheet's direct relationships first, then those of each related part in
        /// breadth-first order, each as a new Relationship copy.
        /// </summary>
        internal List<Relationship> GetRelatedFiles(string sheetPath)
        {
            List<Relationship> result = new List<Relationship>();
            if (!relationships.ContainsKey(sheetPath))
            {
                return result;
            }
            
            // Make sure we don't change the original relationships list.
            var iterationList = new List<Relationship>();
            foreach (var relation in relationships[sheetPath])
            {
                iterationList.Add(new Relationship(relation.Type, relation.Path, relation.RelationId));
            }

            // Records parts whose relationships have already been appended, so a part reached
            // twice, or through a cycle, is not expanded again. Its own entry is still added to
            // the result each time it is reached.
            var expandedPaths = new HashSet<string> { sheetPath };
            for (int i = 0; i < iterationList.Count; i++)
            {
                result.Add(new Relationship(iterationList[i].Type, iterationList[i].Path, iterationList[i].RelationId));
                // HashSet.Add returns false for a path already expanded, which skips the AddRange.
                if (relationships.ContainsKey(iterationList[i].Path) && expandedPaths.Add(iterationList[i].Path))
                {
                    iterationList.AddRange(relationships[iterationList[i].Path]);
                }
            }
            return result;
        }

        /// <summary>
        /// True only for a part whose .rels file gave at least one accepted relationship. The name
        /// must be the exact absolute path.
        /// </summary>
        internal bool HasRelationFile(string fileName)
        {

            return relationships.ContainsKey(fileName);
        }

        /// <summary>
        /// Same walk as GetRelatedFiles, but the start part is found by its file name without
        /// extension, e.g. "sheet1" matches any key ending in sheet1.xml. The comparison is ordinal
        /// and case-sensitive, and any part with that stem matches, not only worksheets.
        /// </summary>
        internal List<Relationship> GetRelatedFilesBySheetName(string sheetName)
        {
            List<Relationship> result = new List<Relationship>();
            if (!relationships.Keys.Any(rel => fileSystem.Path.GetFileNameWithoutExtension(rel).Equals(sheetName)))
            {
                return result;
            }

            // Make sure we don't change the original relationships list.
            var iterationList = new List<Relationship>();
            // When several keys share the stem, the first one in dictionary enumeration order is
            // used. The Any check above guarantees a match, so Value is not null here.
            var relationship = relationships.FirstOrDefault(relation => fileSystem.Path.GetFileNameWithoutExtension(relation.Key).Equals(sheetName));
            foreach (var relation in relationship.Value)
            {
                iterationList.Add(new Relationship(relation.Type, relation.Path, relation.RelationId));
            }

            // The start key is marked as expanded so that a relationship pointing back to it does
            // not add its entries again.
            var expandedPaths = new HashSet<string> { relationship.Key };
            for (int i = 0; i < iterationList.Count; i++)
            {
                result.Add(new Relationship(iterationList[i].Type, iterationList[i].Path, iterationList[i].RelationId));
                if (relationships.ContainsKey(iterationList[i].Path) && expandedPaths.Add(iterationList[i].Path))
                {
                    iterationList.AddRange(relationships[iterationList[i].Path]);
                }
            }
            return result;
        }
    }
}
