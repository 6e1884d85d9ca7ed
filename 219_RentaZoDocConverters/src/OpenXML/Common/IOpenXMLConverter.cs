using System;
using System.IO.Abstractions;
using System.Collections.Generic;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using System.IO;

namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// This interface represents the methods that an OpenXML converter (e.g. Word or PowerPoint) must implement.
    /// </summary>
    public interface IOpenXMLConverter
    {
        /// <summary>
        /// This property will be set before using in PrepareExportWithPackaging
        /// </summary>
        IFileSystem FileSystem { get; }

        /// <summary>
        /// Directory and file name that the converter works in; the relative paths below are taken
        /// against this location.
        /// </summary>
        string WorkingDirectory { get; }

        string WorkingFileName { get; }

        string EmbeddedObjectsRelativePath { get; }
        string EmbeddedImagesRelativePath { get; }

        /// <summary>
        /// Some OpenXML applications will have breaking whitespace in interesting elements, that is, the root element of a transunit
        /// will have specific treatment.
        /// </summary>
        bool CanEmitBreakingWS { get; }
        /// <summary>
        /// Any implementation can set this through IOpenXMLFramework interface.
        /// </summary>
        bool Cancelled { get; }

        /// <summary>
        /// Shared converter settings; the OpenXML-specific ones are described by
        /// IOpenXMLConverterConfiguration.
        /// </summary>
        DocumentConverterConfigurationBase Configuration { get; }

        /// <summary>
        /// This method will be called before any content processing starts. If it returns a stream,
        /// that is assumed to ecode a corresponding fallback-branch resource/namespace definitions list
        /// when the converter is running in Apply Mapping mode. "Expected characters" counting also depends on it, even outside Apply Mapping mode.
        /// </summary>
        /// <returns></returns>
        Stream GetDefaultNamespaceResourceStream();

        /// <summary>
        /// Settable so the framework can hand over the namespaces it removed while processing
        /// parts.
        /// </summary>
        RemovedNamespaceBag RemovedNamespaces { get; set; }

        /// <summary>
        /// Only package directories listed here are scanned for translatable content.
        /// </summary>
        string[] TranslatableDirectories { get; }

        FontSubstitutionReplacementEntity[] FontSubstitutionElementXPaths { get; }


        /// <summary>
        /// Returns the font attribute name used for text in the given language, used when fonts are
        /// substituted.
        /// </summary>
        string GetFontAttributeNameToLanguage(Language language);

        /// <summary>
        /// This method will be called for every XML found in the resource files wrapped by OpenOffice/LibreOffice documents,
        /// in all parts.
        /// </summary>
        /// <param name="orig">The current element token inside the file</param>
        /// <param name="stack">Current stack containing document structure and current node in the last element</param>
        /// <returns>The response code as to how framework should be continue the operation.</returns>
        XmlResponse ReactOnXmlToken(XmlTextReader orig, OpenXMLStack stack);

        /// <summary>
        /// This method will be called when ReactOnXmlToken returned CallMeBack or CopyAndCallMeBack and reading XmlTextReader position should be used
        /// </summary>
        /// <param name="orig"></param>
        void HandleInterestingContent(XmlTextReader orig);

        string Extension { get; }

        /// <summary>
        /// This will be called if BasicConverter.GenerateHTMLPreview (rentaZo configuration from Configure filter)
        /// is true, and RentaZo needests to generate the page contete from the document itself.
        /// It is highly recommended to use the three other application specific methods rather than creating a completely new
        /// solution for providing HTML based-preview.
        /// </summary>
        /// <param name="filePath">Full path to the document that needs HTML preview</param>
        /// <param name="previewFolderName"></param>
        void CreateHTMLFromDocument(String filePath, string previewFolderName);

        /// <summary>
        /// If the converter can create its own preview (BasicConverter.CreateOwnPreview return true), it should
        /// return a replacement. The return should be safe for URL e.g. use &lt;img src=.../&gt; instead of characters like '.' "
        /// </summary>
        /// <param name="segpartid"></param>
        /// <returns></returns>
        string GetLabelReplacementForPreview(int segpartid);

        /// <summary>
        /// Attributes removed from a node when ReactOnXmlToken returns
        /// UnInteresting_StepInto_ClearAttributes.
        /// </summary>
        string[] ClearAttributes { get; }

        /// <summary>
        /// The counter supplies the running trans-unit id number used when writing this unit.
        /// </summary>
        void SaveTransUnitConvertedForm(TransUnit tu, XmlTextWriter xml, long transunitIDCounter);

        /// <summary>
        /// Units already loaded are passed in as preloaded so references between units can be
        /// resolved; warnings are returned through warningIDs.
        /// </summary>
        TransUnit LoadConvertedForm(XmlTextReader orig, string id, out List<ErrorWarningDescription> warningIDs, List<TransUnitAttribute> specialAtts, bool inNonParagraphFile, Dictionary<string, TransUnit> transUnitsPreloaded);

        /// <summary>
        /// Export method for the converted form's processing. This method is called for all entries in a transUnitCollection, regardless of its
        /// status value (RentaZo.DocConverterFramework.Sdk.ExTranslationStatus)
        /// </summary>
        /// <param name="tu">The object to be converted to corresponding structure.</param>
        /// <param name="dest"></param>
        /// <param name="inNonParagraphFile">True if the transUnits are under non-Paragraph files. This is mostly used for further workaround.</param>
        /// <param name="id"></param>
        void SaveTransUnitRevertedForm(TransUnit tu, XmlTextWriter dest, bool inNonParagraphFile, string id);

        /// <summary>
        /// ReorderTransUnits and RestoreTransUnitOrder are meant as a pair, with the second undoing
        /// the order change made by the first.
        /// </summary>
        void ReorderTransUnits();

        void RestoreTransUnitOrder();

        /// <summary>
        /// Returns the ids of trans-units that must be loaded before the others, feeding the
        /// preloaded dictionary of LoadConvertedForm.
        /// </summary>
        List<string> PreloadRequieringTransUnitIds();

        /// <summary>
        /// Runs on the exported files once they are written; any problems come back as warning
        /// descriptions.
        /// </summary>
        void PostprocessExportedFiles(String[] transpaths, out List<ErrorWarningDescription> foundWarningIDs);

        /// <summary>
        /// This method is called after RentaZoFindersAndWrappers.exe is finished and generated the HTML
        /// output of the files. You may use it to change the generated HTML file or run someother converter
        /// on the HTML output of this converter.
        /// </summary>
        /// <param name="tulpm">Map between transUnit IDs and labels included in it</param>
        /// <param name="previewFolderName"></param>
        void CreateOpenXPreview(TransUnitLabelMapper tulpm, string previewFolderName);

        /// <summary>
        /// Asks the converter to generate its own preview for a an ExSegment.
        /// </summary>
        /// <param name="s">Containes original text and decoded segment to produce a preview from.</param>
        /// <param name="tuid">Trans unit ID</param>
        /// <returns></returns>
        int CreateTagPreview(ExSegment s, string tuid);

        bool CreatePreview { get; }

        void SetPreviewCreationFailed(Exception e);

        void SetProgressToMax();

        void AddMessageToProgressDialog(string text, bool iswarning);

        /// <summary>
        /// This method is called for all trans-unit regardless of their status.
        /// </summary>
        /// <param name="segmentedText">Contains status information for transUnit on its foundArray. There is no way to distinguish tags from text within a translation unit.</param>
        /// <param name="status">Contains list of all trans-units to handle and status type and other properties of ExSegmentPart, i.e. is a single segment a tag or normal.</param>
        /// <param name="targetPath">Temporary path of the file where the converter should read the X-Post-Processing file</param>
        /// <param name="docExportInfo">Info used for preparing / postprocessing preview</param>
        /// 
        void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows = null);

        /// <summary>
        /// Returns the order in which translatable files are to be processed.
        /// </summary>
        string[] SortFiles(string[] transpaths);

        /// <summary>
        /// This manipulates the packages fully, as in PowerPoint odp/cdp pack.
        /// </summary>
        /// <param name="packageFiles">All files present in decompressed archive form of the original file</param>
        void PostprocessEntirePackage(string[] packageFiles);

        /// <summary>
        /// When true, export follows the content order recorded at import.
        /// </summary>
        bool UsesImportContentOrderForExport { get; }

        void RunPreExportChecks(ExSegmentCollection segmentedText);

        /// <summary>
        /// Each method rewrites the file at path with the named handling of tracked changes and
        /// reports success.
        /// </summary>
        bool AcceptAndSaveAllChanges(string path);
        bool RejectAndSaveAllChanges(string path);
        bool AcceptAndSaveNonTrackableChanges(string path);

        /// <summary>
        /// Tags that may be flattened to linear form within the current file.
        /// </summary>
        List<string> LinearizableTagsWithinFile { get; }
    }
}
