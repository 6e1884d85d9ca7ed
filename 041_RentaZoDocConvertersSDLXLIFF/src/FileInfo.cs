/*
 * Holds the per-file state built up while an SDLXLIFF file is converted. It keeps the
 * format-definition catalog read from the file and a second catalog for definitions added during
 * the run, each with a mirror keyed by the definition's ToString text, plus the context and
 * segment length-limit catalogs, doc-level comments, mismatching language pairs and the trans-unit
 * list. All tag-catalog work is passed on to an SDLXLIFFTagCatalogHandler.
 * SetExtensionAndFormatImportOptions should run before ReadSDLXliffTagCatalog, which reads
 * OrigFileExt. DoubleCheckFormatImportBasedOnFileTypeInfo can only switch format import off, never
 * on.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace RentaZo.DocConverters.SDLXLIFF
{
    public class FileInfo
    {
        /// <summary>
        /// Stays Extension.Other until SetExtensionAndFormatImportOptions runs, and is handed to
        /// the tag catalog when it is read.
        /// </summary>
        private Extension origFileExt;

        private List<SDLXliffComment> docLevelComments;

        public bool FormatingNeedsToBeImported { get; set; }

        private SDLXLIFFTagCatalogHandler sdlxliffTagCatalogHandler;

        // sdlxliff:format-defs/sdlxliff:format-def
        private Dictionary<string, SDLXLIFFFormatDefinition> sdlxliffFormatCatalog;
        /// <summary>
        /// Maps a definition's ToString text to its catalog key, so GetFormatDefIndex can find a
        /// key by one dictionary lookup before falling back to a linear Equals scan;
        /// ReadSDLXliffFormatCatalog fills it.
        /// </summary>
        private Dictionary<string, string> sdlxliffFormatCatalogMirror;
        
        /// <summary>
        /// Definitions added during this run that the file does not yet hold; NewFormatsToBeAdded
        /// reports whether there are any, and WriteNewFormatsFromCatalogToFile writes them out.
        /// </summary>
        private Dictionary<string, SDLXLIFFFormatDefinition> sdlxliffNewFormatCatalog;
        /// <summary>
        /// Kept in step with the new catalog by AddFormatDefToNewCatalog, which adds to both at
        /// once.
        /// </summary>
        private Dictionary<string, string> sdlxliffNewFormatCatalogMirror;
        
        /// <summary>
        /// A public field rather than a property so that ReadSDLXliffFormatCatalog can pass it as
        /// an out argument; it is reset to 0 when the format variables are initialised.
        /// </summary>
        public int FormatCatalogId = 0;

        // sdlxliff:cxt-defs/sdlxliff:cxt
        private Dictionary<string, SDLXLIFFCxtElement> sdlxliffCxtCatalog;

        // segment size limit can be derived from the cxt catalog
        private Dictionary<string, int> segmentLengthLimitCatalog;

        /// <summary>
        /// Each entry is the array exactly as the caller passed it; entries are only appended and
        /// later copied out by reference.
        /// </summary>
        private List<string[]> mismatchingLangPairs;

        private List<TransUnit> tuList;
        /// <summary>
        /// Returns the list itself, not a copy, so callers that change it change this file's state.
        /// </summary>
        public List<TransUnit> TuList { get { return tuList; } }

        /// <summary>
        /// Starts with no known extension, empty collections, an empty ProcessedTuId and format
        /// import switched off until SetExtensionAndFormatImportOptions decides otherwise.
        /// </summary>
        public FileInfo()
        {
            origFileExt = Extension.Other;

            docLevelComments = new List<SDLXliffComment>();
            segmentLengthLimitCatalog = new Dictionary<string, int>();

            mismatchingLangPairs = new List<string[]>();

            tuList = new List<TransUnit>();

            this.ProcessedTuId = String.Empty;

            initializeFormatRelatedVariables();

            this.FormatingNeedsToBeImported = false;
        }

        /// <summary>
        /// Creates a fresh tag catalog handler and empty format and context catalogs with the id
        /// counter at 0; the constructor is the only caller here.
        /// </summary>
        private void initializeFormatRelatedVariables()
        {
            this.sdlxliffTagCatalogHandler = new SDLXLIFFTagCatalogHandler();

            sdlxliffFormatCatalog = new Dictionary<string, SDLXLIFFFormatDefinition>();
            sdlxliffFormatCatalogMirror = new Dictionary<string, string>();
            sdlxliffNewFormatCatalog = new Dictionary<string, SDLXLIFFFormatDefinition>();
            sdlxliffNewFormatCatalogMirror = new Dictionary<string, string>();
            this.FormatCatalogId = 0;

            sdlxliffCxtCatalog = new Dictionary<string, SDLXLIFFCxtElement>();
        }

        public string ProcessedTuId { get; set; }

        public Extension OrigFileExt
        {
            get { return origFileExt; }
        }

        /// <summary>
        /// Example: "report.docx" gives DOCX, which has a formatting table, so the flag equals
        /// formattingAsNoTags; "notes.txt" gives Other, which has none, so the flag is false
        /// whatever the option says.
        /// </summary>
        public void SetExtensionAndFormatImportOptions(string origFileName, bool formattingAsNoTags)
        {
            origFileExt = FormatingInfoForExtensions.GetExtension(origFileName);

            FormatingNeedsToBeImported = formattingAsNoTags && FormatingInfoForExtensions.IsFormatImportNeededForExtension(origFileExt);
        }

        /// <summary>
        /// The XML is parsed only while the flag is true, so a false flag skips parsing entirely.
        /// Each sdl:filetype-id under an sdl:filetype-info whose text is not an importable id
        /// clears the flag and raises the warning, so several such elements raise it several times.
        /// Malformed XML makes LoadXml throw.
        /// </summary>
        public void DoubleCheckFormatImportBasedOnFileTypeInfo(string fileTypeInfo, WarningHandler warningHandler = null)
        {
            if (FormatingNeedsToBeImported)
            {
                var doc = new XmlDocument();
                doc.LoadXml(fileTypeInfo);
                string fileTypeId = string.Empty;
                foreach (XmlElement ftiElement in doc.GetElementsByTagName("sdl:filetype-info"))
                {
                    foreach (XmlElement fileTypeIdElement in ftiElement.GetElementsByTagName("sdl:filetype-id"))
                    {
                        if (!FormatingInfoForExtensions.IsFormatImportNeededForFileTypeId(fileTypeIdElement.InnerText))
                        {
                            if (warningHandler != null)
                            {
                                warningHandler.NoFormatImportDueToFileTypeId();
                            }
                            FormatingNeedsToBeImported = false;
                        }
                    }
                }
            }
        }

        public void AddMismatchingLangPairs(string[] langPair)
        {
            mismatchingLangPairs.Add(langPair);
        }

        /// <summary>
        /// Appends the stored arrays to the caller's list without copying them.
        /// </summary>
        public void AddMismatchingLanguagePairsToList(List<string[]> list)
        {
            foreach (string[] rec in mismatchingLangPairs)
            {
                list.Add(rec);
            }
        }

        #region format catalog methods

        /// <summary>
        /// Replaces the current format catalog, fills the existing mirror through the last argument
        /// and sets FormatCatalogId through the out parameter.
        /// </summary>
        public void ReadSDLXliffFormatCatalog(string fmtDefs, bool isImport, RentaZo.DocConverterFramework.Sdk.ParagraphBasedImportOptions pbio = null)
        {
            this.sdlxliffFormatCatalog = SDLXLIFFFormatDefinition.ReadSDLXliffFormatCatalog(fmtDefs, pbio, out FormatCatalogId, isImport, this.sdlxliffFormatCatalogMirror);
        }

        public bool FormatCatalogContainsKey(string id)
        {
            return this.sdlxliffFormatCatalog.ContainsKey(id);
        }

        /// <summary>
        /// Throws a plain Exception on an unknown id; FormatCatalogContainsKey lets callers check
        /// first.
        /// </summary>
        public SDLXLIFFFormatDefinition GetFormatCatalogEntry(string id)
        {
            if (this.sdlxliffFormatCatalog.ContainsKey(id))
            {
                return this.sdlxliffFormatCatalog[id];
            }
            else
            {
                throw new Exception("Format definition with id '" + id + "' is not present in the fmd-defs catalog!");
            }
        }
        
        /// <summary>
        /// Looks the definition up by its ToString text in the mirrors and, on a miss, by value
        /// equality in the catalogs themselves. It returns String.Empty when neither holds it,
        /// which callers can use to decide that a new entry is needed.
        /// </summary>
        public string GetFormatDefIndex(SDLXLIFFFormatDefinition formatToCheck)
        {
            string index = getFormatDefIndexFromMirrorCatalogs(formatToCheck.ToString());
            if (String.IsNullOrEmpty(index))
            {
                index = getFormatDefIndexFromCatalogs(formatToCheck);
            }
            return index;
        }

        /// <summary>
        /// The mirror of the catalog read from the file is checked before that of the new catalog,
        /// so a text present in both resolves to the original key.
        /// </summary>
        private string getFormatDefIndexFromMirrorCatalogs(string tagAsString)
        {
            if (this.sdlxliffFormatCatalogMirror.ContainsKey(tagAsString))
            {
                return this.sdlxliffFormatCatalogMirror[tagAsString];
            }

            if (this.sdlxliffNewFormatCatalogMirror.ContainsKey(tagAsString))
            {
                return this.sdlxliffNewFormatCatalogMirror[tagAsString];
            }
            return String.Empty;
        }

        /// <summary>
        /// Here the new catalog is scanned first; formatingIndex stays empty when neither catalog
        /// holds an equal definition.
        /// </summary>
        private string getFormatDefIndexFromCatalogs(SDLXLIFFFormatDefinition formatToCheck)
        {
            string formatingIndex = String.Empty;

            bool formattingHit = catalogHoldsFormatting(formatToCheck, sdlxliffNewFormatCatalog, ref formatingIndex);

            if (!formattingHit)
            {
                formattingHit = catalogHoldsFormatting(formatToCheck, sdlxliffFormatCatalog, ref formatingIndex);
            }

            return formatingIndex;
        }

        /// <summary>
        /// Linear scan that stops at the first entry, in enumeration order, that
        /// formatToCheck.Equals reports equal, and writes its key into formatingIndex.
        /// </summary>
        private bool catalogHoldsFormatting(SDLXLIFFFormatDefinition formatToCheck, Dictionary<string, SDLXLIFFFormatDefinition> catalog, ref string formatingIndex)
        {
            foreach (KeyValuePair<string, SDLXLIFFFormatDefinition> pair in catalog)
            {
                if (formatToCheck.Equals(pair.Value))
                {
                    formatingIndex = pair.Key;
                    return true;
                }
            }
            return false;
        }

        public bool NewFormatsToBeAdded()
        {
            return this.sdlxliffNewFormatCatalog.Count > 0;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the index is already in the new catalog or
        /// a definition with the same ToString text is already in the new mirror.
        /// </summary>
        public void AddFormatDefToNewCatalog(string index, SDLXLIFFFormatDefinition fDef)
        {
            this.sdlxliffNewFormatCatalog.Add(index, fDef);
            this.sdlxliffNewFormatCatalogMirror.Add(fDef.ToString(), index);
        }

        public bool ContainsFormatDefinitions()
        {
            return this.sdlxliffFormatCatalog.Count > 0;
        }

        /// <summary>
        /// Writes only the definitions added during this run, each under its own key; the ones read
        /// from the file are not written again.
        /// </summary>
        public void WriteNewFormatsFromCatalogToFile(XmlTextWriter writer)
        {
            foreach (KeyValuePair<string, SDLXLIFFFormatDefinition> pair in sdlxliffNewFormatCatalog)
            {
                pair.Value.WriteFormatDefinition(writer, pair.Key);
            }
        }

        #endregion

        #region tag catalog methods

        /// <summary>
        /// Passes OrigFileExt along, so the extension must already be set for the tag catalog to
        /// see it.
        /// </summary>
        public void ReadSDLXliffTagCatalog(string tagDefs, bool isImport, RentaZo.DocConverterFramework.Sdk.ParagraphBasedImportOptions pbio = null)
        {
            
            sdlxliffTagCatalogHandler.ReadSDLXliffTagCatalog(tagDefs, isImport, this.OrigFileExt, pbio);
        }

        public bool NeedToAddNewTags()
        {
            return sdlxliffTagCatalogHandler.NeedToAddNewTags();
        }

        public void WriteNewTagsFromCatalogToFile(XmlTextWriter writer)
        {
            sdlxliffTagCatalogHandler.WriteNewTagsFromCatalogToFile(writer);
        }

        public bool ContainsTagDefinitions()
        {
            return sdlxliffTagCatalogHandler.ContainsTagDefinitions();
        }

        public string GetTagIndex(SDLXLIFFTag tagToCheck, ForbiddenTagHandler forbiddenTagHandler)
        {
            return sdlxliffTagCatalogHandler.GetTagIndex(tagToCheck, forbiddenTagHandler);
        }

        public string GetLastTagCatalogIdAsString()
        {
            return sdlxliffTagCatalogHandler.LastIdAsString;
        }

        public void IncreaseTagCatalogId()
        {
            sdlxliffTagCatalogHandler.IncreaseTagCatalogId();
        }

        public void AddTagToNewCatalog(string index, SDLXLIFFTag tag)
        {
            sdlxliffTagCatalogHandler.AddTagToNewCatalog(index, tag);
        }

        public bool TagIdPresentInCatalog(string id, bool isTagPair)
        {
            return sdlxliffTagCatalogHandler.TagIdPresentInCatalog(id, isTagPair);
        }

        public SDLXLIFFTag GetTagCatalogEntryById(string id, bool isTagPair)
        {
            return sdlxliffTagCatalogHandler.GetTagCatalogEntryById(id, isTagPair);
        }

        public bool IsMultiLevelBptTag(string id)
        {
            return sdlxliffTagCatalogHandler.IsMultiLevelBptTag(id);
        }

        public void SetForbiddenTagId(string forbiddenTagId)
        {
            sdlxliffTagCatalogHandler.SetForbiddenTagId(forbiddenTagId);
        }

        /// <summary>
        /// The text is parsed as an XML fragment. The first "target" element anywhere under the
        /// root element is preferred and the first "seg-source" is used as a fallback, and the
        /// chosen element decides the forbidden tag id. The early returns leave the using blocks,
        /// so the id is cleared at the end only when neither element exists.
        /// </summary>
        public void SetForbiddenTagIdFromTransUnitText(string tuText)
        {
            using (var memoryStream = new MemoryStream())
            using (var streamWriter = new StreamWriter(memoryStream))
            {
                streamWriter.Write(tuText);
                streamWriter.Flush();
                memoryStream.Position = 0;
                XmlDocument tuTextAsXmlDoc = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.NameTable = new NameTable();
                XmlNamespaceManager xmlns = new XmlNamespaceManager(settings.NameTable);
                // Declaring the sdl prefix in the parser context lets a fragment that uses sdl:
                // names without its own declaration still load.
                xmlns.AddNamespace("sdl", "http://sdl.com/FileTypes/SdlXliff/1.0");
                XmlParserContext context = new XmlParserContext(null, xmlns, "", XmlSpace.Default);
                XmlReader reader = XmlReader.Create(memoryStream, settings, context);
                tuTextAsXmlDoc.Load(reader);
                XmlNodeList elemList = (tuTextAsXmlDoc.FirstChild as XmlElement).GetElementsByTagName("target");
                if (elemList.Count > 0)
                {
                    SetForbiddenTagIdFromXmlNode(elemList[0]);
                    return;
                }
                else
                {
                    XmlNodeList sourceElemList = (tuTextAsXmlDoc.FirstChild as XmlElement).GetElementsByTagName("seg-source");
                    if (sourceElemList.Count > 0)
                    {
                        SetForbiddenTagIdFromXmlNode(sourceElemList[0]);
                        return;
                    }
                }
            }
            ClearForbiddenTagId();
        }

        /// <summary>
        /// Sets the id when one is found and clears it otherwise, so an id from an earlier trans
        /// unit never carries over.
        /// </summary>
        public void SetForbiddenTagIdFromXmlNode(XmlNode node)
        {
            string forbiddenTagId = getForbiddenTagId(node);
            if (!String.IsNullOrEmpty(forbiddenTagId))
            {
                SetForbiddenTagId(forbiddenTagId);
            }
            else
            {
                ClearForbiddenTagId();
            }
        }

        /// <summary>
        /// Only the node's last child is looked at. A trailing g element returns its id, and a
        /// trailing mrk with mtype="seg" is searched again in the same way. Example: target &gt;
        /// mrk mtype="seg" &gt; g id="5" gives "5". If the last child is text, including
        /// whitespace, the result is String.Empty.
        /// </summary>
        private string getForbiddenTagId(XmlNode node)
        {
            if (node.HasChildNodes && node.ChildNodes[node.ChildNodes.Count - 1].NodeType == XmlNodeType.Element)
            {
                switch (node.ChildNodes[node.ChildNodes.Count - 1].LocalName)
                {
                    case "g":
                        XmlElement gElem = node.ChildNodes[node.ChildNodes.Count - 1] as XmlElement;
                        if (gElem.HasAttribute("id"))
                        {
                            return gElem.GetAttribute("id");
                        }
                        break;
                    case "mrk":
                        XmlElement mrkElem = node.ChildNodes[node.ChildNodes.Count - 1] as XmlElement;
                        if (mrkElem.HasAttribute("mtype")
                            && mrkElem.GetAttribute("mtype") == "seg")
                        {
                            return getForbiddenTagId(node.ChildNodes[node.ChildNodes.Count - 1]);
                        }
                        break;
                }
            }
            return string.Empty;
        }

        public void ClearForbiddenTagId()
        {
            sdlxliffTagCatalogHandler.ClearForbiddenTagId();
        }

        #endregion

        #region cxt catalog methods

        /// <summary>
        /// Read context definitions from sdlxliff.
        /// </summary>
        /// <param name="cxtDefs">'cxt-defs' element as string.</param>
        /// <param name="pbio">Import options from Studio.</param>
        public void ReadSDLXliffCxtCatalog(string cxtDefs, RentaZo.DocConverterFramework.Sdk.ParagraphBasedImportOptions pbio)
        {
            // Replaces the whole context catalog with the one built from cxtDefs.
            this.sdlxliffCxtCatalog = SDLXLIFFCxtElement.ReadSDLXliffCxtCatalog(cxtDefs, pbio);
        }

        public bool CxtCatalogContainsKey(string id)
        {
            return this.sdlxliffCxtCatalog.ContainsKey(id);
        }

        public SDLXLIFFCxtElement GetCxtCatalogEntry(string id)
        {
            // The indexer throws KeyNotFoundException for an unknown id, so callers check
            // CxtCatalogContainsKey first.
            return this.sdlxliffCxtCatalog[id];
        }

        /// <summary>
        /// Reads context definitions to make a length limit catalog.
        /// </summary>
        /// <param name="cxtDefs">'cxt-defs' element as string.</param>
        public void MakeLengthLimitCatalog(string cxtDefs)
        {
            // Replaces the length-limit catalog that GetCurrentSegmentLengthLimit looks values up
            // in.
            this.segmentLengthLimitCatalog = SDLXLIFFSegment.MakeLengthLimitCatalog(cxtDefs);
        }

        public int GetCurrentSegmentLengthLimit(string cxts)
        {
            return SDLXLIFFSegment.GetCurrentSegmentLengthLimit(cxts, this.segmentLengthLimitCatalog);
        }

        public void AssignSegmentLengthLimit(int groupNr, int currentSegmentLengthLimit)
        {
            // Works on this file's trans-unit list, so limits can only reach trans units already
            // added through AddTransUnitToList.
            TransUnit.AssignSegmentLengthLimit(tuList, groupNr, currentSegmentLengthLimit);
        }

        #endregion

        #region doc-level comments

        /// <summary>
        /// Adds comment to the doc-level comments list.
        /// </summary>
        /// <param name="comment">The comment.</param>
        public void AddDocLevelComment(SDLXliffComment comment)
        {
            docLevelComments.Add(comment);
        }

        /// <summary>
        /// Returns the doc-level comments.
        /// </summary>
        /// <returns>A list of comments.</returns>
        public List<SDLXliffComment> GetDocLevelComments()
        {
            return docLevelComments;
        }

        #endregion

        #region transunit list

        public void AddTransUnitToList(TransUnit tu)
        {
            tuList.Add(tu);
        }
        #endregion
    }
}
