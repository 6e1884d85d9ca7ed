/*
 * Reads an edited Word file back into a translation document for an update. Prepare opens the file
 * with the MSWord converter only to read the guid of the original document it carries, and Import
 * turns that guid into a record for the import language, which is then matched by guid. When a
 * matching document is found, FoundMatchingDocument imports the Word file again through a project
 * or server project import controller and keeps the result only if it has a non-empty document
 * guid. It then rewrites the "tw:it" inline tags of every source and target segment into real
 * tags, and UpdateDocument copies the result into the matched document.
 */
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model (177's older TranslationDocInfo is out, see 022's csproj)
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common.Interfaces;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.DocConverterFramework;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Translation;

namespace RentaZo.Project
{
    using Form = System.Windows.Forms.Form;

    /// <summary>
    /// Holds the constructor's inputs for the whole run and handles one Word file per instance.
    /// </summary>
    internal class BilingRTFUpdateImporter : BilingualImporterSupportsUpdateBase, IDisposable
    {
        private string fileName;
        private string projectDir;
        private ProgressForm progressForm;
        private ProjectDocument projectDocument;
        private ServerProjectDocument serverProjectDocument;
        private ServerProjectDetailedInfo serverProjectDetailedInfo;

        /// <summary>
        /// Prepare sets this to true and Import sets it to false, so a caller that loops on
        /// HasMoreFiles imports the one file exactly once.
        /// </summary>
        bool hasmorefiles = true;

        public BilingRTFUpdateImporter(string fileName, 
            string projectDirectory, 
            ProgressForm progressForm, 
            ProjectDocument projectDocument, 
            ServerProjectDocument serverProjectDocument, 
            ServerProjectDetailedInfo serverProjectDetailedInfo)
        {
            this.fileName = fileName;
            this.projectDir = projectDirectory;
            this.progressForm = progressForm;
            this.projectDocument = projectDocument;
            this.serverProjectDocument = serverProjectDocument;
            this.serverProjectDetailedInfo = serverProjectDetailedInfo;
        }

        public override bool HasMoreFiles
        {
            get { return hasmorefiles; }
        }

        /// <summary>
        /// Null until Import builds a guid-only record, replaced by the full imported record in
        /// FoundMatchingDocument, and set back to null there when no record with a non-empty guid
        /// comes out.
        /// </summary>
        TranslationDocInfo docInfo;
        public override TranslationDocInfo TranslationDocInfo
        {
            get { return docInfo; }
        }

        /// <summary>The guid of the original document embedded in the Word file (Guid.Empty when it holds none): what the match needs.</summary>
        internal Guid OriginalDocumentGuid { get; private set; }

        /// <summary>
        /// Builds a record only when the Word file carried a guid and no record exists yet; with
        /// Guid.Empty the record stays null and only HasMoreFiles changes.
        /// </summary>
        public override void Import()
        {
            // the record for the controller's match by guid, made now that the target language is set (the older CreateNew(Guid) in Prepare)
            if (OriginalDocumentGuid != Guid.Empty && docInfo == null)
            {
                this.docInfo = TranslationDocInfo.CreateNew(OriginalDocumentGuid, ImportLang);
            }
            hasmorefiles = false;
        }

        public override void Prepare()
        {
            // The cast with as gives null both when no converter has this filter name and when it
            // lacks update support, so both cases end in the exception below.
            IDocumentConverterSupportsUpdateDoc source = 
                DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.MSWord.MSWordConverter") as IDocumentConverterSupportsUpdateDoc;
            if (null == source)
            {
                throw new ApplicationException("MSWord filter was not found, or has the wrong version.");
            }
            source.OpenDocumentToGetOriginalData(fileName);
            // Only the guid is kept from this read; the converter instance is not stored and the
            // real import happens later in FoundMatchingDocument.
            this.OriginalDocumentGuid = source.OriginalDocumentGuid; // the record is made in Import, once the target language is known

            hasmorefiles = true;
        }

        public override bool UpdateDocument(RentaZo.Translation.TranslationDocument documentToUpdate)
        {
            // Reads the record that FoundMatchingDocument set, so it relies on a match that
            // produced a record.
            documentToUpdate.UpdateBySourceContent(TranslationDocInfo.Document);
            return true;
        }

