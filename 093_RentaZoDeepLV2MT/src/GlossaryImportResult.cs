/*
 * Holds the outcome of a glossary file import: a state value and the parsed source-to-target
 * entries. It also keeps a lookup from each state to its localized message.
 */
using System.Collections.Generic;

namespace RentaZo.DeepLV2MT
{
    internal class GlossaryImportResult
    {

        public enum GlossaryImportResultState
        {
            Correct,
            FileIsToLarge,
            InvalidFileFormat,
            InvalidEntrySeparationOrEmptySourceOrTarget,
            InvalidCharacterInSourceOrTarget,
            DuplicateInSource,
            EmptyGlossary
        }

        /// <summary>
        /// Stays Correct, the first enum member, until an importer sets it.
        /// </summary>
        public GlossaryImportResultState importResult;
        /// <summary>
        /// Keys are source terms, so each source can appear only once; the importer reports a
        /// duplicate instead of adding it.
        /// </summary>
        public Dictionary<string, string> glossaryEntries = new Dictionary<string, string>();

        /// <summary>
        /// Messages are looked up once, when the object is constructed. Every enum member has an
        /// entry, so GetErrorMessageByImportResultState finds a message for any defined state,
        /// including Correct.
        /// </summary>
        private Dictionary<GlossaryImportResultState, string> ErrorMessagesByGlossaryImportResultState = new Dictionary<GlossaryImportResultState, string>()
        {
            { GlossaryImportResultState.Correct,                                    LocalizationHelper.Instance.GetResourceString("Correct") }, 
            { GlossaryImportResultState.FileIsToLarge,                              LocalizationHelper.Instance.GetResourceString("FileIsToLarge") },
            { GlossaryImportResultState.InvalidFileFormat,                          LocalizationHelper.Instance.GetResourceString("InvalidFileFormat") },
            { GlossaryImportResultState.InvalidEntrySeparationOrEmptySourceOrTarget,LocalizationHelper.Instance.GetResourceString("InvalidEntrySeparationOrEmptySourceOrTarget") },
            { GlossaryImportResultState.InvalidCharacterInSourceOrTarget,           LocalizationHelper.Instance.GetResourceString("InvalidCharacterInSourceOrTarget") },
            { GlossaryImportResultState.DuplicateInSource,                          LocalizationHelper.Instance.GetResourceString("DuplicateInSource") },
            { GlossaryImportResultState.EmptyGlossary,                              LocalizationHelper.Instance.GetResourceString("EmptyGlossary") }
        };

        public string GetErrorMessageByImportResultState()
        {
            return ErrorMessagesByGlossaryImportResultState[importResult];
        }
    }

}
