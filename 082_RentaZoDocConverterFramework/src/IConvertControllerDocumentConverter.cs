using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// The older converter contract that the older ConvertController (src/ConvertController.cs) drives, written from
    /// that controller's calls (it names it IDocumentConverter; 148's Sdk.IDocumentConverter is another contract, so it
    /// stands here under its own name). The controller hands the converter its escape codes, then reads the document
    /// character by character (GetNextChar, FillTag for each inline tag), or has the converter import/export a TTX pair
    /// or export a segment collection. No built converter implements it: the built filters are driven by the
    /// CharacterBasedConvertController/ParagraphBasedConvertController over 148's contract.
    /// </summary>
    public interface IConvertControllerDocumentConverter
    {
        /// <summary>The filter's name (the controller checks a filter name it is given against it).</summary>
        string FilterName { get; }

        bool CreatePreview { set; }

        /// <summary>The name that stands for the user in removed tracked changes.</summary>
        string UserNameInProject { set; }

        /// <summary>False when the converter cannot run in server-side import/export.</summary>
        bool SupportsServerSideOperations { get; }

        void SetProgressListener(IProgressListener progressListener);

        // The escape codes the converter writes into its character stream (after the controller's escape character).
        char SegmentPartBreakChar { set; }
        char SegmentBreakChar { set; }
        char EOFChar { set; }
        char BoldStartChar { set; }
        char BoldEndChar { set; }
        char ItalicStartChar { set; }
        char ItalicEndChar { set; }
        char UnderlineStartChar { set; }
        char UnderlineEndChar { set; }
        char InlineTagOpenChar { set; }
        char InlineTagCloseChar { set; }
        char InlineTagOpenCloseChar { set; }
        char NoSegmentChar { set; }
        char RightLoLeftRunEndChar { set; }
        char RightLoLeftRunStartChar { set; }
        char UseSourceLanguageRulesForSegmentationChar { set; }
        char UseTargetLanguageRulesForSegmentationChar { set; }

        LanguagePair LanguagePair { set; }

        string WorkingDirectory { set; }

        string WorkingFileName { set; }

        bool IsAlignmentImport { set; }

        event ProgressChangedEventHandler OnProgressChanged;

        /// <summary>True when the converter marks right-to-left runs in its stream.</summary>
        bool ProvidesRtlRuns { get; }

        /// <summary>Called by the segment builder for each segment part it makes; the converter may give the part's comment and context.</summary>
        void HandleSegmentPartCreated(int segmentPartNumber, int segmentPartLength, int charactersAfterPart, ref string comment, ref string context);

        /// <summary>True when the converter's segments may exceed the controller's maximum segment length.</summary>
        bool IgnoreMaxAllowedSegmentLength { get; }

        /// <summary>Set by the controller's cancel; read after each character and at the end of an import or export.</summary>
        bool Cancelled { get; set; }

        void OpenDocument(string filePath);

        /// <summary>The next character of the document's stream; the controller's EOF character ends it.</summary>
        char GetNextChar();

        /// <summary>Fills the inline tag the controller made at the builder's position and returns the tag to record.</summary>
        ITag FillTag(ITag tag);

        void ImportFinished();

        void Cancel();

        void CleanupAfterException();

        /// <summary>The converter of a TTX pair hands its segment pairs to the controller (HandleSegmentPairCreated).</summary>
        void SetController(ConvertController controller);

        void ImportTTXDocument(string filePath, bool source, bool align, TranslationStatusCollection statusCollection);

        void ExportTTXDocument(SegmentCollection segmentsSource, SegmentCollection segmentsTarget, string targetPath, TranslationStatusCollection statusCollection, DocumentConverterConfigurationBase configuration, DocumentExportInfo docExportInfo);

        DocumentConverterConfigurationBase Configuration { set; }

        void ExportDocument(SegmentCollection segments, string targetPath, DocumentExportInfo docExportInfo);

        void ExportToPlainText(SegmentCollection segments, string targetPath);
    }
}
