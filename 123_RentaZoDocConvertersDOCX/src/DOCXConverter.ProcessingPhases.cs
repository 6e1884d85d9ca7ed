/*
 * Drives DOCX import as a fixed sequence of passes over the package's XML parts: the main
 * document, comments, notes, headers, footers, numbering, styles and chart drawings. Most passes
 * set this.processingPhase and then hand parts to this.framework.ProcessFile with the progress
 * handler and a namespace-qualified root element name. Most passes also run inside a SwapScope and
 * register the files they process with it through AddFile, while the style pass uses an
 * EraseProcessedFileScope. Several passes are optional, depending on settings for TOC and index
 * import, alternate content, tracked changes and numbering format import. Between the catalog
 * passes and the import pass, a fresh RelationshipContainer reads the content parts' relationships
 * and CollectAndLinearize runs. FilePreprocessionFinished closes the sequence.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;
using System;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.DocConverters.DOCX
{
    public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
    {
        /// <summary>
        /// Runs every phase in a fixed order. Many passes call ProcessFile with the same file and
        /// root name, so the processingPhase value assigned just before each call is the only
        /// argument-level difference between them. Reordering the passes changes which phase value
        /// each ProcessFile call sees.
        /// </summary>
        private void ProcessFiles()
        {
            this.framework.CreateSafeCopy(this.transfiles);
            // A List copy is made after CreateSafeCopy, and all membership tests below use this
            // copy. A part missing from it is skipped in every pass rather than raising an error.
            List<string> transFiles = new List<string>(this.transfiles);
            List<string> headerFiles = new List<string>();
            List<string> footerFiles = new List<string>();
            // Sorts header and footer parts by a substring match that uses the platform separator.
            // On Windows, "word\header1.xml" goes to headerFiles and "word\footer2.xml" goes to
            // footerFiles. Paths in transfiles must use the same separator, or no header or footer
            // is found. List order follows transfiles, so later passes visit the parts in that
            // order.
            using (List<string>.Enumerator enumerator = transFiles.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string item = enumerator.Current;
                    if (item.Contains("word" + Path.DirectorySeparatorChar + "header"))
                    {
                        headerFiles.Add(item);
                    }
                    if (item.Contains("word" + Path.DirectorySeparatorChar + "footer"))
                    {
                        footerFiles.Add(item);
                    }
                }
            }
            // The body part name goes through ChangeDocumentName. Its result, not the literal
            // path, is what every later Contains check and body ProcessFile call uses.
            string trgFile = this.ChangeDocumentName("word" + Path.DirectorySeparatorChar + "document.xml");
            // Runs only when TOC import is off, and visits only the body part, not headers or
            // footers.
            if (!this.configuration.ImportTOC)
            {
                this.processingPhase = DOCXConverter.ProcessingPhase.IndicatingToc;
                using (SwapScope swapScope = this.framework.GetSwapScope())
                {
                    if (transFiles.Contains(trgFile))
                    {
                        // The part is processed first and then registered with the scope, which is
                        // disposed when the using block ends.
                        this.framework.ProcessFile(trgFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", this.progressHandler);
                        swapScope.AddFile(trgFile);
                    }
                }
            }
            // Same shape as the TOC pass, but runs when index import is off and uses the
            // IndicatingIndex phase.
            if (!this.configuration.ImportIndex)
            {
                this.processingPhase = DOCXConverter.ProcessingPhase.IndicatingIndex;
                using (SwapScope swapScope = this.framework.GetSwapScope())
                {
                    if (transFiles.Contains(trgFile))
                    {
                        this.framework.ProcessFile(trgFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", this.progressHandler);
                        swapScope.AddFile(trgFile);
                    }
                }
            }
            // Runs only under UseStandardFromAlternateContents. Unlike the two passes above, it
            // also visits every header and footer, each under its own root name (hdr or ftr).
            if (this.configuration.CompatibilityHandling == OpenXMLFramework.CompatibilityHandlingDuringImport.UseStandardFromAlternateContents)
            {
                this.processingPhase = DOCXConverter.ProcessingPhase.IndicatingNotImportedAltContent;
                using (SwapScope swapScope = this.framework.GetSwapScope())
                {
                    if (transFiles.Contains(trgFile))
                    {
                        this.framework.ProcessFile(trgFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", this.progressHandler);
                        swapScope.AddFile(trgFile);
                    }
                    foreach (string headerFile in headerFiles)
                    {
                        this.framework.ProcessFile(headerFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr", this.progressHandler);
                        swapScope.AddFile(headerFile);
                    }
                    foreach (string footerFile in footerFiles)
                    {
                        this.framework.ProcessFile(footerFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr", this.progressHandler);
                        swapScope.AddFile(footerFile);
                    }
                }
            }
            // With tracked-change import on, the same parts go through ProcessChangeTrackedFiles
            // twice: first under PreTrackChanges, then under TrackChanges. Because the phase is
            // the only difference between the two calls, swapping the assignments swaps the order
            // of the passes.
            if (this.configuration.TrackChangesImportType == OpenXMLTrackChangesImportType.Import)
            {
                this.processingPhase = DOCXConverter.ProcessingPhase.PreTrackChanges;
                this.ProcessChangeTrackedFiles(trgFile, transFiles, headerFiles, footerFiles);
                this.processingPhase = DOCXConverter.ProcessingPhase.TrackChanges;
                this.ProcessChangeTrackedFiles(trgFile, transFiles, headerFiles, footerFiles);
            }
            // The cleaning pass always runs. Body, comments, endnotes and footnotes are each
            // visited only if present in transFiles, and headers and footers are always visited
            // because their lists come from transFiles.
            this.processingPhase = DOCXConverter.ProcessingPhase.CleaningFiles;
            using (SwapScope swapScope = this.framework.GetSwapScope())
            {
                if (transFiles.Contains(trgFile))
                {
                    this.framework.ProcessFile(trgFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", this.progressHandler);
                    swapScope.AddFile(trgFile);
                }
                if (transFiles.Contains("word" + Path.DirectorySeparatorChar + "comments.xml"))
                {
                    this.framework.ProcessFile("word" + Path.DirectorySeparatorChar + "comments.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:comments", this.progressHandler);
                    swapScope.AddFile("word" + Path.DirectorySeparatorChar + "comments.xml");
                }
                if (transFiles.Contains("word" + Path.DirectorySeparatorChar + "endnotes.xml"))
                {
                    this.framework.ProcessFile("word" + Path.DirectorySeparatorChar + "endnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:endnotes", this.progressHandler);
                    swapScope.AddFile("word" + Path.DirectorySeparatorChar + "endnotes.xml");
                }
                if (transFiles.Contains("word" + Path.DirectorySeparatorChar + "footnotes.xml"))
                {
                    this.framework.ProcessFile("word" + Path.DirectorySeparatorChar + "footnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:footnotes", this.progressHandler);
                    swapScope.AddFile("word" + Path.DirectorySeparatorChar + "footnotes.xml");
                }
                foreach (string headerFile in headerFiles)
                {
                    this.framework.ProcessFile(headerFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr", this.progressHandler);
                    swapScope.AddFile(headerFile);
                }
                foreach (string footerFile in footerFiles)
                {
                    this.framework.ProcessFile(footerFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr", this.progressHandler);
                    swapScope.AddFile(footerFile);
                }
            }
            // Numbering is split into this catalog pass and a later ImportNumberingFormats pass,
            // and each is skipped by a different setting. With
            // ImportAllAvailableNumberingFormatsInline only the later pass runs, with
            // ImportUsedNumberingFormatsInline only this one runs, and with any other value both
            // run. Neither runs without numbering.xml, and neither uses a scope.
            if (this.configuration.NumberingFormatImportType != DOCXNumberingFormatImportType.ImportAllAvailableNumberingFormatsInline)
            {
                if (transFiles.Contains("word" + Path.DirectorySeparatorChar + "numbering.xml"))
                {
                    this.processingPhase = DOCXConverter.ProcessingPhase.BuildingNumberingCatalog;
                    this.framework.ProcessFile("word" + Path.DirectorySeparatorChar + "numbering.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:numbering", this.progressHandler);
                }
            }
            // Styles are read inside an erase scope instead of a swap scope.
            this.processingPhase = DOCXConverter.ProcessingPhase.BuildingStyleCatalog;
            using (EraseProcessedFileScope eraseProcessedFileScope = this.framework.GetEraseProcessedFileScope())
            {
                if (transFiles.Contains("word" + Path.DirectorySeparatorChar + "styles.xml"))
                {
                    this.framework.ProcessFile("word" + Path.DirectorySeparatorChar + "styles.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:styles", this.progressHandler);
                    eraseProcessedFileScope.AddFile("word" + Path.DirectorySeparatorChar + "styles.xml");
                }
                // Called inside the scope whether or not styles.xml was present, so inheritance is
                // resolved over whatever the catalog holds at this point.
                this.styleCatalog.UpdatePropertiesAccordingToInheritance();
            }
            // A new container replaces any earlier one on each run. Relationships are read for the
            // body, comments, footnotes, endnotes, headers and footers, all before
            // CollectAndLinearize and the import pass.
            this.relationshipContainer = new RelationshipContainer();
            if (transFiles.Contains(trgFile))
            {
                // The relative part name is combined with TemporaryFolder and made absolute with
                // GetFullPath, so the container receives a full file path rather than a
                // package-relative name.
                this.relationshipContainer.ReadRelationsForFile(Path.GetFullPath(Path.Combine(this.framework.TemporaryFolder, trgFile)));
            }
            string commentsFile = "word" + Path.DirectorySeparatorChar + "comments.xml";
            if (transFiles.Contains(commentsFile))
            {
                this.relationshipContainer.ReadRelationsForFile(Path.GetFullPath(Path.Combine(this.framework.TemporaryFolder, commentsFile)));
            }
            string footnotesFile = "word" + Path.DirectorySeparatorChar + "footnotes.xml";
            if (transFiles.Contains(footnotesFile))
            {
                this.relationshipContainer.ReadRelationsForFile(Path.GetFullPath(Path.Combine(this.framework.TemporaryFolder, footnotesFile)));
            }
            string endnotesFile = "word" + Path.DirectorySeparatorChar + "endnotes.xml";
            if (transFiles.Contains(endnotesFile))
            {
                this.relationshipContainer.ReadRelationsForFile(Path.GetFullPath(Path.Combine(this.framework.TemporaryFolder, endnotesFile)));
            }
            // Headers and footers need no Contains check here because both lists were built from
            // transFiles.
            foreach (string headerFile in headerFiles)
            {
                this.relationshipContainer.ReadRelationsForFile(Path.GetFullPath(Path.Combine(this.framework.TemporaryFolder, headerFile)));
            }
            foreach (string footerFile in footerFiles)
            {
                this.relationshipContainer.ReadRelationsForFile(Path.GetFullPath(Path.Combine(this.framework.TemporaryFolder, footerFile)));
            }
            // Runs after the style catalog and relationships are in place and before the
            // ImportingFiles pass, and receives the same part name and lists as the other passes.
            this.CollectAndLinearize(trgFile, transFiles, headerFiles, footerFiles);
            // This is the main import pass. Footers are processed before headers here, the reverse
            // of the order used in the other passes of this method.
            this.processingPhase = DOCXConverter.ProcessingPhase.ImportingFiles;
            using (SwapScope swapScope = this.framework.GetSwapScope())
            {
                if (transFiles.Contains(trgFile))
                {
                    this.framework.ProcessFile(trgFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", this.progressHandler);
                    swapScope.AddFile(trgFile);
                }
                foreach (string footerFile in footerFiles)
                {
                    this.framework.ProcessFile(footerFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr", this.progressHandler);
                    swapScope.AddFile(footerFile);
                }
                foreach (string headerFile in headerFiles)
                {
                    this.framework.ProcessFile(headerFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr", this.progressHandler);
                    swapScope.AddFile(headerFile);
                }
            }
            // Chart user-shape drawings are picked by the substring "drawings" + separator +
            // "drawing" under "word". Their root name is GetChartNSURI(false) followed by
            // ":userShapes". This loop has no scope and sets no phase, so it runs while
            // processingPhase still holds ImportingFiles.
            foreach (string file in transFiles)
            {
                if (file.Contains("word" + Path.DirectorySeparatorChar + "drawings" + Path.DirectorySeparatorChar + "drawing"))
                {
                    this.framework.ProcessFile(file, GetChartNSURI(false) + ":userShapes", this.progressHandler);
                }
            }
            // This is the second half of the numbering split described at the catalog pass. It is
            // skipped only under ImportUsedNumberingFormatsInline.
            if (this.configuration.NumberingFormatImportType != DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline)
            {
                if (transFiles.Contains("word" + Path.DirectorySeparatorChar + "numbering.xml"))
                {
                    this.processingPhase = DOCXConverter.ProcessingPhase.ImportNumberingFormats;
                    this.framework.ProcessFile("word" + Path.DirectorySeparatorChar + "numbering.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:numbering", this.progressHandler);
                }
            }
            // Import_Clean covers comments, endnotes and footnotes inside a swap scope, each only
            // if present.
            this.processingPhase = DOCXConverter.ProcessingPhase.Import_Clean;
            using (SwapScope swapScope = this.framework.GetSwapScope())
            {
                if (transFiles.Contains("word" + Path.DirectorySeparatorChar + "comments.xml"))
                {
                    this.framework.ProcessFile("word" + Path.DirectorySeparatorChar + "comments.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:comments", this.progressHandler);
                    swapScope.AddFile("word" + Path.DirectorySeparatorChar + "comments.xml");
                }
                if (transFiles.Contains("word" + Path.DirectorySeparatorChar + "endnotes.xml"))
                {
                    this.framework.ProcessFile("word" + Path.DirectorySeparatorChar + "endnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:endnotes", this.progressHandler);
                    swapScope.AddFile("word" + Path.DirectorySeparatorChar + "endnotes.xml");
                }
                if (transFiles.Contains("word" + Path.DirectorySeparatorChar + "footnotes.xml"))
                {
                    this.framework.ProcessFile("word" + Path.DirectorySeparatorChar + "footnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:footnotes", this.progressHandler);
                    swapScope.AddFile("word" + Path.DirectorySeparatorChar + "footnotes.xml");
                }
            }
            // Body, headers and footers are processed again outside any scope. They still run
            // under Import_Clean, because processingPhase is not changed after the scope above
            // ends.
            if (transFiles.Contains(trgFile))
            {
                this.framework.ProcessFile(trgFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", this.progressHandler);
            }
            foreach (string headerFile in headerFiles)
            {
                this.framework.ProcessFile(headerFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr", this.progressHandler);
            }
            foreach (string footerFile in footerFiles)
            {
                this.framework.ProcessFile(footerFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr", this.progressHandler);
            }
            // Called once, after every pass over the parts has finished.
            this.framework.FilePreprocessionFinished();
        }

        /// <summary>
        /// Visits the body, endnotes, footnotes, headers, footers and chart drawing parts in one
        /// swap scope; comments.xml is not among them. The caller sets the phase beforehand, so the
        /// same method serves both the PreTrackChanges and TrackChanges passes. The documentXml
        /// argument is the ChangeDocumentName result, checked against lstTransFiles like the other
        /// parts.
        /// </summary>
        private void ProcessChangeTrackedFiles(string documentXml, List<string> lstTransFiles, List<string> headerFiles, List<string> footerFiles)
        {
            using (SwapScope swapScope = this.framework.GetSwapScope())
            {
                if (lstTransFiles.Contains(documentXml))
                {
                    this.framework.ProcessFile(documentXml, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", this.progressHandler);
                    swapScope.AddFile(documentXml);
                }
                if (lstTransFiles.Contains("word" + Path.DirectorySeparatorChar + "endnotes.xml"))
                {
                    this.framework.ProcessFile("word" + Path.DirectorySeparatorChar + "endnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:endnotes", this.progressHandler);
                    swapScope.AddFile("word" + Path.DirectorySeparatorChar + "endnotes.xml");
                }
                if (lstTransFiles.Contains("word" + Path.DirectorySeparatorChar + "footnotes.xml"))
                {
                    this.framework.ProcessFile("word" + Path.DirectorySeparatorChar + "footnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:footnotes", this.progressHandler);
                    swapScope.AddFile("word" + Path.DirectorySeparatorChar + "footnotes.xml");
                }
                foreach (string headerFile in headerFiles)
                {
                    this.framework.ProcessFile(headerFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr", this.progressHandler);
                    swapScope.AddFile(headerFile);
                }
                foreach (string footerFile in footerFiles)
                {
                    this.framework.ProcessFile(footerFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr", this.progressHandler);
                    swapScope.AddFile(footerFile);
                }
                // Drawing parts are selected by the same substring test and root name as in the
                // ProcessFiles import pass, scanning the whole transFiles list.
                foreach (string file in lstTransFiles)
                {
                    if (file.Contains("word" + Path.DirectorySeparatorChar + "drawings" + Path.DirectorySeparatorChar + "drawing"))
                    {
                        this.framework.ProcessFile(file, GetChartNSURI(false) + ":userShapes", this.progressHandler);
                    }
                }
            }
        }
        // (The fields repeated here from DOCXConverter.cs and DOCXConverter.DocumentExamination.cs are declared there.)
    }
}
