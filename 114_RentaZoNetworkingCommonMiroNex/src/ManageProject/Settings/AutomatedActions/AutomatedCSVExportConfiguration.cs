/*
 * Holds the CSV output options for automated exports; the constructor sets them once and they are
 * serialized as a data contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class AutomatedCSVExportConfiguration
    {
        /// <summary>
        /// Stored as an integer code page rather than as an Encoding object, so it serializes as a
        /// plain number.
        /// </summary>
        [DataMember]
        public int EncodingCodePage { get; private set; }

        /// <summary>
        /// Because this is a char, the delimiter is always exactly one character.
        /// </summary>
        [DataMember]
        public char Delimiter { get; private set; }

        [DataMember]
        public bool WriteHeader { get; private set; }

        [DataMember]
        public bool ExportPrefixWildcards { get; private set; }

        [DataMember]
        public List<string> SkippedFieldNames { get; private set; }

        /// <summary>
        /// skippedFieldNames is kept by reference and may be null; no check is made.
        /// </summary>
        public AutomatedCSVExportConfiguration(int encodingCodePage, char delimiter, bool writeHeader, bool exportPrefixWildcards, List<string> skippedFieldNames)
        {
            this.EncodingCodePage = encodingCodePage;
            this.Delimiter = delimiter;
            this.WriteHeader = writeHeader;
            this.ExportPrefixWildcards = exportPrefixWildcards;
            this.SkippedFieldNames = skippedFieldNames;
        }
    }
}
