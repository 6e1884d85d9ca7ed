/*
 * Turns a document's content file, and optionally its styles file, into skeleton XML files plus
 * in-memory paragraph lists, then rebuilds the files from those lists. LinearizeContent streams
 * each file and replaces every text:p or text:h with an empty MMQ-Paragraph marker that carries a
 * running Id. It collapses style:style elements into single marker elements, writes the result
 * beside the original under an "mmq-" prefix and keeps the paragraphs. The methods in between pass
 * each paragraph to ODTElement, first Paragraphs and then HeaderAndFooterParagraphs.
 * DelinearizeContent reads the skeletons again and swaps each marker for its paragraph or for the
 * exported styles.
 */
#pragma warning restore IDE0130

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.ODT
{
    /// <summary>
    /// Carries the two file paths and both paragraph lists from the linearize pass to the
    /// delinearize pass; serialization keeps these and drops the file system.
    /// </summary>
    [Serializable()]
    internal class ODTContent
    {
        /// <summary>
        /// Not serialized, so it is unset after deserialization; only LinearizeContent uses it,
        /// while DelinearizeContent takes its own IFileSystem argument.
        /// </summary>
        [NonSerialized]
        IFileSystem fileSystem;

        /// <summary>
        /// Both skeleton files and the MMQSafeCopy folder are placed in this file's directory, the
        /// styles skeleton included.
        /// </summary>
        string contentFilePath;
        string styleFilePath;

        /// <summary>
        /// Paragraph and heading elements of the content file in document order, each with an Id
        /// matching its marker; after LinearizeContent, the items that
        /// ODTElement.LinearizeElementContent returns for an element sit directly after it.
        /// </summary>
        internal List<ODTElement> Paragraphs { get; private set; }
        /// <summary>
        /// Filled from the styles file only when importHeaderAndFooter is true; its Ids continue
        /// the numbering of the content file, so Ids are unique across both lists.
        /// </summary>
        internal List<ODTElement> HeaderAndFooterParagraphs { get; private set; }

        public ODTContent(string contentFilePath, string styleFilePath)
        {
            this.contentFilePath = contentFilePath;
            this.styleFilePath = styleFilePath;

            this.Paragraphs = new List<ODTElement>();
            this.HeaderAndFooterParagraphs = new List<ODTElement>();

            // The default file system is set here because LinearizeContent relies on this field
            // rather than on a parameter.
            this.fileSystem = DocConverterFileSystem.Default;
        }

        /// <summary>
        /// Makes backup copies, rewrites the content file into its skeleton, optionally does the
        /// same for the styles file, deletes the originals, and finally flattens every collected
        /// element. linearizedItemId is passed by ref through every LinearizeElementContent call,
        /// so numbering runs on across both lists and across calls.
        /// </summary>
        public void LinearizeContent(ref long linearizedItemId, bool importHeaderAndFooter,
            Dictionary<string, List<string>> fields)
        {
            // Backups of the unmodified files go into a MMQSafeCopy subfolder next to the content
            // file, created on demand.
            IDirectoryInfo safeCopyFolder = this.fileSystem.DirectoryInfo.New(Path.Combine(Path.GetDirectoryName(this.contentFilePath), "MMQSafeCopy"));
            if (!safeCopyFolder.Exists)
            {
                safeCopyFolder.Create();
            }

            // The two-argument Copy does not overwrite, so a file of the same name already in
            // MMQSafeCopy makes it throw.
            this.fileSystem.File.Copy(this.contentFilePath, Path.Combine(safeCopyFolder.FullName, Path.GetFileName(this.contentFilePath)));

            // Shared by both passes; with three paragraphs in the content file they get Ids 0, 1
            // and 2, and the first styles paragraph gets 3.
            int paragraphCount = 0;

            using (FileSystemStream stream = this.fileSystem.File.OpenRead(this.contentFilePath))
            {
                using (XmlTextReader src = new XmlTextReader(stream))
                {
                    using (FileSystemStream outfilestream = this.fileSystem.File.Create(Path.Combine(Path.GetDirectoryName(
                        this.contentFilePath), "mmq-" + Path.GetFileName(this.contentFilePath))))
                    {
                        using (XmlTextWriter dest = new XmlTextWriter(new StreamWriter(outfilestream)))
                        {
                            // Set after ODTElement.ReadElement has consumed a paragraph; the loop
                            // then treats the reader as already on the following node and skips
                            // one Read so that node is not lost.
                            bool dontReadYet = false;

                            // Nesting flags: tracked-changes content is dropped, and paragraphs
                            // inside a table of contents or an alphabetical index but outside its
                            // index-title get marker attributes.
                            bool bWithinTrackedChanges = false;
                            bool bWithinTOC = false;
                            bool bWithinTOCIndexTitle = false;
                            bool bWithinAlphabeticalIndex = false;
                            bool bWithinAlphabeticalIndexTitle = false;

                            // Only the first style:style of the content file produces an
                            // MMQ-Styles marker.
                            bool doStylesMarker = true;
                            while (!src.EOF)
                            {
                                if (!dontReadYet) src.Read();
                                else dontReadYet = false;

                                switch (src.NodeType)
                                {
                                    case XmlNodeType.Text:
                                    case XmlNodeType.Whitespace:
                                    case XmlNodeType.SignificantWhitespace:
                                        // Text inside tracked changes is not copied, so the whole
                                        // change region vanishes from the skeleton.
                                        if (!bWithinTrackedChanges)
                                            dest.WriteString(src.Value);
                                        break;

                                    case XmlNodeType.XmlDeclaration:
                                        if (!bWithinTrackedChanges)
                                            dest.WriteProcessingInstruction(src.Name, src.Value);
                                        break;

                                    case XmlNodeType.Element:
                                        // Only non-empty elements set a flag, because an empty
                                        // element has no EndElement to clear it; once inside a
                                        // table of contents, an index-title matches the
                                        // table-of-contents branch before the alphabetical-index
                                        // one.
                                        if (src.Name == "text:tracked-changes" && !src.IsEmptyElement)
                                            bWithinTrackedChanges = true;
                                        else if (src.Name == "text:table-of-content" && !src.IsEmptyElement)
                                            bWithinTOC = true;
                                        else if (bWithinTOC && src.Name == "text:index-title" && !src.IsEmptyElement)
                                            bWithinTOCIndexTitle = true;
                                        else if (src.Name == "text:alphabetical-index" && !src.IsEmptyElement)
                                            bWithinAlphabeticalIndex = true;
                                        else if (bWithinAlphabeticalIndex && src.Name == "text:index-title" && !src.IsEmptyElement)
                                            bWithinAlphabeticalIndexTitle = true;

                                        // The flag was set just above, so the text:tracked-changes
                                        // start tag itself is not written either.
                                        if (!bWithinTrackedChanges)
                                        {
                                            if (src.Name == "text:p" || src.Name == "text:h")
                                            {
                                                // The whole paragraph subtree moves into an
                                                // ODTElement, nested content included, and the
                                                // skeleton keeps only the marker.
                                                ODTElement newTextElem = ODTElement.ReadElement(src);
                                                newTextElem.AddAttribute(new ODTAttribute("Id", paragraphCount.ToString()));
                                                // Index-title paragraphs are left out, so only the
                                                // entry paragraphs of a table of contents or an
                                                // index are tagged.
                                                if (!bWithinTOCIndexTitle && bWithinTOC)
                                                    newTextElem.AddAttribute(new ODTAttribute("TOCElement", "true"));
                                                if (!bWithinAlphabeticalIndexTitle && bWithinAlphabeticalIndex)
                                                    newTextElem.AddAttribute(new ODTAttribute("IndexElement", "true"));
                                                this.Paragraphs.Add(newTextElem);
                                                // The empty marker with the same Id lets
                                                // DelinearizeContent find the paragraph again.
                                                dest.WriteStartElement("MMQ-Paragraph");
                                                dest.WriteAttributeString("Id", paragraphCount.ToString());
                                                dest.WriteEndElement();
                                                paragraphCount++;
                                                dontReadYet = true;
                                            }
                                            else if (src.Name == "style:style")
                                            {
                                                // Every style:style is dropped from the skeleton;
                                                // DelinearizeContent writes the exported styles in
                                                // place of this single marker.
                                                if (doStylesMarker)
                                                {
                                                    doStylesMarker = false;
                                                    dest.WriteStartElement("MMQ-Styles");
                                                    dest.WriteEndElement();
                                                }

                                                // Reads forward to the matching style:style end tag
                                                // so the style's children are skipped; the next Read
                                                // in the loop then moves past that end tag without
                                                // writing it.
                                                if (!src.IsEmptyElement)
                                                    while (src.NodeType != XmlNodeType.EndElement || src.Name != "style:style") src.Read();
                                            }
                                            else
                                            {
                                                // Any other element is copied with all its
                                                // attributes; after MoveToNextAttribute,
                                                // MoveToElement returns the reader to the element so
                                                // IsEmptyElement is read from the element.
                                                dest.WriteStartElement(src.Name);
                                                while (src.MoveToNextAttribute()) dest.WriteAttributeString(src.Name, src.Value);
                                                src.MoveToElement();
                                                // An empty element has no EndElement node, so it is
                                                // closed here; a non-empty one is closed when its
                                                // EndElement arrives.
                                                if (src.IsEmptyElement) dest.WriteEndElement();
                                            }
                                        }
                                        break;

                                    case XmlNodeType.EndElement:
                                        // The end tag is handled before the flags are cleared, so
                                        // the closing text:tracked-changes tag is also left out.
                                        if (!bWithinTrackedChanges) dest.WriteFullEndElement();

                                        if (src.Name == "text:tracked-changes") bWithinTrackedChanges = false;
                                        if (src.Name == "text:table-of-content") bWithinTOC = false;
                                        // The table-of-contents check comes first, so an
                                        // index-title closing inside a table of contents clears
                                        // only the table-of-contents title flag.
                                        if (bWithinTOC && src.Name == "text:index-title") bWithinTOCIndexTitle = false;
                                        if (src.Name == "text:alphabetical-index") bWithinAlphabeticalIndex = false;
                                        if (bWithinAlphabeticalIndex && src.Name == "text:index-title") bWithinAlphabeticalIndexTitle = false;
                                        break;

                                    case XmlNodeType.CDATA:
                                        if (!bWithinTrackedChanges) dest.WriteCData(src.Value);
                                        break;

                                    // None and Comment nodes are dropped, so the skeleton carries
                                    // no comments.
                                    case XmlNodeType.None:
                                        break;

                                    case XmlNodeType.Comment:
                                        break;

                                    default:
                                        // Any other node type, such as a DOCTYPE or processing
                                        // instruction, stops linearization with an exception.
                                        throw new ApplicationException();
                                }
                            }
                        }
                    }
                }

                // The original content file is removed; its body now exists only as the skeleton,
                // the backup and the Paragraphs list.
                this.fileSystem.File.Delete(this.contentFilePath);

                // The styles file goes through the same rewrite, except that it has no
                // tracked-changes or index handling and it separates styles by section.
                if (importHeaderAndFooter)
                {
                    // Backed up next to the content backup under its own file name.
                    this.fileSystem.File.Copy(this.styleFilePath, Path.Combine(safeCopyFolder.FullName, Path.GetFileName(this.styleFilePath)));

                    using (FileSystemStream styleStreamIn = this.fileSystem.File.OpenRead(this.styleFilePath))
                    {
                        using (XmlTextReader styleSrc = new XmlTextReader(styleStreamIn))
                        {
                            // The styles skeleton is written into the content file's directory,
                            // which is where DelinearizeContent looks for it.
                            using (FileSystemStream styleStreamOut = this.fileSystem.File.Create(Path.Combine(Path.GetDirectoryName(this.contentFilePath), "mmq-" + Path.GetFileName(this.styleFilePath))))
                            {
                                using (XmlTextWriter styleDest = new XmlTextWriter(new StreamWriter(styleStreamOut)))
                                {
                                    bool dontReadYet = false;

                                    bool doStylesMarker = true;
                                    bool doAutomaticStylesMarker = true;
                                    bool doMasterStylesMarker = true;
                                    bool bWithinAutomaticStyles = false;
                                    bool bWithinMasterStyles = false;

                                    while (!styleSrc.EOF)
                                    {
                                        if (!dontReadYet) styleSrc.Read();
                                        else dontReadYet = false;

                                        switch (styleSrc.NodeType)
                                        {
                                            case XmlNodeType.Text:
                                            case XmlNodeType.Whitespace:
                                            case XmlNodeType.SignificantWhitespace:
                                                styleDest.WriteString(styleSrc.Value);
                                                break;

                                            case XmlNodeType.XmlDeclaration:
                                                styleDest.WriteProcessingInstruction(styleSrc.Name, styleSrc.Value);
                                                break;

                                            case XmlNodeType.Element:
                                                // Paragraphs of the styles file go to
                                                // HeaderAndFooterParagraphs and use the same running
                                                // paragraphCount, which keeps Ids unique across both
                                                // lists.
                                                if (styleSrc.Name == "text:p" || styleSrc.Name == "text:h")
                                                {
                                                    ODTElement newTextElem = ODTElement.ReadElement(styleSrc);
                                                    newTextElem.AddAttribute(new ODTAttribute("Id", paragraphCount.ToString()));
                                                    this.HeaderAndFooterParagraphs.Add(newTextElem);
                                                    styleDest.WriteStartElement("MMQ-Paragraph");
                                                    styleDest.WriteAttributeString("Id", paragraphCount.ToString());
                                                    styleDest.WriteEndElement();
                                                    paragraphCount++;
                                                    dontReadYet = true;
                                                }
                                                else if (styleSrc.Name == "style:style")
                                                {
                                                    // Styles get one marker per section:
                                                    // MMQ-AutomaticStyles inside
                                                    // office:automatic-styles, MMQ-MasterStyles inside
                                                    // office:master-styles, and MMQ-Styles anywhere
                                                    // else, each written at most once.
                                                    if (bWithinAutomaticStyles)
                                                    {
                                                        if (doAutomaticStylesMarker)
                                                        {
                                                            doAutomaticStylesMarker = false;
                                                            styleDest.WriteStartElement("MMQ-AutomaticStyles");
                                                            styleDest.WriteEndElement();
                                                        }
                                                    }
                                                    else if (bWithinMasterStyles)
                                                    {
                                                        if (doMasterStylesMarker)
                                                        {
                                                            doMasterStylesMarker = false;
                                                            styleDest.WriteStartElement("MMQ-MasterStyles");
                                                            styleDest.WriteEndElement();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (doStylesMarker)
                                                        {
                                                            doStylesMarker = false;
                                                            styleDest.WriteStartElement("MMQ-Styles");
                                                            styleDest.WriteEndElement();
                                                        }
                                                    }

                                                    // Skips the style's children up to its end tag, as
                                                    // in the content pass.
                                                    if (!styleSrc.IsEmptyElement)
                                                        while (styleSrc.NodeType != XmlNodeType.EndElement || styleSrc.Name != "style:style") styleSrc.Read();
                                                }
                                                else
                                                {
                                                    // The section elements themselves are copied; they
                                                    // only set the flag that picks which marker a
                                                    // style:style in them gets.
                                                    if (styleSrc.Name == "office:automatic-styles")
                                                    {
                                                        bWithinAutomaticStyles = true;
                                                    }
                                                    else if (styleSrc.Name == "office:master-styles")
                                                    {
                                                        bWithinMasterStyles = true;
                                                    }

                                                    styleDest.WriteStartElement(styleSrc.Name);
                                                    while (styleSrc.MoveToNextAttribute()) styleDest.WriteAttributeString(styleSrc.Name, styleSrc.Value);
                                                    styleSrc.MoveToElement();
                                                    if (styleSrc.IsEmptyElement) styleDest.WriteEndElement();
                                                }
                                                break;

                                            case XmlNodeType.EndElement:
                                                // Leaving office:automatic-styles lets later
                                                // style:style elements pick another marker.
                                                if (styleSrc.Name == "office:automatic-styles")
                                                {
                                                    bWithinAutomaticStyles = false;
                                                }
                                                else if (styleSrc.Name == "office:master-styles")
                                                {
                                                    // This branch runs at the end of
                                                    // office:master-styles and clears
                                                    // bWithinMasterStyles.
                                                    bWithinMasterStyles = false;
                                                }

                                                styleDest.WriteFullEndElement();
                                                break;

                                            case XmlNodeType.CDATA:
                                                styleDest.WriteCData(styleSrc.Value);
                                                break;

                                            case XmlNodeType.None:
                                                break;

                                            case XmlNodeType.Comment:
                                                break;

                                            default:
                                                // Unlisted node types abort the styles pass in the
                                                // same way as the content pass.
                                                throw new ApplicationException();
                                        }
                                    }
                                }
                            }
                        }

                        // The original styles file is deleted once its skeleton and backup exist.
                        this.fileSystem.File.Delete(this.styleFilePath);
                    }
                }

                // Count is read on every pass, so items inserted at i + 1 are themselves visited
                // next and flattened in turn; with parent P returning C1 and C2, and C1 returning
                // G1, the list ends up P, C1, G1, C2.
                for (int i = 0; i < this.Paragraphs.Count; i++)
                {
                    this.Paragraphs.InsertRange(i + 1, ODTElement.LinearizeElementContent(this.Paragraphs[i],
                        ref linearizedItemId, fields));
                }

                // Header and footer elements are flattened the same way and keep advancing the
                // same linearizedItemId.
                for (int i = 0; i < this.HeaderAndFooterParagraphs.Count; i++)
                {
                    this.HeaderAndFooterParagraphs.InsertRange(i + 1, ODTElement.LinearizeElementContent(this.HeaderAndFooterParagraphs[i],
                        ref linearizedItemId, fields));
                }
            }
        }

        /// <summary>
        /// For each element, indicators are inserted first, with null as the third argument, and
        /// AlignHiddenTags runs only after that.
        /// </summary>
        internal void InsertInterpretedFormatingIndicators(Dictionary<string, Style> styles, Dictionary<string, List<string>> fields)
        {
            foreach (ODTElement elem in this.Paragraphs)
            {
                elem.InsertInterpretedFormatingIndicators(styles, fields, null);
                elem.AlignHiddenTags();
            }

            foreach (ODTElement elem in this.HeaderAndFooterParagraphs)
            {
                elem.InsertInterpretedFormatingIndicators(styles, fields, null);
                elem.AlignHiddenTags();
            }
        }

        /// <summary>
        /// Tag names are set element by element, content paragraphs before header and footer
        /// paragraphs.
        /// </summary>
        internal void SetTagNames()
        {
            foreach (ODTElement elem in this.Paragraphs)
                elem.SetTagNames();

            foreach (ODTElement elem in this.HeaderAndFooterParagraphs)
                elem.SetTagNames();
        }

        /// <summary>
        /// One catalogizedUFId, passed by ref, numbers entries across both lists; both dictionaries
        /// are filled by ODTElement.CatalogiseUFs.
        /// </summary>
        internal void CatalogiseUFs(ref long catalogizedUFId, Dictionary<string, ODTElement> UninterpretedFormatings,
            Dictionary<string, string> UFCatIdStyleNamePairs)
        {
            foreach (ODTElement elem in this.Paragraphs)
                elem.CatalogiseUFs(ref catalogizedUFId, UninterpretedFormatings, UFCatIdStyleNamePairs);

            foreach (ODTElement elem in this.HeaderAndFooterParagraphs)
                elem.CatalogiseUFs(ref catalogizedUFId, UninterpretedFormatings, UFCatIdStyleNamePairs);
        }

        /// <summary>
        /// FullStyles and UFCatIdStyleNamePairs are handed to each element unchanged.
        /// </summary>
        internal void UniteAndStructuralizeUFs(Dictionary<string, ODTStyleElement> FullStyles, Dictionary<string, string> UFCatIdStyleNamePairs)
        {
            foreach (ODTElement elem in this.Paragraphs)
                elem.UniteAndStructuralizeUFs(FullStyles, UFCatIdStyleNamePairs);

            foreach (ODTElement elem in this.HeaderAndFooterParagraphs)
                elem.UniteAndStructuralizeUFs(FullStyles, UFCatIdStyleNamePairs);
        }

        /// <summary>
        /// Writes content paragraphs first and header and footer paragraphs after them into one
        /// writer; importableParagraphId is advanced across both lists.
        /// </summary>
        internal void CreateImportableXml(XmlTextWriter dest, ref long importableParagraphId)
        {
            foreach (ODTElement elem in this.Paragraphs)
                elem.CreateImportableXml(dest, ref importableParagraphId);

            foreach (ODTElement elem in this.HeaderAndFooterParagraphs)
                elem.CreateImportableXml(dest, ref importableParagraphId);
        }

        /// <summary>
        /// Each element reads from the same reader in turn, in the list order CreateImportableXml
        /// writes.
        /// </summary>
        internal void ReadExportedXml(XmlTextReader orig)
        {
            foreach (ODTElement elem in this.Paragraphs)
                elem.ReadExportedXml(orig);

            foreach (ODTElement elem in this.HeaderAndFooterParagraphs)
                elem.ReadExportedXml(orig);
        }

        /// <summary>
        /// Applies DestructuralizeUFs to every element of both lists.
        /// </summary>
        internal void DestructuralizeUFs()
        {
            foreach (ODTElement elem in this.Paragraphs)
                elem.DestructuralizeUFs();

            foreach (ODTElement elem in this.HeaderAndFooterParagraphs)
                elem.DestructuralizeUFs();
        }

        /// <summary>
        /// Each element gets the same UninterpretedFormatings dictionary that CatalogiseUFs filled.
        /// </summary>
        internal void DecatalogizeUFs(Dictionary<string, ODTElement> UninterpretedFormatings)
        {
            foreach (ODTElement elem in this.Paragraphs)
                elem.DecatalogizeUFs(UninterpretedFormatings);

            foreach (ODTElement elem in this.HeaderAndFooterParagraphs)
                elem.DecatalogizeUFs(UninterpretedFormatings);
        }


        /// <summary>
        /// Calls InvertTagNames on every element of both lists.
        /// </summary>
        internal void InvertBreakHandlingOptions()
        {
            foreach (ODTElement elem in this.Paragraphs)
                elem.InvertTagNames();

            foreach (ODTElement elem in this.HeaderAndFooterParagraphs)
                elem.InvertTagNames();
        }

        /// <summary>
        /// Both lists get the same call except for the third flag, which is true only for header
        /// and footer paragraphs.
        /// </summary>
        internal void ProcessInterpretedFormatingIndicators(Dictionary<string, Style> Styles, Dictionary<string, ODTStyleElement> FullStyles)
        {
            foreach (ODTElement elem in this.Paragraphs)
                elem.ProcessInterpretedFormatingIndicators(Styles, FullStyles, false, false, false, false);

            foreach (ODTElement elem in this.HeaderAndFooterParagraphs)
                elem.ProcessInterpretedFormatingIndicators(Styles, FullStyles, true, false, false, false);
        }

        /// <summary>
        /// Rebuilds the content file, and when importHeaderAndFooter is set the styles file, from
        /// the skeletons and the lists. Extracted items are first folded back into their elements,
        /// then each marker is replaced by the element with its Id. Elements are removed from the
        /// lists as they are written, so this method empties the lists and works only once.
        /// </summary>
        internal void DelinearizeContent(string contentFilePath, Dictionary<string, ODTStyleElement> FullStyles, bool importHeaderAndFooter,
            IFileSystem fileSystem)
        {
            // The input is the "mmq-" skeleton; the output is the original path, which
            // LinearizeContent deleted.
            string fileInName = Path.Combine(Path.GetDirectoryName(contentFilePath), "mmq-" + Path.GetFileName(contentFilePath));
            string fileOutName = Path.Combine(Path.GetDirectoryName(contentFilePath), Path.GetFileName(contentFilePath));

            Dictionary<string, ODTElement> delinearizedContent = new Dictionary<string, ODTElement>();
            // Walking from the end means every entry that follows an element, which is where
            // LinearizeContent placed the items taken from it, is already in the dictionary when
            // that element's DelinearizeContent runs.
            for (int i = this.Paragraphs.Count - 1; i >= 0; i--)
            {
                ODTElement paragraphElement = this.Paragraphs[i];
                paragraphElement.DelinearizeContent(delinearizedContent);
                if (paragraphElement.HasAttribute("linid"))
                {
                    string id = paragraphElement.GetAttribute("linid");
                    paragraphElement.RemoveAttribute("linid");
                    // Entries carrying linid are moved into the dictionary and off the list, so
                    // afterwards only marker-backed paragraphs remain; Dictionary.Add throws if
                    // two entries share a linid.
                    delinearizedContent.Add(id, paragraphElement);
                    this.Paragraphs.RemoveAt(i);
                }
            }

            // Reads and copies the content skeleton node by node, the same way it was written.
            using (FileSystemStream stream = fileSystem.File.OpenRead(fileInName))
            {
                using (XmlTextReader src = new XmlTextReader(stream))
                {
                    using (FileSystemStream outfilestream = fileSystem.File.Create(fileOutName))
                    {
                        using (XmlTextWriter dest = new XmlTextWriter(new StreamWriter(outfilestream)))
                        {
                            bool dontReadYet = false;
                            while (!src.EOF)
                            {
                                if (!dontReadYet) src.Read();
                                else dontReadYet = false;

                                switch (src.NodeType)
                                {
                                    case XmlNodeType.Text:
                                    case XmlNodeType.Whitespace:
                                    case XmlNodeType.SignificantWhitespace:
                                        dest.WriteString(src.Value);
                                        break;
                                    case XmlNodeType.XmlDeclaration:
                                        dest.WriteProcessingInstruction(src.Name, src.Value);
                                        break;
                                    case XmlNodeType.Element:
                                        // ReadElement consumes the marker, and dontReadYet below
                                        // keeps the node after it.
                                        if (src.LocalName == "MMQ-Paragraph")
                                        {
                                            ODTElement srcElem = ODTElement.ReadElement(src);
                                            string elemId = srcElem.GetAttribute("Id");
                                            ODTElement targetElem = null;
                                            int targetElemInd = 0;
                                            // Finds the first remaining paragraph whose Id equals
                                            // the marker's Id; the list shrinks after every match,
                                            // so later searches are shorter.
                                            for (int i = 0; i < this.Paragraphs.Count; i++)
                                            {
                                                if (string.Compare(this.Paragraphs[i].GetAttribute("Id"), elemId) == 0)
                                                {
                                                    targetElem = this.Paragraphs[i];
                                                    targetElemInd = i;
                                                    break;
                                                }
                                            }
                                            // A marker without a paragraph closes the writer,
                                            // deletes the partial output and returns at once, so
                                            // neither the content file nor the styles file is
                                            // rebuilt.
                                            if (targetElem == null)
                                            {
                                                dest.Close();
                                                fileSystem.File.Delete(fileOutName);
                                                return;
                                            }
                                            // Id and ufcatid are removed before the element is
                                            // written so they do not end up in the rebuilt
                                            // document.
                                            targetElem.RemoveAttribute("Id");
                                            targetElem.RemoveAttribute("ufcatid");
                                            this.Paragraphs.RemoveAt(targetElemInd);
                                            targetElem.RestoreNamespaces();
                                            targetElem.WriteToXml(dest);

                                            dontReadYet = true;
                                        }
                                        else if (src.Name == "MMQ-Styles")
                                        {
                                            // Only styles exported and not taken from the styles
                                            // file replace the content file's single MMQ-Styles
                                            // marker.
                                            foreach (ODTStyleElement style in FullStyles.Values)
                                                if (style.ShouldExport && !style.FromStylesXml)
                                                    style.WriteToXml(dest);
                                        }
                                        else
                                        {
                                            // Other elements are copied with their attributes as
                                            // in the linearize pass.
                                            dest.WriteStartElement(src.Name);
                                            while (src.MoveToNextAttribute()) dest.WriteAttributeString(src.Name, src.Value);
                                            src.MoveToElement();
                                            if (src.IsEmptyElement) dest.WriteEndElement();
                                        }
                                        break;
                                    case XmlNodeType.EndElement:
                                        // WriteFullEndElement always writes an explicit closing
                                        // tag, even for an element left without content.
                                        dest.WriteFullEndElement();
                                        break;
                                    case XmlNodeType.CDATA:
                                        dest.WriteCData(src.Value);
                                        break;
                                    case XmlNodeType.None:
                                        break;
                                    // Comments are not accepted here; the skeleton contains none,
                                    // because the linearize pass dropped them.
                                    default:
                                        throw new ApplicationException();
                                }
                            }
                        }
                    }
                }

                // Uses the styles file path from the field, but puts both the skeleton and the
                // rebuilt styles file in the directory of the contentFilePath argument.
                if (importHeaderAndFooter)
                {
                    fileInName = Path.Combine(Path.GetDirectoryName(contentFilePath), "mmq-" + Path.GetFileName(this.styleFilePath));
                    fileOutName = Path.Combine(Path.GetDirectoryName(contentFilePath), Path.GetFileName(this.styleFilePath));

                    // A fresh dictionary keeps linid keys of header and footer items apart from
                    // those of the content pass.
                    delinearizedContent = new Dictionary<string, ODTElement>();
                    // Folds extracted items back in, walking backwards as in the content pass.
                    for (int i = this.HeaderAndFooterParagraphs.Count - 1; i >= 0; i--)
                    {
                        ODTElement paragraphElement = this.HeaderAndFooterParagraphs[i];
                        paragraphElement.DelinearizeContent(delinearizedContent);
                        if (paragraphElement.HasAttribute("linid"))
                        {
                            string id = paragraphElement.GetAttribute("linid");
                            paragraphElement.RemoveAttribute("linid");
                            delinearizedContent.Add(id, paragraphElement);
                            this.HeaderAndFooterParagraphs.RemoveAt(i);
                        }
                    }

                    using (FileSystemStream styleStreamIn = fileSystem.File.OpenRead(fileInName))
                    {
                        using (XmlTextReader styleSrc = new XmlTextReader(styleStreamIn))
                        {
                            using (FileSystemStream styleStreamOut = fileSystem.File.Create(fileOutName))
                            {
                                using (XmlTextWriter styleDest = new XmlTextWriter(new StreamWriter(styleStreamOut)))
                                {
                                    bool dontReadYet = false;
                                    while (!styleSrc.EOF)
                                    {
                                        if (!dontReadYet) styleSrc.Read();
                                        else dontReadYet = false;

                                        switch (styleSrc.NodeType)
                                        {
                                            case XmlNodeType.Text:
                                            case XmlNodeType.Whitespace:
                                            case XmlNodeType.SignificantWhitespace:
                                                styleDest.WriteString(styleSrc.Value);
                                                break;
                                            case XmlNodeType.XmlDeclaration:
                                                styleDest.WriteProcessingInstruction(styleSrc.Name, styleSrc.Value);
                                                break;
                                            case XmlNodeType.Element:
                                                // Marker lookup, removal of Id and ufcatid, and
                                                // writing work as for content paragraphs, but
                                                // against HeaderAndFooterParagraphs.
                                                if (styleSrc.LocalName == "MMQ-Paragraph")
                                                {
                                                    ODTElement srcElem = ODTElement.ReadElement(styleSrc);
                                                    string elemId = srcElem.GetAttribute("Id");
                                                    ODTElement targetElem = null;
                                                    int targetElemInd = 0;
                                                    for (int i = 0; i < this.HeaderAndFooterParagraphs.Count; i++)
                                                    {
                                                        if (string.Compare(this.HeaderAndFooterParagraphs[i].GetAttribute("Id"), elemId) == 0)
                                                        {
                                                            targetElem = this.HeaderAndFooterParagraphs[i];
                                                            targetElemInd = i;
                                                            break;
                                                        }
                                                    }
                                                    // A missing Id here deletes only the styles output;
                                                    // the content file rebuilt above stays.
                                                    if (targetElem == null)
                                                    {
                                                        styleDest.Close();
                                                        fileSystem.File.Delete(fileOutName);
                                                        return;
                                                    }
                                                    targetElem.RemoveAttribute("Id");
                                                    targetElem.RemoveAttribute("ufcatid");
                                                    this.HeaderAndFooterParagraphs.RemoveAt(targetElemInd);
                                                    targetElem.RestoreNamespaces();
                                                    targetElem.WriteToXml(styleDest);

                                                    dontReadYet = true;
                                                }
                                                else if (styleSrc.Name == "MMQ-Styles")
                                                {
                                                    // Styles taken from the styles file are split across
                                                    // the three markers: plain styles here, those
                                                    // flagged AutomaticStyle under MMQ-AutomaticStyles,
                                                    // and those flagged MasterStyle under
                                                    // MMQ-MasterStyles.
                                                    foreach (ODTStyleElement style in FullStyles.Values)
                                                        if (style.ShouldExport && style.FromStylesXml && !style.AutomaticStyle && !style.MasterStyle)
                                                            style.WriteToXml(styleDest);
                                                }
                                                else if (styleSrc.Name == "MMQ-AutomaticStyles")
                                                {
                                                    foreach (ODTStyleElement style in FullStyles.Values)
                                                        if (style.ShouldExport && style.FromStylesXml && style.AutomaticStyle)
                                                            style.WriteToXml(styleDest);
                                                }
                                                else if (styleSrc.Name == "MMQ-MasterStyles")
                                                {
                                                    foreach (ODTStyleElement style in FullStyles.Values)
                                                        if (style.ShouldExport && style.FromStylesXml && style.MasterStyle)
                                                            style.WriteToXml(styleDest);
                                                }
                                                else
                                                {
                                                    styleDest.WriteStartElement(styleSrc.Name);
                                                    while (styleSrc.MoveToNextAttribute()) styleDest.WriteAttributeString(styleSrc.Name, styleSrc.Value);
                                                    styleSrc.MoveToElement();
                                                    if (styleSrc.IsEmptyElement) styleDest.WriteEndElement();
                                                }
                                                break;
                                            case XmlNodeType.EndElement:
                                                styleDest.WriteFullEndElement();
                                                break;
                                            case XmlNodeType.CDATA:
                                                styleDest.WriteCData(styleSrc.Value);
                                                break;
                                            case XmlNodeType.None:
                                                break;
                                            default:
                                                throw new ApplicationException();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only content paragraphs take part in index marks; header and footer paragraphs are not
        /// passed to ODTElement here.
        /// </summary>
        internal void CreateOpenCloseIndexMarkTags(Dictionary<string, OpenCloseTagPair> OpenClosePairs)
        {
            foreach (ODTElement elem in this.Paragraphs)
                elem.CreateOpenCloseIndexMarkTags(OpenClosePairs);
        }

        internal void RestoreIndexMarkTags(Dictionary<string, OpenCloseTagPair> OpenClosePairs)
        {
            // One LastOpenIndexId, starting at null, passes by ref through the paragraphs in
            // order, so what one paragraph's call leaves in it is seen by the next.
            string LastOpenIndexId = null;
            foreach (ODTElement elem in this.Paragraphs)
                elem.RestoreIndexMarkTags(OpenClosePairs, ref LastOpenIndexId);
        }

        internal void ReplaceHiddenTags(bool importHiddenText, Dictionary<string, ODTElement> hiddenElements)
        {
            // Both lists share one hiddenElements dictionary, which ODTElement.ReplaceHiddenTags
            // receives along with importHiddenText.
            foreach (ODTElement elem in this.Paragraphs)
                elem.ReplaceHiddenTags(importHiddenText, hiddenElements);

            foreach (ODTElement elem in this.HeaderAndFooterParagraphs)
                elem.ReplaceHiddenTags(importHiddenText, hiddenElements);
        }

        internal void RestoreHiddenTags(bool importHiddenText, Dictionary<string, ODTElement> hiddenElements)
        {
            // Gets the same importHiddenText value and hiddenElements dictionary as
            // ReplaceHiddenTags, and visits the lists in the same order.
            foreach (ODTElement elem in this.Paragraphs)
                elem.RestoreHiddenTags(importHiddenText, hiddenElements);

            foreach (ODTElement elem in this.HeaderAndFooterParagraphs)
                elem.RestoreHiddenTags(importHiddenText, hiddenElements);
        }
    }
}
