using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.Resources.Shared;
using RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories.Enums;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Parameters for exporting several TMs at once, one guid each.
    /// </summary>
    [DataContract]
    public class BulkExportTranslationMemoryParams
    {
        /// <summary>
        /// The array is passed by reference; empty or duplicate guids are not filtered here.
        /// </summary>
        [DataMember]
        public Guid[] Guids { get; private set; }
        public BulkExportTranslationMemoryParams(Guid[] guids)
        {
            Guids = guids;
        }
    }

    /// <summary>
    /// Contains data that is required for CSV imports.
    /// </summary>
    [DataContract]
    public class CsvImportClientData
    {
        /// <summary>
        /// Encodings supported by the server. Encoding.DisplayName may be -1 if that is not supported by the client.
        /// </summary>
        [DataMember]
        public EncodingObject[] SupportedEncodings { get; private set; }
        /// <summary>
        /// The settings the server proposes; the client may send back a changed copy in
        /// ImportFromCsvParams.
        /// </summary>
        [DataMember]
        public CsvImportConfiguration DefaultConfiguration { get; private set; }
        /// <summary>
        /// 2D array of the parsed CSV file.
        /// </summary>
        [DataMember]
        public List<List<string>> Preview { get; private set; }

        /// <summary>
        /// The preview list is stored by reference, and nothing here checks that its rows match the
        /// number of fields.
        /// </summary>
        public CsvImportClientData(EncodingObject[] supportedEncodings, CsvImportConfiguration defaultConfiguration, List<List<string>> preview)
        {
            SupportedEncodings = supportedEncodings;
            DefaultConfiguration = defaultConfiguration;
            Preview = preview;
        }
    }

    [DataContract]
    public class CsvImportConfiguration
    {
        /// <summary>
        /// Encoding is sent as an int code and matches an entry of SupportedEncodings.
        /// </summary>
        [DataMember]
        public int Encoding { get; private set; }
        [DataMember]
        public char Delimiter { get; private set; }
        /// <summary>
        /// When false, the first CSV row is read as data rather than as header names.
        /// </summary>
        [DataMember]
        public bool IsHeaderRow { get; private set; }
        /// <summary>
        /// The default author used if the "OptionalImportSettings.ProcessAuthorLineage ||
        /// OptionalImportSettings.ProcessCreationAndChange" property is set to true in the ImportTmEntryParams object
        /// and this value is null.
        /// </summary>
        [DataMember]
        public string DefaultAuthor { get; private set; }
        /// <summary>
        /// Default domain and subject are carried beside DefaultAuthor for the import.
        /// </summary>
        [DataMember]
        public string DefaultDomain { get; private set; }
        [DataMember]
        public string DefaultSubject { get; private set; }
        /// <summary>
        /// Header names, unless IsHeaderRow is set to false.
        /// </summary>
        [DataMember]
        public ImportTypeInstance[] Fields { get; private set; }

        public CsvImportConfiguration(int encoding, char delimiter, bool isHeaderRow, string defaultAuthor,
            string defaultDomain, string defaultSubject, ImportTypeInstance[] fields)
        {
            Encoding = encoding;
            Delimiter = delimiter;
            IsHeaderRow = isHeaderRow;
            DefaultAuthor = defaultAuthor;
            DefaultDomain = defaultDomain;
            DefaultSubject = defaultSubject;
            Fields = fields;
        }
    }

    /// <summary>
    /// Parameters for deleting a meta-TM
    /// </summary>
    [DataContract]
    public class DeleteTmsParams
    {
        /// <summary>
        /// Several TMs can be deleted in one call; the array is stored as given.
        /// </summary>
        [DataMember]
        public Guid[] TMGuids { get; private set; }
        public DeleteTmsParams(Guid[] tMGuids)
        {
            TMGuids = tMGuids;
        }
    }

    /// <summary>
    /// Parameters for exporting a single TM by its guid.
    /// </summary>
    [DataContract]
    public class ExportTranslationMemoryParams
    {
        /// <summary>
        /// The guid of the tm to be exported
        /// </summary>
        [DataMember]
        public Guid TranslationMemoryGuid { get; private set; }

        public ExportTranslationMemoryParams(Guid translationMemoryGuid)
        {
            TranslationMemoryGuid = translationMemoryGuid;
        }
    }

    [DataContract]
    public class ImportFromCsvParams
    {
        /// <summary>
        /// TMGuid names the target TM; UploadedCsvGuid names a file already sent through the upload
        /// stream.
        /// </summary>
        [DataMember]
        public Guid TMGuid { get; private set; }
        [DataMember]
        public Guid UploadedCsvGuid { get; private set; }
        [DataMember]
        public CsvImportConfiguration ImportConfiguration { get; private set; }

        /// <summary>
        /// The CSV file must be uploaded before this request is made, since only its guid is passed
        /// here.
        /// </summary>
        public ImportFromCsvParams(Guid tmGuid, Guid uploadedCsvGuid, CsvImportConfiguration importConfiguration)
        {
            TMGuid = tmGuid;
            UploadedCsvGuid = uploadedCsvGuid;
            ImportConfiguration = importConfiguration;
        }
    }

    /// <summary>
    /// Parameters for importing a TMX file
    /// </summary>
    [DataContract]
    public class ImportFromTmxParams
    {
        /// <summary>
        /// UploadedTmxGuid names a TMX file already sent through the upload stream.
        /// </summary>
        [DataMember]
        public Guid TMGuid { get; private set; }
        [DataMember]
        public Guid UploadedTmxGuid { get; private set; }
        [DataMember]
        public TmxImportConfiguration ImportConfiguration { get; private set; }

        public ImportFromTmxParams(Guid tmGuid, Guid uploadedTmxGuid, TmxImportConfiguration importConfiguration)
        {
            TMGuid = tmGuid;
            UploadedTmxGuid = uploadedTmxGuid;
            ImportConfiguration = importConfiguration;
        }
    }

    /// <summary>
    /// Pairs a column or field name with the import type it maps to.
    /// </summary>
    [DataContract]
    public class ImportTypeInstance
    {
        [DataMember]
        public string Name { get; private set; }
        [DataMember]
        public ImportType Type { get; private set; }
        public ImportTypeInstance(string name, ImportType type)
        {
            Name = name;
            Type = type;
        }
    }

    /// <summary>
    /// Contains the fields and a few parallel rows, in case of TMX imports. Given back to the client so that it
    /// can apply any extra conversions on the preview rows.
    /// </summary>
    [DataContract]
    public class PreviewAndFields
    {
        /// <summary>
        /// Fields and the inner lists of Rows are parallel: each row value belongs to the field at
        /// the same index.
        /// </summary>
        [DataMember]
        public ImportTypeInstance[] Fields { get; private set; }
        [DataMember]
        public List<List<string>> Rows { get; private set; }
        public PreviewAndFields(ImportTypeInstance[] fields, List<List<string>> rows)
        {
            Fields = fields;
            Rows = rows;
        }
    }

    /// <summary>
    /// Parameters for creating a TM
    /// </summary>
    [DataContract]
    public class TMCreateParams
    {
        /// <summary>
        /// Name of the new meta-TM
        /// </summary>
        [DataMember]
        public string Name { get; private set; }
        /// <summary>
        /// Author information
        /// </summary>
        [DataMember]
        public string AuthorInfo { get; private set; }
        /// <summary>
        /// The language code of the source language
        /// </summary>
        [DataMember]
        public string SourceLangCode { get; private set; }
        /// <summary>
        /// The language code of the target language
        /// </summary>
        [DataMember]
        public string TargetLangCode { get; private set; }
        /// <summary>
        /// These settings mirror the same-named members of TranslationMemoryDetails.
        /// </summary>
        [DataMember]
        public bool StoreDocumentName { get; private set; }
        [DataMember]
        public bool StoreFullPath { get; private set; }
        [DataMember]
        public TMContextType ContextType { get; private set; }
        [DataMember]
        public bool AllowMultipleTranslations { get; private set; }
        [DataMember]
        public bool AllowReverseLookup { get; private set; }
        [DataMember]
        public TMOptimizationPreference OptimizationPreference { get; private set; }
        /// <summary>
        /// The Project ID for the meta-TM
        /// </summary>
        [DataMember]
        public string Project { get; private set; }
        /// <summary>
        /// The Client ID for the meta-TM
        /// </summary>
        [DataMember]
        public string Client { get; private set; }
        /// <summary>
        /// The Domain dimension for the meta-TM
        /// </summary>
        [DataMember]
        public string Domain { get; private set; }
        /// <summary>
        /// The Subject dimension for the meta-TM
        /// </summary>
        [DataMember]
        public string Subject { get; private set; }
        /// <summary>
        /// The description of the meta-TM
        /// </summary>
        [DataMember]
        public string Description { get; private set; }
        /// <summary>
        /// If not Guid.empty, then tm with the given Guid will be used to create a new one by simple cloning
        /// </summary>
        [DataMember]
        [OptionalField]
        public readonly Guid TmGuidToClone;

        /// <summary>
        /// Pass Guid.Empty as tmGuidToClone to create a new TM instead of cloning one.
        /// </summary>
        public TMCreateParams(string name, string authorInfo, string sourceLangCode, string targetLangCode,
            bool storeDocumentName, bool storeFullPath, TMContextType contextType, bool allowMultipleTranslations,
            bool allowReverseLookup, TMOptimizationPreference optimizationPreference,
            string project, string client, string domain, string subject, string description, Guid tmGuidToClone)
        {
            Name = name;
            AuthorInfo = authorInfo;
            SourceLangCode = sourceLangCode;
            TargetLangCode = targetLangCode;
            StoreDocumentName = storeDocumentName;
            StoreFullPath = storeFullPath;
            ContextType = contextType;
            AllowMultipleTranslations = allowMultipleTranslations;
            AllowReverseLookup = allowReverseLookup;
            OptimizationPreference = optimizationPreference;
            Project = project;
            Client = client;
            Domain = domain;
            Subject = subject;
            Description = description;
            // Set in the constructor because a readonly field cannot be assigned later;
            // OptionalField lets older payloads without it deserialize, leaving Guid.Empty.
            TmGuidToClone = tmGuidToClone;
        }
    }

    /// <summary>
    /// Response to the TMXImport operation
    /// </summary>
    [DataContract, Serializable]
    public class TMImportResponse
    {
        /// <summary>
        /// The number of entries successfully imported into the TM
        /// </summary>
        [DataMember]
        public int ImportedEntries { get; private set; }

        /// <summary>
        /// The count is stored as given, without a range check.
        /// </summary>
        public TMImportResponse(int entries)
        {
            ImportedEntries = entries;
        }
    }

    /// <summary>
    /// Parameters for updating a meta-TM's meta properties
    /// </summary>
    [DataContract]
    public class TMUpdateMetaParams
    {
        /// <summary>
        /// The Project ID for the meta-TM
        /// </summary>
        [DataMember]
        public string Project { get; private set; }
        /// <summary>
        /// The Client ID for the meta-TM
        /// </summary>
        [DataMember]
        public string Client { get; private set; }
        /// <summary>
        /// The Domain dimension for the meta-TM
        /// </summary>
        [DataMember]
        public string Domain { get; private set; }
        /// <summary>
        /// The Subject dimension for the meta-TM
        /// </summary>
        [DataMember]
        public string Subject { get; private set; }
        /// <summary>
        /// The description of the meta-TM
        /// </summary>
        [DataMember]
        public string Description { get; private set; }

        /// <summary>
        /// All five values are replaced together; there is no way here to leave one unchanged.
        /// </summary>
        public TMUpdateMetaParams(string project, string client, string domain, string subject, string description)
        {
            Project = project;
            Client = client;
            Domain = domain;
            Subject = subject;
            Description = description;
        }
    }

    /// <summary>
    /// Parameters for updating a meta-TM
    /// </summary>
    [DataContract]
    public class TMUpdatePropertiesParams
    {
        /// <summary>
        /// The name of the TM
        /// </summary>
        [DataMember]
        public string Name { get; private set; }
        /// <summary>
        /// Only the name and the two storage flags can change through this type.
        /// </summary>
        [DataMember]
        public bool StoreDocumentName { get; private set; }
        [DataMember]
        public bool StoreFullPath { get; private set; }

        public TMUpdatePropertiesParams(string name, bool storeDocumentName, bool storeFullPath)
        {
            Name = name;
            StoreDocumentName = storeDocumentName;
            StoreFullPath = storeFullPath;
        }
    }

    /// <summary>
    /// Parameters for updating the settings of a TM
    /// </summary>
    [DataContract]
    public class TMUpdateSettingsParams
    {
        /// <summary>
        /// Determines whether the TM is read-only or not
        /// </summary>
        [DataMember]
        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// Changes the read-only flag and the optimization preference together.
        /// </summary>
        [DataMember]
        public TMOptimizationPreference OptimizationPreference { get; private set; }

        public TMUpdateSettingsParams(bool isReadOnly, TMOptimizationPreference optimizationPreference)
        {
            IsReadOnly = isReadOnly;
            OptimizationPreference = optimizationPreference;
        }
    }

    /// <summary>
    /// Provides information used during the TMX client import procedure.
    /// </summary>
    [DataContract]
    public class TmxImportClientData
    {
        /// <summary>
        /// Values read from the TMX file, sent to the client before import with a default
        /// configuration.
        /// </summary>
        [DataMember]
        public string Name { get; private set; }
        [DataMember]
        public string SourceLangCode { get; private set; }
        [DataMember]
        public string TargetLangCode { get; private set; }
        [DataMember]
        public string CreationTool { get; private set; }
        [DataMember]
        public TmxImportConfiguration DefaultConfiguration { get; private set; }

        public TmxImportClientData(string name, string sourceLangCode, string targetLangCode, string creationTool,
            TmxImportConfiguration defaultConfiguration)
        {
            Name = name;
            SourceLangCode = sourceLangCode;
            TargetLangCode = targetLangCode;
            CreationTool = creationTool;
            DefaultConfiguration = defaultConfiguration;
        }
    }

    /// <summary>
    /// Immutable class holding the client-side configuration of the custom TMX import.
    /// </summary>
    [DataContract]
    public class TmxImportConfiguration
    {
        /// <summary>
        /// The source language codes coming from the TM. Order is important: the first item will belong
        /// to the first tag, etc.
        /// </summary>
        [DataMember]
        public string[] SourceLangCodes { get; private set; }
        /// <summary>
        /// The target language codes coming from the TM. Order is important: the first item will belong
        /// to the first tag, etc.
        /// </summary>
        [DataMember]
        public string[] TargetLangCodes { get; private set; }
        /// <summary>
        /// Flags that switch optional handling during the TMX import.
        /// </summary>
        [DataMember]
        public bool ProcessTradosTmx { get; private set; }
        [DataMember]
        public bool ImportRentaZoFormatting { get; private set; }
        [DataMember]
        public bool ImportUtAsTag { get; private set; }
        [DataMember]
        public bool CustomTags { get; private set; }

        /// <summary>
        /// The language-code arrays are kept by reference and in order, since their order is
        /// matched to tags.
        /// </summary>
        public TmxImportConfiguration(string[] sourceLangCodes, string[] targetLangCodes, bool processTradosTmx,
            bool importRentaZoFormatting, bool importUtAsTag, bool customTags)
        {
            SourceLangCodes = sourceLangCodes;
            TargetLangCodes = targetLangCodes;
            ProcessTradosTmx = processTradosTmx;
            ImportRentaZoFormatting = importRentaZoFormatting;
            ImportUtAsTag = importUtAsTag;
            CustomTags = customTags;
        }
    }

    /// <summary>
    /// This class has no members and is not marked as a data contract.
    /// </summary>
    public class TmxImportSettings
    {
    }

    /// <summary>
    /// Detailed info about a TM.
    /// </summary>
    [DataContract]
    public class TranslationMemoryDetails
    {
        /// <summary>
        /// The GUID of the meta-TM
        /// </summary>
        [DataMember]
        public Guid Guid { get; private set; }
        /// <summary>
        /// The name of the TM. It must not be null.
        /// </summary>
        [DataMember]
        public string Name { get; private set; }
        /// <summary>
        /// Author information. It must not be null.
        /// </summary>
        [DataMember]
        public string AuthorInfo { get; private set; }
        /// <summary>
        /// The language code of the source language. Must not be null.
        /// </summary>
        [DataMember]
        public string SourceLangCode { get; private set; }
        /// <summary>
        /// The language code of the target language. Must not be null.
        /// </summary>
        [DataMember]
        public string TargetLangCode { get; private set; }
        /// <summary>
        /// The same flags as TMCreateParams, plus the read-only and publishing state.
        /// </summary>
        [DataMember]
        public bool StoreDocumentName { get; private set; }
        [DataMember]
        public bool StoreFullPath { get; private set; }
        [DataMember]
        public TMContextType ContextType { get; private set; }
        [DataMember]
        public bool AllowMultipleTranslations { get; private set; }
        [DataMember]
        public bool AllowReverseLookup { get; private set; }
        /// <summary>
        /// Determines whether the TM is read-only or not
        /// </summary>
        [DataMember]
        public bool IsReadOnly { get; private set; }
        [DataMember]
        public TMOptimizationPreference OptimizationPreference { get; private set; }
        /// <summary>
        /// The Project ID for the meta-TM. Must not be null.
        /// </summary>
        [DataMember]
        public string Project { get; private set; }
        /// <summary>
        /// The Client ID for the meta-TM. Must not be null.
        /// </summary>
        [DataMember]
        public string Client { get; private set; }
        /// <summary>
        /// The Domain dimension for the meta-TM. Must not be null.
        /// </summary>
        [DataMember]
        public string Domain { get; private set; }
        /// <summary>
        /// The Subject dimension for the meta-TM. Must not be null.
        /// </summary>
        [DataMember]
        public string Subject { get; private set; }
        /// <summary>
        /// The description of the meta-TM. Must not be null.
        /// </summary>
        [DataMember]
        public string Description { get; private set; }
        /// <summary>
        /// Publishing state and server-project use let clients tell which TMs they may change or
        /// delete.
        /// </summary>
        [DataMember]
        public bool IsNotPublished { get; private set; }
        [DataMember]
        public bool UsedInServerProject { get; private set; }
        /// <summary>
        /// Gives clients an information about what the current user can do with queried TMs
        /// </summary>
        [DataMember]
        public TMPermission Permission { get; private set; }

        /// <summary>
        /// All twenty values are stored as given; the non-null rules in the member comments are not
        /// checked here.
        /// </summary>
        public TranslationMemoryDetails(Guid guid, string name, string authorInfo, string sourceLangCode, string targetLangCode,
            bool storeDocumentName, bool storeFullPath, TMContextType contextType, bool allowMultipleTranslations,
            bool allowReverseLookup, bool isReadOnly, TMOptimizationPreference optimizationPreference,
            string project, string client, string domain, string subject, string description, bool isNotPublished,
            bool usedInServerProject, TMPermission perm)
        {
            Guid = guid;
            Name = name;
            AuthorInfo = authorInfo;
            SourceLangCode = sourceLangCode;
            TargetLangCode = targetLangCode;
            StoreDocumentName = storeDocumentName;
            StoreFullPath = storeFullPath;
            ContextType = contextType;
            AllowMultipleTranslations = allowMultipleTranslations;
            AllowReverseLookup = allowReverseLookup;
            IsReadOnly = isReadOnly;
            OptimizationPreference = optimizationPreference;
            Project = project;
            Client = client;
            Domain = domain;
            Subject = subject;
            Description = description;
            IsNotPublished = isNotPublished;
            UsedInServerProject = usedInServerProject;
            Permission = perm;
        }
    }

    /// <summary>
    /// TM header.
    /// </summary>
    [DataContract]
    public class TranslationMemoryHeader
    {
        /// <summary>
        /// The GUID of the meta-TM
        /// </summary>
        [DataMember]
        public Guid Guid { get; private set; }
        /// <summary>
        /// The name of the meta-TM. This will never be null.
        /// </summary>
        [DataMember]
        public string Name { get; private set; }
        /// <summary>
        /// The language combination of the TM. There are no restrictions on the contents of this value.
        /// </summary>
        [DataMember]
        public LanguagePair LanguagePair { get; private set; }
        /// <summary>
        /// The Project ID for the meta-TM. This will never be null.
        /// </summary>
        [DataMember]
        public string ProjectID { get; private set; }
        /// <summary>
        /// The Client ID for the meta-TM. This will never be null.
        /// </summary>
        [DataMember]
        public string ClientID { get; private set; }
        /// <summary>
        /// The Domain dimension for the meta-TM. This will never be null.
        /// </summary>
        [DataMember]
        public string Domain { get; private set; }
        /// <summary>
        /// The Subject dimension for the meta-TM. This will never be null.
        /// </summary>
        [DataMember]
        public string Subject { get; private set; }
        /// <summary>
        /// Determines whether the TM is read-only or not
        /// </summary>
        [DataMember]
        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// The header carries a subset of TranslationMemoryDetails, without author, description or
        /// storage flags.
        /// </summary>
        [DataMember]
        public bool IsNotPublished { get; private set; }
        [DataMember]
        public TMContextType ContextType { get; private set; }
        [DataMember]
        public bool AllowMultipleTranslations { get; private set; }
        [DataMember]
        public bool UsedInServerProject { get; private set; }
        /// <summary>
        /// Gives clients an information about what the current user can do with queried TMs
        /// </summary>
        [DataMember]
        public TMPermission Permission { get; private set; }

        /// <summary>
        /// The project and client arguments are stored in ProjectID and ClientID.
        /// </summary>
        public TranslationMemoryHeader(Guid guid, string name, LanguagePair languagePair,
            string project, string client, string domain, string subject, bool isReadOnly, bool isNotPublished,
            TMContextType contextType, bool allowMultipleTranslations, bool usedInServerProject, TMPermission perm)
        {
            Guid = guid;
            Name = name;
            LanguagePair = languagePair;
            ProjectID = project;
            ClientID = client;
            Domain = domain;
            Subject = subject;
            IsReadOnly = isReadOnly;
            IsNotPublished = isNotPublished;
            ContextType = contextType;
            AllowMultipleTranslations = allowMultipleTranslations;
            UsedInServerProject = usedInServerProject;
            Permission = perm;
        }
    }
}