        public override void FoundMatchingDocument(RentaZo.CoreStructures.IDocumentInfo tdi, LanguagePair currentLanguagePair)
        {
            IMSWordConverterConfiguration getbackDocConverterConfig = 
                DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.MSWord.MSWordConverter").GetDefaultConfiguration() as IMSWordConverterConfiguration;
            // True unless the matched record is a project record made by the bilingual RTF or the
            // MSWord filter; for example, a record from any other filter, or a document info that
            // is not a project record, sets it to true.
            getbackDocConverterConfig.DocumentOriginIsNonBilingualDoc = 
                !(tdi is TranslationDocInfo) || 
                (((tdi as TranslationDocInfo).FilterName != "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter") && ((tdi as TranslationDocInfo).FilterName != "RentaZo.DocConverters.MSWord.MSWordConverter"));            
            // Marks the import as one made for an update, which the MSWord converter receives
            // through this configuration.
            getbackDocConverterConfig.ImportForUpdate = true;
            
            TranslationDocImportControllerBase.DocumentImportResult result;
            try
            {
                // A local project document selects the project controller; without one, the server
                // project document and details are used instead.
                if (null != projectDocument)
                {
                    TranslationDocImportController aImportController = new TranslationDocImportController(null, progressForm,
                        TranslationDocImportControllerBase.ImportModeEnum.Normal, // a filter import of the given files (the older FROM_FILES)
                        projectDocument,
                        currentLanguagePair.Target.LangCode,
                        new string[] { fileName },
                        new string[] { "RentaZo.DocConverters.MSWord.MSWordConverter" },
                        new object[] { getbackDocConverterConfig });
                    // No preview is made, and the imported document is returned as a record
                    // without being added to the project.
                    aImportController.CreatePreviewAllowed = false;
                    // (the older ExecInCallersThread: the built controller's Execute runs the import in the caller's thread)
                    aImportController.JustImportDontAddToProject = true;
                    aImportController.Execute();
                    // Exactly one file was passed, so the first result is the only one.
                    result = aImportController.ImportResults[0];
                }
                else
                {
                    ServerProjectTranslationDocImportContoller aServerProjectImportController = new ServerProjectTranslationDocImportContoller(null,
                        ServerProjectTranslationDocImportContoller.ImportModeEnumSP.Normal, // a filter import of the given files (the older FROM_FILES)
                        serverProjectDocument, serverProjectDetailedInfo,
                        currentLanguagePair.Target.LangCode, progressForm,
                        new string[] { fileName },
                        new string[] { "RentaZo.DocConverters.MSWord.MSWordConverter" },
                        new object[] { getbackDocConverterConfig },
                        false, true, false);
                    aServerProjectImportController.CreatePreviewAllowed = false;
                    // (the older ExecInCallersThread: the built controller's Execute runs the import in the caller's thread)
                    aServerProjectImportController.JustImportDontAddToProject = true;
                    aServerProjectImportController.Execute();
                    result = aServerProjectImportController.ImportResults[0];
                }
                // On failure the method returns without replacing the record; the finally block
                // below still runs on this path and on any exception.
                if (!result.Success)
                {
                    return;
                }
                this.docInfo = (result.TranslationDocInfo as TranslationDocInfo);

                // The guid comes from the import result, since the guid is what the match relies
                // on.
                this.docInfo.DocumentGuid = result.OriginalDocumentGuid;
            }
            finally
            {
                // Any record without a guid, or a missing record, is dropped here, so the code
                // after this block only ever sees a record with a non-empty guid.
                if ((this.docInfo == null) || (this.docInfo.DocumentGuid == Guid.Empty))
                {
                    this.docInfo = null;
                }
            }

            if (this.docInfo == null)
            {
                return;
            }

            // Maps each source document guid to whether that document came from the bilingual RTF
            // filter, so each document's filter is looked up once, however many rows it has.
            Dictionary<Guid, bool> cache = new Dictionary<Guid, bool>(); // by the row's source document (a view's rows name their documents by guid)
            // Walks every row of the imported document and processes its source segment, then its
            // target segment.
            for (int i = 0; i < this.docInfo.Document.FullRowCount; i++)
            {
                bool isfromBilingRTFDoc = false;

                TranslationDocInfo info = tdi as TranslationDocInfo; // a view is a project record with view info
                // Only a view mixes rows of several documents; for any other match the flag stays
                // false and every tag goes through the export controller's parser.
                if (null != info && info.IsView)
                {
                    Guid n = info.ViewInfo.GetSrcDocumentGuidForRow(i);
                    if (cache.ContainsKey(n))
                    {
                        isfromBilingRTFDoc = cache[n];
                    }
                    else
                    {
                        // The row's own document is looked up in the project document's records by
                        // the guid the view gives for that row.
                        TranslationDocInfo trinfo = projectDocument.TranslationInfos[n];
                        isfromBilingRTFDoc = (trinfo.FilterName == "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter");
                        cache.Add(n, isfromBilingRTFDoc);
                    }
                }

                // The source segment's context for error messages is the previous row's target and
                // this row's target; row 0 has no text before it.
                processSegment(this.docInfo.Document._data._source[i], isfromBilingRTFDoc, i,
                    i > 0 ? this.docInfo.Document._data._target[i - 1].Text : null,
                    this.docInfo.Document._data._target[i].Text);
                // The target segment's context is this row's source and the next row's source; the
                // last row has no text after it.
                processSegment(this.docInfo.Document._data._target[i], isfromBilingRTFDoc, i,
                    this.docInfo.Document._data._source[i].Text,
                    (i < this.docInfo.Document._data._source.Count - 1) ? this.docInfo.Document._data._source[i + 1].Text : null);
            }
        }

