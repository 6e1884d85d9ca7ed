using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// The SDLXLIFF filter's warnings: general ones go to the progress context at once; missing or repeated catalog ids and
    /// missing tags are collected (each once) and logged by LogWarningsAfterImport.
    /// </summary>
    public class WarningHandler
    {
        private readonly IProgressContext progress;
        private readonly List<string> collected = new List<string>();
        private bool formatChangeWarned;

        public WarningHandler(IProgressContext progress)
        {
            this.progress = progress;
        }

        private void warn(string text)
        {
            progress?.LogWarning(text);
        }

        private void collect(string text)
        {
            if (!collected.Contains(text))
                collected.Add(text);
        }

        public void NotSegmentedDocumentWarn()
        {
            warn("The SDLXLIFF document is not segmented: each trans-unit is imported as one segment.");
        }

        public void HasFileWithExtMmqDoesNotSupportFormatInterpretationWarn()
        {
            warn("The document holds files whose formatting is not interpreted: their formatting is imported as tags.");
        }

        public void NoFormatImportDueToFileTypeId()
        {
            warn("The formatting of a file is not imported because of its file type.");
        }

        public void SegmentsSkippedBecauseOfLanguageSettingsSingleWarn(string languages, bool unsegmented)
        {
            warn("Segments were skipped because their " + (unsegmented ? "source language" : "language pair") + " does not match the project: " + languages);
        }

        public void SegmentsSkippedBecauseOfLanguageSettingsMultipleWarn(string languages, bool unsegmented)
        {
            warn("Segments were skipped because their " + (unsegmented ? "source languages" : "language pairs") + " do not match the project: " + languages);
        }

        public void ReviewImportExportMismatch(bool trackChangesFound)
        {
            warn(trackChangesFound
                ? "The document holds tracked changes: the review export option is set to tracked changes."
                : "The document holds quality assessment data: the review export option is set to TQA.");
        }

        public void CheckForInadequateFormatChange(SectionChar ch, bool formattingsImported)
        {
            if (formatChangeWarned || formattingsImported || !(ch.FmtBold || ch.FmtItalic || ch.FmtUnderline || ch.FmtSub || ch.FmtSuper))
                return;
            formatChangeWarned = true;
            warn("Formatting changes cannot be exported because the formatting of the document was not imported.");
        }

        public void AddMissingCommentId(string id)
        {
            collect("The comment catalog has no comment with id " + id + ".");
        }

        public void AddDuplicateCommentId(string id)
        {
            collect("The comment id " + id + " occurs more than once.");
        }

        public void AddDuplicateReviewId(string id)
        {
            collect("The review id " + id + " occurs more than once.");
        }

        public void TagNotFoundWarn(string name, string id)
        {
            collect("The tag catalog has no " + name + " tag with id " + id + ".");
        }

        public void DefElementNotFoundWarn(string element, string id)
        {
            collect("No " + element + " element with id " + id + " was found.");
        }

        public void LogWarningsAfterImport()
        {
            foreach (string text in collected)
                warn(text);
            collected.Clear();
        }
    }
}
