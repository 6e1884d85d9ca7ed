/*
 * Holds the options for an automated CSV export: a code page number, one delimiter character,
 * header and prefix-wildcard flags, and a list of field names to skip.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class AutomatedCSVExportConfiguration
    {
        /// <summary>
        /// Kept as a raw int; the constructor does not check that it names a valid code page.
        /// </summary>
        [DataMember] public readonly int EncodingCodePage;
        [DataMember] public readonly char Delimiter;
        [DataMember] public readonly bool WriteHeader;
        [DataMember] public readonly bool ExportPrefixWildcards;
        /// <summary>
        /// Stored as the caller's list reference, so later changes to that list show through, and a
        /// null list stays null.
        /// </summary>
        [DataMember] public readonly List<string> SkippedFieldNames;

        public AutomatedCSVExportConfiguration(
            int encodingCodePage, char delimiter, bool writeHeader, 
            bool exportPrefixWildcards, List<string> skippedFieldNames)
        {
            EncodingCodePage = encodingCodePage;
            Delimiter = delimiter;
            WriteHeader = writeHeader;
            ExportPrefixWildcards = exportPrefixWildcards;
            SkippedFieldNames = skippedFieldNames;
        }
    }
}