        void processSegment(Segment s, bool segmIsFromBilingRTFDoc, int segmIdx, string surroundingtextBefore, string surroundingTextAfter)
        {
            // A segment with no inline tags is left as it is.
            if (((s.ITags == null)) || (s.ITags.Length == 0))
            {
                return;
            }
            for (int i = 0; i < s.Tags.Count; i++)
            {
                RentaZo.Common.Tag t = s.Tags[i];

                if (t is RentaZo.Common.ITag)
                {
                    RentaZo.Common.ITag it = t as RentaZo.Common.ITag;
                    // Only tags named "tw:it" whose first attribute is "val" are rewritten; all
                    // other tags keep their place unchanged.
                    if (((it.Name == "tw:it") && (it.Attributes.Length > 0)) && (it.Attributes[0].Name == "val"))
                    {
                        string vl = (string)it.Attributes[0].Value;
                        RentaZo.Common.ITag g = null;

                        if (segmIsFromBilingRTFDoc)
                        {
                            // Strips the 12-character prefix and the last 3 characters; for
                            // example, the value <tw:it val="X"/> of length 16 gives Substring(12,
                            // 1), which is "X".
                            if (vl.StartsWith("<tw:it val=\""))
                            {
                                vl = vl.Substring(12, vl.Length - 12 - 3); //we have it quoted, because we are importing from index content.
                            }
                            // Rows from the bilingual RTF filter keep the value as is, wrapped in
                            // a new start tag "tw:it" with a single "val" attribute.
                            g = new RentaZo.Common.ITag();
                            g.Name = "tw:it";
                            g.PlaceHolder = false;
                            g.Type = RentaZo.Common.ITagType.Start;
                            g.Attributes = new RentaZo.Common.Attr[1];
                            g.Attributes[0] = new RentaZo.Common.Attr();
                            g.Attributes[0].Name = "val";
                            g.Attributes[0].Value = vl;
                        }
                        else
                        {
                            g = TranslationDocExportController.resolveInline(vl, it.pos); // the older SegmentXml.ResolveInline: the export controller's reading of the same markup
                        }

                        // A value the parser cannot read raises a noncritical processing error
                        // naming the value, the segment text, the 1-based row number and the
                        // quoted neighbouring texts joined by a comma.
                        if (g == null)
                        {
                            RentaZo.Common.AsyncProcessingBase.ProcessingNoncriticalException.Throw(
                                string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.BilingualRTFUpdate.InvalidITagError"),
                                it.Attributes[0].Value, s.Text, segmIdx + 1,
                                "" + ((!string.IsNullOrEmpty(surroundingtextBefore)) ? "\"" + surroundingtextBefore + "\", " : "") + ((!string.IsNullOrEmpty(surroundingTextAfter)) ? "\"" + surroundingTextAfter + "\"" : ""))
                                );
                        }
                        g.pos = it.pos;
                        foreach (RentaZo.Common.Attr a in g.Attributes)
                        {
                            int m_idx = 0;
                            // A value such as "@3" sets TextHolderSegment to 3 and clears the
                            // value; "@" alone or "@x" gives -1 and keeps the value.
                            if (((a.Value != null) && (a.Value.Length > 1)) && ((a.Value[0] == '@') && (int.TryParse(a.Value.Substring(1), out m_idx))))
                            {
                                a.TextHolderSegment = m_idx;
                                a.Value = null;
                            }
                            else
                            {
                                a.TextHolderSegment = -1;
                            }
                            if ((a.Value != null))
                            {
                                a.Value = a.Value.Replace("&apos;", "'");
                                a.Value = a.Value.Replace("&quot;", "\"");
                                a.Value = a.Value.Replace("&gt;", ">");
                                a.Value = a.Value.Replace("&lt;", "<");
                                // &amp; is replaced last so that text such as "&amp;lt;" comes out
                                // as "&lt;" and is not decoded twice into "<".
                                a.Value = a.Value.Replace("&amp;", "&");
                            }
                        }

                        // The new tag replaces the old one at the same index, and the segment's
                        // tag buffers are cleared after each replacement.
                        s.Tags[i] = g;
                        s.ClearTagBuffers();
                    }
                }
            }
        }
    }
}
