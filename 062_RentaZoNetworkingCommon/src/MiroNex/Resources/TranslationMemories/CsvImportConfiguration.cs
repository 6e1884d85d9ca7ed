using System;
using System.Text;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Maps one input column to an import type. Name is the column's label.
    /// </summary>
    [DataContract]
    public class ImportTypeInstance
    {
        /// <summary>
        /// The column name, for example from the header row.
        /// </summary>
        [DataMember]
        public readonly String Name;
        [DataMember]
        public readonly ImportType Type;

        /// <summary>
        /// The order of instances in Fields matches the column order.
        /// </summary>
        public ImportTypeInstance(String name, ImportType type)
        {
            Name = name;
            Type = type;
        }
    }

    /// <summary>
    /// Configuration for importing a CSV/text file to a target TM.
    /// </summary>
    [DataContract]
    public class CsvImportConfiguration
    {
        /// <summary>
        /// Encoding.
        /// </summary>
        [DataMember]
        public readonly Int32 Encoding;
        /// <summary>
        /// Delimiter.
        /// </summary>
        [DataMember]
        public readonly Char Delimiter;
        /// <summary>
        /// Is the first row a header?
        /// </summary>
        [DataMember]
        public readonly bool IsHeaderRow;
        /// <summary>
        /// Default author (if no author values are found in CSV, this will be asigned).
        /// </summary>
        [DataMember]
        public readonly String DefaultAuthor;
        /// <summary>
        /// Default domain (if no domain values are found in CSV, this will be asigned).
        /// </summary>
        [DataMember]
        public readonly String DefaultDomain;
        /// <summary>
        /// Default subject (if no subject values are found in CSV, this will be asigned).
        /// </summary>
        [DataMember]
        public readonly String DefaultSubject;
        /// <summary>
        /// Inputs to column mapping.
        /// </summary>
        [DataMember]
        public readonly ImportTypeInstance[] Fields;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="encoding">Encoding.</param>
        /// <param name="delimiter">Delimieter character.</param>
        /// <param name="isHeaderRow">Is the first row a header?</param>
        /// <param name="defaultAuthor">Default author.</param>
        /// <param name="defaultDomain">Default domain.</param>
        /// <param name="defaultSubject">Default subject.</param>
        public CsvImportConfiguration(Int32 encoding, Char delimiter, bool isHeaderRow, String defaultAuthor, String defaultDomain, String defaultSubject, ImportTypeInstance[] fields)
        {
            // Encoding is sent as an integer code, not as an Encoding object. It should match one
            // of the SupportedEncodings.
            Encoding = encoding;
            Delimiter = delimiter;
            IsHeaderRow = isHeaderRow;
            DefaultAuthor = defaultAuthor;
            DefaultDomain = defaultDomain;
            DefaultSubject = defaultSubject;
            // Fields is stored by reference. Null is not rejected.
            Fields = fields;
        }
    }
}
