// ReSharper disable LoopCanBeConvertedToQuery
// ReSharper disable CanBeReplacedWithTryCastAndCheckForNull
// ReSharper disable SuggestVarOrType_DeconstructionDeclarations

using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// Turns a bilingual XLIFF-style document into translatable sections in two stages. The
    /// constructor streams the source file once. It copies the structure into the MRD file and, for
    /// segmented input, trans-unit markup into the trans-units file, while FileInfoList collects
    /// per-file catalogs and TransUnit objects. GenerateResultFromContent then walks FileInfoList
    /// to build sections, metas and tag definitions. The fields below are shared by both stages,
    /// and config is changed along the way, which is why the result hands it back as
    /// ConfigAfterImport.
    /// </summary>
    public class SDLXLIFFContent
    {
        /// <summary>
        /// Holds one FileInfo per file element, keyed by the value fileTagCounter had when it was
        /// added, plus the document-wide review and comment catalogs and the markup of
        /// translate="no" trans-units. It is filled during reading and written into the skeleton
        /// directory at the end of either result generator.
        /// </summary>
        public FileInfoList FileInfoList;

        /// <summary>
        /// Starts as true and is overwritten by determineSegmented before any reading happens. It
        /// picks both the reading pass in the constructor and the result generator in
        /// GenerateResultFromContent, so the two always follow the same mode.
        /// </summary>
        private bool isSegmented = true;
        private WarningHandler warningHandler;
        /// <summary>
        /// Index of the next file element. Each file element gets exactly one number: a
        /// mismatching-language file is registered when its start tag is met, because it is copied
        /// whole and its end tag is never seen. A matching file is registered at its end tag. The
        /// current value is also stamped on trans-units as filetagindex and used as the key in
        /// AddTransUnitInfo.
        /// </summary>
        private int fileTagCounter;
        private string origFileName;
        /// <summary>
        /// Paths of the two temporary files inside the skeleton directory, set in
        /// setContentOptions; the reading passes create or overwrite them.
        /// </summary>
        private string mrd;
        private string tuSkl;
        private ParagraphBasedImportOptions pbio;
        private SDLXLIFFConfig config;
        /// <summary>
        /// All file access of an instance goes through this abstraction; the static EncodingHasBOM
        /// fetches the same default itself because it has no instance.
        /// </summary>
        private readonly IFileSystem fileSystem;

        #region PublicMethods
        public bool IsSegmented
        {
            get { return isSegmented; }
        }

        /// <summary>
        /// The order of steps matters. setContentOptions must run first because it creates
        /// FileInfoList and warningHandler, which every later step uses. Segmentation is detected
        /// before choosing the reading pass. FormatingIsImported is asked only after reading, once
        /// the file infos carry their extension-based format options. When formatting is not
        /// imported, basic formatting and super/subscript support are switched off in the shared
        /// config, and comments are marked imported in every case.
        /// </summary>
        public SDLXLIFFContent(ParagraphBasedImportOptions pbio, SDLXLIFFConfig config)
        {
            fileSystem = DocConverterFileSystem.Default;
            // Get options and call methods that initialize fields
            setContentOptions(pbio, config);

            // If during an SDL Studio package import, the LQA model of the file is collected by this function
            if (config.SDLStudioPackageImportMode)
            {
                // Runs on the freshly created, still empty FileInfoList, before any file element
                // has been read.
                FileInfoList.GetLQAModel(pbio);
            }

            // Check if the document is segmented or not and call the appropriate methods
            determineSegmented(pbio.FilePath);
            // Exactly one of the two passes runs; the unsegmented one writes only the MRD file.
            if (isSegmented)
            {
                ReadContent();
            }
            else
            {
                warningHandler.NotSegmentedDocumentWarn();
                ReadContentFromUnsegmented();
            }

            // Check if formatings will be imported or not
            config.FormatingsImported = FileInfoList.FormatingIsImported();
            if (config.FormatingsImported)
            {
                if (FileInfoList.HasFileWithExtMmqDoesNotSupportFormatInterpretation())
                {
                    warningHandler.HasFileWithExtMmqDoesNotSupportFormatInterpretationWarn();
                }
            }
            else
            {
                config.SupportsBasicFormating = false;
                config.SupportsSuperSubScript = false;
            }
            config.CommentsImported = true;
        }

        // Set options and initialize other fields
        private void setContentOptions(ParagraphBasedImportOptions pbio, SDLXLIFFConfig config)
        {
            // Stores the options and derives the temp paths; it also resets the per-document
            // state, so FileInfoList starts empty and the file counter starts at 0.
            this.pbio = pbio;
            this.config = config;
            origFileName = pbio.FilePath;

            // Temporary XML files for processing. 
            // The file containing the document is a modified version of the original doc 
            // where the content is written out by different rules. 
            // The temporary XML files MRD (modified recieved doc) and TUSKL contain information
            // about the transunits that is unfortunately not contanined directly in the MRD.
            // (FileInfoList contains instances of FileInfo, each containing the information of a file element in the original doc, 
            // which contanins several TransUnits, which are the objects ultimately used to produce the file's contents:
            // the main/visible segment and its accompanying metadata (target text, tags, reviews, comments))

            mrd = Path.Combine(pbio.SkeletonStorageDir, "doc.mrd");
            tuSkl = Path.Combine(pbio.SkeletonStorageDir, "transunits.xml");

            FileInfoList = new FileInfoList();

            warningHandler = new WarningHandler(this.pbio.ProgressListener);

            fileTagCounter = 0;
        }

        /// <summary>
        /// Only the file system and config are set; pbio, FileInfoList, warningHandler and the temp
        /// paths stay unset, so the reading and result-generating methods need the other
        /// constructor.
        /// </summary>
        public SDLXLIFFContent(SDLXLIFFConfig config)
        {
            fileSystem = DocConverterFileSystem.Default;
            this.config = config;
        }

        /// <summary>
        /// Decides segmentation by scanning from the first body element. The document counts as
        /// segmented as soon as an mrk with mtype="seg" is found inside a non-empty seg-source, and
        /// scanning stops there. An empty &lt;seg-source/&gt; does not set the flag, and the flag
        /// is cleared at each seg-source end tag, so an mrk outside a seg-source never counts. With
        /// no body element, ReadToFollowing leaves the reader at EOF and the result is unsegmented.
        /// </summary>
        private void determineSegmented(string filePath)
        {
            using var fs = fileSystem.File.OpenRead(filePath);
            using var sr = new StreamReader(fs);
            // Clearing XmlResolver keeps the reader from fetching external DTDs or entities while
            // scanning.
            using var xmlReader = new XmlTextReader(sr) { XmlResolver = null };
            var segSrcFound = false;

            // Everything before the first body element, such as the file header and its catalogs,
            // is skipped.
            xmlReader.ReadToFollowing("body");
            while (!xmlReader.EOF)
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.LocalName == "seg-source" && !xmlReader.IsEmptyElement)
                    {
                        segSrcFound = true;
                    }
                    else if (xmlReader.LocalName == "mrk" && segSrcFound && xmlReader.GetAttribute("mtype") == "seg")
                    {
                        isSegmented = true;
                        return;
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement &&
                         xmlReader.LocalName == "seg-source") // the seg-source is ending, no success so far
                {
                    segSrcFound = false;
                }

                // Read moves one node at a time, including into children, so mrk elements nested
                // at any depth inside seg-source are visited.
                xmlReader.Read();
            }

            isSegmented = false;
        }

        // Assembles the MRD and TUSkl contents by reading and going through the original file
        public void ReadContent()
        {
            // maxLength of -1 means no length limit has been seen for the current group. groupNr
            // counts groups already closed, so while a group is open it equals that group's
            // number. cxtIdListList is a stack holding one context-id list per open group, above a
            // base list for trans-units outside groups. The initial fileInfo only absorbs content
            // met before the first file element.
            var maxLength = -1;
            var groupNr = 0;
            var inGroup = false;
            var cxtIdListList = new List<List<string>> { new List<string>() };
            var fileInfo = new FileInfo();


            // The BOM check lets both temp files be written with or without a byte order mark,
            // matching the source file.
            var writeBOM = EncodingHasBOM(origFileName);

            using Stream stream = fileSystem.File.OpenRead(origFileName);
            using var origFileStream = new XmlTextReader(stream) { XmlResolver = null };
            // Positions the reader on the first node so its Encoding reflects the declaration or
            // BOM before the writers are created from it.
            var goForward = origFileStream.Read();
            using var mrdStream = fileSystem.File.Create(mrd);
            using var mrdWriter = new XmlTextWriter(mrdStream, GetEncoding(writeBOM, origFileStream.Encoding));
            using var tusklStream = fileSystem.File.Create(tuSkl);
            using var tuWriter = new XmlTextWriter(tusklStream, GetEncoding(writeBOM, origFileStream.Encoding));
            // True when the current handler has already moved the reader past the node, through
            // ReadOuterXml, WriteNode or HandleTransUnitTag; the loop then skips its own Read so
            // no node is lost.
            var writeNode = false;
            while (goForward)
            {
                switch (origFileStream.NodeType)
                {
                    case XmlNodeType.CDATA:
                        mrdWriter.WriteCData(origFileStream.Value);
                        break;

                    case XmlNodeType.Element:
                    {
                        switch (origFileStream.LocalName)
                        {
                            // Only the start tag of the root is copied into the MRD; its end tag
                            // comes later through WriteFullEndElement. The trans-units file gets
                            // its own trans-units root instead, which stays open until the end of
                            // the method.
                            case "xliff":
                                WriteOpenElement(origFileStream, mrdWriter);
                                writeNode = false;

                                
                                // The xmlns:sdl and default namespace declarations are written as
                                // plain attributes so the raw trans-unit markup later written
                                // under this root has both declared.
                                tuWriter.WriteStartElement("trans-units");
                                tuWriter.WriteAttributeString("xmlns:sdl", "http://sdl.com/FileTypes/SdlXliff/1.0");
                                tuWriter.WriteAttributeString("xmlns", "urn:oasis:names:tc:xliff:document:1.2");
                                // ReSharper disable once StringLiteralTypo
                                tuWriter.WriteRaw("\n");
                                break;

                            case "trans-unit":
                                // HandleTransUnitTag consumes the whole trans-unit element.
                                // groupNr is passed together with inGroup, and it is turned into
                                // -1 when the unit is outside a group.
                                HandleTransUnitTag(origFileStream, mrdWriter, tuWriter, fileInfo,
                                    inGroup, groupNr, cxtIdListList.Last());
                                writeNode = true;
                                // Reading fills the first half of the progress range. For example,
                                // 300 of 1000 bytes read gives 30 percent, reported as 15; result
                                // generation later fills 50 to 100.
                                pbio.ProgressListener.CurrentProgress = getProgressInStream(stream) / 2;
                                break;

                            case "file":
                                fileInfo = new FileInfo();
                                // A true return means the file element's languages did not match
                                // and it was copied whole with WriteNode. The reader is then
                                // already past its end tag, so it is registered here rather than
                                // at the end tag.
                                writeNode = handleFileTag(origFileStream, mrdWriter, fileInfo, pbio.SourceLangCode,
                                    pbio.TargetLangCodes[0]);

                                if (writeNode)
                                {
                                    FileInfoList.AddFileInfo(fileTagCounter, fileInfo);
                                    fileTagCounter++;
                                }

                                break;

                            case "filetype-info":
                                // ReadOuterXml returns the whole element and moves the reader to
                                // the following node. The xmlns:sdl declaration is removed before
                                // the markup goes raw into the MRD, whose root already carries the
                                // document's declarations.
                                var fileTypeInfo = origFileStream.ReadOuterXml();
                                writeNode = true;
                                mrdWriter.WriteRaw(fileTypeInfo.Replace(" xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\"",""));

                                fileInfo.DoubleCheckFormatImportBasedOnFileTypeInfo(fileTypeInfo, warningHandler);

                                break;

                            case "group":
                                // The new top list starts as a copy of the parent's context ids,
                                // so cxts met inside the group extend only the group's own list
                                // and are dropped again at the group end.
                                inGroup = true;
                                WriteOpenElement(origFileStream, mrdWriter);
                                writeNode = false;
                                var cxtIdListForParent = cxtIdListList.Last();
                                cxtIdListList.Add(new List<string>());
                                cxtIdListList.Last().AddRange(cxtIdListForParent);
                                break;

                            case "fmt-defs":
                                var formatCatalog = origFileStream.ReadOuterXml();
                                writeNode = true;
                                mrdWriter.WriteRaw(formatCatalog);
                                // Format, tag and context catalogs belong to the current file, so
                                // they are parsed into fileInfo, while the raw markup is kept
                                // unchanged in the MRD.
                                fileInfo.ReadSDLXliffFormatCatalog(formatCatalog, true, pbio);


                                break;

                            case "tag-defs":
                                var tagCatalog = origFileStream.ReadOuterXml();
                                writeNode = true;
                                mrdWriter.WriteRaw(tagCatalog);
                                fileInfo.ReadSDLXliffTagCatalog(tagCatalog, true, pbio);
                                break;

                            case "cxt-defs":
                                var cxtCatalog = origFileStream.ReadOuterXml();
                                writeNode = true;
                                mrdWriter.WriteRaw(cxtCatalog);
                                // The length-limit catalog has to be built from the same cxt-defs
                                // before any cxts of this file ask GetCurrentSegmentLengthLimit
                                // for a limit.
                                fileInfo.MakeLengthLimitCatalog(cxtCatalog);
                                fileInfo.ReadSDLXliffCxtCatalog(cxtCatalog, pbio);

                                break;

                            case "cxts":
                                var cxtsElement = origFileStream.ReadOuterXml();
                                writeNode = true;
                                mrdWriter.WriteRaw(cxtsElement.Replace(" xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\"", ""));
                                // The limit found here is kept until the enclosing group ends and
                                // is then stored for that group's number. A later cxts in the same
                                // group overwrites it.
                                maxLength = fileInfo.GetCurrentSegmentLengthLimit(cxtsElement);
                                SDLXLIFFCxtElement.AddCxtIdListFromCxtsElement(cxtsElement, cxtIdListList.Last());
                                break;

                            case "rev-defs":
                                var revCatalog = origFileStream.ReadOuterXml();
                                writeNode = true;
                                mrdWriter.WriteRaw(revCatalog);
                                // Review and comment catalogs go to FileInfoList rather than
                                // fileInfo, so they are shared by every file element of the
                                // document.
                                FileInfoList.ReadSDLXliffReviewCatalog(revCatalog);
                                break;

                            case "cmt-defs":
                                var cmtCat = origFileStream.ReadOuterXml();
                                writeNode = true;
                                mrdWriter.WriteRaw(cmtCat);
                                FileInfoList.ReadSDLXliffCommentCatalog(cmtCat);
                                break;

                            case "cmt":
                                // A document-level cmt reference is resolved only once the comment
                                // catalog has been read. An id missing from a loaded catalog
                                // aborts the import with an exception. When there is no catalog
                                // yet, the markup is still copied but no comment is collected.
                                if (FileInfoList.CommentCatalogRead)
                                {
                                    if (origFileStream.MoveToAttribute("id"))
                                    {
                                        if (FileInfoList.ContainsCommentId(origFileStream.Value))
                                        {
                                            foreach (var docCmt in FileInfoList.ReturnCommentsWithId(origFileStream.Value))
                                            {
                                                fileInfo.AddDocLevelComment(docCmt);
                                            }
                                        }
                                        else
                                        {
                                            throw new Exception(
                                                $"The comment catalog does not contain a comment with this id: {origFileStream.Value}");
                                        }
                                    }

                                    // The reader sits on the id attribute after MoveToAttribute;
                                    // it must go back to the element before ReadOuterXml, or only
                                    // the attribute would be read.
                                    origFileStream.MoveToElement();
                                }

                                mrdWriter.WriteRaw(origFileStream.ReadOuterXml().Replace(" xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\"", ""));
                                writeNode = true;
                                break;

                            default:
                                // Any other element gets only its start tag copied; its children
                                // are visited by the following Reads, and its end tag is copied at
                                // the EndElement case. Self-closing elements produce no EndElement
                                // node, so WriteOpenElement closes them itself.
                                WriteOpenElement(origFileStream, mrdWriter);
                                writeNode = false;
                                break;
                        }

                        break;
                    }

                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        writeNode = false;
                        // Whitespace and text go only into the MRD; the trans-units file receives
                        // trans-unit content alone.
                        mrdWriter.WriteWhitespace(origFileStream.Value);
                        break;

                    case XmlNodeType.Text:
                        writeNode = false;
                        mrdWriter.WriteString(origFileStream.Value);
                        break;

                    case XmlNodeType.XmlDeclaration:
                        // The XML declaration is reproduced as a processing instruction in both
                        // temp files so each starts with one.
                        mrdWriter.WriteProcessingInstruction(origFileStream.Name, origFileStream.Value);
                        tuWriter.WriteProcessingInstruction(origFileStream.Name, origFileStream.Value);
                        tuWriter.WriteRaw("\n");
                        break;

                    case XmlNodeType.ProcessingInstruction:
                        writeNode = false;
                        mrdWriter.WriteProcessingInstruction(origFileStream.Name, origFileStream.Value);
                        break;

                    case XmlNodeType.Comment:
                        writeNode = false;
                        mrdWriter.WriteComment(origFileStream.Value);
                        break;

                    case XmlNodeType.EndElement:
                        writeNode = false;
                        switch (origFileStream.Name)
                        {
                            // Example: trans-units in the first group see groupNr 0. When that
                            // group ends, its limit is stored under 0, groupNr becomes 1 and the
                            // limit resets to -1, so the next group starts without an inherited
                            // limit. Popping the list drops that group's context ids.
                            case "group":
                                inGroup = false;
                                fileInfo.AssignSegmentLengthLimit(groupNr, maxLength);
                                groupNr++;
                                maxLength = -1;
                                cxtIdListList.RemoveAt(cxtIdListList.Count - 1);
                                break;

                            case "file":
                                // This is the registration point for files whose languages
                                // matched; their start tag was written with WriteOpenElement and
                                // their content was read node by node.
                                FileInfoList.AddFileInfo(fileTagCounter, fileInfo);
                                fileTagCounter++;
                                break;
                        }

                        // Closes whichever element is open in the MRD writer; the full form keeps
                        // elements that had content from collapsing into self-closing tags.
                        mrdWriter.WriteFullEndElement();

                        break;
                    default:
                        writeNode = false;
                        break;
                }

                if (!writeNode)
                {
                    goForward = origFileStream.Read();
                }
            }

            // Closes the trans-units root; the MRD root is closed by copying the source's own
            // xliff end tag.
            tuWriter.WriteEndElement();
        }

        // Assembles the MRD and TUSkl contents by reading and going through the original file
        // Supports unsegmented docs. Source elements are processed in another step.
        public void ReadContentFromUnsegmented()
        {
            // delete preexisting TUSkl/MRD
            if (fileSystem.File.Exists(tuSkl))
            {
                // This pass never writes the trans-units file, so a copy left by an earlier run in
                // the same directory is removed here.
                fileSystem.File.Delete(tuSkl);
            }

            if (fileSystem.File.Exists(mrd))
            {
                fileSystem.File.Delete(mrd);
            }

            // these are the same as in the original function 
            var cxtIdListList = new List<List<string>> { new List<string>() };
            var fileInfo = new FileInfo();

            var writeBOM = EncodingHasBOM(origFileName);
            using (Stream stream = fileSystem.File.OpenRead(origFileName))
            using (var origFileStream = new XmlTextReader(stream) { XmlResolver = null })
            {
                origFileStream.Read();
                using (var mrdStream = fileSystem.File.Create(mrd))
                using (var mrdWriter = new XmlTextWriter(mrdStream, GetEncoding(writeBOM, origFileStream.Encoding)))
                {
                    while (!origFileStream.EOF)
                    {
                        if (origFileStream.NodeType == XmlNodeType.Element)
                        {
                            switch (origFileStream.LocalName)
                            {
                                case "file":
                                    fileInfo = new FileInfo();
                                    // checks the languages of the segment
                                    if (!handleFileTag(origFileStream, mrdWriter, fileInfo, pbio.SourceLangCode,
                                        pbio.TargetLangCodes[0], true))
                                    {
                                        origFileStream.Read();
                                        continue;
                                    }

                                    FileInfoList.AddFileInfo(fileTagCounter, fileInfo);
                                    fileTagCounter++;
                                    break;

                                case "filetype-info":
                                    var fileTypeInfo = origFileStream.ReadOuterXml();
                                    mrdWriter.WriteRaw(fileTypeInfo.Replace(" xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\"",""));
                                    fileInfo.DoubleCheckFormatImportBasedOnFileTypeInfo(fileTypeInfo, warningHandler);
                                    break;

                                // processes the trans-unit into a temporary form to keep possible review/comment tags
                                case "trans-unit":
                                    // The trans-unit is read whole or copied whole inside the
                                    // call, so the reader is already advanced.
                                    ProcessTransUnitFromUnsegmented(origFileStream, mrdWriter, cxtIdListList.Last(), fileInfo);
                                    pbio.ProgressListener.CurrentProgress = getProgressInStream(stream) / 2;
                                    break;

                                // custom group processing to not do anything with whitespaces
                                case "group":
                                    // Same nesting of context-id lists as in the segmented pass;
                                    // the start tag is written here and the end tag by the
                                    // EndElement branch below.
                                    var cxtIdList = cxtIdListList.Last();
                                    cxtIdListList.Add(new List<string>());
                                    cxtIdListList.Last().AddRange(cxtIdList);
                                    // the logic for opening/closing the group tag also happens outside of the switch
                                    WriteOpenElement(origFileStream, mrdWriter);
                                    origFileStream.Read();
                                    break;

                                case "fmt-defs":
                                    var formatCatalog = origFileStream.ReadOuterXml();
                                    mrdWriter.WriteRaw(formatCatalog);
                                    fileInfo.ReadSDLXliffFormatCatalog(formatCatalog, true, pbio);
                                    break;

                                case "tag-defs":
                                    var tagCatalog = origFileStream.ReadOuterXml();
                                    mrdWriter.WriteRaw(tagCatalog);
                                    fileInfo.ReadSDLXliffTagCatalog(tagCatalog, true, pbio);
                                    break;

                                case "cxt-defs":
                                    var cxtCatalog = origFileStream.ReadOuterXml();
                                    mrdWriter.WriteRaw(cxtCatalog);
                                    // No length-limit catalog is built from cxt-defs in this pass.
                                    fileInfo.ReadSDLXliffCxtCatalog(cxtCatalog, pbio);

                                    break;

                                case "cxts":
                                    var cxtsElement = origFileStream.ReadOuterXml();
                                    mrdWriter.WriteRaw(cxtsElement.Replace(" xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\"", ""));
                                    SDLXLIFFCxtElement.AddCxtIdListFromCxtsElement(cxtsElement, cxtIdListList.Last());
                                    break;

                                case "rev-defs":
                                    var revCatalog = origFileStream.ReadOuterXml();
                                    mrdWriter.WriteRaw(revCatalog);
                                    FileInfoList.ReadSDLXliffReviewCatalog(revCatalog);
                                    break;

                                case "cmt-defs":
                                    var cmtCat = origFileStream.ReadOuterXml();
                                    mrdWriter.WriteRaw(cmtCat);
                                    FileInfoList.ReadSDLXliffCommentCatalog(cmtCat);
                                    break;

                                case "cmt":
                                    if (FileInfoList.CommentCatalogRead)
                                    {
                                        if (origFileStream.MoveToAttribute("id"))
                                        {
                                            if (FileInfoList.ContainsCommentId(origFileStream.Value))
                                            {
                                                foreach (var docCmt in FileInfoList.ReturnCommentsWithId(
                                                    origFileStream.Value))
                                                    fileInfo.AddDocLevelComment(docCmt);
                                            }
                                            else
                                            {
                                                throw new Exception(
                                                    $"The comment catalog does not contain a comment with this id: {origFileStream.Value}");
                                            }
                                        }

                                        origFileStream.MoveToElement();
                                    }

                                    mrdWriter.WriteRaw(origFileStream.ReadOuterXml().Replace(" xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\"", ""));
                                    // ReadOuterXml has already moved the reader on, so the loop
                                    // restarts without copying the node again.
                                    continue;
                                default:
                                    WriteOpenElement(origFileStream, mrdWriter);
                                    origFileStream.Read();
                                    break;
                            }
                        }
                        // checks if the group element has ended to remove the last List<String> representing the context ids of the group 
                        else if (origFileStream.NodeType == XmlNodeType.EndElement)
                        {
                            switch (origFileStream.LocalName)
                            {
                                case "group":
                                    cxtIdListList.RemoveAt(cxtIdListList.Count - 1);
                                    break;
                                case "file":
                                    FileInfoList.AddFileInfo(fileTagCounter, fileInfo);
                                    fileTagCounter++;
                                    break;
                            }

                            // WriteNode copies the end tag and moves the reader forward, which is
                            // what keeps this EOF-driven loop advancing.
                            mrdWriter.WriteNode(origFileStream, false);
                        }
                        else
                        {
                            // writes out anything else
                            mrdWriter.WriteNode(origFileStream, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the file starts with a byte order mark. The StreamReader is given the
        /// default encoding and BOM detection; it replaces CurrentEncoding only when a mark is
        /// found. An empty file or one without a mark keeps the default and gives false.
        /// </summary>
        public static bool EncodingHasBOM(string filePath)
        {
            var fileSystem = DocConverterFileSystem.Default;
            var hasBOM = false;
            using (var fs = fileSystem.File.OpenRead(filePath))
            using (var sr = new StreamReader(fs, Encoding.Default, true))
            {
                // the byte order mark is only detected on the first read
                sr.Peek();
                if (sr.CurrentEncoding != Encoding.Default)
                {
                    hasBOM = true;
                }
            }
            return hasBOM;
        }

        /// <summary>
        /// Rebuilds the writer encoding from the reader's detected one so the temp files use the
        /// same Unicode form, with or without a BOM according to writeBOM. The two UTF-32 and two
        /// UTF-16 body names choose little- or big-endian variants. Any other body name, including
        /// non-Unicode code pages, falls back to UTF-8.
        /// </summary>
        public static Encoding GetEncoding(bool writeBOM, Encoding enc)
        {
            Encoding encToReturn = enc;
            switch (enc.BodyName)
            {
                case "utf-8":
                    encToReturn = new UTF8Encoding(writeBOM);
                    break;
                case "utf-32":
                    encToReturn = new UTF32Encoding(false, writeBOM);
                    break;
                case "utf-32BE":
                    encToReturn = new UTF32Encoding(true, writeBOM);
                    break;
                case "utf-16":
                    encToReturn = new UnicodeEncoding(false, writeBOM);
                    break;
                case "unicodeFFFE":
                    encToReturn = new UnicodeEncoding(true, writeBOM);
                    break;
                default:
                    encToReturn = new UTF8Encoding(writeBOM);
                    break;
            }

            return encToReturn;
        }

        /// <summary>
        /// Handles one trans-unit of an unsegmented document. Units marked translate="no" are
        /// copied into the MRD unchanged and produce no TransUnit. Others are loaded into an
        /// XmlDocument with whitespace preserved, so text layout reaches
        /// TransUnit.ProcessUnsegmentedTransUnitDoc intact, and the document is written to the MRD
        /// after that call. A null result adds nothing to the file info or the trans-unit index.
        /// </summary>
        public void ProcessTransUnitFromUnsegmented(XmlTextReader reader, XmlTextWriter writer,
            List<string> cxtIdListForGroup, FileInfo fileInfo)
        {
            // Code to handle translate=no TransUnits was moved over here
            if (reader.MoveToAttribute("translate") && reader.Value == "no")
            {
                // MoveToAttribute leaves the reader on the attribute when it exists, so it has to
                // return to the element before the element itself can be copied or read.
                reader.MoveToElement();
                writer.WriteNode(reader, false);
                return;
            }

            reader.MoveToElement();
            string transUnit = reader.ReadOuterXml();

            var document = new XmlDocument();
            document.XmlResolver = null;
            document.PreserveWhitespace = true;
            document.LoadXml(transUnit);

            var tu = TransUnit.ProcessUnsegmentedTransUnitDoc(document, cxtIdListForGroup, config, FileInfoList.ReviewCatalog);
            if (tu != null)
            {
                fileInfo.AddTransUnitToList(tu);
                // Recorded under the current file counter; the file element that contains this
                // unit is registered with the same counter value.
                FileInfoList.AddTransUnitInfo(tu.ID, fileTagCounter, new TransUnitInfo());
            }

            document.WriteTo(writer);
        }

        /// <summary>
        /// Writes stored markup raw, after removing the two exact namespace declaration strings,
        /// each with its leading space; any other spelling of them stays in the output.
        /// </summary>
        public static void WriteContentToWriter(string markup, XmlTextWriter writer)
        {
            // When importing an SDLXLIFF that was exported from this component, each markup that was assembled
            // from the db will have this file namespace declaration - it must be removed and re-inserted before export.
            markup = markup.Replace(" xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\"", "")
                .Replace(" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"", "");
            writer.WriteRaw(markup);
        }

        // This util function writes out a whole trans-unit into the transunits file and the tag elements into the mrd file
        // - the TransUnit processing steps are called on the trans-unit and its contents from here
        public void HandleTransUnitTag(XmlTextReader xmlReader, XmlTextWriter writer, XmlTextWriter tuWriter,
            FileInfo fileInfo, bool inGroup, int groupNr, List<string> cxtList)
        {
            // An id attribute that is missing leaves tuId empty, and that empty string is then
            // used as the key for the unit.
            var tuId = string.Empty;
            var transTranslate = true;
            while (xmlReader.MoveToNextAttribute())
            {
                switch (xmlReader.LocalName)
                {
                    case "id":
                        tuId = xmlReader.Value;
                        break;

                    case "translate":
                        if (xmlReader.Value == "no")
                        {
                            transTranslate = false;
                        }

                        break;
                }
            }
            
            // The attribute loop leaves the reader on the last attribute; it must be back on the
            // element before ReadOuterXml and WriteOpenElement.
            xmlReader.MoveToElement();

            // Checks if the translate="no" attribute is set for the transUnit
            // if it is, the TransUnit contents are not needed, so only the full transUnit tag is written out
            if (!transTranslate)
            {
                string tagElement = xmlReader.ReadOuterXml();
                this.FileInfoList.AddNonTranslatableTransUnit(tuId, tagElement);
                
                writer.WriteRaw(tagElement);
                return;
            }

            // mrd gets the opening tag of trans-unit with the original attributes,
            // tu file gets the opening tag of trans-unit with the attribute containing the file tag index added to it
            WriteOpenElement(xmlReader, writer);
            WriteOpenElement(xmlReader, tuWriter);
            // The attribute can still be added because the trans-units writer is still inside the
            // start tag that WriteOpenElement just opened.
            tuWriter.WriteAttributeString("filetagindex", fileTagCounter.ToString());
            var transUnitElement = xmlReader.ReadOuterXml();

            var tu = TransUnit.ProcessTransUnit(transUnitElement, writer, tuWriter, tuId, inGroup ? groupNr : -1 ,cxtList, config, 
                FileInfoList.ReviewCatalog, config.KeepSegmentation);
            
            if (tu != null)
            {
                fileInfo.AddTransUnitToList(tu);
                FileInfoList.AddTransUnitInfo(tuId, fileTagCounter, new TransUnitInfo(transUnitElement, tu.TULvlCmtId));
            }
        }

        // this returns if the file's content is translatable or not (eg it is not supported type, doesn't match the file/proj language, etc.)
        private bool handleFileTag(XmlTextReader xmlReader, XmlTextWriter writer,
            FileInfo fileInfo, string projSourceLangCode, string projTargetLangCode,
            bool unSegmentedFile = false)
        {
            if (xmlReader.GetAttribute("original") != null)
            {
                fileInfo.SetExtensionAndFormatImportOptions(xmlReader.GetAttribute("original"), config.FormattingAsNoTags);
            }

            bool writeFileHead;
            if (config.LanguageImportOption == LanguageImportOptions.AnyLanguage)
            {
                WriteOpenElement(xmlReader, writer);
                writeFileHead = false;
            }
            else
            {
                // A missing language attribute becomes an empty string, which DoLanguagesMatch
                // then compares like any other code.
                var fileSource = xmlReader.MoveToAttribute("source-language") ? xmlReader.Value : string.Empty;
                var fileTarget = xmlReader.MoveToAttribute("target-language") ? xmlReader.Value : string.Empty;
                xmlReader.MoveToElement();

                if (SDLXLIFFConverter.DoLanguagesMatch(fileSource, fileTarget,
                    projSourceLangCode, projTargetLangCode, config, unSegmentedFile))
                {
                    WriteOpenElement(xmlReader, writer);
                    writeFileHead = false;
                }
                else
                {
                    writer.WriteNode(xmlReader, false);
                    writeFileHead = true;
                    // The pair is kept so the result generators can warn about skipped content
                    // once the whole document has been read.
                    fileInfo.AddMismatchingLangPairs(new[] { fileSource, fileTarget });
                }
            }

            return writeFileHead;
        }

        // Calculations for progress bar
        private int getProgressInStream(Stream stream)
        {
            // Integer percentage of the stream read. The 100 * Position product is computed in
            // long before the division, so large files do not overflow int. For example, 250 of
            // 1000 bytes gives 25.
            var percentage = (int)(100 * stream.Position / stream.Length);
            return percentage;
        }

        // Generates a paragraphBasedImportResult from the content for unsegmented files so the LQA Model processing can happen
        public ParagraphBasedImportResult GenerateResultFromUnsegmentedContent()
        {
            var result = new ParagraphBasedImportResult();
            result.Sections = new List<TranslatableSection>();

            var tagdefList = new List<TagDefinitionElement>();

            var partLabel = 1;

            var secProcessed = 0;
            var fileCounter = 0;

            var securityCheckNbrOfTus = FileInfoList.CountTus();

            foreach (var currentFile in FileInfoList.InfoList)
            {
                foreach (var tu in currentFile.TuList)
                {
                    var secFormatList = new Dictionary<string, SegmentFormats>();
                    var newSection = GenerateSectionFromUnsegmentedTransUnit(tu, tagdefList, ref partLabel,
                        secFormatList, FileInfoList, currentFile);
                    result.Sections.Add(newSection);

                    FileInfoList.SetFormatListAndHashValues(tu, fileCounter, secFormatList, newSection.MetaList, null);
                    // Progress Bar
                    pbio.ProgressListener.CurrentProgress = 50 + ((++secProcessed * 100 / securityCheckNbrOfTus) / 2);
                }

                fileCounter++;
            }

            FileInfoList.WriteFileInfoListIntoFile(pbio.SkeletonStorageDir);

            result.TagDefinition = new TagDefinition(tagdefList, config.SupportsBasicFormating,
                config.SupportsSuperSubScript, config.SupportsXmlCommands);

            var allMismatchLangPairs = FileInfoList.AllMismatchingLanguagePairs();

            // Only the source language of each skipped pair is named here, and the last argument
            // is true, while the segmented result passes false and names both languages.
            if (allMismatchLangPairs.Count == 1)
            {
                warningHandler.SegmentsSkippedBecauseOfLanguageSettingsSingleWarn(
                    GetLangDesc(allMismatchLangPairs[0][0]), true);
            }
            else if (allMismatchLangPairs.Count > 1)
            {
                var sb = new StringBuilder();
                for (var i = 0; i < allMismatchLangPairs.Count; i++)
                {
                    var langPair = allMismatchLangPairs[i];
                    sb.Append(GetLangDesc(langPair[0]));

                    if (i != allMismatchLangPairs.Count - 1)
                        sb.Append("; ");
                }

                warningHandler.SegmentsSkippedBecauseOfLanguageSettingsMultipleWarn(sb.ToString(), true);
            }

            result.ConfigAfterImport = config;

            foreach (var comment in FileInfoList.GetAllDocLevelComments())
            {
                // Document-level comments gathered from cmt references during reading are added
                // with SourceFile as their origin.
                result.DocumentLevelComments.Add(new Comment(comment.Comment, comment.User, comment.Date, comment.SeverityValue, CommentOrigin.SourceFile));
            }

            return result;
        }


        // This util function takes a TransUnit (that represents a whole segment/transUnit tag) from 'unsegmented' documents and creates a Translatable Section from it
        public TranslatableSection GenerateSectionFromUnsegmentedTransUnit(TransUnit tu, List<TagDefinitionElement> tagdefList,
           ref int partLabel,
            Dictionary<string, SegmentFormats> formatListForTarget, FileInfoList fileInfoList, FileInfo fileInfo)
        {
            var formatStack = new TransUnitImportFormatStack();
            var index = 0;
            // If there are any formattings in the catalog then the initial format needs to be read 
            // (MQ-10792) after this the current format is always the document default format
            if (config.FormatingsImported && fileInfo.FormatingNeedsToBeImported)
            {
                // The base formatting comes from the unit's context ids and the g tags that
                // unsegmented processing left out, so text starts with the format those
                // surrounding tags imply.
                formatStack.SetBaseTULevelFormatting(tu.CxtIdList, fileInfo, tu.GTagIdsLeftOutFromUnsegProcessing, warningHandler);
                formatListForTarget.Add(partLabel.ToString(),
                    new SegmentFormats(partLabel.ToString(), formatStack.GetActualFontFormat(), null));
            }

            var tempTagPosStorage = new TagPositionStorageForSectionCreation();
            // index counts positions in the source as it is built and is shared with the tag
            // position storage, which reviews and comments use to place themselves.
            var sText = createSectionTextFromXmlElement(tu.Source, formatStack, tagdefList, tempTagPosStorage, ref index, fileInfo);

            var newSec = new TranslatableSection(sText, null, SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit,
                SectionSplitJoinMode.NoJoinPrevNext, true);

            // reviews
            var reviewHandler = new ReviewImportHandler(fileInfoList);
            reviewHandler.UpdateInformationForSegment(tu.UnsegmentedInfo.Reviews, tempTagPosStorage, newSec);

            // metadata
            var newMeta = newSec.CreateNewMeta(false, sText.Length, 0, SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit,
                SectionSplitJoinMode.NothingAllowed);
            reviewHandler.GatherReviewElements(newMeta, 0);
            SDLXliffComment.AddSegmentAndSelectionLevelCommentsToMeta(tu.UnsegmentedInfo.Comments, FileInfoList, newMeta, tempTagPosStorage,
                0, newSec, warningHandler);
            SDLXliffComment.AddTransUnitLevelCommentToMeta(tu.TULvlCmtId, newMeta, FileInfoList, warningHandler);

            if (config.ImportTransUnitIDAsContextID)
            {
                newMeta.Context = tu.ID;
            }

            newMeta.PartLabels.Add(partLabel++);

            // Track changes found in reviews are applied to the source only, since this section
            // has no target.
            reviewHandler.AddTrackChangesToSource(newSec.Source);

            return newSec;
        }

        internal ParagraphBasedImportResult GenerateResultFromContent()
        {
            // Dispatches on the mode chosen in the constructor, so it follows whichever reading
            // pass ran.
            if (isSegmented)
            {
                return GenerateResultFromSegmented();
            }

            return GenerateResultFromUnsegmentedContent();
        }
        /// <summary>
        /// Builds the import result for a segmented document. Inside it, each TransUnit is still
        /// checked on its own, so units without segments take the unsegmented section builder. It
        /// also reconciles the review export option with what the file contains, logs collected
        /// warnings and returns the possibly changed config.
        /// </summary>
        public ParagraphBasedImportResult GenerateResultFromSegmented()
        {
            var result = new ParagraphBasedImportResult();
            result.Sections = new List<TranslatableSection>();

            var tagdefList = new List<TagDefinitionElement>();

            var partLabel = 1;
            var lastGroup = -1;

            var fileCounter = 0;
            var secProcessed = 0;

            var securityCheckNbrOfTus = FileInfoList.CountTus();
            var anyTrackChangesInFile = false;
            var anyTQAInFile = false;

            foreach (var currentFile in FileInfoList.InfoList) // foreach file
            {
                foreach (var tu in currentFile.TuList) // foreach transUnit def
                {
                    TranslatableSection newSection;
                    var secFormatList = new Dictionary<string, SegmentFormats>();

                    if (tu.Segmented)
                    {
                        // fileCounter matches the position of currentFile in InfoList, which the
                        // segmented builder uses as the index for GetFileInfoEntry.
                        newSection = GenerateSectionFromSegmentedTransUnit(tu, tagdefList, ref partLabel,
                            ref lastGroup, secFormatList, FileInfoList, fileCounter);
                    }
                    else
                    {
                        newSection = GenerateSectionFromUnsegmentedTransUnit(tu, tagdefList, ref partLabel,
                            secFormatList, FileInfoList, currentFile);
                    }

                    result.Sections.Add(newSection);

                    FileInfoList.SetFormatListAndHashValues(tu, fileCounter, secFormatList, newSection.MetaList,
                        newSection.Target);

                    // Progres Bar
                    pbio.ProgressListener.CurrentProgress = 50 + ((++secProcessed * 100 / securityCheckNbrOfTus) / 2);

                    // Track-change and TQA findings are accumulated over every segment of every
                    // unit, so a single hit anywhere in the document switches the export option
                    // below.
                    anyTrackChangesInFile |= tu.SegmentList.Any(seg => seg.TrackChangeFound);
                    anyTQAInFile |= tu.SegmentList.Any(seg => seg.TQAFound);
                }

                fileCounter++;
            }

            FileInfoList.WriteFileInfoListIntoFile(pbio.SkeletonStorageDir);

            var tagDefinition = new TagDefinition(tagdefList, config.SupportsBasicFormating, config.SupportsSuperSubScript, config.SupportsXmlCommands);

            result.TagDefinition = tagDefinition;

            var allMismatchLangPairs = FileInfoList.AllMismatchingLanguagePairs();

            if (allMismatchLangPairs.Count == 1)
            {
                // A blank target language is shown as "n/a" instead of an empty description.
                warningHandler.SegmentsSkippedBecauseOfLanguageSettingsSingleWarn(
                    GetLangDesc(allMismatchLangPairs[0][0]) + " - " +
                    (allMismatchLangPairs[0][1].Trim().Length > 0 ? GetLangDesc(allMismatchLangPairs[0][1]) : "n/a"), false);
            }
            else if (allMismatchLangPairs.Count > 1)
            {
                var sb = new StringBuilder();
                for (var i = 0; i < allMismatchLangPairs.Count; i++)
                {
                    var langPair = allMismatchLangPairs[i];
                    sb.Append(GetLangDesc(langPair[0]) + " - " + (langPair[1].Trim().Length > 0 ? GetLangDesc(langPair[1]) : "n/a"));

                    if (i != allMismatchLangPairs.Count - 1)
                        sb.Append("; ");
                }

                warningHandler.SegmentsSkippedBecauseOfLanguageSettingsMultipleWarn(sb.ToString(), false);
            }

            // Track changes and TQA CHECK
            if (anyTrackChangesInFile || anyTQAInFile)
            {
                if (anyTrackChangesInFile && config.ReviewExportOption == SDLXLIFFReviewExportOption.TQA)
                {
                    warningHandler.ReviewImportExportMismatch(true);
                    
                    config.ReviewExportOption = SDLXLIFFReviewExportOption.TrackChanged;
                    config.TrackChangesExportType = config.QualityAssessedChangesExportType;
                }
                else if (anyTQAInFile && config.ReviewExportOption == SDLXLIFFReviewExportOption.TrackChanged)
                {
                    warningHandler.ReviewImportExportMismatch(false);
                    
                    config.ReviewExportOption = SDLXLIFFReviewExportOption.TQA;
                    config.QualityAssessedChangesExportType = config.TrackChangesExportType;
                }
            }

            result.ConfigAfterImport = config;

            foreach (var comment in FileInfoList.GetAllDocLevelComments())
            {
                result.DocumentLevelComments.Add(new Comment(comment.Comment, comment.User, comment.Date, comment.SeverityValue, CommentOrigin.SourceFile));
            }

            // Warnings gathered during reading and section building are logged here once, after
            // every section exists.
            warningHandler.LogWarningsAfterImport();

            return result;
        }

        // This util function takes a TransUnit (that represents a whole segment/transUnit tag) and creates a Translatable Section from it
        public TranslatableSection GenerateSectionFromSegmentedTransUnit(TransUnit tu, List<TagDefinitionElement> tagdefList,
            ref int partLabel, ref int lastGroup,
            Dictionary<string, SegmentFormats> formatListForTarget, FileInfoList fileInfoList, int fileIndex)
        {
            var source = new SectionText();
            var target = new SectionText();
            var segMode = SectionSplitJoinMode.NoJoinPrevNext;
            if (config.KeepSegmentation)
            {
                // With KeepSegmentation set, the section allows no splitting or joining at all;
                // otherwise only joining with the neighbouring sections is excluded.
                segMode = SectionSplitJoinMode.NothingAllowed;
            }

            var sec = new TranslatableSection(source, target, SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit, segMode, true);
            var reviewHandler = new ReviewImportHandler(fileInfoList);
            for (var i = 0; i < tu.SegmentList.Count; i++)
            {
                var segment = tu.SegmentList[i];
                lastGroup = tu.GroupNr;
                SectionMeta newMeta = null;

                var formatStack = new TransUnitImportFormatStack();
                FontFormat secActualFormatSource = null;
                FontFormat secActualFormatTarget = null;

                if (i > 0)
                {
                    source.AppendStructuralTag(false, false, false, false, false);
                    target.AppendStructuralTag(false, false, false, false, false);
                }

                var indexSource = 0;
                var indexTarget = 0;

                var tempTagPosStorage = new TagPositionStorageForSectionCreation();

                if (config.FormatingsImported && fileInfoList.GetFileInfoEntry(fileIndex).FormatingNeedsToBeImported)
                {
                    // Source and target start from separate base formats because the g tags before
                    // a segment can differ between the two languages.
                    formatStack.SetBaseTULevelFormatting(tu.CxtIdList, fileInfoList.GetFileInfoEntry(fileIndex), 
                        segment.PreviousGTagIdsForSource, warningHandler);
                    secActualFormatSource = formatStack.GetActualFontFormat().Clone();
                }

                var srcSectionText = this.CreateSectionText(segment.Source, formatStack, tagdefList, tempTagPosStorage,
                    ref indexSource,
                    fileInfoList.GetFileInfoEntry(fileIndex));
                foreach (var sectionChar in srcSectionText.Chars)
                {
                    source.Chars.Add(sectionChar);
                }

                // Positions recorded from here on belong to the target, so reviews and comments
                // can be mapped to the right side.
                tempTagPosStorage.SourceFinishedSwitchToTarget();

                if (config.FormatingsImported && fileInfoList.GetFileInfoEntry(fileIndex).FormatingNeedsToBeImported)
                {
                    formatStack.SetBaseTULevelFormatting(tu.CxtIdList, fileInfoList.GetFileInfoEntry(fileIndex), 
                        segment.PreviousGTagIdsForTarget, warningHandler);
                    secActualFormatTarget = formatStack.GetActualFontFormat().Clone();
                    // Stored under the segment ID with both base formats; this entry exists only
                    // when formatting is imported for the file.
                    formatListForTarget.Add(segment.ID, new SegmentFormats(segment.ID, secActualFormatSource, secActualFormatTarget));
                }

                // A segment without a target adds nothing to the target text, but still gets a
                // meta.
                if (segment.Target != null)
                {
                    var targSectionText = this.CreateSectionText(segment.Target, formatStack, tagdefList, tempTagPosStorage,
                        ref indexTarget, fileInfoList.GetFileInfoEntry(fileIndex));

                    foreach (var sectionChar in targSectionText.Chars)
                    {
                        target.Chars.Add(sectionChar);
                    }
                }

                reviewHandler.UpdateInformationForSegment(segment.Reviews, tempTagPosStorage, sec);

                var whiteSpaceHandler = new SDLXLIFFWhiteSpaceImportHandler(sec);

                // Leading and trailing spaces are removed from the section. StartingWSLength is
                // then passed as an offset to reviews and comments so their positions follow the
                // shortened text.
                whiteSpaceHandler.CountAndRemoveStartingAndEndingSpaces(reviewHandler);

                // The meta is created with the current total lengths of the shared source and
                // target texts after this segment was appended.
                newMeta = sec.CreateNewMeta(false, source.Length, target.Length,
                    SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit, SectionSplitJoinMode.NothingAllowed);

                if (segment.MaxLength > 0)
                {
                    newMeta.MaxLength = segment.MaxLength;
                }

                // Only a positive match rate creates an inserted match, with the origin picking
                // one of three argument sets; a rate of 0 leaves none.
                if (segment.MetaData.MatchRate > 0)
                {
                    switch (segment.MetaData.Origin)
                    {
                        case "document-match":
                            newMeta.InsertedMatch = new InsertedMatch(2, null, null, segment.MetaData.OriginSystem, 102,
                                segment.MetaData.MatchRate, false, false);
                            break;

                        case "mt":
                            newMeta.InsertedMatch = new InsertedMatch(1, null, null, null,
                                segment.MetaData.MatchRate, 0, false, false);
                            break;

                        default:
                            newMeta.InsertedMatch = new InsertedMatch(0, null, null, null,
                                segment.MetaData.MatchRate, 0, false, false);
                            break;
                    }
                }

                reviewHandler.GatherReviewElements(newMeta, whiteSpaceHandler.StartingWSLength);

                SDLXliffComment.AddSegmentAndSelectionLevelCommentsToMeta(segment.Comments, fileInfoList, newMeta,
                    tempTagPosStorage, whiteSpaceHandler.StartingWSLength, sec, warningHandler);
                SDLXliffComment.AddTransUnitLevelCommentToMeta(tu.TULvlCmtId, newMeta, fileInfoList, warningHandler);

                newMeta.Locked = segment.MetaData.Locked;

                if (config.MapStatesAtImport)
                {
                    newMeta.TranslationState = segment.MetaData.mapStates(config.xliffMemoQSDLStateMapping);
                }

                SDLXliffComment.AddSDLXLIFFStateCommentToMeta(segment, config, newMeta,
                   RentaZoResourceManager.Instance.GetString("DocConverters." + ToString()));

                if (config.ImportTransUnitIDAsContextID)
                {
                    newMeta.Context = tu.ID;
                }

                whiteSpaceHandler.SetWhiteSpaceForMeta(newMeta);

                // The counter is passed by reference, so labels continue across segments, units
                // and files.
                newMeta.PartLabels.Add(partLabel++);
            }

            reviewHandler.AddTrackChanges(sec.Source, sec.Target);

            return sec;
        }

        // Adds a tag element to a tag definition if it's not already there or otherwise adds the uncommon attributes
        private void addTagToTagdef(List<TagDefinitionElement> tagDef, TagDefinitionElement e)
        {
            var actTag = tagDef.SingleOrDefault(p => p.Name == e.Name);
            if (actTag == null)
            {
                tagDef.Add(e);
                return;
            }

            foreach (var attr in e.Attributes)
            {
                if (!actTag.Attributes.Any(p => p.Name == attr.Name))
                {
                    actTag.Attributes.Add(attr);
                }
            }
        }

        /// <summary>
        /// Turns segment markup into a SectionText in two stages. First, runs of tab, CR and LF
        /// become mq:ch placeholder tags, and U+2028 becomes one with a specchar attribute. Then
        /// the string is split at tags. Text pieces become formatted characters, while tags are
        /// resolved against the file's catalogs or collected into special tags. index advances by
        /// one per tag and by the unescaped length of text, and it is the position space of
        /// tagPositionStorage.
        /// </summary>
        public SectionText CreateSectionText(string text, TransUnitImportFormatStack formatStack,
            List<TagDefinitionElement> tdList, TagPositionStorageForSectionCreation tagPositionStorage, ref int index, FileInfo fileInfo)
        {
            var secText = new SectionText();
            var iNames = new List<string>();
            // Matches one start, self-closing or end tag whose attribute values are double-quoted.
            // Anything else, including escaped "&lt;", is treated as text.
            var tagPat = @"(?<tag><(([a-zA-Z][a-zA-Z0-9-_:]*( [a-zA-Z][a-zA-Z0-9-_:]*=""[^""]*"")*([ ]?/)?)|(/[a-zA-Z][a-zA-Z0-9-_:]*))>)";

            var linePat = "(?<ws>[\t\n\r]+)";


            // With a named group and ExplicitCapture, Split also returns the whitespace runs
            // themselves, so they can be told apart from ordinary text below.
            var wsSplits = Regex.Split(text, linePat, RegexOptions.ExplicitCapture);
            var sb = new StringBuilder();
            foreach (var txt in wsSplits)
            {
                if (Regex.IsMatch(txt, linePat))
                {
                    sb.Append(replaceWhiteSpacesWithPlaceholders(txt));
                }
                else
                {
                   // This replacement runs before tag splitting, so the inserted placeholder is
                   // picked up as an ordinary empty tag afterwards.
                   sb.Append(txt.Replace("\u2028", "<mq:ch val=\"\n\" specchar=\"\u2028\" />"));
                }

                
            }

            var splits = Regex.Split(sb.ToString(), tagPat, RegexOptions.ExplicitCapture);

            var sbIndM = new StringBuilder();

            // While this is set, everything up to the matching close tag is collected as the
            // special tag's content instead of being turned into characters.
            SectionTag specialTag = null;
            foreach (var txt in splits)
            {
                if (specialTag == null)
                {
                    if (Regex.IsMatch(txt, tagPat))
                    {
                        var newTag = processTag(txt);

                        // Location markers add nothing to the text; only their position is
                        // recorded as invisible.
                        if (newTag.GetAttribute("mtype") != "x-sdl-location")
                        {

                            if (newTag.TagType == SectionTag.Types.Open && SDLXLIFFConverter.SpecialTags.Contains(newTag.Name))
                            {
                                specialTag = newTag;
                            }
                            else
                            {
                                var specialTagFound = false;

                                if (newTag.TagType == SectionTag.Types.Empty)
                                {
                                    // bx and ex are recast as open and close tags and then fall
                                    // through to the generic path below, without a catalog lookup.
                                    if (newTag.Name == "bx")
                                    {
                                        newTag.TagType = SectionTag.Types.Open;
                                    }
                                    else if (newTag.Name == "ex")
                                    {
                                        newTag.TagType = SectionTag.Types.Close;
                                    }
                                    else if (newTag.Name == "mq:ch")
                                    {
                                        // A placeholder holding CR LF or LF CR stands for two
                                        // characters of the original but takes one position here,
                                        // so its position is recorded.
                                        if (isCombinedNewLine(newTag.GetAttribute("val")))
                                        {
                                            tagPositionStorage.AddCombinedNewLineTagPosition(index);
                                        }
                                    }
                                    else if (newTag.GetAttribute("id") != null)
                                    {
                                        // The second argument tells the catalog lookup whether the
                                        // tag is a g element.
                                        if (fileInfo.TagIdPresentInCatalog(newTag.GetAttribute("id"), newTag.Name == "g"))
                                        {
                                            if (fileInfo.GetTagCatalogEntryById(newTag.GetAttribute("id"),
                                                newTag.Name == "g").IsTagPairType)
                                            {
                                                newTag.TagType = SectionTag.Types.Open;
                                                ModifiyAndAddTagToSectionText(newTag, secText, newTag.GetAttribute("id"), true, tdList, formatStack,tagPositionStorage, index,
                                                    fileInfo);
                                                
                                                ModifiyAndAddTagToSectionText(
                                                    new SectionTag(SectionTag.Types.Close, newTag.Name), secText,
                                                    newTag.GetAttribute("id"), false, tdList, formatStack, tagPositionStorage, index, fileInfo);
                                                tagPositionStorage.AddEmptyTagPosition(index);
                                            }
                                            else
                                            {
                                                ModifiyAndAddTagToSectionText(newTag, secText, newTag.GetAttribute("id"), true, tdList, formatStack, tagPositionStorage, index,
                                                    fileInfo);
                                            }
                                            specialTagFound = true;
                                        }
                                        else if (newTag.Name == "x" &&  newTag.GetAttribute("xid") != null)
                                        {
                                            // An x tag pointing through xid to a translate="no"
                                            // unit gets that unit's stored text as its catalog
                                            // value, and is then added through the generic path.
                                            if (FileInfoList.ContainsNonTranslatedTUId(newTag.GetAttribute("xid")))
                                            {
                                                newTag.Attributes.Add(new SectionAttribute(MmqSdlxliffCatalogValue,
                                                    this.FileInfoList.GetNonTranslatedTUSourceText(newTag.GetAttribute("xid"))));
                                            }
                                        }
                                        else
                                        {
                                            warningHandler.TagNotFoundWarn(newTag.Name, newTag.GetAttribute("id"));
                                        }
                                    }
                                }
                                else if (newTag.TagType == SectionTag.Types.Open)
                                {
                                    // Open tags push their id, which may be null, because close
                                    // tags such as </g> carry no id. For example, after <g
                                    // id="5">, the close tag is looked up as "5" and the entry is
                                    // popped.
                                    iNames.Add(newTag.GetAttribute("id"));

                                    if (iNames.Last() != null)
                                    {
                                        if (fileInfo.TagIdPresentInCatalog(iNames.Last(), newTag.Name == "g"))
                                        {
                                            ModifiyAndAddTagToSectionText(newTag, secText, iNames.Last(), true, tdList, formatStack, tagPositionStorage, index, fileInfo);
                                            specialTagFound = true;
                                        }
                                        else
                                        {
                                            warningHandler.TagNotFoundWarn(newTag.Name, iNames.Last());
                                        }
                                    }
                                }
                                else if (newTag.TagType == SectionTag.Types.Close)
                                {
                                    if (iNames.Last() != null && fileInfo.TagIdPresentInCatalog(iNames.Last(), newTag.Name == "g"))
                                    {
                                        ModifiyAndAddTagToSectionText(newTag, secText, iNames.Last(), false, tdList, formatStack, tagPositionStorage, index, fileInfo);
                                        specialTagFound = true;
                                    }

                                    iNames.RemoveAt(iNames.Count - 1);
                                }

                                // Tags not handled through the catalog get a tag definition and an
                                // inline tag with the current formatting.
                                if (!specialTagFound)
                                {
                                    addTagToTagdef(tdList,
                                        new TagDefinitionElement(newTag.Name, TagDefinitionElement.RequiredType.Optional,
                                            convertSectionAttrList2TagDefAttrList(newTag.Attributes)));

                                    secText.Chars.Add(SectionChar.CreateITag(newTag, formatStack.GetActualFontFormat().Bold, formatStack.GetActualFontFormat().Italic,
                                        formatStack.GetActualFontFormat().Underline, formatStack.GetActualFontFormat().Superscript, formatStack.GetActualFontFormat().Subscript));
                                }
                            }
                        }
                        else
                        {
                            tagPositionStorage.AddInvisibleTagPosition(index);
                            
                        }

                        index++;
                    }
                    else
                    {
                        // Only these three entities are unescaped, and &amp; is handled last so an
                        // escaped "&amp;lt;" becomes "&lt;" rather than "<".
                        var tagValue = txt.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
                        foreach (var n in tagValue)
                        {
                            secText.Chars.Add(SectionChar.CreateChar(n, formatStack.GetActualFontFormat().Bold, formatStack.GetActualFontFormat().Italic,
                                formatStack.GetActualFontFormat().Underline, formatStack.GetActualFontFormat().Superscript, formatStack.GetActualFontFormat().Subscript));
                        }

                        index += tagValue.Length;
                    }
                }
                else
                {
                    if (Regex.IsMatch(txt, tagPat))
                    {
                        {
                            var newTagInSpecialTag = processTag(txt);
                            // Only a close tag with the special tag's own name ends the
                            // collection; any other tag inside is kept as content.
                            if (newTagInSpecialTag.Name == specialTag.Name && newTagInSpecialTag.TagType == SectionTag.Types.Close)
                            {

                                specialTag.Attributes.Add(new SectionAttribute("content", sbIndM.ToString()));

                                // bpt becomes an open tag, ept a close tag, and any other special
                                // tag an empty one, each carrying the collected markup in its
                                // content attribute.
                                if (specialTag.Name == "bpt")
                                {
                                    specialTag.TagType = SectionTag.Types.Open;
                                }
                                else if (specialTag.Name == "ept")
                                {
                                    specialTag.TagType = SectionTag.Types.Close;
                                }
                                else
                                {
                                    specialTag.TagType = SectionTag.Types.Empty;
                                }

                                addTagToTagdef(tdList,
                                new TagDefinitionElement(specialTag.Name, TagDefinitionElement.RequiredType.Optional,
                                    convertSectionAttrList2TagDefAttrList(specialTag.Attributes)));

                                secText.Chars.Add(SectionChar.CreateITag(specialTag, formatStack.GetActualFontFormat().Bold, formatStack.GetActualFontFormat().Italic,
                                    formatStack.GetActualFontFormat().Underline, formatStack.GetActualFontFormat().Superscript, formatStack.GetActualFontFormat().Subscript));

                                specialTag = null;

                                if (sbIndM.Length > 0)
                                {
                                    sbIndM = new StringBuilder();
                                }
                            }
                            else
                            {
                                // Namespace declarations are removed from inner tags before they
                                // are stored as content.
                                sbIndM.Append(Regex.Replace(txt, @" xmlns(:[a-zA-Z0-9-_:]+)?=""[^""]*""", ""));
                            }

                        }
                        index++;
                    }
                    else
                    {
                        sbIndM.Append(txt);
                        index += txt.Length;
                    }
                }
            }

            // Merging uses the catalog-value attributes set above, so it only runs when formatting
            // is imported for this file.
            if (config.FormatingsImported && fileInfo.FormatingNeedsToBeImported)
            {
                mergeAnyIdenticalSpecialTags(secText, tagPositionStorage, fileInfo);
            }

            return secText;
        }

        /// <summary>
        /// Modifies and adds a tag to a SectionText based on if the tag should be interpreted
        /// </summary>
        public void ModifiyAndAddTagToSectionText(SectionTag tag, SectionText secText, string id, bool openTag, List<TagDefinitionElement> tdList,
            TransUnitImportFormatStack formatStack, TagPositionStorageForSectionCreation tagPositionStorage, int index, FileInfo fileInfo)
        {
            var thisTag = fileInfo.GetTagCatalogEntryById(id, tag.Name == "g");

            if (thisTag.IsTagPairType && thisTag.HasFormatIdentifier && config.FormatingsImported && fileInfo.FormatingNeedsToBeImported)
            {
                // handle format interpretations if any
                if (openTag)
                {
                    formatStack.OpenTagPairFound(fileInfo, id);
                }
                else
                {
                    formatStack.CloseTagPairFound();
                }

                var catalogInfo = fileInfo.GetFormatCatalogEntry(thisTag.FormatIdentifier);

                if (thisTag.HasOtherValuesInBptPropsTag || catalogInfo.HasOtherValues || thisTag.Bpt.NameAttributeDiffersFromCF())
                {
                    if (openTag)
                    {
                        // The open tag's catalog value is reduced by the formattings already
                        // applied to the characters, so they are not kept twice.
                        var shortCatalogValue = catalogInfo.RemoveInterpretedFormattings(fileInfo, thisTag.OpenTagValue, tag.GetAttribute("id"),  pbio);
                        tag.Attributes.Add(new SectionAttribute(MmqSdlxliffCatalogValue, shortCatalogValue));
                    }
                    else
                    {
                        tag.Attributes.Add(new SectionAttribute(MmqSdlxliffCatalogValue, thisTag.CloseTagValue));
                    }
                    tag.Attributes.Add(new SectionAttribute(MmqSdlxliffShortCatalogValue, thisTag.GetShortCatalogValue()));

                    addTagToTagdef(tdList, new TagDefinitionElement(tag.Name, TagDefinitionElement.RequiredType.Optional, convertSectionAttrList2TagDefAttrList(tag.Attributes)));
                    secText.Chars.Add(SectionChar.CreateITag(tag, formatStack.GetActualFontFormat().Bold, formatStack.GetActualFontFormat().Italic, formatStack.GetActualFontFormat().Underline,
                        formatStack.GetActualFontFormat().Superscript, formatStack.GetActualFontFormat().Subscript));
                }
                else
                {
                    tagPositionStorage.AddInterpretedTagPosition(index);
                }
            }
            else
            {
                // Display text, when the entry has it, is used for both values. Otherwise a paired
                // entry gives its open or close value, and a non-paired entry gives its open
                // value.
                tag.Attributes.Add(new SectionAttribute(MmqSdlxliffCatalogValue,
                    thisTag.HasDisplayTex ? openTag ? thisTag.LongOpenTagDisplayText : thisTag.LongCloseTagDisplayText :
                    thisTag.IsTagPairType ? openTag ? thisTag.OpenTagValue : thisTag.CloseTagValue : thisTag.OpenTagValue));

                tag.Attributes.Add(new SectionAttribute(MmqSdlxliffShortCatalogValue,
                    thisTag.HasDisplayTex ? openTag ? thisTag.MediumOpenTagDisplayText : thisTag.MediumCloseTagDisplayText :
                    thisTag.GetShortCatalogValue()));

                addTagToTagdef(tdList, new TagDefinitionElement(tag.Name, TagDefinitionElement.RequiredType.Optional, convertSectionAttrList2TagDefAttrList(tag.Attributes)));
                secText.Chars.Add(SectionChar.CreateITag(tag, formatStack.GetActualFontFormat().Bold, formatStack.GetActualFontFormat().Italic, formatStack.GetActualFontFormat().Underline,
                    formatStack.GetActualFontFormat().Superscript, formatStack.GetActualFontFormat().Subscript));
            }
                
        }

        /// <summary>
        /// Joins a format span that was split into two adjacent identical spans. The first pass
        /// maps each catalog-backed close tag's index to the open tag it closes, using a stack. The
        /// second pass walks backwards. A close tag directly followed by an open tag identical to
        /// the close tag's own opener, with a name attribute matching its CF, causes both to be
        /// removed. For example, [open, a, b, close, open, c, d, close] becomes [open, a, b, c, d,
        /// close].
        /// </summary>
        private void mergeAnyIdenticalSpecialTags(SectionText secText, TagPositionStorageForSectionCreation tagPositionStorage, FileInfo fileInfo)
        {
            var dict = new Dictionary<int, SectionTag>();
            var openSpecialStack = new List<SectionTag>();
            // FILL DICT - dict maps end tag indexes to their corresponding opening tag
            var ind = 0;
            foreach (var sectionChar in secText.Chars)
            {
                if (sectionChar.ITag != null)
                {
                    if (sectionChar.ITag.GetAttribute(MmqSdlxliffCatalogValue) != null)
                    {
                        if (sectionChar.ITag.TagType == SectionTag.Types.Open)
                        {
                            openSpecialStack.Add(sectionChar.ITag);
                        }
                        else if (sectionChar.ITag.TagType == SectionTag.Types.Close)
                        {
                            dict.Add(ind, openSpecialStack.Last());
                            openSpecialStack.RemoveAt(openSpecialStack.Count - 1);
                        }
                    }
                }

                ind++;
            }

            // MERGE IDENTICAL SPECIAL TAGS, USE DICT FOR MATCH
            for (var i = secText.Chars.Count - 1; i >= 0; i--)
            {
                if (secText.Chars[i].ITag != null && secText.Chars[i].ITag.GetAttribute(MmqSdlxliffCatalogValue) != null &&
                    secText.Chars[i].ITag.TagType == SectionTag.Types.Open && i > 0)
                {
                    if (secText.Chars[i - 1].ITag != null && secText.Chars[i - 1].ITag.GetAttribute(MmqSdlxliffCatalogValue) != null &&
                        secText.Chars[i - 1].ITag.TagType == SectionTag.Types.Close &&
                        identicalSpecialTags(secText.Chars[i].ITag, dict[i - 1]))

                    {
                        var thisTag = fileInfo.GetTagCatalogEntryById(secText.Chars[i].ITag.GetAttribute("id"), secText.Chars[i].ITag.Name == "g");
                        if (!thisTag.Bpt.NameAttributeDiffersFromCF()) // if the name attr is the same
                        {
                            if (tagPositionStorage != null)
                            {
                                tagPositionStorage.AddMergedTagPosition(i - 1);
                                tagPositionStorage.AddMergedTagPosition(i);
                            }

                            secText.Chars.RemoveAt(i);
                            secText.Chars.RemoveAt(i - 1);
                            // Together with the loop's own decrement this skips the removed pair
                            // and continues from the character before it.
                            i--;
                        }
                    }
                }
            }
        }

        // Determines if two tags represent the same thing
        private bool identicalSpecialTags(SectionTag tag1, SectionTag tag2)
        {
            if (tag1.Name != tag2.Name)
            {
                return false;
            }

            if (tag1.GetAttribute(MmqSdlxliffCatalogValue) == tag2.GetAttribute(MmqSdlxliffCatalogValue))
            {
                return true;
            }

            try
            {
                using var tSdlTag1 = new XmlTextReader(new StringReader(tag1.GetAttribute(MmqSdlxliffCatalogValue)))
                {
                    // Namespace processing is off so prefixed names in a catalog fragment can be
                    // read without their declarations.
                    Namespaces = false
                };

                using var tSdlTag2 = new XmlTextReader(new StringReader(tag2.GetAttribute(MmqSdlxliffCatalogValue)))
                {
                    Namespaces = false
                };

                tSdlTag1.Read();
                tSdlTag2.Read();

                if (tSdlTag1.Name != tSdlTag2.Name)
                {
                    return false;
                }

                if (tSdlTag1.AttributeCount != tSdlTag2.AttributeCount)
                {
                    return false;
                }

                // Both tags have the same number of attributes, potentially the same ones too. If not they should
                // be in also the same order, which is always not the case
                // Compare both attributes collection to see if they have and entry
                // with the same values
                for (var i = 0; i < tSdlTag1.AttributeCount; i++)
                {
                    var attributeFoundInBoth = false;
                    tSdlTag1.MoveToAttribute(i);
                    for (var j = 0; j < tSdlTag2.AttributeCount; j++)
                    {
                        tSdlTag2.MoveToAttribute(j);
                        if (tSdlTag1.Name == tSdlTag2.Name && tSdlTag1.Value == tSdlTag2.Value)
                        {
                            attributeFoundInBoth = true;
                        }
                    }

                    if (!attributeFoundInBoth)
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }


        // This function parses a string and replaces accidental whitespaces in the content with place holders
        private string replaceWhiteSpacesWithPlaceholders(string text)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                var ch = text[i];

                switch (ch)
                {
                    case '\t':
                        sb.Append("<mq:ch val=\"\t\" />");
                        break;

                    case '\r':
                        if(i < text.Length -1 && text[i+1] == '\n')
                        {
                            sb.Append("<mq:ch val=\"\r\n\" />");
                            i++;
                        }
                        else
                        {
                            sb.Append("<mq:ch val=\"\r\" />");
                        }

                        break;

                    case '\n':
                        if (i < text.Length - 1 && text[i + 1] == '\r')
                        {
                            sb.Append("<mq:ch val=\"\n\r\" />");
                            i++;
                        }
                        else
                        {
                            sb.Append("<mq:ch val=\"\n\" />");
                        }

                        break;

                    default:
                        sb.Append(ch);
                        break;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Only the two-character newline pairs count, matching the combined values produced by the
        /// placeholder methods.
        /// </summary>
        private bool isCombinedNewLine(string val)
        {
            return val == "\r\n" || val == "\n\r";
        }

        // Creates a section text from a string considering the actual format
        private SectionText replaceWhitespaces(string text, TransUnitImportFormatStack formatStack)
        {
            var ws = new SectionText();

            for (var i = 0; i < text.Length; i++)
            {
                var ch = text[i];
                string val = null;
                switch (ch)
                {
                    case '\t':
                        val = "\t";
                        break;

                    case '\r':
                        if (i < text.Length - 1 && text[i + 1] == '\n')
                        {
                            val = "\r\n";
                            i++;
                        }
                        else
                        {
                            val = "\r";
                        }

                        break;

                    case '\n':
                        if (i < text.Length - 1 && text[i + 1] == '\r')
                        {
                            val = "\n\r";
                            i++;
                        }
                        else
                        {
                            val = "\n";
                        }

                        break;
                }

                if (val == null)
                {
                    ws.Chars.Add(SectionChar.CreateChar(ch, formatStack.GetActualFontFormat().Bold, formatStack.GetActualFontFormat().Italic,
                        formatStack.GetActualFontFormat().Underline, formatStack.GetActualFontFormat().Superscript, formatStack.GetActualFontFormat().Subscript));
                }
                else
                {
                    ws.AppendITag(createPlaceHolderWithValue(val), formatStack.GetActualFontFormat().Bold, formatStack.GetActualFontFormat().Italic,
                        formatStack.GetActualFontFormat().Underline, formatStack.GetActualFontFormat().Superscript, formatStack.GetActualFontFormat().Subscript);
                }
            }

            return ws;
        }

        // This function takes a string and parses it into parts, creates a SectionTag for each "tag". 
        // Usually used for tags found in Catalog entries and for the Mark Up tags (they surround other tags)
        private SectionTag processTag(string text)
        {
            var type = SectionTag.Types.Open;
            if (text[1] == '/')
            {
                type = SectionTag.Types.Close;
            }
            else if (text[text.Length - 2] == '/')
            {
                type = SectionTag.Types.Empty;
            }

            var positionOfNameStart = type == SectionTag.Types.Close ? 2 : 1;

            var name = text.Substring(positionOfNameStart,
                text.Contains(' ') ? text.IndexOf(' ') - positionOfNameStart : text.IndexOf('>') - positionOfNameStart);

            var tag = new SectionTag(type, name);

            var tagPat = @"(?<attr>[a-zA-Z_:][-a-zA-Z0-9_:.]*=""[^""]*"")";
            var splits = Regex.Split(text, tagPat, RegexOptions.ExplicitCapture);

            var attrNameValue = new Regex(tagPat);

            foreach (var split in splits)
            {
                if (attrNameValue.IsMatch(split))
                {
                    var attr = split.Split(new[] { '=' }, 2);
                    if ((attr.Length == 2) && (!attr[0].Contains("xmlns")))
                    {
                        tag.Attributes.Add(new SectionAttribute(attr[0], attr[1].Substring(1, attr[1].Length - 2)));
                    }
                }
            }

            return tag;
        }

        /// <summary>
        /// Builds a display name for a language code in a warning. Codes of length 2 or 5 are
        /// converted to a three-letter code first, codes of length 3 or 6 are used as given, and
        /// other lengths give none. "hu-HU" is looked up as "hu". If no display name results, the
        /// code itself or "n/a" is returned.
        /// </summary>
        private static string GetLangDesc(string langcode)
        {
            // hu-HU isn't accepted as a code, so hu is used for it instead
            var isCodeHuHu = langcode.Equals("hu-HU");
            var tryWithHuBecauseHuHuIsntValidJustOneIsCode = isCodeHuHu ? "hu" : langcode;
            string l;

            // Convert to 3 letter ISO code to see if codes are valid
            switch (langcode.Length)
            {
                case 2:
                case 5:
                    l = Languages.LanguageData.GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(tryWithHuBecauseHuHuIsntValidJustOneIsCode);
                    break;

                case 3:
                case 6:
                    l = tryWithHuBecauseHuHuIsntValidJustOneIsCode;
                    break;

                default:
                    l = null;
                    break;
            }
            var lang = new Languages.Language(l);
            return !string.IsNullOrEmpty(lang.DisplayName) ? lang.DisplayName : (l != null ? l : "n/a");
        }

        #endregion

        // Creates a section text from the contents of an XML Element (which is actually an xml doc and the trans-unit is its root)
        // Used only in the unsegmented import case
        private SectionText createSectionTextFromXmlElement(XmlElement element, TransUnitImportFormatStack formatStack,
            List<TagDefinitionElement> tdList, TagPositionStorageForSectionCreation tagPositionStorage, ref int index, FileInfo fileInfo)
        {
            var secText = new SectionText();
            // Creates a SectionText from the xml content, whitespaces are not created because they destroy the unsegmenting process
            foreach (XmlNode el in element.ChildNodes)
            {
                if (el.NodeType == XmlNodeType.Text || el.NodeType == XmlNodeType.Whitespace ||
                    el.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    foreach (var sectionChar in replaceWhitespaces(el.Value, formatStack).Chars)
                    {
                        secText.Chars.Add(sectionChar);
                        index++;
                    }

                    continue;
                }

                if (el.NodeType != XmlNodeType.Element)
                {
                    secText.AppendString(el.Value, formatStack.GetActualFontFormat().Bold, formatStack.GetActualFontFormat().Italic,
                formatStack.GetActualFontFormat().Underline, formatStack.GetActualFontFormat().Superscript, formatStack.GetActualFontFormat().Subscript);
                    index += el.Value.Length;
                }
                else
                {
                    var elem = (XmlElement) el;
                    var tag = convertXmlElement2SectionTag(elem);

                    if (tag.GetAttribute("mtype") != "x-sdl-location")
                    {
                        // A tag whose id is found in the catalog is passed with openTag true even
                        // when it is self-closing, so it receives the open-tag catalog values.
                        if (fileInfo.TagIdPresentInCatalog(tag.GetAttribute("id"), tag.Name == "g"))
                        {
                            ModifiyAndAddTagToSectionText(tag, secText, tag.GetAttribute("id"), true, tdList, formatStack, tagPositionStorage, index, fileInfo);
                        }
                        else
                        {
                            secText.AppendITag(tag, formatStack.GetActualFontFormat().Bold, formatStack.GetActualFontFormat().Italic,
                                        formatStack.GetActualFontFormat().Underline, formatStack.GetActualFontFormat().Superscript, formatStack.GetActualFontFormat().Subscript);
                            addTagToTagdef(tdList,
                            new TagDefinitionElement(tag.Name, TagDefinitionElement.RequiredType.Optional,
                                convertSectionAttrList2TagDefAttrList(tag.Attributes)));
                        }
                        
                        if (!elem.IsEmpty)
                        {
                            foreach (var sectionChar in createSectionTextFromXmlElement(elem, formatStack, tdList, tagPositionStorage, ref index, fileInfo).Chars)
                            {
                                secText.Chars.Add(sectionChar);
                            }

                            var closingTag = new SectionTag(SectionTag.Types.Close, elem.Name);

                            if (fileInfo.TagIdPresentInCatalog(tag.GetAttribute("id"), tag.Name == "g"))
                            {
                                ModifiyAndAddTagToSectionText(closingTag, secText, tag.GetAttribute("id"), false, tdList, formatStack, tagPositionStorage, index, fileInfo);
                            }
                            else
                            {
                                secText.AppendITag(closingTag, formatStack.GetActualFontFormat().Bold, formatStack.GetActualFontFormat().Italic,
                                        formatStack.GetActualFontFormat().Underline, formatStack.GetActualFontFormat().Superscript, formatStack.GetActualFontFormat().Subscript);
                                addTagToTagdef(tdList,
                                new TagDefinitionElement(closingTag.Name, TagDefinitionElement.RequiredType.Optional,
                                    convertSectionAttrList2TagDefAttrList(closingTag.Attributes)));
                            }
                                
                        }
                    }
                    else
                    {
                        // A location marker adds no tag but its content is still processed, so the
                        // text it wraps stays in the section.
                        tagPositionStorage.AddInvisibleTagPosition(index);
                        if (!elem.IsEmpty)
                        {
                            foreach (var sectionChar in createSectionTextFromXmlElement(elem, formatStack, tdList, tagPositionStorage, ref index, fileInfo).Chars)
                            {
                                secText.Chars.Add(sectionChar);
                            }
                        }
                    }
                }
            }

            if (config.FormatingsImported && fileInfo.FormatingNeedsToBeImported)
            {
                mergeAnyIdenticalSpecialTags(secText, tagPositionStorage, fileInfo);
            }

            return secText;
        }

        // Various helper functions to convert from XML doc contents to the more convinient classes

        private SectionTag createPlaceHolderWithValue(string val)
        {
            var plch = new SectionTag(SectionTag.Types.Empty, "mq:ch");
            plch.Attributes.Add(new SectionAttribute("val", val));
            return plch;
        }

        /// <summary>
        /// Copies the reader's current start tag with its attributes, except those listed to skip.
        /// An empty element is closed at once when requested, because the reader yields no end tag
        /// for it. The reader is moved back onto the element, so callers can still call
        /// ReadOuterXml or Read from the element itself.
        /// </summary>
        public static void WriteOpenElement(XmlTextReader xmlReader, XmlTextWriter writer,
            bool closeElementAutomatically = true,
            List<string> attributesToSkip = null)
        {
            var isEmpty = xmlReader.IsEmptyElement;
            writer.WriteStartElement(xmlReader.Name);

            var attrListToSkip = new List<string>();

            if (attributesToSkip != null)
            {
                attrListToSkip.AddRange(attributesToSkip);
            }

            while (xmlReader.MoveToNextAttribute())
            {
                if (!attrListToSkip.Contains(xmlReader.Name))
                {
                    writer.WriteStartAttribute(xmlReader.Name);
                    writer.WriteValue(xmlReader.Value);
                    writer.WriteEndAttribute();
                }
            }

            if (isEmpty && closeElementAutomatically)
            {
                writer.WriteEndElement();
            }

            xmlReader.MoveToElement();
        }

        // Converts a list of SectionAttributes into a List of TagDefinitiionAttributes
        private List<TagDefinitionAttribute> convertSectionAttrList2TagDefAttrList(
            List<SectionAttribute> SecAttrList)
        {
            var TagDefAttrList = new List<TagDefinitionAttribute>();
            foreach (var attr in SecAttrList)
            {
                if (attr.Name == MmqSdlxliffCatalogValue || attr.Name == MmqSdlxliffShortCatalogValue)
                    TagDefAttrList.Add(new TagDefinitionAttribute(attr.Name, true, false, attr.IsTranslatable, true));
                else
                    TagDefAttrList.Add(new TagDefinitionAttribute(attr.Name, false, false, attr.IsTranslatable, true));
            }

            return TagDefAttrList;
        }

        // ... xml element to Section tag
        private SectionTag convertXmlElement2SectionTag(XmlElement elem)
        {
            var type = elem.IsEmpty ? SectionTag.Types.Empty : SectionTag.Types.Open;
            var tag = new SectionTag(type, elem.Name);
            foreach (XmlAttribute attr in elem.Attributes)
            {
                tag.Attributes.Add(new SectionAttribute(attr.Name, attr.Value));
            }

            return tag;
        }

        /// <summary>
        /// Attribute names under which the full and short catalog markup are attached to inline
        /// tags. A tag carrying the first one is what mergeAnyIdenticalSpecialTags treats as
        /// catalog-backed.
        /// </summary>
        public static string MmqSdlxliffCatalogValue = "mmq78catalogvalue";
        public static string MmqSdlxliffShortCatalogValue = "mmq78shortcatalogvalue";
    }
}
