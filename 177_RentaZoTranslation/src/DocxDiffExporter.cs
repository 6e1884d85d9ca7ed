/*
 * Exports a translation document's row version history as a Word .docx file that shows edits as
 * tracked changes and carries the rows' comments. ExporToDocx writes an embedded template package
 * to a temporary folder, unzips it, and copies it to an output folder. It then rebuilds
 * document.xml, settings.xml and comments.xml by streaming each template part through an XmlReader
 * into an XmlWriter, replacing chosen elements, and zips the output folder to the target path. All
 * per-export state lives in one DocxDiffExporterProcess passed to every method: rsids, comment ids
 * and maps, the change-id counter and a row lookup. The document part must be written first,
 * because writing it fills the rsid table and comment collections that the other two parts read.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using System.Xml;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Common.Job;
using RentaZo.Utils.Zip;
using RentaZo.Languages;
using System.Security;

namespace RentaZo.Translation
{
    /// <summary>
    /// Static exporter. Each row becomes one paragraph: its chosen versions are split into tokens,
    /// diffed version against version, grouped by identical change history, and written as plain,
    /// w:ins or w:del runs.
    /// </summary>
    public static class DocxDiffExporter
    {

        #region ExportFunction
        /// <summary>
        /// Entry point. minorBegin and minorEnd select the minor versions to compare, and a
        /// minorEnd of -1 means no upper bound. trackBase chooses between range-based selection and
        /// comparison against a row's inserted match. Progress on jobInfo advances once per row.
        /// </summary>
        public static void ExporToDocx(string filename, int minorBegin, int minorEnd, IDocxDiffExporterDataProvider docToExport, TrackBases trackBase, JobInfo jobInfo)
        {
            DocxDiffExporterProcess exportVars = new DocxDiffExporterProcess();
            exportVars.docToExport = docToExport;
            exportVars.currentTrackBase = trackBase;
            exportVars.jobInfo = jobInfo;
            // The locale code is written into a w:lang element on every text run produced by
            // SegmentVersionGroup.
            exportVars.TargetLangCode = LanguageData.GetLocaleCodeFromIsoCode3Letter(docToExport.TargetLangCode);

            Random r = new Random();
            // Seeds the rsid counter that GetRandomRsid increments. The seed is below 16777215, so
            // the first increment stays inside the counter's range.
            exportVars._lastRsid = r.Next(16777215);

            // WriteDocumentXmlBody increments CurrentProgress once for every row in Rows,
            // including rows that produce no paragraph, so the count ends at AllRowCount.
            exportVars.jobInfo.MaxProgress = docToExport.AllRowCount;
            exportVars.jobInfo.CurrentProgress = 0;

            string tempFolder;
            // Every file the export creates lives under tempFolder, which is scoped to this using
            // block.
            using (TempPathHelper.GetTempFolderForScope(out tempFolder))
            {
                Directory.CreateDirectory(tempFolder);

                string templateDir = Path.Combine(tempFolder, "template");
                string outputDir = Path.Combine(tempFolder, "output");

                byte[] templateContents = Properties.Resources.DocxVersionHistoryTemplate;
                // The template is saved to disk first because ZipIOHelper extracts from a file
                // path.
                File.WriteAllBytes(Path.Combine(tempFolder, "template.docx"), templateContents);

                ZipIOHelper.ExtractFile
                    (
                    Path.Combine(tempFolder, "template.docx"),
                    templateDir
                    );

                DirectoryInfo sourceDirInfo = new DirectoryInfo(templateDir);

                // templateDir stays unchanged so readers can stream the original parts, while
                // File.Create below truncates and rewrites their copies in outputDir.
                IOHelper.RecursiveCopyDirectory(templateDir, outputDir);

                using (FileStream outputStream = File.Create(Path.Combine(outputDir, DocxDiffExporter.documentPath)))
                using(XmlWriter writer = XmlWriter.Create(outputStream, new XmlWriterSettings() { Indent = true, IndentChars = "\t"}))
                {
                    using(FileStream  template = File.OpenRead(Path.Combine(templateDir, DocxDiffExporter.documentPath)))
                    using (XmlReader reader = XmlReader.Create(template))
                    {
                        // Must run before the settings and comments parts. It builds
                        // exportVars.Rsids and registers every comment that the next two passes
                        // write out.
                        createDocumentXML(reader, writer, minorBegin, minorEnd, exportVars);
                    }
                }

                using (FileStream outputStream = File.Create(Path.Combine(outputDir, DocxDiffExporter.settingsPath)))
                using (XmlWriter writer = XmlWriter.Create(outputStream, new XmlWriterSettings() {Indent = true, IndentChars = "\t" }))
                {
                    using (FileStream template = File.OpenRead(Path.Combine(templateDir, DocxDiffExporter.settingsPath)))
                    using (XmlReader reader = XmlReader.Create(template))
                    {
                        // Replaces the template's rsid list with the rsids generated during the
                        // document pass.
                        CreateSettingsXml(reader, writer, exportVars);
                    }
                }

                using (FileStream outputStream = File.Create(Path.Combine(outputDir, commentsPath)))
                using (XmlWriter writer = XmlWriter.Create(outputStream, new XmlWriterSettings() { Indent = true, IndentChars = "\t" }))
                {
                    using (FileStream template = File.OpenRead(Path.Combine(templateDir, commentsPath)))
                    using (XmlReader reader = XmlReader.Create(template))
                    {
                        // Writes the comments collected while the document body was generated.
                        CreateCommentsXml(reader, writer, exportVars);
                    }
                }

                // Repackages the output folder, now holding the rewritten parts and the untouched
                // copied files, into the destination file.
                ZipIOHelper.CompressDirectory(outputDir, filename);
            }
        }

        /// <summary>
        /// Relative paths of the three rewritten parts inside the extracted package.
        /// </summary>
        const string documentPath = "word\\document.xml";
        const string settingsPath = "word\\settings.xml";
        const string commentsPath = "word\\comments.xml";
        /// <summary>
        /// WordprocessingML main namespace, always written with the "w" prefix.
        /// </summary>
        const string DefNS = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        /// <summary>
        /// XML namespace, used to emit xml:space="preserve" on text elements so leading and
        /// trailing spaces survive.
        /// </summary>
        const string XMLNS = "http://www.w3.org/XML/1998/namespace";

        /// <summary>
        /// Copies the template's document.xml node by node and swaps the whole w:body for content
        /// generated from the document's rows.
        /// </summary>
        private static void createDocumentXML(XmlReader reader, XmlWriter writer, int minorBegin, int minorEnd, DocxDiffExporterProcess exportVars)
        {
            // The rsid table must exist before the body is written, because writeRowDifference and
            // the group writers look rsids up by minor version.
            AddRsiDsFromMinorVersions(minorBegin, minorEnd, exportVars);

            // Moves the reader onto the first node; each loop pass handles the current node, then
            // advances unless the handler already moved the reader.
            reader.Read();
            while(!reader.EOF)
            {
                bool readNeeded = true;

                switch(reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "w:body")
                        {
                            // ReadInnerXml on an element consumes the template body and leaves the
                            // reader past its end tag. That is why the extra Read is skipped, and
                            // why the generated body writes its own start and end tags.
                            reader.ReadInnerXml();
                            readNeeded = false;
                            WriteDocumentXmlBody(exportVars.docToExport.Rows, writer, minorBegin, minorEnd, exportVars);
                        }
                        else
                        {
                            // Prefixed elements keep their prefix and namespace, and unprefixed
                            // ones are written by local name only.
                            if (!string.IsNullOrEmpty(reader.Prefix))
                            {
                                writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                            }
                            else
                            {
                                writer.WriteStartElement(reader.LocalName);
                            }

                            // With defattr true, every attribute is copied, namespace declarations
                            // included. MoveToElement then returns the reader from the attributes
                            // to the element itself so IsEmptyElement refers to it.
                            writer.WriteAttributes(reader, true);

                            reader.MoveToElement();
                            // A self-closing element produces no EndElement node, so it is closed
                            // here. Any other element is closed when its EndElement node arrives.
                            if (reader.IsEmptyElement)
                            {
                                //If element without close tag we write natually
                                writer.WriteEndElement();
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // WriteFullEndElement always emits an explicit closing tag, even for an
                        // element that got no content.
                        writer.WriteFullEndElement();
                        break;
                    case XmlNodeType.Text:
                        writer.WriteString(reader.Value);
                        break;
                    case XmlNodeType.Whitespace:
                        writer.WriteWhitespace(reader.Value);
                        break;
                    case XmlNodeType.Comment:
                        writer.WriteComment(reader.Value);
                        break;
                    case XmlNodeType.XmlDeclaration:
                        writer.WriteProcessingInstruction(reader.Name, reader.Value);
                        break;
                    case XmlNodeType.DocumentType:
                        string pubId = null;
                        string sysId = null;
                        string val = null;

                        if (reader.MoveToAttribute("PUBLIC"))
                        {
                            pubId = reader.Value;
                        }
                        if (reader.MoveToAttribute("SYSTEM"))
                        {
                            sysId = reader.Value;
                        }

                        reader.MoveToElement();
                        // A null internal subset writes only the name and any PUBLIC and SYSTEM
                        // identifiers the template had.
                        writer.WriteDocType(reader.Name, pubId, sysId, val);
                        break;
                    default:
                        // Any node type not handled above, such as CDATA, a processing instruction
                        // or significant whitespace, aborts the export. The None label below
                        // default still matches, because C# case order has no effect.
                        throw new Exception("Unexpected node type");
                    case XmlNodeType.None:
                        break;
                }

                if (readNeeded)
                {
                    reader.Read();
                }


            }

        }

        /// <summary>
        /// Same node-copying loop as createDocumentXML, except the template's w:rsids element is
        /// replaced by one built from exportVars.Rsids.
        /// </summary>
        private static void CreateSettingsXml(XmlReader reader, XmlWriter writer, DocxDiffExporterProcess exportVars)
        {
            reader.Read();
            while (!reader.EOF)
            {
                bool readNeeded = true;

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "w:rsids")
                        {
                            // ReadOuterXml consumes the whole element, end tag included, and moves
                            // past it. If the template has no w:rsids element, no rsid list is
                            // written.
                            reader.ReadOuterXml();
                            readNeeded = false;

                            // AddRsiDsFromMinorVersions adds keys starting at 0, so while
                            // CurrentMinorVersion is not negative the root is minor version 0's
                            // rsid. Min would throw on an empty table.
                            int minRsidId = exportVars.Rsids.Min(pair => pair.Key);

                            // The rsidRoot element comes first, then one w:rsid for every table
                            // entry, including the extra entry added when minorEnd is -1.
                            writer.WriteStartElement("w", "rsids", DefNS);

                            writer.WriteStartElement("w", "rsidRoot", DefNS);
                            writer.WriteAttributeString("w", "val", DefNS, exportVars.Rsids[minRsidId]);
                            writer.WriteEndElement();

                            foreach (var pair in exportVars.Rsids)
                            {
                                writer.WriteStartElement("w", "rsid", DefNS);
                                writer.WriteAttributeString("w", "val", DefNS, pair.Value);
                                writer.WriteEndElement();
                            }

                            writer.WriteEndElement();

                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(reader.Prefix))
                            {
                                writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                            }
                            else
                            {
                                writer.WriteStartElement(reader.LocalName);
                            }

                            writer.WriteAttributes(reader, true);

                            reader.MoveToElement();
                            if (reader.IsEmptyElement)
                            {
                                //If element without close tag we write natually
                                writer.WriteEndElement();
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        writer.WriteFullEndElement();
                        break;
                    case XmlNodeType.Text:
                        writer.WriteString(reader.Value);
                        break;
                    case XmlNodeType.Whitespace:
                        writer.WriteWhitespace(reader.Value);
                        break;
                    case XmlNodeType.Comment:
                        writer.WriteComment(reader.Value);
                        break;
                    case XmlNodeType.XmlDeclaration:
                        writer.WriteProcessingInstruction(reader.Name, reader.Value);
                        break;
                    case XmlNodeType.DocumentType:
                        string pubId = null;
                        string sysId = null;
                        string val = null;

                        if (reader.MoveToAttribute("PUBLIC"))
                        {
                            pubId = reader.Value;
                        }
                        if (reader.MoveToAttribute("SYSTEM"))
                        {
                            sysId = reader.Value;
                        }

                        reader.MoveToElement();
                        writer.WriteDocType(reader.Name, pubId, sysId, val);
                        break;
                    default:
                        throw new Exception("Unexpected node type");
                    case XmlNodeType.None:
                        break;
                }

                if (readNeeded)
                {
                    reader.Read();
                }


            }
        }

        /// <summary>
        /// Copies the template's comments.xml and writes a w:comment for every comment registered
        /// while the body was generated. The entries go immediately after the w:comments start tag.
        /// </summary>
        private static void CreateCommentsXml(XmlReader reader, XmlWriter writer, DocxDiffExporterProcess exportVars)
        {
            reader.Read();
            while (!reader.EOF)
            {
                bool readNeeded = true;

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (!string.IsNullOrEmpty(reader.Prefix))
                        {
                            writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                        }
                        else
                        {
                            writer.WriteStartElement(reader.LocalName);
                        }

                        writer.WriteAttributes(reader, true);

                        reader.MoveToElement();
                        if (reader.IsEmptyElement)
                        {
                            //If element without close tag we write natually
                            writer.WriteEndElement();
                        }
                        // Injecting here places the generated comments before any children the
                        // template's w:comments element already had.
                        if (reader.Name == "w:comments")
                        {
                            foreach (var comment in exportVars._comments)
                            {
                                WriteComment(writer, comment.Key, comment.Value, exportVars);
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        writer.WriteFullEndElement();
                        break;
                    case XmlNodeType.Text:
                        writer.WriteString(reader.Value);
                        break;
                    case XmlNodeType.Whitespace:
                        writer.WriteWhitespace(reader.Value);
                        break;
                    case XmlNodeType.Comment:
                        writer.WriteComment(reader.Value);
                        break;
                    case XmlNodeType.XmlDeclaration:
                        writer.WriteProcessingInstruction(reader.Name, reader.Value);
                        break;
                    case XmlNodeType.DocumentType:
                        string pubId = null;
                        string sysId = null;
                        string val = null;

                        if (reader.MoveToAttribute("PUBLIC"))
                        {
                            pubId = reader.Value;
                        }
                        if (reader.MoveToAttribute("SYSTEM"))
                        {
                            sysId = reader.Value;
                        }

                        reader.MoveToElement();
                        writer.WriteDocType(reader.Name, pubId, sysId, val);
                        break;
                    default:
                        throw new Exception("Unexpected node type");
                    case XmlNodeType.None:
                        break;
                }

                if (readNeeded)
                {
                    reader.Read();
                }


            }
        }

        /// <summary>
        /// Writes one w:comment: id, author, date and initials, then one paragraph holding an
        /// annotation-reference run and a highlighted run with the comment text.
        /// </summary>
        private static void WriteComment(XmlWriter writer, int commentid, Comment comment, DocxDiffExporterProcess exportVars)
        {
            writer.WriteStartElement("w", "comment", DefNS);

            // commentid is the key under which the comment was registered. The same id appears on
            // the commentRangeStart, commentRangeEnd and commentReference elements in the body.
            writer.WriteAttributeString("w", "id", DocxDiffExporter.DefNS, commentid.ToString());
            writer.WriteAttributeString("w", "author", DocxDiffExporter.DefNS, comment.CreatorUser);
            writer.WriteAttributeString("w", "date", DocxDiffExporter.DefNS, ConvertDate( comment.CreationTime));
            // Initials are the first character of CreatorUser, for example "editor" gives "e"; a
            // null or empty creator gives an empty string.
            writer.WriteAttributeString("w", "initials", DocxDiffExporter.DefNS, string.IsNullOrEmpty( comment.CreatorUser) ? string.Empty : comment.CreatorUser.Substring(0,1));

            {//Paragraph part
                writer.WriteStartElement("w", "p", DefNS);

                // Uses the rsid assigned when the comment was registered, the same value
                // WritePartAfterComment puts on the reference run in the body.
                writer.WriteAttributeString("w", "rsidR", DocxDiffExporter.DefNS, exportVars._commentRsids[commentid]);
                writer.WriteAttributeString("w", "rsidRDefault", DocxDiffExporter.DefNS, exportVars._commentRsids[commentid]);

          
                {//Paragraph property part
                    writer.WriteStartElement("w", "pPr", DefNS);
                    {
                        writer.WriteStartElement("w", "pStyle", DefNS);
                        // Paragraph style id used exactly as it appears in the template.
                        writer.WriteAttributeString("w", "val", DefNS, "Jegyzetszveg"); 
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                {//Paragraph has only one run because we don't search changes in comments
                    writer.WriteStartElement("w", "r", DefNS);

                    {
                        writer.WriteStartElement("w", "rPr", DefNS);
                        writer.WriteStartElement("w", "rStyle", DefNS);
                        writer.WriteAttributeString("w", "val", DefNS, "Jegyzethivatkozs");
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteStartElement("w", "annotationRef", DefNS);
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                {//We create an extra run for highlight
                    writer.WriteStartElement("w", "r", DefNS);

                    {
                        writer.WriteStartElement("w", "rPr", DefNS);
                        writer.WriteStartElement("w", "highlight", DefNS);
                        // Categories 0 to 3 each map to one highlight colour; any other value
                        // writes w:highlight with no w:val attribute.
                        if (comment.Category == 0)
                        {
                            writer.WriteAttributeString("w", "val", DefNS, "cyan");
                        }
                        else if (comment.Category == 1)
                        {
                            writer.WriteAttributeString("w", "val", DefNS, "yellow");
                        }
                        else if (comment.Category == 2)
                        {
                            writer.WriteAttributeString("w", "val", DefNS, "red");
                        }
                        else if (comment.Category == 3)
                        {
                            writer.WriteAttributeString("w", "val", DefNS, "green");
                        }

                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }

                    writer.WriteStartElement("w", "t", DefNS);
                    // WriteString escapes the comment text, unlike the body runs, which use
                    // WriteRaw on text escaped in advance.
                    writer.WriteString(comment.Text);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the w:body. It first indexes every row by RowID, then writes one paragraph for
        /// each row that yields at least one version to show.
        /// </summary>
        private static void WriteDocumentXmlBody(ReadOnlyRowCollection rows, XmlWriter writer, int minorBegin, int minorEnd, DocxDiffExporterProcess exportVars)
        {
            foreach (var item in rows)
            {
                // The index has to be complete before any row is written, because inline tag
                // attributes can refer to other rows by id. Dictionary.Add throws on a duplicate
                // RowID.
                exportVars.IDtoRowDictionary.Add(item.RowID, item);
            }



            string defNS = DocxDiffExporter.DefNS;

            writer.WriteStartElement("w", "body", defNS);


            // The foreach casts each row to TranslationRowImpl, so a row of any other type throws
            // InvalidCastException.
            foreach (TranslationRowImpl item in rows)
            {
                List<TranslationRow> neededRowVersions = new List<TranslationRow>();
                // For LastInsertedMatch only the first history entry is kept; every other track
                // base uses the minor range selection.
                if (exportVars.currentTrackBase != TrackBases.LastInsertedMatch)
                {
                    neededRowVersions = getSelectedRowVersions(item, minorBegin, minorEnd, exportVars);
                }
                else
                {
                    List<TranslationRow> rowVersionHistory = exportVars.docToExport.GetRowVersionHistory(item.RowID);
                    if (rowVersionHistory.Count != 0)
                    {
                        neededRowVersions.Add(rowVersionHistory.First());
                    }
                }

                  
                // A row whose history yields no versions writes nothing, but progress is still
                // counted for it.
                if (neededRowVersions.Count != 0)
                {
                    writeRowDifference(neededRowVersions, writer, exportVars);
                }
                exportVars.jobInfo.CurrentProgress++;

            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Chooses the versions to diff, in ascending order of use, so the last entry is the one
        /// shown as current. Versions saved inside minorBegin to minorEnd are inserted at the
        /// front. One older version can join them as a baseline. If none fall in range, the newest
        /// version saved outside the range is returned alone.
        /// </summary>
        private static List<TranslationRow> getSelectedRowVersions(TranslationRowImpl item, int minorBegin, int minorEnd, DocxDiffExporterProcess exportVars)
        {
            List<TranslationRow> rowVersionHistory = exportVars.docToExport.GetRowVersionHistory(item.RowID);
            TranslationRow lastSavedRowVersio = null;

            List<TranslationRow> neededRowVersions = new List<TranslationRow>();
            bool allTargetBetweenMinors = false;

            foreach (TranslationRow rowVersion in rowVersionHistory)
            {
                int minorVersion = (rowVersion.Decoration as IRowDecorationVersionEdit).LastSavedMinorVersionNumber;

                // A minorEnd of -1 removes the upper bound. For example, with minorBegin 2 and
                // minorEnd -1, versions saved at minor 2 or later are selected.
                if (minorVersion >= minorBegin && (minorEnd == -1 || minorEnd >= minorVersion))
                {
                    // Inserting at index 0 reverses the history order. For a history listed newest
                    // first, the list ends up oldest first with the newest version last.
                    neededRowVersions.Insert(0, rowVersion);

                    // A version saved exactly at minorBegin already serves as the baseline, so no
                    // older version is added.
                    if (minorVersion == minorBegin)
                    {
                        allTargetBetweenMinors = true;
                    }

                    continue;
                }

                // Adds the first out-of-range version that is older than the list's last entry as
                // the baseline. Example: history minors 5, 3, 1 and range 2 to -1. Version 5 gives
                // [5], version 3 gives [3, 5], and version 1 is older than 5, so the list becomes
                // [1, 3, 5].
                if (!allTargetBetweenMinors && neededRowVersions.Count != 0)
                {
                    if ((neededRowVersions.Last().Decoration as IRowDecorationVersionEdit).LastSavedMinorVersionNumber > minorVersion)
                    {
                        allTargetBetweenMinors = true;
                        neededRowVersions.Insert(0, rowVersion);
                    }
                }


                // Only out-of-range versions reach this point, because in-range ones skip it with
                // continue. This keeps the out-of-range version with the highest minor number.
                if (lastSavedRowVersio == null)
                {
                    lastSavedRowVersio = rowVersion;
                }
                else
                {
                    if ((rowVersion.Decoration as IRowDecorationVersionEdit).LastSavedMinorVersionNumber >
                        (lastSavedRowVersio.Decoration as IRowDecorationVersionEdit).LastSavedMinorVersionNumber)
                    {
                        lastSavedRowVersio = rowVersion;
                    }
                }

            }

        // With nothing in range, the row is shown as its newest saved version without tracked
        // changes. A single version never enters the diff loop.
        if (neededRowVersions.Count == 0 && lastSavedRowVersio != null)
            {
                neededRowVersions.Add(lastSavedRowVersio);
            }
            return neededRowVersions;
        }
        
        /// <summary>
        /// Writes one w:p for a row. Row and target comments wrap the whole paragraph content,
        /// range comments wrap the tokens they cover, and the tokens are written as grouped
        /// tracked-change runs.
        /// </summary>
        private static void writeRowDifference(List<TranslationRow> neededRowVersions,  XmlWriter writer, DocxDiffExporterProcess exportVars)
        {
            string defNS = DocxDiffExporter.DefNS;
            // _defaultRsid is minorBegin, or the extra key CurrentMinorVersion + 1 when minorEnd
            // is -1. Either way it must be a key in Rsids.
            string defRsidForPtag = exportVars.Rsids[exportVars._defaultRsid];

            writer.WriteStartElement("w", "p", defNS);
            writer.WriteAttributeString("w", "rsidRDefault", DocxDiffExporter.DefNS, defRsidForPtag);



            // Comments are taken from the newest selected version. OrganizeFullComments runs
            // before organizeRangeComments, so whole-row comments get the lower ids, and both must
            // run before any range start is written, since they assign the ids.
            List<Comment> organizedComments = OrganizeFullComments(neededRowVersions.Last().Decoration.Comments, exportVars);
            SortedDictionary<SegmentRange, Comment> organizedRangeComments = organizeRangeComments(neededRowVersions.Last().Decoration.Comments,
                neededRowVersions.Last().Decoration.TargetSegmentRanges, exportVars);

              //Write out all comment start before every minorVersion
              foreach (var comment in organizedComments)
              {
                  writer.WriteStartElement("w", "commentRangeStart", defNS);
                  writer.WriteAttributeString("w", "id", DocxDiffExporter.DefNS, exportVars._comment2Id[comment].ToString());
                  writer.WriteEndElement();
              }

            // The LastInsertedMatch strategy compares against the inserted match instead of
            // earlier saved versions.
            List<SegmentVersionUnit> differencedVersions;
            if (exportVars.currentTrackBase != TrackBases.LastInsertedMatch)
            {
                differencedVersions =
                    getDifferencedSegmentVersionUnits(neededRowVersions, organizedRangeComments);
            }
            else
            {
                differencedVersions =
                    getDifferencedSegmentVersionUnitsLastInsertedMatch(neededRowVersions, organizedRangeComments);
            }

            // Adjacent tokens with the same change history merge into one group, so each group
            // becomes one w:ins, w:del or plain stretch of runs.
            List<SegmentVersionGroup> grouppedVersions = GroupSegmentVersionUnits(differencedVersions);

            WriteRowWithTrackChanges(writer, grouppedVersions, organizedRangeComments, exportVars);

            // Whole-row comment ranges close after all content, each followed by its reference
            // run, matching the starts written before the content.
            foreach (var item in organizedComments)
            {
                WriteCommentRangeEnd(writer, exportVars._comment2Id[item], exportVars);
            }

            writer.WriteEndElement();


        }
        
        /// <summary>
        /// Builds one token list holding every token from the oldest to the newest version. Each
        /// version after the first is diffed against the list built so far. Tokens missing from the
        /// next version get a deletion entry, and tokens new in it are inserted with an insertion
        /// entry, both stamped with that version's minor number. The result is null when no
        /// versions are given.
        /// </summary>
        private static List<SegmentVersionUnit> getDifferencedSegmentVersionUnits(
            List<TranslationRow> neededRows,
            SortedDictionary<SegmentRange, Comment> rangeComments)
        {
            if (neededRows.Count == 0)
            {
                return null;
            }

            //selecting first segmentVersionUnit
            List<SegmentVersionUnit> result;
            // With two or more versions the oldest is tokenized without comment data. With one
            // version it is tokenized with comment ranges directly, and the loop below never runs.
            if (neededRows.Count > 1)
            {
                result = SelectParts(neededRows[0].Target, (neededRows[0].Decoration as IRowDecorationVersionEdit).LastSavedMinorVersionNumber);
            }
            else
            {
                List<SegmentRange> rangeGuids = rangeComments.Keys.ToList();
                result = SelectPartsWithComments(neededRows.Last(), rangeGuids);
            }



            List<SegmentVersionUnit> nextResult = new List<SegmentVersionUnit>();
            TranslationRow lastRow = neededRows.Last();

            for (int i = 0; i < neededRows.Count() - 1; i++)
            {
                //Getting next minor-version
                if (i != neededRows.Count - 2)
                {
                    nextResult = SelectParts(neededRows[i + 1].Target, (neededRows[i + 1].Decoration as IRowDecorationVersionEdit).LastSavedMinorVersionNumber);
                }
                else
                {
                    List<SegmentRange> rangeGuids = rangeComments.Keys.ToList();
                    nextResult = SelectPartsWithComments(neededRows.Last(), rangeGuids);
                }
                // Every change found in this pass is attributed to the minor version being
                // compared in.
                int minorVersionOfNextResult = (neededRows[i + 1].Decoration as IRowDecorationVersionEdit).LastSavedMinorVersionNumber;

                //Diffing two segVersUnLis
                var diff = Diff.DiffLists(result, nextResult);

                //Writing differencies one-by-one
                int numberOfChanges = 0;

                // StartA counts positions in result before this pass's insertions, and
                // numberOfChanges shifts it by the number inserted so far. Example: with StartA 2,
                // one deletion and one insertion, result[2] is marked deleted and the new token
                // goes in at index 2 ahead of it. The offset becomes 1, so a later item with
                // StartA 5 acts on index 6.
                foreach (var diffUnit in diff)
                {
                    //Writing indexing correction and deletion
                    if (diffUnit.deletedA != 0)
                    {
                        for (int k = 0; k < diffUnit.deletedA; k++)
                        {
                            SegmentChangeInformation deleted = new SegmentChangeInformation(false, minorVersionOfNextResult);
                            // Deleted tokens stay in result and gain a deletion entry instead of
                            // being removed, so the document can show them struck through.
                            result[diffUnit.StartA + numberOfChanges + k].Changes.Add(deleted);
                        }
                    }

                    //Writing insertion
                    if (diffUnit.insertedB != 0)
                    {
                        for (int k = 0; k < diffUnit.insertedB; k++)
                        {
                            SegmentChangeInformation inserted = new SegmentChangeInformation(true, minorVersionOfNextResult);
                            SegmentVersionUnit insertedUnit = nextResult[diffUnit.StartB + k];
                            insertedUnit.Changes.Add(inserted);
                            // The inserted object is the same token as in nextResult, so after the
                            // final pass it already carries that version's comment lists.
                            result.Insert(diffUnit.StartA + numberOfChanges, insertedUnit);
                            numberOfChanges++;
                        }
                    }


                }

            }

            
            // Copies comment boundaries from the final version's tokens onto the matching tokens
            // in result. The walk advances through result and only moves through nextResult on an
            // Equals match, so deleted tokens in between are skipped. With a single version
            // nextResult is still the empty list and nothing is copied, but result already holds
            // comment data.
            if (lastRow.Decoration.Comments.Count!=0)
            {
                int nextIndex = 0;
                int prevIndex = 0;

                while(prevIndex < nextResult.Count() && nextIndex < result.Count())
                {
                    if (nextResult[prevIndex].Equals(result[nextIndex]))
                    {
                        result[nextIndex].StartOfComments = nextResult[prevIndex].StartOfComments;
                        result[nextIndex].EndOfComments = nextResult[prevIndex].EndOfComments;
                        nextIndex++;
                        prevIndex++;
                    }
                    else
                    {
                        nextIndex++;
                    }
                }
            }

          

            return result;
        }

        /// <summary>
        /// Variant for LastInsertedMatch. It diffs the inserted match's target once against the
        /// row's own target. WriteDocumentXmlBody passes a single version here, so the first and
        /// last entries are the same row.
        /// </summary>
        private static List<SegmentVersionUnit> getDifferencedSegmentVersionUnitsLastInsertedMatch(
            List<TranslationRow> neededRows,
            SortedDictionary<SegmentRange, Comment> rangeComments)
        {
            if (neededRows.Count == 0)
            {
                return null;
            }
            //selecting first segmentVersionUnit
            List<SegmentVersionUnit> result;
            // Without an inserted match the row is written as its current target, with comment
            // ranges and no tracked changes.
            if (neededRows[0].Decoration.InsertedMatch == null)
            {
                List<SegmentRange> rangeGuids = rangeComments.Keys.ToList();
                return SelectPartsWithComments(neededRows.Last(), rangeGuids);
            }
            else
            {
                // The match text is stamped with the row's own saved minor version, because the
                // match has no version of its own.
                result = SelectParts(neededRows[0].Decoration.InsertedMatch.Target, (neededRows[0].Decoration as IRowDecorationVersionEdit).LastSavedMinorVersionNumber);
            }

            List<SegmentVersionUnit> nextResult = new List<SegmentVersionUnit>();

            List<SegmentRange> rangeGuids2 = rangeComments.Keys.ToList();
            // The comparison target is tokenized with comment ranges, so inserted tokens carry
            // comment boundaries and the copy step below can move them onto unchanged ones.
            nextResult = SelectPartsWithComments(neededRows.Last(), rangeGuids2);


            int minorVersionOfNextResult = (neededRows.Last().Decoration as IRowDecorationVersionEdit).LastSavedMinorVersionNumber;

            //Diffing two segVersUnLis
            var diff = Diff.DiffLists(result, nextResult);

            //Writing differencies one-by-one
            int numberOfChanges = 0;

            foreach (var diffUnit in diff)
            {
                //Writing indexing correction and deletion
                if (diffUnit.deletedA != 0)
                {
                    for (int k = 0; k < diffUnit.deletedA; k++)
                    {
                        SegmentChangeInformation deleted = new SegmentChangeInformation(false, minorVersionOfNextResult);
                        result[diffUnit.StartA + numberOfChanges + k].Changes.Add(deleted);
                    }
                }

                //Writing insertion
                if (diffUnit.insertedB != 0)
                {
                    for (int k = 0; k < diffUnit.insertedB; k++)
                    {
                        SegmentChangeInformation inserted = new SegmentChangeInformation(true, minorVersionOfNextResult);
                        SegmentVersionUnit insertedUnit = nextResult[diffUnit.StartB + k];
                        insertedUnit.Changes.Add(inserted);
                        result.Insert(diffUnit.StartA + numberOfChanges, insertedUnit);
                        numberOfChanges++;
                    }
                }


            }

            // Same two-pointer copy as in getDifferencedSegmentVersionUnits, moving comment
            // boundaries from the row's tokens onto the merged list.
            if (neededRows.Last().Decoration.Comments.Count != 0)
            {
                int nextIndex = 0;
                int prevIndex = 0;

                while (prevIndex < nextResult.Count() && nextIndex < result.Count())
                {
                    if (nextResult[prevIndex].Equals(result[nextIndex]))
                    {
                        result[nextIndex].StartOfComments = nextResult[prevIndex].StartOfComments;
                        result[nextIndex].EndOfComments = nextResult[prevIndex].EndOfComments;
                        nextIndex++;
                        prevIndex++;
                    }
                    else
                    {
                        nextIndex++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes every group in order. Comment range starts come from the group's first token and
        /// range ends from its last. The content kind follows the change history: no changes means
        /// plain; an insertion as the latest change means w:ins; an insertion followed by a
        /// deletion means a w:ins wrapping w:del; anything else means w:del.
        /// </summary>
        private static void WriteRowWithTrackChanges(XmlWriter writer, List<SegmentVersionGroup> groups, SortedDictionary<SegmentRange, Comment> rangeComments, DocxDiffExporterProcess exportVars)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                SegmentVersionGroup currentGroup = groups[i];
                // EqualHistoryWith ends a group before a token that starts a comment range and
                // after one that ends a range, so boundaries occur only at a group's first or last
                // token.
                if (currentGroup.FirstUnit.StartOfComments != null && currentGroup.FirstUnit.StartOfComments.Count != 0)
                {
                    foreach (var item in currentGroup.FirstUnit.StartOfComments)
                    {
                        // StartOfComments holds the same SegmentRange objects used as keys in
                        // rangeComments, so the lookup finds the comment for each range.
                        WriteCommentRangeStart(writer, rangeComments[item], exportVars);
                    }
                }
                

                if (currentGroup.Changes.Count == 0)
                {
                    currentGroup.WriteNormal(writer, exportVars);
                }
                else if (currentGroup.Changes.Last().IsInserted())
                {
                    WriteInsertedGroup(writer, currentGroup, exportVars);
                }
                else if (currentGroup.Changes.Count >= 2 && currentGroup.Changes[currentGroup.Changes.Count - 2].IsInserted())
                {
                    WriteInsertedDeletedGroup(writer, currentGroup, exportVars);
                }
                else
                {
                    WriteDeletedGroup(writer, currentGroup, exportVars);
                }

                if (currentGroup.LastUnit.EndOfComments != null && currentGroup.LastUnit.EndOfComments.Count != 0)
                {
                    foreach (var item in currentGroup.LastUnit.EndOfComments)
                    {
                        // Each range end is followed by its comment reference run, written by
                        // WriteCommentRangeEnd.
                        WriteCommentRangeEnd(writer, exportVars._comment2Id[rangeComments[item]], exportVars);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the group in w:del. The author is the creator of the minor version that made the
        /// latest change, followed by the version number. For example, major 3 and minor 4 give
        /// "creator (3.4)".
        /// </summary>
        private static void WriteDeletedGroup(XmlWriter writer, SegmentVersionGroup group, DocxDiffExporterProcess exportVars)
        {
            string defNS = DocxDiffExporter.DefNS;

            int minorVersionOfOldest = group.Changes.Last().MinorVersion;
            MinorVersionInfo minorVersionOfOldestVersionInfo;

            // If no info can be fetched for that minor version, the current minor version's
            // creator and time are used instead.
            try
            {
                minorVersionOfOldestVersionInfo = exportVars.docToExport.DocVersion.GetMinorVersionInfo(minorVersionOfOldest);
            }
            catch (Exception)
            {
                minorVersionOfOldestVersionInfo = exportVars.docToExport.DocVersion.CurrentMinorVersionInfo;
            }

            writer.WriteStartElement("w", "del", defNS);
            writer.WriteAttributeString("w", "id", DocxDiffExporter.DefNS, exportVars._changeId.ToString());
            writer.WriteAttributeString("w", "author", DocxDiffExporter.DefNS, minorVersionOfOldestVersionInfo.CreatorUser
                + " (" + exportVars.docToExport.DocVersion.MajorVersion.ToString() + "."
                + minorVersionOfOldest.ToString() + ")");
            writer.WriteAttributeString("w", "date", DocxDiffExporter.DefNS, ConvertDate(minorVersionOfOldestVersionInfo.CreationTime));

            // Runs carry the rsid of the version that made the change, which ties the deletion to
            // that revision in the rsid table.
            group.WriteDeleted(writer, exportVars, exportVars.Rsids[minorVersionOfOldest]);

            writer.WriteEndElement();
            // The counter advances after each written change, so consecutive w:ins and w:del
            // elements get different ids.
            exportVars._changeId++;
        }

        /// <summary>
        /// Writes text inserted by one version and deleted by a later one as a w:ins containing a
        /// w:del. The insertion is credited to the second-to-last change's version and the deletion
        /// to the last change's version.
        /// </summary>
        private static void WriteInsertedDeletedGroup(XmlWriter writer, SegmentVersionGroup group, DocxDiffExporterProcess exportVars)
        {
            string defNS = DocxDiffExporter.DefNS;

            int minorVersionOfNewerDeleted = group.Changes[group.Changes.Count - 2].MinorVersion;
            int minorVersionOfOldestDeleted = group.Changes.Last().MinorVersion;

            MinorVersionInfo minorVersionOlder;
            MinorVersionInfo minorVersionNewer;
            // Here availability is checked against CurrentMinorVersion instead of with a
            // try/catch. Minor numbers above the current one use the current version's info.
            if (exportVars.docToExport.DocVersion.CurrentMinorVersion >= minorVersionOfOldestDeleted)
            {
                minorVersionOlder = exportVars.docToExport.DocVersion.GetMinorVersionInfo(minorVersionOfOldestDeleted);
            }
            else
            {
                minorVersionOlder = exportVars.docToExport.DocVersion.CurrentMinorVersionInfo;
            }
            if (exportVars.docToExport.DocVersion.CurrentMinorVersion >= minorVersionOfNewerDeleted)
            {
                minorVersionNewer = exportVars.docToExport.DocVersion.GetMinorVersionInfo(minorVersionOfNewerDeleted);
            }
            else
            {
                minorVersionNewer = exportVars.docToExport.DocVersion.CurrentMinorVersionInfo;
            }

            writer.WriteStartElement("w", "ins", defNS);
            writer.WriteAttributeString("w", "id", DocxDiffExporter.DefNS, exportVars._changeId.ToString());
            writer.WriteAttributeString("w", "author", DocxDiffExporter.DefNS, minorVersionNewer.CreatorUser
                + " (" + exportVars.docToExport.DocVersion.MajorVersion.ToString()
                + "." + minorVersionOfNewerDeleted.ToString() + ")");
            writer.WriteAttributeString("w", "date", DocxDiffExporter.DefNS, ConvertDate(minorVersionNewer.CreationTime));

            writer.WriteStartElement("w", "del", defNS);
            writer.WriteAttributeString("w", "id", DocxDiffExporter.DefNS, exportVars._changeId.ToString());
            writer.WriteAttributeString("w", "author", DocxDiffExporter.DefNS, minorVersionOlder.CreatorUser
                + " (" + exportVars.docToExport.DocVersion.MajorVersion.ToString()
                + "." + minorVersionOfOldestDeleted.ToString() + ")");
            writer.WriteAttributeString("w", "date", DocxDiffExporter.DefNS, ConvertDate(minorVersionOlder.CreationTime));

            // group.WriteDeleted writes its own runs with delText inside this del element.
            group.WriteDeleted(writer, exportVars, exportVars.Rsids[minorVersionOfOldestDeleted]);

            writer.WriteEndElement();  //End of deleted
            writer.WriteEndElement();  //End of inserted
            exportVars._changeId++;
        }

        /// <summary>
        /// Wraps the group in w:ins, credited to the version that made its latest change, with runs
        /// written as normal w:t text.
        /// </summary>
        private static void WriteInsertedGroup(XmlWriter writer, SegmentVersionGroup group, DocxDiffExporterProcess exportVars)
        {
            string defNS = DocxDiffExporter.DefNS;
            int minorVersionOfOldest = group.Changes.Last().MinorVersion;
            MinorVersionInfo minorVersionOfOldestVersionInfo;

            // Falls back to the current minor version's info when the lookup throws, as
            // WriteDeletedGroup does.
            try
            {
                minorVersionOfOldestVersionInfo = exportVars.docToExport.DocVersion.GetMinorVersionInfo(minorVersionOfOldest);
            }
            catch (Exception)
            {
                minorVersionOfOldestVersionInfo = exportVars.docToExport.DocVersion.CurrentMinorVersionInfo;
            }

            writer.WriteStartElement("w", "ins", defNS);
            writer.WriteAttributeString("w", "id", DocxDiffExporter.DefNS, exportVars._changeId.ToString());
            writer.WriteAttributeString("w", "author", DocxDiffExporter.DefNS, minorVersionOfOldestVersionInfo.CreatorUser
                + " (" + exportVars.docToExport.DocVersion.MajorVersion.ToString() + "."
                + minorVersionOfOldest.ToString() + ")");
            writer.WriteAttributeString("w", "date", DocxDiffExporter.DefNS, ConvertDate(minorVersionOfOldestVersionInfo.CreationTime));

            group.WriteInserted(writer, exportVars, exportVars.Rsids[minorVersionOfOldest]);

            writer.WriteEndElement();
            exportVars._changeId++;
        }

        /// <summary>
        /// Collects the non-deleted comments that apply to a target range, keyed by the
        /// SegmentRange whose OwnerGuid equals the comment's CommentID. Each match is registered
        /// with a new comment id and rsid. Comments with no matching range are left out.
        /// SortedDictionary.Add throws if two comments resolve to the same range.
        /// </summary>
        private static SortedDictionary<SegmentRange, Comment> organizeRangeComments(IEnumerable<Comment> commentsToOrganize, 
            IEnumerable<SegmentRange> ranges, DocxDiffExporterProcess exportVars)
        {
            SortedDictionary<SegmentRange, Comment> result = new SortedDictionary<SegmentRange, Comment>();

            IEnumerable<Comment> rangeOnlyComments = commentsToOrganize.Where(r => r.AppliesTo == CommentAppliesTo.TargetRange && r.IsDeleted == false);

            foreach (Comment comment in rangeOnlyComments)
            {
                SegmentRange tempRange = FindSegmentRangeByGuid(comment.CommentID, ranges);

                if (tempRange != null)
                {
                    result.Add(tempRange, comment);

                    string rsid = GetRandomRsid(exportVars);
                    // _comments gets a new id entry every time a comment is matched, while
                    // _comment2Id keeps only the first id seen for a given comment object.
                    exportVars._comments.Add(exportVars._commentId, comment);
                    if (!exportVars._comment2Id.ContainsKey(comment))
                    {
                        exportVars._comment2Id.Add(comment, exportVars._commentId);
                    }
                    exportVars._commentRsids.Add(exportVars._commentId, rsid);
                    exportVars._commentId++;
                }
            }

            return result;
        }

        /// <summary>
        /// Linear search that returns the first range owned by the given guid, or null if no range
        /// matches.
        /// </summary>
        private static SegmentRange FindSegmentRangeByGuid(Guid guid, IEnumerable<SegmentRange> ranges)
        {
            foreach (SegmentRange range in ranges)
            {
                if (range.OwnerGuid == guid)
                {
                    return range;
                }
            }

            return null;
        }

        private static void WriteCommentRangeStart(XmlWriter writer, Comment comment, DocxDiffExporterProcess exportVars)
        {
            writer.WriteStartElement("w", "commentRangeStart", DefNS);
            writer.WriteAttributeString("w", "id", DefNS, exportVars._comment2Id[comment].ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Closes a comment range and immediately writes the run holding its commentReference. The
        /// id must already have an rsid in _commentRsids, which the Organize methods ensure.
        /// </summary>
        private static void WriteCommentRangeEnd(XmlWriter writer, int id, DocxDiffExporterProcess exportVars)
        {
            writer.WriteStartElement("w", "commentRangeEnd", DefNS);
            writer.WriteAttributeString("w", "id", DefNS, id.ToString());
            writer.WriteEndElement();
            WritePartAfterComment(exportVars._commentRsids[id], writer, id);
        }

        /// <summary>
        /// Reference run that links the body to the w:comment with the same id in comments.xml,
        /// styled with the template's comment-reference style.
        /// </summary>
        private static void WritePartAfterComment(string rsid, XmlWriter writer, int CommentId)
        {
            writer.WriteStartElement("w", "r", DefNS);
            writer.WriteAttributeString("w", "rsidR", DefNS, rsid);

            writer.WriteStartElement("w", "rPr", DefNS);
            writer.WriteStartElement("w", "rStyle", DefNS);
            writer.WriteAttributeString("w", "val", DefNS, "Jegyzethivatkozs");
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("w", "commentReference", DefNS);
            writer.WriteAttributeString("w", "id", DefNS,CommentId.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Registers the non-deleted whole-row and whole-target comments, giving each a new comment
        /// id and rsid, and returns them with all Row comments before all Target comments.
        /// </summary>
        private static List<Comment> OrganizeFullComments(ReadOnlyCollection<Comment> comments, DocxDiffExporterProcess exportVars)
        {
            var allRowComments = comments.Where(r => (r.AppliesTo == CommentAppliesTo.Row || r.AppliesTo == CommentAppliesTo.Target) && r.IsDeleted == false);

            var rowComments = allRowComments.Where(r => r.AppliesTo == CommentAppliesTo.Row);
            // Concatenating the two filtered sequences fixes the Row-then-Target order. The
            // sequences are lazy and are enumerated once, by the foreach below.
            rowComments = rowComments.Concat(allRowComments.Where(r => r.AppliesTo == CommentAppliesTo.Target));

            List<Comment> result = new List<Comment>();

            foreach (Comment comment in rowComments)
            {
                string rsid = GetRandomRsid(exportVars);
                exportVars._commentRsids.Add(exportVars._commentId, rsid);
                exportVars._comments.Add(exportVars._commentId, comment);
                if (!exportVars._comment2Id.ContainsKey(comment))
                {
                    exportVars._comment2Id.Add(comment, exportVars._commentId);
                }
                result.Add(comment);
                exportVars._commentId++;
            }
            return result;
        }

        /// <summary>
        /// Tokenizes a row's target like SelectParts does, and also attaches comment ranges. A
        /// range starts on the first token it overlaps and ends on the token at whose end its End
        /// position has been reached. Range positions are compared with segmentPosition, which
        /// counts FinalText positions.
        /// </summary>
        private static List<SegmentVersionUnit> SelectPartsWithComments(TranslationRow row, List<SegmentRange> commentSegmentRanges)
        {
            Segment s = row.Target;
            List<SegmentVersionUnit> result = new List<SegmentVersionUnit>();

            int minorVersion = (row.Decoration as IRowDecorationVersionEdit).LastSavedMinorVersionNumber;

            // This is the caller's list, not a copy. Removing a range once it starts stops it from
            // starting on a second token. Callers pass a fresh ToList each time.
            List<SegmentRange> commentSegmentRangesExt = commentSegmentRanges;
            List<SegmentRange> SegmentRangesForProcess = new List<SegmentRange>();
            AnalyzedSegment segmentInfo = AnalyzedSegment.BuildWords(s);
            int currentTag = 0;
            int wordIndex = 0;
            int segmentPosition = 0;
            int text2Counter = 0;

            // segmentPosition walks FinalText, where each tag takes one position. Tag Pos and word
            // Start values do not count tags, so subtracting currentTag converts between the two.
            // Example: a tag at FinalText 0 followed by the word "abc". The tag matches Pos 0 == 0
            // - 0. The position becomes 1 with currentTag 1, so the word matches Start 0 == 1 - 1.
            while (segmentPosition != s.FinalText.Length)
            {
                if (segmentInfo.Tags.Length > currentTag && segmentInfo.Tags[currentTag].Pos == segmentPosition - currentTag)
                {
                    SegmentVersionUnit tag;

                    if (segmentInfo.Tags[currentTag].InlineTag == null)
                    {
                        // FinalText positions with no InlineTag become numbered placeholders,
                        // counted 1, 2, 3 in order along the segment.
                        text2Counter++;
                        tag = new SegmentVersionUnit(minorVersion, s.FinalText[segmentPosition], text2Counter);
                    }
                    else
                    {
                        tag = new SegmentVersionUnit(minorVersion, segmentInfo.Tags[currentTag].InlineTag);
                    }

                    result.Add(tag);
                    // Only tokens created here get non-null comment lists. Tokens from SelectParts
                    // keep null lists.
                    tag.InitRangeLists();

                    List<SegmentRange> foundRanges = commentSegmentRangesExt.Where(r => r.Range.Start == segmentPosition)
                        .ToList();
                    foreach (var item in foundRanges)
                    {
                        tag.StartOfComments.Add(item);
                        commentSegmentRangesExt.Remove(item);
                        SegmentRangesForProcess.Add(item);
                    }

                    segmentPosition += 1;
                    // Checked after advancing, so a range whose End is at or before the new
                    // position closes on this token. Example: a range ending at 5 closes on the
                    // token that covers position 4.
                    List<SegmentRange> foundEndRanges = SegmentRangesForProcess.Where(r => r.Range.End.Value <= segmentPosition)
                        .ToList();

                    foreach (var item in foundEndRanges)
                    {
                        tag.EndOfComments.Add(item);
                        SegmentRangesForProcess.Remove(item);
                    }

                    currentTag++;

                }
                else if (segmentInfo.Words.Count() > wordIndex &&
                         segmentInfo.Words[wordIndex].Start == segmentPosition - currentTag)
                {
                    SegmentVersionUnit word =
                        new SegmentVersionUnit(minorVersion,
                            s.FinalView.PlainText.Substring(segmentInfo.Words[wordIndex].Start,
                                segmentInfo.Words[wordIndex].Length));
                    result.Add(word);
                    word.InitRangeLists();

                    if (commentSegmentRangesExt.Count >= 1)
                    {
                        // A range starting anywhere from the word's first position up to the
                        // position just past it starts on this word. Example: a word at 4 of
                        // length 3 takes ranges starting at 4 to 7.
                        List<SegmentRange> foundRanges = commentSegmentRangesExt.Where(r =>
                                r.Range.Start.Value >= segmentPosition &&
                                r.Range.Start.Value <= segmentPosition + segmentInfo.Words[wordIndex].Length)
                            .ToList();
                        foreach (var item in foundRanges)
                        {
                            word.StartOfComments.Add(item);
                            commentSegmentRangesExt.Remove(item);
                            SegmentRangesForProcess.Add(item);
                        }
                    }

                    segmentPosition += segmentInfo.Words[wordIndex].Length;
                    List<SegmentRange> foundEndRanges = SegmentRangesForProcess
                        .Where(r => r.Range.End.Value <= segmentPosition)
                        .ToList();

                    foreach (var item in foundEndRanges)
                    {
                        word.EndOfComments.Add(item);
                        SegmentRangesForProcess.Remove(item);
                    }

                    wordIndex += 1;
                }
                else
                {
                    // Any position that is neither a tag nor the start of a word becomes a
                    // single-character token, such as a space or punctuation mark.
                    SegmentVersionUnit ws = new SegmentVersionUnit(minorVersion, s.FinalText[segmentPosition].CharValue);
                    result.Add(ws);
                    ws.InitRangeLists();

                    if (commentSegmentRangesExt.Count >= 1)
                    {
                        List<SegmentRange> foundRanges = commentSegmentRangesExt.Where(r => r.Range.Start == segmentPosition)
                            .ToList();
                        foreach (var item in foundRanges)
                        {
                            ws.StartOfComments.Add(item);
                            commentSegmentRangesExt.Remove(item);
                            SegmentRangesForProcess.Add(item);
                        }
                    }

                    segmentPosition += 1;
                    List<SegmentRange> foundEndRanges = SegmentRangesForProcess
                        .Where(r => r.Range.End.Value <= segmentPosition)
                        .ToList();

                    foreach (var item in foundEndRanges)
                    {
                        ws.EndOfComments.Add(item);
                        SegmentRangesForProcess.Remove(item);
                    }
                }
            }

            return result;
        }
        #endregion

        #region HelperFunction

        /// <summary>
        /// Gives every minor version from 0 to CurrentMinorVersion its own rsid in consecutive
        /// order. The paragraph default is minorBegin's rsid. When minorEnd is -1, an extra key
        /// CurrentMinorVersion + 1 gets a fresh rsid and becomes the default instead. minorBegin
        /// must be one of the keys for writeRowDifference's lookup to succeed.
        /// </summary>
        private static void AddRsiDsFromMinorVersions(int minorBegin, int minorEnd, DocxDiffExporterProcess exportVars)
        {
            exportVars.Rsids = new Dictionary<int, String>();

            exportVars._defaultRsid = minorBegin;

            for (int i = 0; i <= exportVars.docToExport.DocVersion.CurrentMinorVersion; i++)
            {
                exportVars.Rsids.Add(i, GetRandomRsid(exportVars));
            }

            if (minorEnd == -1)
            {
                exportVars._defaultRsid = exportVars.docToExport.DocVersion.CurrentMinorVersion + 1;
                exportVars.Rsids.Add(exportVars._defaultRsid, GetRandomRsid(exportVars));
            }
        }

        /// <summary>
        /// Splits a segment into tokens: one per tag or formatting position, one per word, and one
        /// per other single character, all stamped with minorVersion. The position tracking follows
        /// the same tag offset scheme as SelectPartsWithComments, without comment data.
        /// </summary>
        private static List<SegmentVersionUnit> SelectParts(Segment s, int minorVersion)
        {
            List<SegmentVersionUnit> result = new List<SegmentVersionUnit>();
            AnalyzedSegment segmentInfo = AnalyzedSegment.BuildWords(s);
            int currentTag = 0;
            int wordIndex = 0;
            int segmentPosition = 0;
            int text2Counter = 0;

            // The loop ends when segmentPosition equals the FinalText length; every branch
            // advances the position by at least one for a non-empty word.
            while (segmentPosition != s.FinalText.Length)
            {
                if (segmentInfo.Tags.Length > currentTag && segmentInfo.Tags[currentTag].Pos == segmentPosition - currentTag)
                {
                    SegmentVersionUnit tag;

                    if (segmentInfo.Tags[currentTag].InlineTag == null)
                    {
                        text2Counter++;
                        tag = new SegmentVersionUnit(minorVersion, s.FinalText[segmentPosition], text2Counter);
                    }
                    else
                    {
                        tag = new SegmentVersionUnit(minorVersion, segmentInfo.Tags[currentTag].InlineTag);
                    }

                    result.Add(tag);
                    segmentPosition += 1;
                    currentTag++;

                }
                else if (segmentInfo.Words.Count() > wordIndex && segmentInfo.Words[wordIndex].Start == segmentPosition - currentTag)
                {
                    SegmentVersionUnit word = new SegmentVersionUnit(minorVersion, s.FinalView.PlainText.Substring(segmentInfo.Words[wordIndex].Start, segmentInfo.Words[wordIndex].Length));
                    result.Add(word);

                    segmentPosition += segmentInfo.Words[wordIndex].Length;
                    wordIndex += 1;
                }
                else
                {
                    SegmentVersionUnit ws = new SegmentVersionUnit(minorVersion, s.FinalText[segmentPosition].CharValue);
                    result.Add(ws);
                    segmentPosition += 1;
                }
            }

            return result;
        }

        /// <summary>
        /// Rsids count up from a random start and wrap to 0 after FFFFFF, so within one export they
        /// do not repeat until more than 16777216 have been handed out. The hex value is padded
        /// with leading zeros to the 8 digits Word expects.
        /// </summary>
        private static String GetRandomRsid(DocxDiffExporterProcess exportVars)
        {
            if (exportVars._lastRsid == 16777215)
            {
                exportVars._lastRsid = 0;
            }
            else
            {
                exportVars._lastRsid++;
            }
            return exportVars._lastRsid.ToString("X8");
        }

        private static String ConvertDate(TimeStamp ts)
        {
            // Formats with the invariant culture so separators and digits do not depend on the
            // machine's culture settings.
            return ts.AsLocalDateTime().ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits the token list into groups of consecutive tokens where each neighbouring pair
        /// satisfies EqualHistoryWith. Example: if A matches B but B does not match C, the groups
        /// are [A, B] and [C].
        /// </summary>
        private static List<SegmentVersionGroup> GroupSegmentVersionUnits(List<SegmentVersionUnit> units)
        {
            List<SegmentVersionGroup> result = new List<SegmentVersionGroup>();

            List<SegmentVersionUnit> alike = new List<SegmentVersionUnit>();

            SegmentVersionUnit first;
            SegmentVersionUnit last;
            for (int i = 0; i < units.Count; i++)
            {
                int f = i;
                alike.Add(units[i]);
                first = units[i];
                last = units[i];

                while (f < units.Count - 1 && units[f].EqualHistoryWith(units[f + 1]))
                {
                    alike.Add(units[f + 1]);
                    last = units[f + 1];
                    f++;
                }

                // Skips the outer index past the merged tokens; the for loop's increment then
                // moves to the first token of the next group.
                i = f;
                // Since i now points at the group's last token, the group shares that token's
                // change list object.
                result.Add(new SegmentVersionGroup(alike, units[i].Changes, first, last));
                alike = new List<SegmentVersionUnit>();
            }

            return result;
        }


        #endregion

        #region HelperClasses

        /// <summary>
        /// One tracked change on a token: an insertion when the flag is true, a deletion when
        /// false, along with the minor version that caused it.
        /// </summary>
        private class SegmentChangeInformation
        {
            public int MinorVersion { get; set; }
            private readonly bool type;

            public SegmentChangeInformation(bool type, int version)
            {
                this.type = type;
                MinorVersion = version;
            }

            public bool IsInserted()
            {
                return type;
            }

        }

        /// <summary>
        /// A run of consecutive tokens with the same change history, written out as one or more w:r
        /// runs. FirstUnit and LastUnit hold the comment boundaries.
        /// </summary>
        private class SegmentVersionGroup
        {
            public readonly SegmentVersionUnit FirstUnit;
            public readonly SegmentVersionUnit LastUnit;

            private List<SegmentVersionUnit> unitsOfGroup;
            /// <summary>
            /// The constructor replaces this initial list with the list passed in, which is the
            /// same list object the group's last token holds.
            /// </summary>
            private List<SegmentChangeInformation> changes = new List<SegmentChangeInformation>(2);
            public List<SegmentChangeInformation> Changes { get { return changes; } set { changes = value; } }

            public SegmentVersionGroup(List<SegmentVersionUnit> unitsOfGroup, List<SegmentChangeInformation> changelist,
                SegmentVersionUnit first, SegmentVersionUnit last)
            {
                this.unitsOfGroup = unitsOfGroup;
                this.changes = changelist;
                this.FirstUnit = first;
                this.LastUnit = last;
            }

            public void WriteDeleted(XmlWriter writer, DocxDiffExporterProcess exportVars, string rsid)
            {
                write(writer, "delText", exportVars, rsid);
            }

            public void WriteNormal(XmlWriter writer, DocxDiffExporterProcess exportVars)
            {
                write(writer, "t", exportVars);
            }

            public void WriteInserted(XmlWriter writer, DocxDiffExporterProcess exportVars, string rsid)
            {
                write(writer, "t", exportVars, rsid);
            }

            /// <summary>
            /// Starts a new w:r whenever FormatMode changes between neighbouring tokens, so tag
            /// tokens get their own coloured runs. Each run carries the optional rsidR, the raw
            /// format properties for tag tokens, the language properties, and a w:t or w:delText
            /// with xml:space="preserve".
            /// </summary>
            private void write(XmlWriter writer, string textTag, DocxDiffExporterProcess exportVars, string rsid = null)
            {
                StringBuilder actualString = new StringBuilder();

                for (int i = 0; i < unitsOfGroup.Count; i++)
                {
                    if (i == 0 || (unitsOfGroup[i - 1].FormatMode != unitsOfGroup[i].FormatMode))
                    {
                        // Before opening the next run, the pending text is flushed and both the
                        // text element and the run are closed.
                        if (i != 0)
                        {
                            writer.WriteRaw(actualString.ToString());
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                            actualString = new StringBuilder();
                        }

                        writer.WriteStartElement("w", "r", DocxDiffExporter.DefNS);
                        if( rsid != null)
                        {
                            writer.WriteAttributeString("w", "rsidR", DocxDiffExporter.DefNS, rsid);
                        }

                        if (unitsOfGroup[i].FormatMode != 0)
                        {
                            writer.WriteRaw(unitsOfGroup[i].GetFormatString());
                        }
                        writeLanguageSetting(writer, exportVars);

                        writer.WriteStartElement("w", textTag, DocxDiffExporter.DefNS);
                        writer.WriteAttributeString("space", DocxDiffExporter.XMLNS, "preserve");
                    }

                    // GetString has already escaped XML special characters, so WriteRaw does not
                    // escape them a second time.
                    actualString.Append(unitsOfGroup[i].GetString(exportVars));

                    // The last token flushes and closes the final run, so every run opened in this
                    // method is closed before it returns.
                    if (i == unitsOfGroup.Count - 1)
                    {
                        writer.WriteRaw(actualString.ToString());
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        actualString = new StringBuilder();
                    }
                }
            }

            /// <summary>
            /// Writes run properties holding only the target language, so Word checks spelling in
            /// the target language.
            /// </summary>
            private void writeLanguageSetting(XmlWriter writer, DocxDiffExporterProcess exportVars)
            {
                writer.WriteStartElement("w","rPr", DocxDiffExporter.DefNS);
                {
                    writer.WriteStartElement("w", "lang", DocxDiffExporter.DefNS);
                    {
                        writer.WriteAttributeString("w", "val", DocxDiffExporter.DefNS, exportVars.TargetLangCode);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

        }

        /// <summary>
        /// One diff token: a single character, a word, an inline tag or a numbered formatting
        /// placeholder. It also carries the minor version it came from, its tracked changes and the
        /// comment ranges that start or end on it.
        /// </summary>
        private class SegmentVersionUnit : IEquatable<SegmentVersionUnit>
        {
            /// <summary>
            /// Values for type. They decide which field holds the content and how the token is
            /// compared, formatted and rendered.
            /// </summary>
            private const int wsType = 0;
            private const int wordType = 1;
            private const int itagType = 2;
            private const int stagType = 3;

            private InlineTag itag;
            private FormattedChar stag;
            private int type;
            private string word;
            private char ws;
            private int minorVersion;
            private List<SegmentChangeInformation> changes = new List<SegmentChangeInformation>();
            /// <summary>
            /// Placeholder number, shown as {n}. It is set only by the placeholder constructor.
            /// </summary>
            private int stagIndex = -1;

            public SegmentVersionUnit(int version, char c)
            {
                this.minorVersion = version;
                this.ws = c;
                this.type = wsType;
            }

            public SegmentVersionUnit(int version, string w)
            {
                this.minorVersion = version;
                this.word = w;
                this.type = wordType;
            }

            public SegmentVersionUnit(int version, InlineTag it)
            {
                this.minorVersion = version;
                this.itag = it;
                this.type = itagType;
            }

            public SegmentVersionUnit(int version, FormattedChar stag, int stagIndex)
            {
                this.minorVersion = version;
                this.stag = stag;
                this.stagIndex = stagIndex;
                this.type = stagType;
            }

            public int MinorVersion { get { return minorVersion; } set { minorVersion = value; } }

            public int Type { get { return type; } set { type = value; } }

            public char WS { get { return ws; } set { ws = value; } }

            public string Word { get { return word; } set { word = value; } }

            public InlineTag Itag { get { return itag; } set { itag = value; } }

            public FormattedChar Stag { get { return stag; } set { stag = value; } }

            public List<SegmentRange> StartOfComments { get; set; }
            public List<SegmentRange> EndOfComments { get; set; }
            public List<SegmentChangeInformation> Changes { get { return changes; } set { changes = value; } }

            /// <summary>
            /// Compares kind and content only. Minor version, changes and comment lists are
            /// ignored, so the diff matches unchanged tokens across versions.
            /// </summary>
            public bool Equals(SegmentVersionUnit other)
            {
                if (type != other.type)
                {
                    return false;
                }

                if (IsWord())
                {
                    return word == other.word;
                }
                else if (IsWS())
                {
                    return ws == other.ws;
                }
                else if (IsItag())
                {
                    return itag.Equals(other.itag);
                }
                else if (IsStag())
                {
                    return stag.Equals(other.stag);
                }
                return true;
            }

            private bool IsWS()
            {
                return type == wsType;
            }

            private bool IsWord()
            {
                return type == wordType;
            }

            private bool IsItag()
            {
                return type == itagType;
            }

            private bool IsStag()
            {
                return type == stagType;
            }

            /// <summary>
            /// 1 for inline tags other than mq:ch, 2 for placeholders, and 0 for words, single
            /// characters and mq:ch tags. The write method starts a new run when this changes, and
            /// adds GetFormatString when it is not zero.
            /// </summary>
            public int FormatMode
            {
                get
                {
                    if(IsItag() && itag.Name!="mq:ch")
                    {
                        return 1;
                    }
                    else if (IsStag())
                    {
                        return 2;
                    }
                    return 0;
                }
            }

            public int UnitType
            {
                get
                {
                    return this.type;
                }
            }

            /// <summary>
            /// Returns the token's display text with XML special characters escaped. Tags therefore
            /// appear as literal markup text in the document, not as XML.
            /// </summary>
            public string GetString(DocxDiffExporterProcess exportVars)
            {
                string temp;
                if (IsWord())
                {
                    temp = word;
                }
                else if (IsWS())
                {
                    temp = ws.ToString();
                }
                else if (IsItag())
                {
                    temp = getITagString(itag, exportVars);
                }
                else
                {
                    temp = "{"+stagIndex+"}";
                }

                string result = SecurityElement.Escape(temp);
                return result;
            }

            /// <summary>
            /// An mq:ch tag shows its val attribute's text, or a tab when it has none. Other tags
            /// become text such as &lt;name attr='v'&gt;, &lt;/name&gt; or &lt;name/&gt;.
            /// </summary>
            private string getITagString(InlineTag itag, DocxDiffExporterProcess exportVars)
            {
                if (itag.Name == "mq:ch")
                {
                    AttrValPair actualAttr = itag.GetAttr("val");
                    if (actualAttr != null)
                    {
                        return actualAttr.ValueString;
                    }
                    else
                    {
                        return "\t";
                    }
                }

                StringBuilder result = new StringBuilder();

                switch (itag.TagType)
                {
                    case InlineTagTypes.Start:
                        result.Append("<" + itag.Name);
                        writeITagAttributes(itag, exportVars, result);
                        result.Append(">");
                        break;
                    case InlineTagTypes.Closing:
                        result.Append("</" + itag.Name + ">");
                        break;
                    case InlineTagTypes.Standalone:
                        result.Append("<" + itag.Name);
                        writeITagAttributes(itag, exportVars, result);
                        result.Append("/>");
                        break;
                }

                return result.ToString();
            }

            /// <summary>
            /// Writes attributes as name='value'; an attribute with an empty value is written by
            /// name alone. A separate-row translatable attribute shows the text of the row it
            /// refers to, at this token's minor version. If that row has no history, its current
            /// target from IDtoRowDictionary is used.
            /// </summary>
            private void writeITagAttributes(InlineTag itag, DocxDiffExporterProcess exportVars, StringBuilder sb)
            {
                for (int i = 0; i < itag.AttrCount; ++i)
                {
                    AttrValPair attr = itag.GetAttrAt(i);
                    if (!attr.IsSeparateRowTranslatable)
                    {
                        sb.Append(" " + attr.Name);
                        if (!string.IsNullOrEmpty(attr.ValueString))
                            sb.Append("='" + attr.ValueString + "'");
                    }
                    else
                    {
                        List<TranslationRow> history = exportVars.docToExport.GetRowVersionHistory(attr.ValueRowGuid);
                        Segment desiredContent;
                        if (history.Count != 0)
                        {
                            desiredContent = getNeededVersion(history, this.minorVersion).Target;
                        }
                        else
                        {
                            desiredContent = exportVars.IDtoRowDictionary[attr.ValueRowGuid].Target;
                        }
                        sb.Append(" " + attr.Name);
                        sb.Append("='" + desiredContent.FinalView.PlainText + "'");
                    }
                }
            }

            /// <summary>
            /// Unlike GetString, escapes only "&amp;" in words, and renders inline tags through
            /// InlineTag.ToString.
            /// </summary>
            public override string ToString()
            {
                if (IsWord())
                {
                    if (word.Contains("&"))
                    {
                        word = word.Replace("&", "&amp;");
                    }

                    return word;
                }
                else if (IsWS())
                {
                    return ws.ToString();
                }
                else if (IsItag())
                {
                    return itag.ToString();
                }
                else
                {
                    return "{"+stagIndex+"}";
                }
            }

            /// <summary>
            /// Picks the newest version saved at or before minorVersion; the first entry is kept
            /// if none qualifies.
            /// </summary>
            private TranslationRow getNeededVersion(List<TranslationRow> rows, int minorVersion)
            {
                TranslationRow result = rows.First();
                int min = int.MinValue;

                // Example: saved minors 5, 3, 1 with minorVersion 4. Version 3 is the highest not
                // above 4, so it is chosen.
                for (int i = 0; i < rows.Count; i++)
                {
                    int minorVersion2 = (rows[i].Decoration as IRowDecorationVersionEdit).LastSavedMinorVersionNumber;
                    if (minorVersion2 <= minorVersion && minorVersion2 > min)
                    {
                        result = rows[i];
                        min = minorVersion2;
                    }
                }

                return result;
            }

            /// <summary>
            /// Raw run properties for tag tokens: inline tags get a text colour and shading,
            /// placeholders get a text colour, and other tokens get nothing.
            /// </summary>
            public string GetFormatString()
            {
                if (IsWord())
                {
                    return "";
                }
                else if (IsWS())
                {
                    return "";
                }
                else if (IsItag())
                {
                    return "<w:rPr><w:color w:val=\"FFFFFF\"/><w:shd w:val=\"clear\" w:color=\"auto\" w:fill=\"C85050\"/></w:rPr>";
                }
                else
                {
                    return "<w:rPr><w:color w:val=\"8D1A8D\"/></w:rPr>";
                }
            }

            /// <summary>
            /// Gives the token empty comment lists. Only SelectPartsWithComments calls this, so
            /// tokens from SelectParts keep null lists.
            /// </summary>
            public void InitRangeLists()
            {
                StartOfComments = new List<SegmentRange>();
                EndOfComments = new List<SegmentRange>();
            }

            /// <summary>
            /// Decides whether other can join this token's group. It cannot if other starts a
            /// comment range or this token ends one. Otherwise the change counts must be equal and
            /// the last two changes must agree in kind and minor version. Example: deletions at
            /// minor 3 on both tokens match; an insertion at 3 and a deletion at 3 do not.
            /// </summary>
            public bool EqualHistoryWith(SegmentVersionUnit other)
            {
                if (other.StartOfComments != null && other.StartOfComments.Count != 0)
                {
                    return false;
                }
                else if (EndOfComments != null && EndOfComments.Count!=0)
                {
                    return false;
                }

                if (Changes.Count != other.Changes.Count)
                {
                    return false;
                }
                else if (Changes.Count == 0)
                {
                    return true;
                }

                if (Changes.Last().IsInserted() != other.Changes.Last().IsInserted()
                    || Changes.Last().MinorVersion != other.Changes.Last().MinorVersion)
                {
                    return false;
                }

                if (Changes.Count < 2)
                {
                    return true;
                }

                // The change counts are known to be equal here, so the same index is valid in both
                // lists.
                if (Changes[Changes.Count - 2].IsInserted() != other.Changes[Changes.Count - 2].IsInserted()
                    || Changes[Changes.Count - 2].MinorVersion != other.Changes[Changes.Count - 2].MinorVersion)
                {
                    return false;
                }
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Track base chosen by the caller. Only LastInsertedMatch takes a separate path in this
        /// class; the other values all use the minor range selection.
        /// </summary>
        public enum TrackBases
        {
            LastDelivery,
            LastRecieved,
            Custom,
            LastInsertedMatch
        }
    }
}
