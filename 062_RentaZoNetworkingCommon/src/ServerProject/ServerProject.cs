using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Muse.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

using RentaZo.Common;
using RentaZo.Addins.Common;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.Licensing.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.MTInterfaces;
using RentaZo.Security.Server;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using System.IO;
using RentaZo.Networking.Common.ServerProject.Models;
using RentaZo.Networking.Common.ServerProject.Converters;
using RentaZo.Common.Model;
using RentaZo.Languages;
using RentaZo.Termbase.Common;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Common.WCFCommunication;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Networking.Common.ServerProject
{
    // **********************************************************************************************
    #region Document download, DownloadDocumentsRequest

    [Serializable]
    public class DownloadDocumentsRequest
    {
        public Guid[] DocumentGuids;
        public bool IncludeSkeletons;
        public bool IncludePreview;
        public bool IncludeVersionStore;
        public bool DownloadReasonIsExport;

        [field: OptionalField]
        public bool GetReducedSkeletonsForExport;

        [field: OptionalField]
        public MinorVersionCreateParams CreateMinorVersionDetails;

        [field: OptionalField]
        public bool IncludeWeightedCountAnalysisReport;

        [field: OptionalField]
        public bool IncludeAnalysisAndPTAReportsForQuoting;
    }

    /// <summary>Represents a request to get documents for checkout.</summary>
    [Serializable]
    public class GetDocumentsForCheckoutRequest
    {
        public Guid[] DocumentGuids;

        [field: OptionalField]
        public bool IncludeAnalysisAndPTAReportsForQuoting;

        public bool IncludeWeightedCountAnalysisReport = true;
    }

    /// <summary>Represents the result of a <see cref="GetDocumentsForCheckoutRequest"/> call.</summary>
    [Serializable]
    public class GetDocumentsForCheckoutResult
    {
        public Guid ServerJobId;
        public bool PackageContainsSkeletons;
    }

    /// <summary>Represents a request to get the document skeletons for export.</summary>
    [Serializable]
    public class GetDocumentSkeletonsForExportRequest
    {
        public Guid[] DocumentGuids;
    }

    #endregion
    // **********************************************************************************************
    #region Get email history

    /// <summary>Represents the request for getting all email history messages that contains for example the
    /// previously sent "Document is checked in" email messages.</summary>
    [Serializable]
    public class GetEmailHistoryRequest
    {
        /// <summary>If false, result 'EmailHistory' has to be always downloaded back from the server.
        /// If true, rentaZo tries to return the email history in memory.</summary>
        public readonly bool SupportInMemoryResult;

        public GetEmailHistoryRequest(bool supportInMemoryResult)
        {
            this.SupportInMemoryResult = supportInMemoryResult;
        }
    }

    /// <summary>Represents the result of the <see cref="GetEmailHistoryRequest"/> call.</summary>
    public class GetEmailHistoryResult : ICompactSerializable
    {
        /// <summary>Returned if 'SupportInMemoryResult' is true, the request needs the email history to be saved
        /// in a file and then downloaded from the server, and we succeeded in saving it into a file in time.
        /// Might be null.</summary>
        public readonly Guid ServerFileId = Guid.Empty;

        /// <summary>Exists if we can return the result in memory. You can't return both <see cref="ServerFileId"/> and 
        /// <see cref="History"/>.</summary>
        public readonly EmailHistoryTransportContainer History;

        /// <summary>This exists if there is no 'History' and you have to download the data from the file identified 
        /// by 'ServerFileId'.</summary>
        public bool HasToDownloadFromServer => ServerFileId != Guid.Empty;

        public GetEmailHistoryResult(Guid serverFileId)
        {
            if (serverFileId == Guid.Empty) throw new ArgumentOutOfRangeException();
            this.ServerFileId = serverFileId;
            this.History = null;
        }
        public GetEmailHistoryResult(EmailHistoryTransportContainer history)
        {
            if (history == null) throw new ArgumentNullException();

            this.History = history;
            this.ServerFileId = Guid.Empty;
        }

        #region ICompactSerializable Members
        public void CompactSave(ByteBuffer buf)
        {
            var compactSerializationHelper = new CompactSerializationHelper(buf, false, false);

            if (ServerFileId != Guid.Empty) compactSerializationHelper.SetFlag(0x01);
            if (History != null) compactSerializationHelper.SetFlag(0x02);
            compactSerializationHelper.SaveFlags();

            if (ServerFileId != Guid.Empty) buf.WriteGUID(ServerFileId);
            if (History != null) History.CompactSave(buf);
        }
        public GetEmailHistoryResult(ByteBuffer buf)
        {
            var ch = new CompactSerializationHelper(buf);

            if (ch.IsFlagSet(1))
                ServerFileId = buf.ReadGUID();
            else
                ServerFileId = Guid.Empty;

            if (ch.IsFlagSet(2))
                History = new EmailHistoryTransportContainer(buf);
            else
                History = null;

            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
        #endregion
    }

    /// <summary>Protects the compact binary serialization for HashTable.</summary>
    public class EmailHistoryTransportContainer : ICompactSerializable
    {
        public readonly EMailHistoryInfo[] EmailHistory;

        public EmailHistoryTransportContainer(IEnumerable<EMailHistoryInfo> history)
        {
            if (history == null) throw new ArgumentNullException();
            this.EmailHistory = history.ToArray();
        }

        #region ICompactSerializable members
        public void CompactSave(ByteBuffer buf)
        {
            new CompactSerializationHelper(buf, false, false).SaveFlags();

            buf.WriteCompactNumber(EmailHistory.Length);
            foreach (var item in EmailHistory)
            {
                item.CompactSave(buf);
            }
        }

        /// <param name="countIsKnownCallback">This callback is called when the number of items to be loaded
        /// is determined by reading it from the buffer but BEFORE the first item (if any) is loaded. When we
        /// deserialize a large collection with lots of lookups, this might result in a long call, and the GUI
        /// might want to keep the UI responsive by giving the feedback of the total number of items known.</param>
        /// <param name="itemLoadedCallback">Called after the deserialization of every single job, so the GUI
        /// might track the progress of a longer load process.</param>
        public EmailHistoryTransportContainer(ByteBuffer buf, Action<int> countIsKnownCallback = null, Action itemLoadedCallback = null)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf);

            var numberOfItems = buf.ReadCompactNumber();
            countIsKnownCallback?.Invoke(numberOfItems);

            EmailHistory = new EMailHistoryInfo[numberOfItems];
            for (var i = 0; i < numberOfItems; ++i)
            {
                EmailHistory[i] = new EMailHistoryInfo(buf);
                itemLoadedCallback?.Invoke();
            }

            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
        #endregion
    }

    #endregion
    // **********************************************************************************************
    #region Get archived email history from server

    /// <summary>This request is sent by the client to the server to get all archived email history section.</summary>
    [Serializable]
    public class GetArchivedEmailHistoryRequest
    {
        /// <summary>If false, result 'EmailHistory' has to be always downloaded back from the server.
        /// If true, rentaZo tries to return the email history in memory.</summary>
        public readonly bool SupportInMemoryResult;

        public GetArchivedEmailHistoryRequest(bool supportInMemoryResult)
        {
            this.SupportInMemoryResult = supportInMemoryResult;
        }
    }

    /// <summary>Result of the GetArchivedEmailHistoryRequest Service call.</summary>
    public class GetArchivedEmailHistoryResult : ICompactSerializable
    {
        /// <summary>Returned if 'SupportInMemoryResult' is true, the request needs the email history to be saved
        /// in a file and then downloaded from the server, and we succeeded in saving it into a file in time.
        /// Might be null.</summary>
        public Guid ServerFileId { get; set; } = Guid.Empty;

        /// <summary>Exists if we can return the result in memory. You can't return both <see cref="ServerFileId"/> and 
        /// <see cref="ArchivedHistory"/>.</summary>
        public ArchivedEmailHistoryTransportContainer ArchivedHistory { get; set; }

        /// <summary>This exists if there is no 'ArchivedHistory' and you have to download the data from the file identified 
        /// by 'ServerFileId'.</summary>
        public bool HasToDownloadFromServer => ServerFileId != Guid.Empty;

        /// <param name="serverFileId">Sent if it is possible that the result is huge, and the server can't provide it without
        /// timing out. We need the server to save its answer into a file, and tell its Guid to the client, so the client can
        /// open the file in a second (non-timeout) request.</param>
        public GetArchivedEmailHistoryResult(Guid serverFileId)
        {
            if (serverFileId == Guid.Empty) throw new ArgumentOutOfRangeException();
            ServerFileId = serverFileId;
            ArchivedHistory = null;
        }
        public GetArchivedEmailHistoryResult(ArchivedEmailHistoryTransportContainer container)
        {
            ArchivedHistory = container ?? throw new ArgumentNullException();
            ServerFileId = Guid.Empty;
        }

        #region ICompactSerializable members
        public void CompactSave(ByteBuffer buf)
        {
            var compactSerializationHelper = new CompactSerializationHelper(buf, false, false);

            if (ServerFileId != Guid.Empty) compactSerializationHelper.SetFlag(0x01);
            if (ArchivedHistory != null) compactSerializationHelper.SetFlag(0x02);
            compactSerializationHelper.SaveFlags();

            if (ServerFileId != Guid.Empty) buf.WriteGUID(ServerFileId);
            if (ArchivedHistory != null) ArchivedHistory.CompactSave(buf);
        }
        public GetArchivedEmailHistoryResult(ByteBuffer buf)
        {
            var ch = new CompactSerializationHelper(buf);

            ServerFileId = ch.IsFlagSet(1) ? buf.ReadGUID() : Guid.Empty;
            ArchivedHistory = ch.IsFlagSet(2) ? new ArchivedEmailHistoryTransportContainer(buf, null, null) : null;
            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
        #endregion
    }
    #endregion
    // **********************************************************************************************
    #region Filtered document history

    /// <summary>Represents a "get the filtered document history" request.</summary>
    [Serializable]
    public class GetFilteredDocumentHistoryRequest
    {
        /// <summary>Describes the filter for the document histroy sections.</summary>
        public readonly DocumentHistoryItemFilter Filter;

        /// <summary>True if the client prefers that the result is returned within the response message.
        /// rentaZo should consider this as a recommendation, and can fall back to return the content as
        /// a file.</summary>
        public readonly bool SupportInMemoryResult;

        public GetFilteredDocumentHistoryRequest(DocumentHistoryItemFilter filter, bool supportInMemoryResult)
        {
            this.Filter = filter; ;
            this.SupportInMemoryResult = supportInMemoryResult;
        }
    }

    /// <summary>Represents the result of an "get the filtered document history result".
    /// Has to be serializable for the file option to work.
    /// Has to be compact serializable for WM_COPYDATA marshalling.</summary>
    public class GetFilteredDocumentHistoryResult : ICompactSerializable
    {
        /// <summary>Returned if 'SupportInMemoryResult' is true, the request needs the document history to be saved
        /// in a file and then downloaded from the server, and we succeeded in saving it into a file in time.
        /// Might be null.</summary>
        public readonly Guid ServerFileId = Guid.Empty;

        /// <summary>Exists if we can return the result in memory. You can't return both <see cref="ServerFileId"/> and 
        /// <see cref="History"/>.</summary>
        public readonly DocumentHistoryTransportContainer History;

        /// <summary>This exists if there is no 'History' and you have to download the data from the file identified 
        /// by 'ServerFileId'.</summary>
        public bool HasToDownloadFromServer => ServerFileId != Guid.Empty;

        public GetFilteredDocumentHistoryResult(Guid serverFileId)
        {
            if (serverFileId == Guid.Empty) throw new ArgumentOutOfRangeException();
            this.ServerFileId = serverFileId;
            this.History = null;
        }
        public GetFilteredDocumentHistoryResult(DocumentHistoryTransportContainer history)
        {
            if (history == null) throw new ArgumentNullException();

            this.History = history;
            this.ServerFileId = Guid.Empty;
        }

        #region ICompactSerializable Members
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf, false, false);

            if (ServerFileId != Guid.Empty) ch.SetFlag(0x01);
            if (History != null) ch.SetFlag(0x02);
            ch.SaveFlags();

            if (ServerFileId != Guid.Empty) buf.WriteGUID(ServerFileId);
            if (History != null) History.CompactSave(buf);
        }
        public GetFilteredDocumentHistoryResult(ByteBuffer buf)
        {
            var ch = new CompactSerializationHelper(buf);

            if (ch.IsFlagSet(1))
                ServerFileId = buf.ReadGUID();
            else
                ServerFileId = Guid.Empty;

            if (ch.IsFlagSet(2))
                History = new DocumentHistoryTransportContainer(buf);
            else
                History = null;

            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
        #endregion
    }

    #endregion
    // **********************************************************************************************
    #region Get last analysis report

    /// <summary>A representation of a GetLatestAnalysisReport request</summary>
    [Serializable]
    public class GetLatestAnalysisReportRequest
    {
        public readonly Guid ProjedtGuid;
        public readonly Guid DocumentGuid;

        public GetLatestAnalysisReportRequest(Guid projedtGuid, Guid documentGuid)
        {
            this.ProjedtGuid = projedtGuid;
            this.DocumentGuid = documentGuid;
        }

    }
    #endregion
    // **********************************************************************************************
    #region Document export
    /// <summary>Thrown when there is a problem with a VeriFile AutoPick config.</summary>
    [Serializable]
    public class AutoPickConfigException : Exception
    {
        public AutoPickConfigException() : base() { }
        protected AutoPickConfigException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }

    /// <summary>Represents a request to export a report of a document.</summary>
    [Serializable]
    public class ExportDocumentReportRequest
    {
        public readonly Guid DocumentGuid;
        public readonly Guid ReportGuid;

        public ExportDocumentReportRequest(Guid documentGuid, Guid reportGuid)
        {
            DocumentGuid = documentGuid;
            ReportGuid = reportGuid;
        }
    }

    /// <summary>Describes the options for the server-side document export.</summary>
    [Serializable]
    public class DocumentExportOptions
    {
        /// <summary>Options for exporting unfinished documents that have remaining segments to be translated.</summary>
        public readonly UnfinishedDocumentExportOptions UnfinishedDocumentExportOptions;

        /// <summary>Options for exporting XML Leverage documents, not null.</summary>
        public readonly XmlLeverageExportOptions XmlLeverageExportOptions;

        /// <summary>True if embedded TUs should be translated together with their parent.</summary>
        public readonly bool IncludeTranslatedEmbeddedObjects;

        /// <summary>The main constructor that populates all data.</summary>
        public DocumentExportOptions(UnfinishedDocumentExportOptions unfinishedDocumentExportOptions, XmlLeverageExportOptions xmlLeverageExportOptions, bool includeTranslatedEmbeddedObjects)
        {
            UnfinishedDocumentExportOptions = unfinishedDocumentExportOptions;
            XmlLeverageExportOptions = xmlLeverageExportOptions;
            IncludeTranslatedEmbeddedObjects = includeTranslatedEmbeddedObjects;
        }
    }

    /// <summary>Represents the "unfinished" document export options.</summary>
    [Serializable]
    public class UnfinishedDocumentExportOptions
    {
        /// <summary>True to copy the source content to empty targets (message 38442)</summary>
        public readonly bool CopySourceToEmptyTarget;

        /// <summary>True to fix XLIFF segments by adding tags to targets if they're missing there (message 38441)</summary>
        public readonly bool FixFaultyTargetsByAddingMissingTags;

        /// <summary>True to revert faulty segments by copying the source to the target (message 38440)</summary>
        public readonly bool RevertFaultyTargetsToSource;

        /// <summary>The main constructor that populates all data.</summary>
        public UnfinishedDocumentExportOptions(bool copySourceToEmptyTarget, bool fixFaultyTargetsByAddingMissingTags, bool revertFaultyTargetsToSource)
        {
            CopySourceToEmptyTarget = copySourceToEmptyTarget;
            FixFaultyTargetsByAddingMissingTags = fixFaultyTargetsByAddingMissingTags;
            RevertFaultyTargetsToSource = revertFaultyTargetsToSource;
        }
    }

    /// <summary>Represents the extra export options that we have for XML Leverage documents.</summary>
    [Serializable]
    public class XmlLeverageExportOptions
    {
        /// <summary>True for XML Leverage: the option to export the source text, not the translation.</summary>
        public readonly bool ExportSourceText;

        /// <summary>True for XML Leverage: should we remove the existing PIs?</summary>
        public readonly bool RemoveExistingPIs;

        /// <summary>The main constructor that populates all data.</summary>
        public XmlLeverageExportOptions(bool exportSourceText, bool removeExistingPIs)
        {
            ExportSourceText = exportSourceText;
            RemoveExistingPIs = removeExistingPIs;
        }
    }

    /// <summary>Holds the result for a server-side document export job.</summary>
    [Serializable]
    [JobResultType]
    public class DocumentExportResults
    {
        /// <summary>Holds the file ID of the zip file provided by the server (after download) to hold to all written exports.
        /// Empty if there is no successful export.</summary>
        public Guid DownloadFileId;

        /// <summary>Position-to-position a corresponding export result for every file.</summary>
        public ServerDocumentExportResult[] ExportResults;

        /// <summary>True if there is at least one export that was a success.</summary>
        public bool HasAnySuccess => DownloadFileId != Guid.Empty;
    }

    /// <summary>Represents an export results for one single document.</summary>
    [Serializable]
    public class ServerDocumentExportResult
    {
        /// <summary>GUID of the document that was exported. Null if that's not the case.</summary>
        public Guid DocumentGuid;

        /// <summary>True if the export was successful.</summary>
        public bool Success;

        /// <summary>If Success is false, might hold an exception.</summary>
        public Exception Exception;

        /// <summary>The path where the export happened.</summary>
        public string ExportPath;

        /// <summary>Might hold soft errors in string format, like errors we found at pretranslation.</summary>
        [field: OptionalField]
        public string[] Warnings;
    }
    #endregion
    // **********************************************************************************************
    #region Document import

    /// <summary>Represents a details of a document import request.</summary>
    [Serializable]
    public class DocumentImportRequest
    {
        /// <summary>server project's GUID</summary>
        public readonly Guid ProjectGuid;

        /// <summary>Holds the file ID of our client-side zip file that holds all the information (bilinguals, settings, TMs).</summary>
        public readonly Guid DataFileId;

        /// <summary>Describes the files we're asked to import, import params by files</summary>
        public readonly DocumentImportParams[] ImportParams;

        /// <summary>If true, update the version history in importable bilingual documents 
        /// by adding another version.</summary>
        public readonly bool RecordVersionHistory;

        /// <summary>True if the mqxliff language check errors should be fixed during the import.</summary>
        public readonly bool FixMqxliffLangMismatchErrors;

        [field: OptionalField] public readonly string ImportSource;

        /// <summary>Creates an initialized request/param package.</summary>
        public DocumentImportRequest(Guid projectGuid, Guid dataFileId, DocumentImportParams[] importParams, bool recordVersionHistory, bool fixMqxliffLangMismatchErrors, string importSource)
        {
            ProjectGuid = projectGuid;
            DataFileId = dataFileId;
            ImportParams = importParams;
            RecordVersionHistory = recordVersionHistory;
            FixMqxliffLangMismatchErrors = fixMqxliffLangMismatchErrors;
            ImportSource = importSource;
        }
    }

    /// <summary>Import options by source files.</summary>
    [Serializable]
    public class DocumentImportParams
    {
        /// <summary>Enum action type to define what the import actually does.</summary>
        public enum Action
        {
            /// <summary>Import the file we received as a new document, with its generate identifier.</summary>
            ImportAsNew,

            /// <summary>Call DocumentImporter.ReimportDocument on file and configuration</summary>
            Reimport,

            /// <summary>call ImportableDocumentFile.UpdateDocument, identified by guid and update options</summary>
            Update,

            // The names 120's ServerImportController gives the three actions.
            AddNewDocument = ImportAsNew,
            ReimportDocument = Reimport,
            UpdateDocument = Update,
        }

        /// <summary>File guid from DataFileId package to be deflated by the server.</summary>
        public Guid FileId;
        /// <summary>Specific action to be taken for an import from the file.</summary>
        public Action ImportAction;

        /// <summary>Source path to cache in store, can be null</summary>
        public string SourceFilePathToStore;

        /// <summary>Export path to cache if store, can be null</summary>
        public string ExportPathToStore;

        /// <summary>flag to indicate if the target language code should be appended to the export path</summary>
        public bool AddLanguageCodeToExportPath;

        /// <summary>At reimport, which documents to reimport individually, specified by the server-side document guid.</summary>
        public Guid[] DocumentsToReimport;

        /// <summary>At update, update options of BilingualDocumentUpdateOptions type.</summary>
        public DocUpdateOptionsBase BilingualUpdateOptions;

        /// <summary>specifies whether reimport should create preview</summary>
        public bool CreatePreview;

        /// <summary>specifies whether embedded images should be imported</summary>
        public bool ImportEmbeddedImages;

        /// <summary>specifies whether embedded objects should be imported</summary>
        public bool ImportEmbeddedObjects;

        /// <summary>indicates that this was the import part of a choose'n'import via a file chooser and the user
        /// had the chance to choose a different filter, so we need more info</summary>
        [field: OptionalField] public DocumentImportTelemetryData TelemetryData;

        /// <summary>To reimport multilingual XLIFF files, we need to tell the server which languages we want to import.</summary>
        public string[] TargetLanguages;
    }

    /// <summary>Container for more data on the import to show to create telemetry event</summary>
    [Serializable]
    public class DocumentImportTelemetryData
    {
        /// <summary>The default filter name for the file that was chosen in a file dialog, related to the import,
        /// i.e. the reported filter might not be the one that reported the file for import.
        /// MQS-9066 Used for telemetry.</summary>
        public readonly string DefaultFilterName;

        /// <summary>The default filter name for the file that was chosen in a file dialog, related to the import,
        /// i.e. the reported filter might not be the one that reported the file for import.
        /// MQS-9066 Used for telemetry</summary>
        public readonly string FileExtensionOverride;

        /// <summary>The main constructor that populates all data.</summary>
        public DocumentImportTelemetryData(string defaultFilterName, string fileExtensionOverride)
        {
            DefaultFilterName = defaultFilterName;
            FileExtensionOverride = fileExtensionOverride;
        }
    }

    /// <summary>
    /// Contains the import result structs to be sent back to the client.
    /// </summary>
    [Serializable]
    [JobResultType]
    public class DocumentImportResults
    {
        /// <summary>Port-to-port a corresponding import result for every file from the import params.</summary>
        public ServerDocumentImportResult[] ImportResults;
    }

    /// <summary>Results for a specific document importing/reimporting/updating.</summary>
    [Serializable]
    public class ServerDocumentImportResult
    {
        /// <summary>Source file from the DocumentImportParams.FileId</summary>
        public string SourceFile;

        /// <summary>Action from the DocumentImportParams.ImportAction</summary>
        public DocumentImportParams.Action Action;

        /// <summary>True if the import was successful (no exception).</summary>
        public bool Success;

        /// <summary>The exception that might have happened for a specific file. May be null.</summary>
        public Exception Exception;

        /// <summary>The report describing the import results.</summary>
        public ImportReport ImportReport;

        /// <summary>The GUID of the collection of server project documents with the new guid.
        /// For XLIFF, this will only have an entry if we forced an import to target languages that
        /// are not present in the XLIFF file, in which case we return a separate Guid for each language
        /// that may or may not be equal to the document GUID that is imported.
        /// MQS-14078: TargetLangGuidMapping is an array now instead of a dictionary.</summary>
        public List<KeyValuePair<string, Guid>> TargetLangGuidMapping = new List<KeyValuePair<string, Guid>>();

        /// <summary>MQS-8535: The language independent group id of the doc the import led to.</summary>
        public Guid LanguageIndependentGroupId;

        /// <summary>MQS-10615: Only set for mqcombined-based auto language copy XLIFF import. This is the common multidoc group id.
        /// May be null.</summary>
        [field: OptionalField] public Guid? MultiDocGroupId;
    }

    /// <summary>Response holding either a server job or the document configurations for reimport.</summary>
    [Serializable]
    public class GetDocumentConfigResponse : ResponseWithJobOrData
    {
        public readonly DocumentConfigForReimport[] Configs;

        public GetDocumentConfigResponse(Guid jobId) : base(jobId)
        {
        }

        public GetDocumentConfigResponse(IEnumerable<DocumentConfigForReimport> configs) : base(default(Guid?))
        {
            if (configs == null) throw new ArgumentNullException();
            Configs = configs.ToArray();
        }
    }
    #endregion
    // **********************************************************************************************
    #region Document Check request/result

    /// <summary>Contains the results of server-side export document check.</summary>
    [Serializable]
    [JobResultType]
    public class ExportDocumentCheckResult
    {
        /// <summary>the number of errors that would block an export</summary>
        public int Errors;
        /// <summary>the number of soft errors</summary>
        public int Warnings;
        /// <summary>the number of unconfirmed segments</summary>
        public int Unconfirmed;
        /// <summary>the number of empty segments</summary>
        public int Empty;
    }
    #endregion
    // **********************************************************************************************
    #region Import TM from TMX on server side

    /// <summary>Request for import TMX into TM request on server</summary>
    [Serializable]
    public class TmxIntoTMImportRequest
    {
        /// <summary>The project's server-side Guid for "bin" vs "serverprojects" purposes.</summary>
        public readonly Guid ProjectGuid;

        /// <summary>The ID of our big ZIP data file that was uploaded.</summary>
        public readonly Guid DataFileId;

        /// <summary>Defines the TMX files into TMs to be imported.
        /// Array is not nullable or empty.</summary>
        public readonly TmxFileItem[] TmxFiles;

        public TmxIntoTMImportRequest(Guid projectGuid, Guid dataFileId, TmxFileItem[] tmxFiles)
        {
            ProjectGuid = projectGuid;
            DataFileId = dataFileId;
            TmxFiles = tmxFiles;
        }
    }

    /// <summary>a part of the TmxIntoTMImportRequest</summary>
    [Serializable]
    public class TmxFileItem
    {
        /// <summary>The file ID of our element to get from the data file.</summary>
        public readonly Guid FileId;

        /// <summary>The name of the TMX file that holds the data.</summary>
        public readonly string TmxFileName;

        /// <summary>The name of the TM we want to hold the translations from the metadata of the TMX file.</summary>
        public readonly string TMName;

        public TmxFileItem(Guid fileId, string tmxFileName, string tmName)
        {
            FileId = fileId;
            TmxFileName = tmxFileName;
            TMName = tmName;
        }
    }

    /// <summary>Result of TmxIntoTMImportRequest.</summary>
    [Serializable]
    public class TmxIntoTMImportResult
    {
        /// <summary>The list of import reports that are the actual results, one report by input TmxFileItem texts.</summary>
        public readonly TmxIntoTMImportReport[] Reports;

        /// <summary>Needed by the serializer preparse.</summary>
        public TmxIntoTMImportResult() { }
        public TmxIntoTMImportResult(TmxIntoTMImportReport[] reports)
        {
            this.Reports = reports;
        }
    }

    /// <summary>Return in the TmxIntoTMImportResult struct.</summary>
    [Serializable]
    public class TmxIntoTMImportReport
    {
        /// <summary>The name of the TMX file that holds the data, copied from the request params.</summary>
        public readonly string TmxFile;

        /// <summary>The name of the TM we wanted to hold the translations from the metadata of the TMX file.</summary>
        public readonly string TMName;

        /// <summary>The exception if there was any problem with the import.</summary>
        public readonly Exception Error;

        /// <summary>Needed by the serializer preparse.</summary>
        public TmxIntoTMImportReport() { }
        public TmxIntoTMImportReport(string tmxFile, string tmName, Exception error)
        {
            TmxFile = tmxFile;
            TMName = tmName;
            Error = error;
        }
    }

    #endregion
    // **********************************************************************************************
    #region Import IPSAFE Pack
    /// <summary>Represents a request to import a given IPSAFE Pack.</summary>
    [Serializable]
    public class ImportImageLocalizationPackRequest
    {
        public Guid PackageFileGuid;
    }
    #endregion
    // **********************************************************************************************
    #region DeletedTranslationDocuments (trash can)

    /// <summary>The request for the ListDeletedTranslationDocumentsRequest service call.</summary>
    [Serializable]
    public class ListDeletedTranslationDocumentsRequest
    {
        public readonly Guid ServerProjectGuid;

        public ListDeletedTranslationDocumentsRequest(Guid serverProjectGuid)
        {
            ServerProjectGuid = serverProjectGuid;
        }
    }

    /// <summary>Represents the result of a <see cref="ListDeletedTranslationDocumentsRequest"/> call.</summary>
    public class ListDeletedTranslationDocumentsResult : ICompactSerializable
    {
        /// <summary>Returned if 'SupportInMemoryResult' is true, the request needs the list of deleted docs to be saved
        /// in a file and then downloaded from the server, and we succeeded in saving it into a file in time.
        /// Might be null.</summary>
        public readonly Guid ServerFileId = Guid.Empty;

        /// <summary>Exists if we can return the result in memory. You can't return both <see cref="ServerFileId"/> and 
        /// <see cref="DeletedDocuments"/>.</summary>
        public readonly ServerProjectTranslationDocInfoCollection2 DeletedDocuments;

        /// <summary>This exists if there is no 'DeletedDocuments' and you have to download the data from the file identified 
        /// by 'ServerFileId'.</summary>
        public bool HasToDownloadFromServer => ServerFileId != Guid.Empty;

        public ListDeletedTranslationDocumentsResult(Guid serverFileId)
        {
            if (serverFileId == Guid.Empty) throw new ArgumentOutOfRangeException();
            this.ServerFileId = serverFileId;
            this.DeletedDocuments = null;
        }
        public ListDeletedTranslationDocumentsResult(ServerProjectTranslationDocInfoCollection2 deletedDocuments)
        {
            if (deletedDocuments == null) throw new ArgumentNullException();

            this.ServerFileId = Guid.Empty;
            this.DeletedDocuments = deletedDocuments;
        }

        #region ICompactSerializable members
        public void CompactSave(ByteBuffer buf)
        {
            var compactSerializationHelper = new CompactSerializationHelper(buf, false, false);

            if (ServerFileId != Guid.Empty) compactSerializationHelper.SetFlag(0x01);
            if (DeletedDocuments != null) compactSerializationHelper.SetFlag(0x02);
            compactSerializationHelper.SaveFlags();

            if (ServerFileId != Guid.Empty) buf.WriteGUID(ServerFileId);

            if (DeletedDocuments != null)
            {
                if (Session.Current.ClientVersion.IsVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_2))
                {
                    var dto = DeletedDocuments.ToDto();
                    buf.WriteProtobuf(dto);
                }
                else
                {
                    buf.WriteBinary(DeletedDocuments);
                }
            }
        }
        public ListDeletedTranslationDocumentsResult(ByteBuffer buf, bool isProtobufSerialized=false)
        {
            var ch = new CompactSerializationHelper(buf);

            if (ch.IsFlagSet(1))
                ServerFileId = buf.ReadGUID();
            else
                ServerFileId = Guid.Empty;

            if (ch.IsFlagSet(2))
            {
                if (isProtobufSerialized)
                {
                    var dto = buf.ReadProtobuf<ServerProjectTranslationDocInfoCollectionDto>();
                    DeletedDocuments = dto.ToTranslationDocInfoCollection2();
                }
                else
                {
                    DeletedDocuments = buf.ReadBinary<ServerProjectTranslationDocInfoCollection2>();
                }
            }
            else
                DeletedDocuments = null;

            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
        #endregion
    }
    #endregion
}
