/*
 * Reorders shape and graphic-frame elements of PresentationML slide parts into reading order (top
 * to bottom, then left to right, by their a:off offsets) and can later undo that reordering. The
 * fix pass groups positioned elements by the XPath of their parent and sorts each parent's
 * children. Where the order changes, it rewrites the file and records, in a shared
 * AggregateSkeletonInfo keyed by file name and parent XPath, each child's post-sort XPath listed
 * in pre-sort order. The revert pass loads that record, selects the children by those XPaths and
 * re-appends them in the recorded sequence. The revert only works on files still in the state the
 * fix pass saved, because the recorded XPaths carry positional indexes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.OpenXML.Framework
{
    /// <summary>
    /// Support for the Text order tags merging and unmerging. The text order merging algorithm
    /// implies the arrangement of p:sp tags within p:cSld and p:graphicFrame. However, this
    /// is not always the case. The tags in the file sometimes are arranged in different order. Hence, we're trying to evaluate
    /// this order basing on the shape offsets and mutate the underlying source file if needed. The respective tags are moved
    /// into storage xml.
    /// </summary>
    internal class TextOrderPreprocessor
    {
        /// <summary>
        /// Runs the fix pass over every XML file under baseDirectory, with one
        /// AggregateSkeletonInfo shared across all files. Storage is written only when at least one
        /// parent was reordered, so an unchanged package leaves no record.
        /// </summary>
        internal static void FixTextOrdersInDirectory(string baseDirectory, string storageFolder)
        {
            var fileSystem = DocConverterFileSystem.Default;
            var textFiles = fileSystem.Directory.GetFiles(baseDirectory, "*.xml", SearchOption.AllDirectories);
            
            var aggregateSkeletonInfo = new AggregateSkeletonInfo();
            foreach (var textFile in textFiles)
            {
                var fileInfo = fileSystem.FileInfo.New(textFile);
                // The file-name test is broad. FixTextOrdersInFile narrows it further by checking
                // the root element, and empty files are skipped before any XML load.
                if (fileInfo.Length > 0 && fileInfo.Name.Contains("slide"))
                {
                    FixTextOrdersInFile(textFile, aggregateSkeletonInfo, fileSystem);
                }
            }

            if (aggregateSkeletonInfo.ReorderedRoots.Any())
                aggregateSkeletonInfo.SaveAggregateSkeletonInfo(storageFolder);
        }

        /// <summary>
        /// Undoes FixTextOrdersInDirectory using the record it saved. With no stored roots, files
        /// are not even opened.
        /// </summary>
        internal static void RevertTextOrdersInDirectory(string baseDirectory, string storageFolder)
        {
            var fileSystem = DocConverterFileSystem.Default;
            var textFiles = fileSystem.Directory.GetFiles(baseDirectory, "*.xml", SearchOption.AllDirectories);

            var aggregateSkeletonInfo = AggregateSkeletonInfo.LoadAggregateSkeletonInfo(storageFolder);
            if (!aggregateSkeletonInfo.ReorderedRoots.Any())
                return;
            // Roots are matched by bare file name, not path. Same-named files in different
            // subfolders all receive the roots recorded under that name.
            var affectedFiles = aggregateSkeletonInfo.ReorderedRoots.Select(r => r.FileName).Distinct();

            foreach (var textFile in textFiles)
            {
                var fileInfo = fileSystem.FileInfo.New(textFile);
                if (fileInfo.Length > 0 && affectedFiles.Contains(fileInfo.Name))
                {
                    RevertTextOrdersInFile(textFile, aggregateSkeletonInfo.ReorderedRoots.Where(r => r.FileName == fileInfo.Name).ToList(),
                        fileSystem);
                }
            }
        }

        /// <summary>
        /// Loads a slide part, sorts the children of every parent holding two or more positioned
        /// elements, and records how to undo each sort. The file is rewritten only if some order
        /// changed.
        /// </summary>
        private static void FixTextOrdersInFile(string filePath, AggregateSkeletonInfo aggregateSkeletonInfo,
            IFileSystem fileSystem)
        {
            XDocument xdoc;
            using (var stream = fileSystem.File.OpenRead(filePath))
            {
                xdoc = XDocument.Load(stream, LoadOptions.PreserveWhitespace);
            }
            var PresentationMLNSURI = (XNamespace)@"http://schemas.openxmlformats.org/presentationml/2006/main";
            // Accepts any PresentationML root whose local name starts with "sld"; every other part
            // is left untouched.
            if (!xdoc.Root.Name.LocalName.StartsWith("sld") || xdoc.Root.Name.Namespace != PresentationMLNSURI)
                return;
            var fileName = Path.GetFileName(filePath);

            var DrawingMLNSURI = (XNamespace)@"http://schemas.openxmlformats.org/drawingml/2006/main";
            var ChartDrawingNSURI = (XNamespace)@"http://schemas.openxmlformats.org/drawingml/2006/chartDrawing";
            var SpreadsheetDrawingNSURI = (XNamespace)@"http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";

            var allOffElements = xdoc
                    .Descendants(DrawingMLNSURI + "off");

            // Keeps offsets inside a:xfrm whose element three levels up exists.
            var offfWithXfrm = allOffElements
                .Where(e => e.Parent?.Name == DrawingMLNSURI + "xfrm")
                .Where(e => e.Parent.Parent?.Parent != null);

            // For shapes the offset sits at sp/spPr/xfrm/off. The positioned element is therefore
            // three levels up, and its own parent must exist to serve as the grouping root.
            var offfShapes = offfWithXfrm
                .Where(e => e.Parent.Parent.Name.LocalName == "spPr" || e.Parent.Parent.Name.LocalName == "grpSpPr")
                .Where(e => e.Parent.Parent.Parent.Parent != null);

            // For frames the xfrm is a direct child of the frame, so the positioned element is two
            // levels up from the offset.
            var offfFrames = offfWithXfrm
                .Where(e => e.Parent.Parent.Name.LocalName == "graphicFrame" || e.Parent.Parent.Name.LocalName == "txSp");

            var offsetsOfCharts = allOffElements
                .Where(e => e.Parent.Name == ChartDrawingNSURI + "xfrm" && e.Parent.Parent.Name.LocalName == "graphicFrame");

            var offsetsOfTables = allOffElements
                .Where(e => e.Parent.Name == SpreadsheetDrawingNSURI + "xfrm" && e.Parent.Parent.Name.LocalName == "graphicFrame");

            var offsetsOfGroups = allOffElements
                .Where(e => e.Parent.Name == PresentationMLNSURI + "xfrm" && e.Parent.Parent.Name.LocalName == "graphicFrame");

            var offsetsOfGraphicFrame = offfFrames.Concat(offsetsOfCharts)
                .Concat(offsetsOfTables).Concat(offsetsOfGroups);

            // Starts empty; GetXPath registers every prefix it emits, so the later
            // XPathSelectElement calls can resolve those prefixes.
            var manager = new XmlNamespaceManager(new NameTable());
            var rootTags = new Dictionary<string, List<Tag>>();
            foreach (var off in offfShapes)
            {
                CollectRootTag(rootTags, manager, off, true);
            }

            foreach (var off in offsetsOfGraphicFrame)
            {
                CollectRootTag(rootTags, manager, off, false);
            }

            var xpathMutated = false;
            // Parents are handled shallowest first, by slash count. Deeper parents get their
            // XPaths recomputed below after any shallower reorder has already moved them.
            foreach (var level in rootTags.Where(e => e.Value.Count > 1).OrderBy(e => e.Key.Count(n => n == '/')))
            {
                // The dictionary key was built before any mutation, so the parent's path is
                // rebuilt from the live element to match its current position.
                var rootXPath = GetXPath(level.Value.First().Element.Parent, manager);
                var root = xdoc.XPathSelectElement(rootXPath, manager);
                // Every child of the parent takes part. Unpositioned ones get (-1, -1), so with
                // non-negative offsets they sort ahead of all positioned siblings.
                var children = root.Elements().Select(e => level.Value.FirstOrDefault(n => n.Element == e) ?? new Tag(e, -1, -1)).ToList();
                // Despite its name, this copy keeps the original document order; children is the
                // one that gets sorted.
                var sortedChildren = new List<Tag> (children);
                children.Sort();
                if (!children.SequenceEqual(sortedChildren))
                {
                    if (!aggregateSkeletonInfo.ReorderedRoots.Any(r => r.FileName == fileName && r.XPath == rootXPath))
                    {
                        aggregateSkeletonInfo.ReorderedRoots.Add(new ReorderedRootTag(fileName, rootXPath));
                    }

                    // Removing and appending each child in sorted order rebuilds the parent's
                    // element sequence in that order.
                    foreach (var child in children)
                    {
                        child.Element.Remove();
                        root.Add(child.Element);
                    }

                    //Storing the reordered xpaths
                    foreach (var reordered in sortedChildren)
                    {
                        aggregateSkeletonInfo.ReorderedRoots.Last().ReorderedTags.Add(GetXPath(reordered.Element, manager));
                    }

                    xpathMutated = true;
                }
            }

            if (xpathMutated)
            {
                using (var stream = fileSystem.File.Create(filePath))
                {
                    // DisableFormatting writes the whitespace preserved at load as-is, changing
                    // only the element order.
                    xdoc.Save(stream, SaveOptions.DisableFormatting);
                }
            }
        }

        /// <summary>
        /// Resolves a prefix first through the node's in-scope declarations, then by depth-first
        /// search of its descendants. Returns null when no element declares it.
        /// </summary>
        private static string GetNamespaceName(XElement node, string prefix)
        {
            var ns = node.GetNamespaceOfPrefix(prefix);

            if (ns != null)
            {
                return ns.NamespaceName;
            }

            foreach (var element in node.Elements())
            {
                var namespaceName = GetNamespaceName(element, prefix);
                if (namespaceName != null)
                {
                    return namespaceName;
                }
            }

            return null;
        }

        /// <summary>
        /// Deepest roots are reverted first, the reverse of the fix order. Deeper paths were
        /// recorded after shallower parents had been sorted, so they stay valid only while those
        /// parents are still in sorted order.
        /// </summary>
        private static void RevertTextOrdersInFile(string filePath, List<ReorderedRootTag> roots,
            IFileSystem fileSystem)
        {
            XDocument xdoc;
            using (var stream = fileSystem.File.OpenRead(filePath))
            {
                xdoc = XDocument.Load(stream, LoadOptions.PreserveWhitespace);
            }

            //To prevent the document root namespaces intersection with the local namespaces declared in the nodes, we're 
            //using an xml nametable-based namespace manager, so that namespaces are being excised from XDocument view deliberately.
            var manager = new XmlNamespaceManager(new NameTable());
            var concreteMutationOccured = false;

            foreach (var root in roots.OrderByDescending(r => r.XPath.Count(n => n == '/')))
            {
                // Registers every prefix that appears in the root XPath and in the reordered child
                // XPaths; a prefix that no element declares gives a null namespace, and
                // AddNamespace throws on it.
                foreach (Match match in Regex.Matches(root.XPath + string.Concat(root.ReorderedTags), @"/(?<prefix>(.+?)):.+?"))
                {
                    var prefix = match.Groups["prefix"].Value;
                    if (!manager.HasNamespace(prefix))
                    {
                        var namespaceName = GetNamespaceName(xdoc.Root, prefix);
                        manager.AddNamespace(prefix, namespaceName);
                    }
                }

                // Prefixes declared only inside this subtree are gathered next, so the child paths
                // can resolve them.
                var rootElement = xdoc.XPathSelectElement(root.XPath, manager);
                var localNamespacesInNode = new Dictionary<string, string>();
                CollectLocalNamespaces(rootElement, localNamespacesInNode);
                var localPrefixes = localNamespacesInNode.Keys.ToArray();
                foreach (var pref in localPrefixes)
                {
                    // Only prefixes newly added here stay in the dictionary, so the cleanup below
                    // removes just those and leaves earlier registrations alone.
                    if (!manager.HasNamespace(pref))
                        manager.AddNamespace(pref, localNamespacesInNode[pref]);
                    else
                        localNamespacesInNode.Remove(pref);
                }

                var nodesToReorder = new List<XElement>();
                foreach (var xpath in root.ReorderedTags)
                {
                    // The recorded paths are absolute, so each is evaluated from the document root
                    // whatever the context element is.
                    var selectedNode = rootElement.XPathSelectElement(xpath, manager);
                    nodesToReorder.Add(selectedNode);
                }

                // All nodes are selected before any move, because moving changes the positional
                // indexes the paths rely on.
                foreach (var id in nodesToReorder)
                {
                    id.Remove();
                    rootElement.Add(id);
                }

                //Reverting NS registration in the manager to isolate each root/subroot for mutations independently.
                foreach (var localPrefix in localNamespacesInNode)
                {
                    manager.RemoveNamespace(localPrefix.Key, localPrefix.Value);
                }
                concreteMutationOccured = true;
            }

            if (concreteMutationOccured)
            {
                using (var stream = fileSystem.File.Create(filePath))
                {
                    xdoc.Save(stream, SaveOptions.DisableFormatting);
                }
            }
        }

        /// <summary>
        /// Gathers prefixed namespace declarations (not default xmlns) from the element and all its
        /// descendants. When the same prefix is declared more than once, the first one met
        /// depth-first wins.
        /// </summary>
        private static void CollectLocalNamespaces(XElement rootElement, Dictionary<string, string> localNamespacesInNode)
        {
            //Fetching the local namespace definitions
            foreach (var attrib in rootElement.Attributes())
            {
                if (attrib.IsNamespaceDeclaration && attrib.Name.LocalName != "xmlns")
                {
                    var ns = attrib.Name.LocalName;
                    var namespaceName = attrib.Value;
                    if (!localNamespacesInNode.ContainsKey(ns))
                    {
                        localNamespacesInNode.Add(ns, namespaceName);
                    }
                }
            }

            foreach (var childNode in rootElement.Elements())
            {
                if (childNode != null)
                {
                    CollectLocalNamespaces(childNode, localNamespacesInNode);
                }
            }
        }

        /// <summary>
        /// Groups a positioned element under the XPath of its parent. Building that path also
        /// registers its prefixes in nsmr.
        /// </summary>
        private static void CollectRootTag(Dictionary<string, List<Tag>> rootTags, XmlNamespaceManager nsmr, XElement off,
            bool isShape)
        {
            var tag = GetTagWithPosition(off, isShape);
            var xpath = GetXPath(tag.Element.Parent, nsmr);
            if (!rootTags.ContainsKey(xpath))
            {
                rootTags[xpath] = new List<Tag>();
            }

            rootTags[xpath].Add(tag);
        }

        /// <summary>
        /// A missing or unparsable x or y attribute leaves the value at 0. isShape picks the
        /// element three levels above the offset; otherwise it takes the one two levels above.
        /// </summary>
        private static Tag GetTagWithPosition(XElement off, bool isShape)
        {
            //Unable to det default offset value
            int.TryParse(off.Attribute("x")?.Value, out var x);
            int.TryParse(off.Attribute("y")?.Value, out var y);
            if (isShape)
                return new Tag(off.Parent.Parent.Parent, x, y);
            else
                return new Tag(off.Parent.Parent, x, y);
        }

        /// <summary>
        /// Builds an absolute path from the root down, such as /p:sld/p:cSld/p:spTree[1]/p:sp[2].
        /// The root step has no index, and each other step carries its 1-based position among
        /// same-named siblings.
        /// </summary>
        private static string GetXPath(XElement element, XmlNamespaceManager nsmr)
        {
            if (element == null)
            {
                throw new ArgumentNullException("The given element is null.");
            }

            var xpath = new StringBuilder();

            foreach (var ancestor in element.AncestorsAndSelf())
            {
                var ind = GetIndex(ancestor);

                string format;
                var name = ancestor.Name.LocalName;
                var namespacePrefix = ancestor.GetPrefixOfNamespace(ancestor.Name.Namespace);
                if (ind == -1)
                {
                    format = string.Format("/{0}:{1}", namespacePrefix, name);
                }
                else
                {
                    format = string.Format("/{0}:{1}[{2}]", namespacePrefix, name, ind);
                }
                // AncestorsAndSelf yields the element first and the root last, so inserting at the
                // front puts the path in root-first order.
                xpath.Insert(0, format);
                nsmr.AddNamespace(namespacePrefix, ancestor.Name.NamespaceName);
            }

            return xpath.ToString();
        }

        /// <summary>
        /// Returns the element's 1-based position among siblings with the same expanded name, which
        /// matches an XPath positional predicate.
        /// </summary>
        private static int GetIndex(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("The given element is null.");
            }

            if (element.Parent == null)
            {
                return -1; // It means the element is a root one
            }

            int index = 1;
            foreach (var sibling in element.Parent.Elements(element.Name))
            {
                if (sibling == element)
                {
                    return index;
                }

                index++;
            }

            throw new InvalidOperationException("The element has been removed from its parent.");
        }

        /// <summary>
        /// To mutate/restore the text order we need to keep all offsets.
        /// </summary>
        internal class Tag : IComparable
        {
            public readonly XElement Element;
            public readonly int X;
            public readonly int Y;

            public Tag(XElement element, int x, int y)
            {
                Element = element;
                X = x;
                Y = y;
            }

            public int CompareTo(object obj)
            {
                if (obj == null) return 1;

                if (!(obj is Tag))
                    throw new ArgumentException("Object is not a Tag");
                else
                {
                    var otherTag = obj as Tag;
                    var res = Y.CompareTo(otherTag.Y);
                    if (res == 0)
                        res = X.CompareTo(otherTag.X);
                    return res;
                }
            }
        }
    }
}
