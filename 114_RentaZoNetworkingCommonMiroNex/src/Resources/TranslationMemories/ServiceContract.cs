using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories.Enums;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public partial interface ITranslationMemoryService
    {
        [OperationContract]
        Task<TranslationMemoryHeader[]> ListTMs();

        /// <summary>
        /// The list returns headers only; this call gives the full data for one TM.
        /// </summary>
        [OperationContract]
        Task<TranslationMemoryDetails> GetTMDetails(Guid id);

        // Create a new TM.
        [OperationContract]
        Task<Guid> CreateAndPublishTranslationMemory(TMCreateParams param);

        // Update the TM. 
        [OperationContract]
        Task UpdateTMSettings(Guid tmGuid, TMUpdateSettingsParams param);

        /// <summary>
        /// Settings, meta and properties each have their own update call, and each takes the TM id
        /// apart from its parameters.
        /// </summary>
        [OperationContract]
        Task UpdateTMMeta(Guid tmGuid, TMUpdateMetaParams param);

	    [OperationContract]
	    Task UpdateTMProperties(Guid tmGuid, TMUpdatePropertiesParams param);

		// Delete the TM. 
		[OperationContract]
        Task DeleteTM(Guid tmGuid);

        // Delete TMs based on filters.
        [OperationContract]
        Task DeleteTMs(DeleteTmsParams param);

        // Preview will return the client data needed for the import dialog. This includes data a preview of the data, and the available fields to import into.
        [OperationContract]
        Task<PreviewAndFields> CreatePreview(Guid tmGuid, Guid uploadedCsvGuid, CsvImportConfiguration configuration);

        // Start exporting. The export will be executed in the background. The operation will return a guid which represents the background task.
        [OperationContract]
        Task<Guid> BeginExport(ExportTranslationMemoryParams param);

        // Start exporting. The export will be executed in the background. The operation will return a guid which represents the background task.
        [OperationContract]
        Task<Guid> BeginBulkExport(BulkExportTranslationMemoryParams param);

        // This call will return some relevant data for the client to show the TMX import dialog.
        [OperationContract]
        Task<TmxImportClientData> GetTmxImportClientData(Guid tmGuid, Guid uploadedTmxGuid);

        // Start the data import. This method will return the guid of the job, which represents the background task created for the process.
        [OperationContract]
        Task<Guid> BeginImportFromTmx(ImportFromTmxParams param);

        // Start the csv importing as background operation. Akin to BeginImportFromTmx.
        [OperationContract]
        Task<Guid> BeginImportFromCsvMqWeb(ImportFromCsvParams param);

        // Get the csv import data.
        [OperationContract]
        Task<CsvImportClientData> GetCsvImportClientData(Guid tmGuid, Guid uploadedCsvGuid); 
    }
}

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories.Enums
{
    /// <summary>
    /// Tells the CSV import which TM field each column fills; DoNotImport skips the column.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public enum ImportType
    {
        [System.Runtime.Serialization.EnumMember]
        DoNotImport,

        [System.Runtime.Serialization.EnumMember]
        ImportAsSourceSegment,

        [System.Runtime.Serialization.EnumMember]
        ImportAsTargetSegment,

        [System.Runtime.Serialization.EnumMember]
        ImportAsSubject,

        [System.Runtime.Serialization.EnumMember]
        ImportAsDomain,

        [System.Runtime.Serialization.EnumMember]
        ImportAsClient,

        [System.Runtime.Serialization.EnumMember]
        ImportAsProject,

        [System.Runtime.Serialization.EnumMember]
        ImportAsUserName,

        [System.Runtime.Serialization.EnumMember]
        ImportAsModified

    }

    /// <summary>
    /// Undefined is the zero value and stands apart from NoContext, which is an explicit choice.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public enum TMContextType
    {
        [System.Runtime.Serialization.EnumMember]
        Undefined,

        [System.Runtime.Serialization.EnumMember]
        NoContext,

        [System.Runtime.Serialization.EnumMember]
        SimpleContext,

        [System.Runtime.Serialization.EnumMember]
        DoubleContext
    }

    [System.Runtime.Serialization.DataContract]
    public enum TMOptimizationPreference
    {
        [System.Runtime.Serialization.EnumMember]
        None,

        [System.Runtime.Serialization.EnumMember]
        Recall,

        [System.Runtime.Serialization.EnumMember]
        Mixed,

        [System.Runtime.Serialization.EnumMember]
        Fast
    }

    /// <summary>
    /// Has the same names as TermbasePermission but no Review member, so a value cannot be mapped
    /// one to one in both directions.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public enum TMPermission
    {
        [System.Runtime.Serialization.EnumMember]
        Admin,

        [System.Runtime.Serialization.EnumMember]
        Update,

        [System.Runtime.Serialization.EnumMember]
        Lookup
    }
}
