using RentaZo.CoreStructures;
using RentaZo.Common;
using System.Collections.Generic;
using System.IO.Abstractions;
using RentaZo.TranslationEnvironment;
using System;
using RentaZo.Languages;
using System.Text;
using System.Linq;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Represents the interface for document converters responsible for handling
    /// general character based documents (e.g. plaintext).
    /// </summary>
    public interface ICharacterBasedConverter : IDocumentConverter
    {
        /// <summary>
        /// The exception which caused the creation of a 'no preview' preview.
        /// (It may be a normal thing for documents without visual formatting out there).
        /// This is meant for logging purposes.
        /// </summary>
        Exception PreviewCreationFailed { get; }

        /// <summary>
        /// Sets the language pair needed for filters e.g. resx files (language code can not be taken from the filename)
        /// </summary>
        LanguagePair LanguagePair { set; }

        /// <summary>
        /// Returns the next available character
        /// </summary>
        /// <returns>next available character</returns>
        char GetNextChar();

        /// <summary>
        /// Opens the given document.
        /// </summary>
        /// <param name="filePath">full path of the document</param>
        /// <param name="importTask">ImportTask spec to handle the import</param>
        void OpenDocument(string filePath, ImportTask importTask);

        /// <summary>
        /// Exports the segmented document to the given file.
        /// </summary>
        /// <param name="segmentedText">Text cut to segments</param>
        /// <param name="status">  Status of the individual segments </param>
        /// <param name="targetPath">Target file</param>
        /// <param name="docExportInfo">  Contains all information necessary to export a non-table document: languages,
        /// in which BilingualStatus of document</param>
        /// <param name="rows"> Only if upconversion is used, rows are needed for creating exportable Regex Inline Codes</param>
        void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo docExportInfo,
           List<TranslationRowImpl> rows = null);

        /// <summary>
        /// Exports the segmented text to a plain text
        /// </summary>
        /// <param name="segmentedText">Segmented text</param>
        /// <param name="targetPath">target document</param>
        /// <param name="encoding">Encoding of the documen</param>
        void ExportToPlainText(ExSegmentCollection segmentedText, string targetPath, Encoding encoding);

        /// <summary>
        /// Cancels the conversion if possible.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Handler method which will be called each time
        /// Segment.CreateSegmentPart is called while this document
        /// converter is active.
        /// </summary>
        /// <param name="segmentPartNumber">The 1-based index of the segment part</param>
        /// <param name="segmentPartLength">Length of the just created segment part</param>
        /// <param name="segmentPartEndOffset">
        /// Character index (0-based, like in String.IndexOf) where the segment part ended
        /// </param>
        /// 
        /// <returns>Information about the segment part</returns>
        SegmentPartInfo HandleSegmentPartCreated(int segmentPartNumber, int segmentPartLength, int segmentPartEndOffset);

        /// <summary>
        /// Filles the given tag with inline tag info
        /// </summary>
        /// <param name="tagToBeFilled">tag that needs to be filled</param>
        /// <returns>Filled or null if nothing to filled</returns>
        ExITag FillTag(ExITag tagToBeFilled);

        /// <summary>
        /// Filles the given chane track info
        /// </summary>
        /// <param name="ctInfoToBeFilled">chane track info to be filled</param>
        ExChangeTrackInfo FillChangeTrackInfo(ExChangeTrackInfo ctInfoToBeFilled);

        /// <summary>
        /// Called when the prelim-imp is done with segmentation 
        /// to let the converter reset the ref count of the segmented text.
        /// </summary>
        void ImportFinished();

        /// <summary>
        /// Called when the prelim-imp is done to let the converter do some
        /// extra transformation of the segment collection list, 
        /// populate epm list and lakm, etc
        /// </summary>
        /// <param name="rows">rows generated from prelim-imp</param>
        /// <param name="embeddedMatchCollection">all data required for epmList generation</param>
        /// <param name="labelTransformationDictionary">all data required for lakm generation</param>
        /// <param name="externalPreviewInfo">External preview info</param>
        /// <returns>True if we need the recursive outer loop until we return false</returns>
        bool PostProcessSegmentCollections(List<TranslationRowImpl> rows, EmbeddedMatchCollection embeddedMatchCollection,
            LabelTransformationDictionary labelTransformationDictionary, ExternalPreviewInfo externalPreviewInfo);

        /// <summary>
        /// Called when the prelim-imp is done to let the converter do some
        /// extra transformation of the lang-ind mapping.
        /// </summary>
        /// <param name="ltdAfterPrelimImp">the lang-ind ltd after prelim-imp</param>
        /// <param name="rows">rows generated from prelim-imp</param>
        /// <param name="ltdFinal">LakToTemplateRowDictionary which will be passed to the general import</param>
        void PostProcessLabelTransformDictionary(LabelTransformationDictionary ltdAfterPrelimImp,
            List<TranslationRowImpl> rows, LabelTransformationDictionary ltdFinal);

        /// <summary>
        /// Called when any of the label to row mapping is changed.
        /// </summary>
        /// <param name="labelTransformationDictionary">the new ltdMap</param>
        void AnnounceLabelMappingChange(LabelTransformationDictionary labelTransformationDictionary);

        /// <summary>
        /// Will be called when an exception occurs, so that converters can clean up their worker directories
        /// </summary>
        void CleanupAfterException();

        /// <summary>
        /// Assigns a progress listener to the converter
        /// </summary>
        void SetProgressListener(IProgressContext pl);

        /// <summary>
        /// Gets and sets the working directory
        /// </summary>
        string WorkingDirectory { get; set; }

        /// <summary>
        /// Gets and sets the working filename
        /// </summary>
        string WorkingFileName { get; set; }

        /// <summary>
        /// Returns true if the converter was cancelled
        /// </summary>        
        bool Cancelled { get; }

        /// <summary>
        /// Event raised when progress is changed
        /// </summary>
        event ProgressChangedEventHandler OnProgressChanged;

        /// <summary>
        /// Represents the condition of branded runs (a run with the same DirectionMark of the main text).
        /// 
        /// If it returns false, then each segment will get zero-width-space DirectionMarks prepended and 
        /// appended if RTL, and the directionality of the segment, as well as the alignment will be recognized
        /// from the presence of these DMs. And, also, no branded runs will be emited.   
        /// 
        /// If it returns true, then no such DMs will be emitted, the segments language based decisions
        /// will be provided by the converter on a per segment level, and branded runs (as opposed to plain runs)
        /// will be emited if needed.
        /// </summary>
        bool ProvidesRtlRangesExplicitely { get; }

        /// <summary>
        /// Represents the condition in which starting&amp;ending whitespaces in every segment is to be considered usefull from
        /// the perspective of the converter.
        /// </summary>
        bool CanEmmitStartingAndEndingWS { get; set; }

        /// <summary>
        /// Whether starting and ending whitespace is trimmed from segments.
        /// </summary>
        bool TrimStartingAndEndingWs { get; set; }
        
        /// <summary>
        /// Returns the minimum version required by this converter.
        /// </summary>
        MinRequiredVersion MinRequiredVersion { get; }

        /// <summary>
        /// The base-url where the external preview image parts can be fetched
        /// </summary>
        string ExternalPreviewInfoBaseUrl { get; }

    }
}
