/*
 * Models the page items of an IDML spread (frames, shapes, groups, buttons) as a tree and drives a
 * multi-pass text conversion over the stories they reference. ProcessPageItem builds the tree from
 * XML, and FindNestedPageItemsInReferencedStories adds items anchored inside stories.
 * SetVisibilityRecursively must run before the per-paragraph passes, because each pass handles an
 * item's paragraphs only when Visible is true and always recurses into children. LinearizeStories
 * swaps each story's ParagraphStyleRange elements for markers and keeps the paragraphs in memory;
 * DelinerizeStories writes them back into the marker file. SerializeToStream and
 * DeserializeFromStream save and restore the tree between those phases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.IDML {
    /// <summary>
    /// A node in the page-item tree. It keeps its own story references, its paragraphs and its
    /// child items, and every tree-wide operation recurses through PageItems.
    /// </summary>
    [Serializable]
    public class PageItem {
        /// <summary>
        /// Local element names treated as page items. Both ProcessPageItem and the story scan use
        /// this list to decide where a new PageItem starts.
        /// </summary>
        public static readonly string[] ItemElementNames = new[] {
            "Rectangle", "Oval", "GraphicLine", "Polygon", "TextFrame", "EndnoteTextFrame", "Group", "Button",
        };

        /// <summary>
        /// Every access reads the framework's default file system abstraction, so all story file
        /// I/O in this class goes through DocConverterFileSystem.Default.
        /// </summary>
        private IFileSystem IOManager { get { return DocConverterFileSystem.Default; } }
        internal string Self { get; private set; }
        internal string Layer { get; private set; }
        /// <summary>
        /// Always set by ProcessPageItem, to the identity transform when the element has no
        /// ItemTransform attribute.
        /// </summary>
        internal ItemTransform ItemTransform { get; private set; }
        /// <summary>
        /// Ids of the stories this item or its non-item descendants reference, with duplicates
        /// skipped; used as keys into the story path dictionaries.
        /// </summary>
        internal List<string> ParentStorys { get; private set; }
        internal List<PageItem> PageItems { get; private set; }
        /// <summary>
        /// Geometry read from the item's Properties child. It is null for items without one, such
        /// as groups, which then take their extent from their children.
        /// </summary>
        internal ItemLocation Location { get; private set; }
        /// <summary>
        /// Holds the custom alt text of this item, if any, as an element whose Type attribute is
        /// CustomAltText and whose single text child is the alt text.
        /// </summary>
        internal IdmlElement ObjectExportOption { get; private set; }
        /// <summary>
        /// Smallest Y of this item's location points, or, with no Location, the smallest MinimalY
        /// among its children. An item with no points or no children returns double.MaxValue, so it
        /// sorts after every positioned item. Example: points with Y 12, 4 and 9 give 4; a group
        /// with child minima 30 and 15 gives 15.
        /// </summary>
        internal double MinimalY {
            get {
                if (this.Location == null) {
                    if (this.PageItems.Count == 0) {
                        return double.MaxValue;
                    }

                    // Sorting and taking index 0 yields the minimum; the recursion follows the
                    // group nesting down to items that have a Location.
                    double[] orderArr = new double[this.PageItems.Count];
                    for (int i = 0; i < this.PageItems.Count; i++) {
                        orderArr[i] = this.PageItems[i].MinimalY;
                    }

                    Array.Sort(orderArr);
                    return orderArr[0];
                } else {
                    if (this.Location.Points.Count == 0) {
                        return double.MaxValue;
                    }

                    double[] orderArr = new double[this.Location.Points.Count];
                    for (int i = 0; i < this.Location.Points.Count; i++) {
                        orderArr[i] = this.Location.Points[i].Y;
                    }

                    Array.Sort(orderArr);
                    return orderArr[0];
                }
            }
        }
        /// <summary>
        /// Same rule as MinimalY, applied to X: the smallest X of the own points, else the smallest
        /// child MinimalX, else double.MaxValue.
        /// </summary>
        internal double MinimalX {
            get {
                if (this.Location == null) {
                    if (this.PageItems.Count == 0) {
                        return double.MaxValue;
                    }

                    double[] orderArr = new double[this.PageItems.Count];
                    for (int i = 0; i < this.PageItems.Count; i++) {
                        orderArr[i] = this.PageItems[i].MinimalX;
                    }

                    Array.Sort(orderArr);
                    return orderArr[0];
                } else {
                    if (this.Location.Points.Count == 0) {
                        return double.MaxValue;
                    }

                    double[] orderArr = new double[this.Location.Points.Count];
                    for (int i = 0; i < this.Location.Points.Count; i++) {
                        orderArr[i] = this.Location.Points[i].X;
                    }

                    Array.Sort(orderArr);
                    return orderArr[0];
                }
            }
        }
        /// <summary>
        /// Reads one page-item element from the reader, which must be positioned on it, and returns
        /// the new item. For a non-empty element it reads until the matching end tag and leaves the
        /// reader there. Nested page items become children through recursion. The depth counter
        /// tracks only non-item elements, so Properties is picked up only when it is a direct
        /// child. Throws ApplicationException for an unknown element name or a missing Self
        /// attribute.
        /// </summary>
        internal static PageItem ProcessPageItem(System.Xml.XmlTextReader orig) {
            if (!ItemElementNames.Contains(orig.LocalName)) {
                throw new ApplicationException("This is not a page item.");
            }

            // MoveToAttribute moves the reader onto the attribute, which is why the code calls
            // MoveToElement further down before it checks IsEmptyElement.
            if (!orig.MoveToAttribute("Self")) {
                throw new ApplicationException("Self attribute missing.");
            }

            PageItem result = new PageItem(orig.Value);
            if (orig.MoveToAttribute("ItemLayer")) {
                result.Layer = orig.Value;
            } else {
                result.Layer = null;
            }

            // Without an ItemTransform attribute the item gets the identity transform, so
            // ApplyItemTransform can always use it.
            if (orig.MoveToAttribute("ItemTransform")) {
                result.ItemTransform = new ItemTransform(orig.Value);
            } else {
                result.ItemTransform = new ItemTransform("1 0 0 1 0 0");
            }

            // An item counts as hidden in the file only when Visible is literally "false"; a
            // missing attribute or any other value counts as visible.
            if (orig.MoveToAttribute("Visible") && orig.Value == "false") {
                result.VisibleInFile = false;
            } else {
                result.VisibleInFile = true;
            }

            if (orig.MoveToAttribute("ParentStory")) {
                if (!result.ParentStorys.Contains(orig.Value)) {
                    result.ParentStorys.Add(orig.Value);
                }
            }

            // Returns to the element node after reading the attributes. An empty element has no
            // children, so the item is complete at this point.
            orig.MoveToElement();
            if (orig.IsEmptyElement) {
                return result;
            }

            // Depth 1 stands for the page-item element itself. Each non-empty non-item descendant
            // raises it, each end tag lowers it, and reaching 0 means the item's own end tag has
            // been read.
            int depth = 1;
            while (!orig.EOF) {
                orig.Read();
                if (orig.NodeType == System.Xml.XmlNodeType.Element) {
                    // Only the direct Properties child is parsed as the item's location. A nested
                    // Properties is handled by the generic branch like any other element.
                    if (orig.LocalName == "Properties" && depth == 1) {
                        result.Location = ItemLocation.ProcessProperties(orig);
                        continue;
                    }

                    // A nested page item is parsed by the recursive call, which consumes it up to
                    // its own end tag. The continue skips the end-tag check here, so the child's
                    // closing tag never lowers this item's depth.
                    if (ItemElementNames.Contains(orig.LocalName)) {
                        PageItem subitem = ProcessPageItem(orig);
                        result.PageItems.Add(subitem);
                        continue;
                    } else {
                        // Non-item descendants such as frame preferences can carry a ParentStory,
                        // and it is added to this item's story list. Duplicates are skipped.
                        if (orig.MoveToAttribute("ParentStory")) {
                            if (!result.ParentStorys.Contains(orig.Value)) {
                                result.ParentStorys.Add(orig.Value);
                            }
                        }

                        // Alt text is kept only when its source is custom and the text is not the
                        // literal $ID/.
                        if (orig.LocalName == "ObjectExportOption" && orig.GetAttribute("AltTextSourceType") == "SourceCustom" && orig.GetAttribute("CustomAltText") != "$ID/") {
                            IdmlElement objectExportOption = new IdmlElement();
                            objectExportOption.Name = orig.LocalName;
                            objectExportOption.AddAttribute(new IdmlAttribute("Type", "CustomAltText"));
                            objectExportOption.Childs.Add(new IdmlText(orig.GetAttribute("CustomAltText")));
                            result.ObjectExportOption = objectExportOption;
                        }

                        // Depth goes up only for elements that will later produce an end tag; an
                        // empty element produces none, so counting it would leave depth
                        // unbalanced.
                        orig.MoveToElement();
                        if (!orig.IsEmptyElement && orig.NodeType == System.Xml.XmlNodeType.Element) { depth++; }
                    }
                }
                // Runs for end tags at any level; the end tag of the page item itself brings depth
                // to 0 and stops the loop.
                if (orig.NodeType == System.Xml.XmlNodeType.EndElement) { depth--; }
                if (depth == 0) {
                    break;
                }
            }

            return result;
        }
        /// <summary>
        /// Paragraph elements taken from this item's stories during linearizing. After linearizing,
        /// the pieces split off a paragraph follow it directly in this list. DelinearizeStorie
        /// removes entries as it writes them back.
        /// </summary>
        internal List<IdmlElement> Paragraphs { get; private set; }
        /// <summary>
        /// Visibility as stated by the file's Visible attribute. The effective visibility, which
        /// also depends on layer and parent, is in Visible.
        /// </summary>
        public bool VisibleInFile {
            get { return this.visibleInFile; }
            set { this.visibleInFile = value; }
        }
        /// <summary>
        /// Effective visibility, false by default until SetVisibilityRecursively,
        /// SetInvisibleRecursively or DeserializeFromStream sets it. Every per-paragraph pass skips
        /// this item's paragraphs while it is false.
        /// </summary>
        internal bool Visible { get; private set; }
        private bool visibleInFile;
        /// <summary>
        /// Used by ProcessPageItem; creates all three lists empty so that parsing and the passes
        /// can add to them at once.
        /// </summary>
        private PageItem(string self) {
            this.Self = self;
            this.PageItems = new List<PageItem>();
            this.Paragraphs = new List<IdmlElement>();
            this.ParentStorys = new List<string>();
        }
        /// <summary>
        /// Marks this item and its whole subtree invisible, whatever their layer or file
        /// visibility.
        /// </summary>
        internal void SetInvisibleRecursively() {
            Visible = false;

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.SetInvisibleRecursively();
            }
        }
        /// <summary>
        /// Sets Visible top-down. It starts from the parent's result; a layer, if one is named,
        /// replaces that value; a hidden-in-file item is then forced invisible unless
        /// importInvisibleObjectsOnImportedPages is set. Example: parent invisible, layer visible,
        /// VisibleInFile true gives Visible true. The same parent with VisibleInFile false and the
        /// flag off gives false.
        /// </summary>
        internal void SetVisibilityRecursively(Dictionary<string, Layer> Layers, bool parentItemVisibility, bool importInvisibleObjectsOnImportedPages) {
            this.Visible = parentItemVisibility;
            // The indexer throws KeyNotFoundException when the layer id is not in Layers, so every
            // layer an item names must be present there.
            if (this.Layer != null) {
                Layer layer = Layers[this.Layer];
                this.Visible = layer.Visible;
            } // no layer: no layer overwrite

            if (!VisibleInFile) {
                if (!importInvisibleObjectsOnImportedPages) {
                    this.Visible = false;
                }
            }

            // Children get this item's final value as their parent visibility, so a hidden item
            // passes hidden to children that have no layer of their own.
            foreach (PageItem pageItem in this.PageItems) {
                pageItem.SetVisibilityRecursively(Layers, this.Visible, importInvisibleObjectsOnImportedPages);
            }
        }
        /// <summary>
        /// For a visible item, linearizes each referenced story that still exists on disk, then
        /// recurses into all children whatever this item's visibility. LinearizeStorie deletes the
        /// story file, so a story shared by several items is linearized only by the first visible
        /// item that reaches it. All items share one linearizedItemId counter, so ids stay distinct
        /// across the whole tree.
        /// </summary>
        internal void LinearizeStories(Dictionary<string, string> storiePaths, ref long linearizedItemId, List<IndexCatalogEntry> indexEntries, List<ImportableInlineCatalogEntry> textVariables, List<ImportableInlineCatalogEntry> xRefFormats, InfoNeededForExport infoNeededForExport, bool importHiddenConditionalText) {
            if (Visible) {
                foreach (string s in ParentStorys) {
                    // The indexer throws when a story id has no entry. A null path entry is
                    // skipped by the check below.
                    string storyPath = storiePaths[s];
                    if (storyPath != null && IOManager.File.Exists(storyPath)) {
                        infoNeededForExport.AddStoryFile(Path.GetFileName(storyPath));
                        //Copy the actual story file into a new directory
                        IDirectoryInfo safeCopyDirectory = IOManager.DirectoryInfo.New(Path.Combine(Path.GetDirectoryName(storyPath), "ZENRENIASafeCopy"));
                        if (!safeCopyDirectory.Exists) {
                            safeCopyDirectory.Create();
                        }
                        IOManager.File.Copy(storyPath, Path.Combine(safeCopyDirectory.FullName, Path.GetFileName(storyPath)));
                        LinearizeStorie(storyPath, ref linearizedItemId, indexEntries, textVariables, xRefFormats, infoNeededForExport, importHiddenConditionalText);
                    }
                }
            }

            // Children are visited even when this item is invisible, because each child checks its
            // own Visible.
            foreach (PageItem pageItem in this.PageItems) {
                pageItem.LinearizeStories(storiePaths, ref linearizedItemId, indexEntries, textVariables, xRefFormats, infoNeededForExport, importHiddenConditionalText);
            }
        }
        /// <summary>
        /// Streams the story into a "zenrenia-" file. Each ParagraphStyleRange is read into memory
        /// and replaced by an empty ZENRENIA-Paragraph marker carrying this item's Self and a
        /// per-story running ParagraphId. The original story file is deleted afterwards;
        /// DelinearizeStorie rebuilds it from the marker file.
        /// </summary>
        private void LinearizeStorie(string path, ref long linearizedItemId, List<IndexCatalogEntry> indexEntries, List<ImportableInlineCatalogEntry> textVariables, List<ImportableInlineCatalogEntry> xRefFormats, InfoNeededForExport infoNeededForExport, bool importHiddenConditionalText) {
            // Paragraph ids start at 0 for each story file, so a marker is identified by the pair
            // of PageItemSelf and ParagraphId.
            int paragraphId = 0;
            using (Stream readerStream = this.IOManager.File.OpenRead(path))
            using (System.Xml.XmlTextReader orig = new System.Xml.XmlTextReader(readerStream) { XmlResolver = null })
            using (Stream writerStream = this.IOManager.File.Create(Path.Combine(Path.GetDirectoryName(path), "zenrenia-" + Path.GetFileName(path))))
            using (System.Xml.XmlTextWriter dest = new System.Xml.XmlTextWriter(new StreamWriter(writerStream))) {

                // Set after a whole element has been consumed by ReadElement. The next iteration
                // then handles the node the reader already sits on without calling Read, so that
                // node is not skipped.
                bool readNextNode = false;
                while (!orig.EOF) {
                    if (!readNextNode) {
                        orig.Read();
                    } else {
                        readNextNode = false;
                    }

                    // Copies the story node by node into the marker file and changes only
                    // paragraphs and deleted-text changes.
                    switch (orig.NodeType) {
                        case System.Xml.XmlNodeType.Text:
                        case System.Xml.XmlNodeType.Whitespace:
                        case System.Xml.XmlNodeType.SignificantWhitespace:
                            dest.WriteString(orig.Value);
                            break;
                        case System.Xml.XmlNodeType.ProcessingInstruction:
                        case System.Xml.XmlNodeType.XmlDeclaration:
                            dest.WriteProcessingInstruction(orig.Name, orig.Value);
                            break;
                        case System.Xml.XmlNodeType.Element:
                            // The whole paragraph subtree goes into memory with ParagraphId and
                            // PageItemSelf attributes. The marker written in its place has the
                            // same two values, and DelinearizeStorie matches on them.
                            if (orig.LocalName == "ParagraphStyleRange") {
                                IdmlElement paragraph = IdmlElement.ReadElement(orig, true);
                                paragraph.AddAttribute(new IdmlAttribute("ParagraphId", paragraphId.ToString()));
                                paragraph.AddAttribute(new IdmlAttribute("PageItemSelf", this.Self));
                                this.Paragraphs.Add(paragraph);

                                dest.WriteStartElement("ZENRENIA-Paragraph");
                                dest.WriteAttributeString("PageItemSelf", this.Self);
                                dest.WriteAttributeString("ParagraphId", paragraphId.ToString());
                                dest.WriteEndElement();
                                paragraphId++;

                                readNextNode = true;
                            } else if (orig.LocalName == "Change" && orig.MoveToAttribute("ChangeType") && orig.Value == "DeletedText") {
                                // A Change element with ChangeType DeletedText is read and
                                // dropped, so text marked as deleted never reaches Paragraphs or
                                // the marker file.
                                orig.MoveToElement();
                                IdmlElement.ReadElement(orig, true);
                                readNextNode = true;
                            } else {
                                // Other elements are copied as a start tag with all attributes.
                                // Their end tag comes later through the EndElement case, and only
                                // empty elements are closed at once.
                                orig.MoveToElement();
                                dest.WriteStartElement(orig.Name);
                                while (orig.MoveToNextAttribute()) {
                                    dest.WriteAttributeString(orig.Name, orig.Value);
                                }

                                orig.MoveToElement();
                                if (orig.IsEmptyElement) {
                                    dest.WriteEndElement();
                                }
                            }


                            break;
                        // WriteFullEndElement always writes an explicit closing tag, which matches
                        // the element opened in the branch above.
                        case System.Xml.XmlNodeType.EndElement:
                            dest.WriteFullEndElement();
                            break;
                        case System.Xml.XmlNodeType.CDATA:
                            dest.WriteCData(orig.Value);
                            break;
                        case System.Xml.XmlNodeType.None:
                            break;
                        // Any other node type, for example a comment or a document type
                        // declaration, throws ApplicationException and stops the conversion.
                        default:
                            throw new ApplicationException();
                    }
                }
            }

            // The original is deleted only after the using blocks have closed both streams. From
            // then on the story exists only as the zenrenia- file plus this item's Paragraphs.
            this.IOManager.File.Delete(path);
            // Count is read on each iteration, so pieces inserted right after paragraph i are
            // themselves linearized when the loop reaches them. The pieces returned for a
            // paragraph therefore always follow it directly.
            for (int i = 0; i < this.Paragraphs.Count; i++) {
                List<IdmlElement> linearizedParagraphs = IdmlElement.LinearizeElementContent((this.Paragraphs[i]), ref linearizedItemId, indexEntries, textVariables, xRefFormats, infoNeededForExport, importHiddenConditionalText);
                this.Paragraphs.InsertRange(i + 1, linearizedParagraphs);
            }

            // Cleanup and the nesting check run only after linearizing has produced every piece,
            // so both also cover the inserted pieces.
            foreach (IdmlElement paragraph in this.Paragraphs) {
                paragraph.RemoveNonContentTextElements(false);
            }

            foreach (IdmlElement paragraph in this.Paragraphs) {
                IdmlElement.AssertParagraphNesting(paragraph);
            }
        }
        /// <summary>
        /// Visible paragraphs whose names appear in IdmlName2ZENRENIA run on a clone of the
        /// snapshot taken for that element. New snapshots from the clone are then merged back into
        /// the shared stack. A missing snapshot is treated as an error.
        /// </summary>
        internal void InsertInterpretedFormatingIndicators(FormatingHierarchyStack fhs, bool importHiddenConditionalText) {
            if (Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    if (IdmlElement.IdmlName2MMQ.ContainsKey(paragraph.Name)) {
                        // The snapshot taken for this paragraph must already be in the shared
                        // stack; otherwise ApplicationException is thrown.
                        if(!fhs.HasSnapshotForElement(paragraph)) {
                            throw new ApplicationException("Snapshot is missing.");
                        }
                        FormatingHierarchyStack clonFhs = fhs.GetSnapshotForElement(paragraph);
                        // The clone's state is saved before the paragraph works on it, so
                        // CopyNewSnapshots can bring back only what the paragraph added.
                        clonFhs.SaveState();
                        paragraph.InsertInterpretedFormatingIndicators(clonFhs, importHiddenConditionalText);
                        fhs.CopyNewSnapshots(clonFhs);
                    } else {
                        paragraph.InsertInterpretedFormatingIndicators(fhs, importHiddenConditionalText);
                    }
                }
            }

            // Children share the same stack, so snapshots merged back for this item are also
            // available to the items that follow.
            foreach (PageItem pageItem in this.PageItems) {
                pageItem.InsertInterpretedFormatingIndicators(fhs, importHiddenConditionalText);
            }
        }
        /// <summary>
        /// Applies break handling to the paragraphs of visible items only, but visits the whole
        /// subtree.
        /// </summary>
        internal void RealizeBreakHandlingOptions(SpecialCharList specialCharList, FormatingMaintenanceSettings fms) {
            if (Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    paragraph.RealizeBreakHandlingOptions(specialCharList, fms);
                }
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.RealizeBreakHandlingOptions(specialCharList, fms);
            }
        }
        /// <summary>
        /// Same traversal as the other passes: the paragraphs of visible items, then every child.
        /// </summary>
        internal void RemoveSoftHyphens() {
            if (Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    paragraph.RemoveSoftHyphens();
                }
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.RemoveSoftHyphens();
            }
        }

        /// <summary>
        /// All visible paragraphs in the tree, visited depth-first, share one id counter and one
        /// dictionary, so each catalogued formatting gets a distinct id.
        /// </summary>
        internal void CatalogiseUFs(ref long catalogizedUFId, Dictionary<string, IdmlElement> UninterpretedFormatings) {
            if (Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    paragraph.CatalogiseUFs(ref catalogizedUFId, UninterpretedFormatings);
                }
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.CatalogiseUFs(ref catalogizedUFId, UninterpretedFormatings);
            }
        }

        /// <summary>
        /// Runs depth-first on visible paragraphs; it comes after CatalogiseUFs, which is shown
        /// only by name.
        /// </summary>
        internal void UniteAndStructuralizeUFs() {
            if (Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    paragraph.UniteAndStructuralizeUFs();
                }
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.UniteAndStructuralizeUFs();
            }
        }
        /// <summary>
        /// Writes the importable content of visible items depth-first: this item's paragraphs, then
        /// its custom alt text if importAltText is set, then the children. This order decides where
        /// each item's content lands in dest and which running ids it gets.
        /// </summary>
        internal void CreateImportableXml(System.Xml.XmlTextWriter dest, bool importAltText, ref long importableParagraphId, ref long importableAltTextID) {
            if (Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    paragraph.CreateImportableXml(dest, ref importableParagraphId, ref importableAltTextID);
                }
                // Only alt text caught by ProcessPageItem is written, and only when the caller
                // asks for alt text.
                if (importAltText && this.ObjectExportOption != null) {
                    this.ObjectExportOption.CreateImportableXml(dest, ref importableParagraphId, ref importableAltTextID);
                }
            }

            // Children are written after this item's own content, so dest holds the content
            // depth-first in tree order.
            foreach (PageItem pageItem in this.PageItems) {
                pageItem.CreateImportableXml(dest, importAltText, ref importableParagraphId, ref importableAltTextID);
            }
        }
        /// <summary>
        /// Applied to visible items' paragraphs only, then recursively to every child.
        /// </summary>
        internal void MoveBrTagsOutsideUfRanges() {
            if (Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    paragraph.MoveBrTagsOutsideUfRanges();
                }
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.MoveBrTagsOutsideUfRanges();
            }
        }
        /// <summary>
        /// Children apply their own transforms first, each of which also moves the child's
        /// descendants. Then this item's transform is applied to its own location and to every
        /// descendant. A leaf thus gets its own transform, then each ancestor's, from the innermost
        /// outwards.
        /// </summary>
        internal void ApplyItemTransform() {
            foreach (PageItem pItem in this.PageItems) {
                pItem.ApplyItemTransform();
            }

            // Uses the overload on this item's own transform, which also goes through all
            // descendants.
            ApplyItemTransform(this.ItemTransform);
        }
        /// <summary>
        /// Applies one transform to this item's location, if it has one, and to the locations of
        /// all descendants. Items without a Location are passed over, but their children are still
        /// moved.
        /// </summary>
        internal void ApplyItemTransform(ItemTransform transform) {
            if (this.Location != null) {
                Location.ApplyTransform(transform);
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.ApplyItemTransform(transform);
            }
        }
        /// <summary>
        /// Reorders the children into reading order, then sorts each child's children the same way.
        /// Items are sorted by MinimalY, ties are broken by MinimalX, and items with negative
        /// MinimalX are moved ahead of the rest, each group keeping its sorted order. Example: A (Y
        /// 10, X 5), B (Y 10, X −2) and C (Y 3, X 7) sort to C, B, A; the split then gives B, C, A.
        /// </summary>
        internal void SortItemsInApearingOrder() {
            if (this.PageItems.Count == 0) {
                return;
            }

            // Array.Sort with a keys array reorders the items array the same way, so the items are
            // sorted through a copy and written back into PageItems at the end.
            PageItem[] pageItemsArray = PageItems.ToArray();
            double[] minimalYValues = new double[pageItemsArray.Length];
            for (int i = 0; i < pageItemsArray.Length; i++) {
                minimalYValues[i] = pageItemsArray[i].MinimalY;
            }

            // MinimalX values are read after this sort, so they line up with the new item order.
            Array.Sort(minimalYValues, pageItemsArray);
            double[] minimalXValues = new double[pageItemsArray.Length];
            for (int i = 0; i < pageItemsArray.Length; i++) {
                minimalXValues[i] = pageItemsArray[i].MinimalX;
            }

            // Walks runs of equal MinimalY and sorts each run by MinimalX alone, so the Y order
            // between runs stays as it is.
            int startOfEqualRange = 0;
            int endOfEqualRange = 0;
            while (startOfEqualRange < pageItemsArray.Length) {
                endOfEqualRange = startOfEqualRange;
                // Uses exact floating-point equality, so only items whose MinimalY values are
                // identical count as a tie.
                while (endOfEqualRange + 1 < pageItemsArray.Length && minimalYValues[endOfEqualRange + 1] == minimalYValues[startOfEqualRange]) {
                    endOfEqualRange++;
                } // endOfEqual contains the last element which is equal to the start

                // This overload sorts only the range from startOfEqualRange with the given length,
                // in both the key and the item array.
                Array.Sort(minimalXValues, pageItemsArray, startOfEqualRange, endOfEqualRange - startOfEqualRange + 1);
                startOfEqualRange = endOfEqualRange + 1;
            }

            // Items whose MinimalX lies left of 0 go first and the rest follow. Both lists keep
            // the Y-then-X order from above.
            List<PageItem> before0X = new List<PageItem>();
            List<PageItem> after1X = new List<PageItem>();
            for (int i = 0; i < pageItemsArray.Length; i++) {
                if (pageItemsArray[i].MinimalX < 0) {
                    before0X.Add(pageItemsArray[i]);
                } else {
                    after1X.Add(pageItemsArray[i]);
                }
            }

            // Writing in place keeps the PageItems list object itself, and the recursive call
            // orders each child's own children.
            for (int x = 0; x < before0X.Count; x++) {
                this.PageItems[x] = before0X[x];
                this.PageItems[x].SortItemsInApearingOrder();
            }

            for (int y = 0; y < after1X.Count; y++) {
                this.PageItems[before0X.Count + y] = after1X[y];
                this.PageItems[before0X.Count + y].SortItemsInApearingOrder();
            }
        }

        /// <summary>
        /// Reads the translated content back in the order CreateImportableXml wrote it: for each
        /// visible item, its paragraphs and their alt text, then the item's own alt text, then the
        /// children. It returns the data to the same IdmlElement objects.
        /// </summary>
        internal void ReadExportedXml(System.Xml.XmlTextReader orig, List<IndexCatalogEntry> indexCatalogEntries, List<ImportableInlineCatalogEntry> textVariables, List<ImportableInlineCatalogEntry> xRefFormats, bool importAltText) {
            if (Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    paragraph.ReadExportedXml(orig, indexCatalogEntries, textVariables, xRefFormats);
                    // A paragraph's own alt text element is read right after that paragraph when
                    // alt text is imported.
                    if (importAltText && paragraph.ObjectExportOption != null) {
                        paragraph.ObjectExportOption.ReadExportedXml(orig, indexCatalogEntries, textVariables, xRefFormats);
                    }
                }

                // The item's alt text is read after all its paragraphs, matching its place in
                // CreateImportableXml.
                if (importAltText && this.ObjectExportOption != null) {
                    this.ObjectExportOption.ReadExportedXml(orig, indexCatalogEntries, textVariables, xRefFormats);
                }
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.ReadExportedXml(orig, indexCatalogEntries, textVariables, xRefFormats, importAltText);
            }
        }
        /// <summary>
        /// Reformats br tags in the paragraphs of visible items, then recurses into every child.
        /// </summary>
        internal void ReformatBrTags() {
            if (this.Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    paragraph.ReformatBrTags();
                }
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.ReformatBrTags();
            }
        }
        /// <summary>
        /// Runs on the paragraphs of visible items and then on all children; it is the counterpart
        /// of UniteAndStructuralizeUFs on the import side.
        /// </summary>
        internal void DestructuralizeUFs() {
            if (Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    paragraph.DestructuralizeUFs();
                }
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.DestructuralizeUFs();
            }
        }
        /// <summary>
        /// For each visible paragraph it straightens formatting ranges and cross-references, finds
        /// the font of the paragraph's style, and restores the catalogued formattings. Afterwards a
        /// paragraph still holding a uf element makes the method throw DecatalogiseUFException.
        /// </summary>
        internal void DecatalogizeUFs(InfoNeedForDecatalogizeUFs infoNeedForDecatalogizeUFs) {
            if (Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    paragraph.StraightenUFs();
                    paragraph.StraightenXRefs();
                    // Stays an empty string without an AppliedParagraphStyle attribute. It becomes
                    // null when the style id matches no entry in ParagraphStyles, because
                    // FirstOrDefault then gives null and ?. passes it on.
                    string currentDocumentFont = "";
                    if (paragraph.HasAttribute("AppliedParagraphStyle")) {
                        string currectParagraphStyle = paragraph.GetAttribute("AppliedParagraphStyle");
                        currentDocumentFont = infoNeedForDecatalogizeUFs.ParagraphStyles.Values.FirstOrDefault(cs => cs.Self == currectParagraphStyle)?.AppliedFont;
                    }

                    paragraph.DecatalogizeUFs(infoNeedForDecatalogizeUFs, currentDocumentFont);

                    // Any uf element left at this point means a formatting could not be restored,
                    // and the conversion stops.
                    if (paragraph.ContainsChild("uf", false)) {
                        throw new DecatalogiseUFException();
                    }
                }
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.DecatalogizeUFs(infoNeedForDecatalogizeUFs);
            }
        }

        /// <summary>
        /// Inverts break handling on visible items' paragraphs, then recurses into every child.
        /// </summary>
        internal void InvertBreakHandlingOptions(SpecialCharList.InvertionSettings tagInversion) {
            if (Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    paragraph.InvertBreakHandlingOptions(false, tagInversion);
                }
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.InvertBreakHandlingOptions(tagInversion);
            }
        }
        /// <summary>
        /// Processes interpreted formatting indicators in the paragraphs of visible items, then
        /// recurses into every child.
        /// </summary>
        internal void ProcessInterpretedFormatingIndicators() {
            if (Visible) {
                foreach (IdmlElement paragraph in this.Paragraphs) {
                    paragraph.ProcessInterpretedFormatingIndicators();
                }
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.ProcessInterpretedFormatingIndicators();
            }
        }
        /// <summary>
        /// Rebuilds each story from its "zenrenia-" file, but only if the output file does not
        /// exist yet. Since the original was deleted during linearizing, that means a story shared
        /// by several items is rebuilt once.
        /// </summary>
        internal void DelinerizeStories(Dictionary<string, string> storiePaths, InfoNeededForExport infoNeededForExport, bool importHiddenConditionalText) {
            if (Visible) {
                foreach (string s in ParentStorys) {
                    // Throws when the story id has no entry in storiePaths; a null entry is
                    // skipped just below.
                    string storyPath = storiePaths[s];
                    if (storyPath == null) {
                        // A null story path is skipped; later stories and all children of
                        // this item are still processed.
                        continue;
                    }

                    string outputpath = storyPath;
                    // Reads from the marker file made by LinearizeStorie and writes to the
                    // original story path, which linearizing deleted.
                    storyPath = Path.Combine(Path.GetDirectoryName(storyPath), "zenrenia-" + Path.GetFileName(storyPath));
                    // If the rebuild for a shared story failed, DelinearizeStorie deletes the
                    // output file, so the next item referencing the same story tries again.
                    if (storyPath != null && IOManager.File.Exists(storyPath) && !IOManager.File.Exists(outputpath)) {
                        DelinearizeStorie(storyPath, outputpath, infoNeededForExport, importHiddenConditionalText);
                    }
                }
            }

            foreach (PageItem pageItem in this.PageItems) {
                pageItem.DelinerizeStories(storiePaths, infoNeededForExport, importHiddenConditionalText);
            }
        }

        /// <summary>
        /// Writes the story back to outputpath from the marker file at path. Each
        /// ZENRENIA-Paragraph marker is replaced with the matching paragraph from Paragraphs. If a
        /// marker has no match, the partly written output is deleted and the method returns without
        /// an error.
        /// </summary>
        private void DelinearizeStorie(string path, string outputpath, InfoNeededForExport infoNeededForExport, bool importHiddenConditionalText) {
            Dictionary<string, IdmlElement> linearizedItems = new Dictionary<string, IdmlElement>();
            // Walks backwards because linearized pieces follow their source paragraph. Each piece
            // is taken into linearizedItems before the paragraph that refers to it is
            // delinearized, and RemoveAt does not shift the entries not yet visited.
            for (int i = this.Paragraphs.Count - 1; i >= 0; i--) {
                IdmlElement paragraph = this.Paragraphs[i];
                paragraph.DelinearizeContent(linearizedItems, infoNeededForExport, importHiddenConditionalText);
                // Paragraphs with a linid are pieces split off during linearizing. They leave the
                // list and are found by id; Dictionary.Add throws if two pieces share a linid.
                if (paragraph.HasAttribute("linid")) {
                    string linid = paragraph.GetAttribute("linid");
                    paragraph.RemoveAttribute("linid");
                    linearizedItems.Add(linid, paragraph);
                    this.Paragraphs.RemoveAt(i);
                }
            }

            // Copies the marker file node by node, like LinearizeStorie, with the same handling of
            // end tags and unknown node types.
            using (Stream readerStream = this.IOManager.File.OpenRead(path))
            using (System.Xml.XmlTextReader orig = new System.Xml.XmlTextReader(readerStream) { XmlResolver = null })
            using (Stream writerStream = this.IOManager.File.Create(outputpath))
            using (System.Xml.XmlTextWriter dest = new System.Xml.XmlTextWriter(new StreamWriter(writerStream))) {

                bool readNextNode = false;
                while (!orig.EOF) {
                    if (!readNextNode) {
                        orig.Read();
                    } else {
                        readNextNode = false;
                    }

                    switch (orig.NodeType) {
                        case System.Xml.XmlNodeType.Text:
                        case System.Xml.XmlNodeType.Whitespace:
                        case System.Xml.XmlNodeType.SignificantWhitespace:
                            dest.WriteString(orig.Value);
                            break;
                        case System.Xml.XmlNodeType.ProcessingInstruction:
                        case System.Xml.XmlNodeType.XmlDeclaration:
                            dest.WriteProcessingInstruction(orig.Name, orig.Value);
                            break;
                        case System.Xml.XmlNodeType.Element:
                            // A marker is swapped for the first remaining paragraph with the same
                            // ParagraphId and this item's Self. CommentContext entries are never
                            // used as a match.
                            if (orig.LocalName == "ZENRENIA-Paragraph") {
                                IdmlElement zenreniaParagraph = IdmlElement.ReadElement(orig, true);
                                string zenreniaParagraphId = zenreniaParagraph.GetAttribute("ParagraphId");
                                IdmlElement element = null;
                                int pid = 0;
                                for (int i = 0; i < this.Paragraphs.Count; i++) {
                                    if (String.Compare(this.Paragraphs[i].Name, "CommentContext") != 0
                                        && String.Compare(this.Paragraphs[i].GetAttribute("ParagraphId"), zenreniaParagraphId) == 0
                                        && String.Compare((this.Paragraphs[i].GetAttribute("PageItemSelf")), this.Self) == 0) {
                                        element = this.Paragraphs[i];
                                        pid = i;
                                        break;
                                    }
                                }

                                // Without a match the writer is closed and the incomplete output
                                // file deleted before returning. The using blocks still dispose
                                // the streams.
                                if (element == null) {
                                    dest.Close();
                                    this.IOManager.File.Delete(outputpath);
                                    return;
                                }

                                // Strips the bookkeeping attributes added during linearizing and
                                // cataloguing before the paragraph is written back.
                                element.RemoveAttribute("ParagraphId");
                                element.RemoveAttribute("PageItemSelf");
                                element.RemoveAttribute("ufcatid");
                                // A paragraph is removed once used, so a later marker with the
                                // same id finds the next paragraph left with that id.
                                this.Paragraphs.RemoveAt(pid);
                                element.WriteToXml(dest);

                                readNextNode = true;
                            } else {
                                // Other elements are copied as a start tag with their attributes;
                                // their end tags come through the EndElement case.
                                dest.WriteStartElement(orig.Name);
                                while (orig.MoveToNextAttribute()) {
                                    dest.WriteAttributeString(orig.Name, orig.Value);
                                }

                                orig.MoveToElement();
                                if (orig.IsEmptyElement) {
                                    dest.WriteEndElement();
                                }
                            }

                            break;
                        case System.Xml.XmlNodeType.EndElement:
                            dest.WriteFullEndElement();
                            break;
                        case System.Xml.XmlNodeType.CDATA:
                            dest.WriteCData(orig.Value);
                            break;
                        case System.Xml.XmlNodeType.None:
                            break;
                        default:
                            throw new ApplicationException();
                    }
                }
            }
        }

        /// <summary>
        /// Scans each referenced story in storiePaths for page-item elements and adds every
        /// top-level find as a child, each parsed with its nested items. It then does the same for
        /// all children, including the new ones, so items anchored inside those stories are found
        /// too. Story ids missing from storiePaths are skipped.
        /// </summary>
        internal void FindNestedPageItemsInReferencedStories(Dictionary<string, string> storiePaths) {
            foreach (string s in ParentStorys) {
                if (storiePaths.ContainsKey(s)) {
                    using (Stream readerStream = this.IOManager.File.OpenRead(storiePaths[s]))
                    using (System.Xml.XmlTextReader orig = new System.Xml.XmlTextReader(readerStream) { XmlResolver = null }) {
                        while (!orig.EOF) {
                            orig.Read();
                            // Compares the qualified Name, unlike ProcessPageItem, which checks
                            // LocalName. After ProcessPageItem returns, the scan goes on after the
                            // item it consumed.
                            if (ItemElementNames.Contains(orig.Name)) {
                                PageItem subitem = ProcessPageItem(orig);
                                // Items found in a story take this item's layer, since their
                                // visibility is then worked out through this item's layer.
                                subitem.Layer = this.Layer;
                                this.PageItems.Add(subitem);
                            }
                        }
                    }
                }
            }

            // Runs after the scans of this item's own stories, so the loop also covers the
            // children just found.
            foreach (PageItem pageItem in this.PageItems) {
                pageItem.FindNestedPageItemsInReferencedStories(storiePaths);
            }
        }

        /// <summary>
        /// Writes this item and its subtree in the form DeserializeFromStream reads back: a
        /// PageItem element with its attributes, then transform, location, a PageItems list and a
        /// Paragraphs list. Each paragraph is wrapped in its own Paragraph element. The computed
        /// Visible is stored, not VisibleInFile.
        /// </summary>
        internal void SerializeToStream(System.Xml.XmlTextWriter dest) {
            dest.WriteStartElement("PageItem");
            dest.WriteAttributeString("Self", Self);
            dest.WriteAttributeString("Visible", Visible.ToString());
            // Story ids are joined with '|'. For example, ids u1 and u2 become "u1|u2", and
            // DeserializeFromStream splits at the same character.
            if (ParentStorys.Count > 0) {
                var sb = new System.Text.StringBuilder();
                sb.Append(ParentStorys[0]);
                for (int i = 1; i < ParentStorys.Count; i++) {
                    sb.Append('|');
                    sb.Append(ParentStorys[i]);
                }

                dest.WriteAttributeString("ParentStory", sb.ToString());
            }

            // Written even when Layer is null, so the Layer attribute is always present for
            // DeserializeFromStream.
            dest.WriteAttributeString("Layer", this.Layer);

            if (this.ItemTransform != null) {
                this.ItemTransform.SerializeToStream(dest);
            }

            if (this.Location != null) {
                this.Location.SerializeToStream(dest);
            }

            // The element is always closed with a full end tag, even with no children, so the
            // reader finds explicit start and end tags.
            dest.WriteStartElement("PageItems");
            foreach (PageItem pItem in this.PageItems) {
                pItem.SerializeToStream(dest);
            }

            dest.WriteFullEndElement();
            // The Paragraphs element stays open here so the alt text entry can be added inside it
            // below.
            dest.WriteStartElement("Paragraphs");
            foreach (IdmlElement element in this.Paragraphs) {
                dest.WriteStartElement("Paragraph");
                element.WriteToXml(dest);
                dest.WriteFullEndElement();
            }

            // Alt text goes into the paragraph list only once an ImportableAltTextId has been
            // assigned. It is wrapped like a paragraph and told apart by its element name on
            // reading.
            if (this.ObjectExportOption != null && this.ObjectExportOption.HasAttribute("ImportableAltTextId")) {
                dest.WriteStartElement("Paragraph");
                dest.WriteStartElement("ObjectExportOption");
                dest.WriteAttributeString("Type", this.ObjectExportOption.GetAttribute("Type"));
                dest.WriteAttributeString("ImportableAltTextId", this.ObjectExportOption.GetAttribute("ImportableAltTextId"));
                dest.WriteFullEndElement();
                dest.WriteFullEndElement();
            }

            dest.WriteFullEndElement();
            dest.WriteFullEndElement();
        }

        /// <summary>
        /// Only for DeserializeFromStream, which then creates PageItems and Paragraphs itself;
        /// until then both are null.
        /// </summary>
        private PageItem() {
            this.ParentStorys = new List<string>();
        }

        /// <summary>
        /// Rebuilds one item and its subtree from the form written by SerializeToStream. It returns
        /// null, without moving the reader, when the current node is not a PageItem element; the
        /// child loop relies on that null to find the end of the PageItems list.
        /// </summary>
        internal static PageItem DeserializeFromStream(System.Xml.XmlTextReader orig) {
            if (orig.Name != "PageItem") {
                return null;
            }

            PageItem pItem = new PageItem();
            // Self, Visible and Layer are assumed present. bool.Parse throws if Visible does not
            // hold True or False in any letter case.
            orig.MoveToAttribute("Self");
            pItem.Self = orig.Value;
            orig.MoveToAttribute("Visible");
            pItem.Visible = bool.Parse(orig.Value);
            pItem.ParentStorys = new List<string>();
            // Splits the '|'-joined list. The loop adds each part before a separator, and the
            // remainder is added when it is not empty. Example: "u1|u2" gives u1, then u2.
            if (orig.MoveToAttribute("ParentStory")) {
                string restOfParentStorys = orig.Value;
                int idx = restOfParentStorys.IndexOf('|');
                while (idx > 0) {
                    pItem.ParentStorys.Add(restOfParentStorys.Substring(0, idx));
                    restOfParentStorys = restOfParentStorys.Substring(idx + 1);
                    idx = restOfParentStorys.IndexOf('|');
                }

                if (restOfParentStorys.Length > 0) {
                    pItem.ParentStorys.Add(restOfParentStorys);
                }
            }

            orig.MoveToAttribute("Layer");
            pItem.Layer = orig.Value;

            // Leaves the attributes and moves on to the first child, which must be the transform,
            // followed by the location.
            orig.Read();

            pItem.ItemTransform = ItemTransform.DeserializeFromStream(orig);
            pItem.Location = ItemLocation.DeserializeFromStream(orig);

            // Child items are read until a node that is not a PageItem element, which should be
            // the PageItems end tag consumed next.
            orig.ReadStartElement("PageItems");
            pItem.PageItems = new List<PageItem>();
            while (true) {
                PageItem subPageItem = DeserializeFromStream(orig);
                if (subPageItem == null) {
                    break;
                }
                pItem.PageItems.Add(subPageItem);
            }

            orig.ReadEndElement();
            orig.ReadStartElement("Paragraphs");
            pItem.Paragraphs = new List<IdmlElement>();
            // Reads Paragraph wrappers until the node is no longer one. An ObjectExportOption
            // inside a wrapper becomes the alt text, not a paragraph.
            while (orig.Name == "Paragraph") {
                orig.ReadStartElement("Paragraph");
                IdmlElement element = IdmlElement.ReadElement(orig, true);
                if (element.Name == "ObjectExportOption") {
                    pItem.ObjectExportOption = element;
                } else {
                    pItem.Paragraphs.Add(element);
                }

                orig.ReadEndElement();
            }

            // The first call closes Paragraphs and the second closes this PageItem, leaving the
            // reader on the next sibling.
            orig.ReadEndElement();
            orig.ReadEndElement();
            return pItem;
        }
    }
}
