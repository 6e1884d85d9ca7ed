using RentaZo.Networking.Common.MiroNex.Resources.Shared;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// Contains an export configuration that can be used to export a CSV file using the custom export settings
    /// in the MiroNex.
    /// </summary>
    [DataContract]
    public class TermbaseCsvExportConfig
    {
        /// <summary>
        /// Encoding is sent as an int code matching an entry of
        /// TermbaseExportInfo.SupportedEncodings.
        /// </summary>
        [DataMember]
        public int Encoding { get; private set; }
        [DataMember]
        public char Delimiter { get; private set; }
        /// <summary>
        /// Images can only be referenced in CSV, so this flag decides whether they are exported
        /// beside it.
        /// </summary>
        [DataMember]
        public bool IncludeImages { get; private set; }
        [DataMember]
        public bool WriteHeader { get; private set; }
        [DataMember]
        public bool ExportWildcards { get; private set; }
        /// <summary>
        /// Each field carries its own column header and a Selected flag.
        /// </summary>
        [DataMember]
        public TermbaseExportFieldInfo[] Fields { get; private set; }

        public TermbaseCsvExportConfig(int encoding, char delimiter, bool includeImages, bool writeHeader,
            bool exportWildcards, TermbaseExportFieldInfo[] fields)
        {
            Encoding = encoding;
            Delimiter = delimiter;
            IncludeImages = includeImages;
            WriteHeader = writeHeader;
            ExportWildcards = exportWildcards;
            Fields = fields;
        }
    }

    /// <summary>
    /// Options used to export a termbase to CSV. Fields is an array of field names.
    /// </summary>
    [DataContract]
    public class TermbaseCsvExportOptions
    {
        /// <summary>
        /// Unlike TermbaseCsvExportConfig, this names the termbase and gives Fields as plain names
        /// instead of field info.
        /// </summary>
        [DataMember]
        public Guid TermbaseGuid { get; private set; }
        [DataMember]
        public int Encoding { get; private set; }
        [DataMember]
        public char Delimiter { get; private set; }
        [DataMember]
        public bool IncludeImages { get; private set; }
        [DataMember]
        public bool WriteHeader { get; private set; }
        [DataMember]
        public bool ExportWildcards { get; private set; }
        /// <summary>
        /// The order of names here sets the order of the exported columns.
        /// </summary>
        [DataMember]
        public string[] Fields { get; private set; }

        public TermbaseCsvExportOptions(Guid termbaseGuid, int encoding, char delimiter, bool includeImages,
            bool writeHeader, bool exportWildcards, string[] fields)
        {
            TermbaseGuid = termbaseGuid;
            Encoding = encoding;
            Delimiter = delimiter;
            IncludeImages = includeImages;
            WriteHeader = writeHeader;
            ExportWildcards = exportWildcards;
            Fields = fields;
        }
    }

    /// <summary>
    /// Immutable class holding the fields that can be updated during a custom CSV import.
    /// </summary>
    [DataContract]
    public class TermbaseCsvImportOptions
    {
        /// <summary>
        /// FileId names a CSV file already uploaded through the upload stream.
        /// </summary>
        [DataMember]
        public Guid TermbaseGuid { get; private set; }
        [DataMember]
        public Guid FileId { get; private set; }
        [DataMember]
        public int Encoding { get; private set; }
        [DataMember]
        public char Delimiter { get; private set; }
        /// <summary>
        /// When true, rows whose entry ids match existing entries update those entries.
        /// </summary>
        [DataMember]
        public bool UpdateBasedOnEntryIds { get; private set; }
        /// <summary>
        /// The default user used for entries or field values that don't specify one.
        /// </summary>
        [DataMember]
        public string DefaultUser { get; private set; }
        /// <summary>
        /// The default domain used for entries or field values that don't specify one.
        /// </summary>
        [DataMember]
        public string DefaultDomain { get; private set; }
        /// <summary>
        /// The default subject used for entries or field values that don't specify one.
        /// </summary>
        [DataMember]
        public string DefaultSubject { get; private set; }
        /// <summary>
        /// When true, the first row gives the field names rather than term data.
        /// </summary>
        [DataMember]
        public bool FirstRowContainsFields { get; private set; }
        /// <summary>
        /// The non-delimiter "computer number separator" used in floating point and integer 
        /// values that is continuous with the integer/floating point number, like the thousand
        /// separator. If null, there is no alternative separator used.
        /// </summary>
        [DataMember]
        public char? AlternativeSeparator { get; private set; }
        /// <summary>
        /// The languages found in the CSV file that are not in the termbase, and must get to
        /// the termbase to fully import the file.
        /// </summary>
        [DataMember]
        public string[] MissingLanguages { get; private set; }
        /// <summary>
        /// The field types that are recognized in the message values sent to and from the service.
        /// </summary>
        [DataMember]
        public TermbaseImportFieldType[] Fields { get; private set; }

        /// <summary>
        /// Every argument is stored as given; the missing-language list and field types are not
        /// checked against the file here.
        /// </summary>
        public TermbaseCsvImportOptions(Guid termbaseGuid, Guid fileId, int encoding,
            char delimiter, bool updateBasedOnEntryIds, string defaultUser, string defaultDomain,
            string defaultSubject, bool firstRowContainsFields, char? alternativeSeparator,
            string[] missingLanguages, TermbaseImportFieldType[] fields)
        {
            TermbaseGuid = termbaseGuid;
            FileId = fileId;
            Encoding = encoding;
            Delimiter = delimiter;
            UpdateBasedOnEntryIds = updateBasedOnEntryIds;
            DefaultUser = defaultUser;
            DefaultDomain = defaultDomain;
            DefaultSubject = defaultSubject;
            FirstRowContainsFields = firstRowContainsFields;
            AlternativeSeparator = alternativeSeparator;
            MissingLanguages = missingLanguages;
            Fields = fields;
        }
    }

    /// <summary>
    /// Field info for CSV exports, carrying the field (column), its desired "header name" and if
    /// the column is selected for export.
    /// </summary>
    [DataContract]
    public class TermbaseExportFieldInfo
    {
        /// <summary>
        /// FieldName is the termbase field; ColumnHeader is only what is written in the CSV.
        /// </summary>
        [DataMember]
        public string FieldName { get; private set; }
        /// <summary>
        /// The desired column header name that will show up in the CSV export when a header row is exported, too.
        /// This can be the original value or an arbitrary name the client selects. No constraints are present
        /// on this value by MiroNex.
        /// </summary>
        [DataMember]
        public string ColumnHeader { get; private set; }
        /// <summary>
        /// Only fields with Selected set to true are meant for the export.
        /// </summary>
        [DataMember]
        public bool Selected { get; private set; }

        public TermbaseExportFieldInfo(string fieldName, string columnHeader, bool selected)
        {
            FieldName = fieldName;
            ColumnHeader = columnHeader;
            Selected = selected;
        }
    }

    /// <summary>
    /// Contains the name of the termbase and the encodings supported by the service. This
    /// is given back to the client so that it can fill its export combo boxes.
    /// </summary>
    [DataContract]
    public class TermbaseExportInfo
    {
        /// <summary>
        /// IsPublished tells the client the publishing state of the termbase being exported.
        /// </summary>
        [DataMember]
        public string TermbaseName { get; private set; }
        [DataMember]
        public bool IsPublished { get; private set; }
        /// <summary>
        /// Encodings supported by the server. Encoding.DisplayName may be -1 if that is not supported by the client.
        /// </summary>
        [DataMember]
        public EncodingObject[] SupportedEncodings { get; private set; }
        /// <summary>
        /// The default CSV export settings for the given termbase.
        /// </summary>
        [DataMember]
        public TermbaseCsvExportConfig CsvConfig { get; private set; }
        /// <summary>
        /// The default XLSX export settings for the given termbase.
        /// </summary>
        [DataMember]
        public TermbaseXlsxExportConfig XlsxConfig { get; private set; }

        /// <summary>
        /// Both default configurations are sent so the client can offer CSV and XLSX export.
        /// </summary>
        public TermbaseExportInfo(string termbaseName, bool isPublished, EncodingObject[] supportedEncodings,
            TermbaseCsvExportConfig csvConfig, TermbaseXlsxExportConfig xlsxConfig)
        {
            TermbaseName = termbaseName;
            IsPublished = isPublished;
            SupportedEncodings = supportedEncodings;
            CsvConfig = csvConfig;
            XlsxConfig = xlsxConfig;
        }
    }
}
