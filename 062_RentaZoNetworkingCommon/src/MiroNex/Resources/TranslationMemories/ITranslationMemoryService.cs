using RentaZo.Common.ResFx;
using RentaZo.TmOperations;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
	/// <summary>
	/// Several update operations take the TM ID as a separate argument next to the parameter
	/// object, unlike the termbase contract.
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface ITranslationMemoryService
	{
		[OperationContract]
		Task<TranslationMemoryHeader[]> ListTMs();

		[OperationContract]
		Task<TranslationMemoryDetails> GetTMDetails(Guid id);

		[OperationContract]
		Task<Guid> CreateAndPublishTranslationMemory(TMCreateParams param);

		[OperationContract]
		Task UpdateTMProperties(Guid tmGuid, TMUpdatePropertiesParams param);

		[OperationContract]
		Task UpdateTMSettings(Guid tmGuid, TMUpdateSettingsParams param);

		[OperationContract]
		Task UpdateTMMeta(Guid tmGuid, TMUpdateMetaParams param);

		[OperationContract]
		Task DeleteTM(Guid tmGuid);

		/// <summary>
		/// Deletes multiple TMs at once.
		/// </summary>
		[OperationContract]
		Task DeleteTMs(DeleteTmsParams param);

		/// <summary>
		/// The uploaded CSV is referenced by its job storage ID, so it must be uploaded through the
		/// streaming manager before this call.
		/// </summary>
		[OperationContract]
		Task<PreviewAndFields> CreatePreview(Guid tmGuid, Guid uploadedCsvGuid, CsvImportConfiguration configuration);

		/// <summary>
		/// Begins a job export.
		/// </summary>
		/// <param name="param">The parameters.</param>
		/// <returns>The job ID</returns>
		[OperationContract]
		Task<Guid> BeginExport(ExportTranslationMemoryParams param);

		/// <summary>
		/// Exports TMs to rentaZo TMX. All TMs are written into a single archive
		/// which can then be downloaded.
		/// </summary>
		[OperationContract]
		Task<Guid> BeginBulkExport(BulkExportTranslationMemoryParams param);

		/// <summary>
		/// Allows the user to select standard tags and TMX fields for import mapping.
		/// </summary>
		[OperationContract]
		Task<TmxImportClientData> GetTmxImportClientData(Guid tmGuid, Guid uploadedTmxGuid);

		/// <summary>
		/// Starts a job to import a TMX into a TM. Job will delete the supplied
		/// uploaded file.
		/// </summary>
		[OperationContract]
		Task<Guid> BeginImportFromTmx(ImportFromTmxParams param);

		/// <summary>
		/// Starts a job to import a CSV file into a TM. Job will delete the supplied
		/// uploaded file.
		/// </summary>
		[OperationContract]
		Task<Guid> BeginImportFromCsvMqWeb(ImportFromCsvParams param);

		/// <summary>
		/// Takes the same TM and uploaded file IDs as GetTmxImportClientData, for CSV files.
		/// </summary>
		[OperationContract]
		Task<CsvImportClientData> GetCsvImportClientData(Guid tmGuid, Guid uploadedCsvGuid);
	}

	/// <summary>
	/// General "import as" type for CSV and TMX
	/// </summary>
	[DataContract]
	public enum ImportType
	{
		[EnumMember]
		DoNotImport,
		[EnumMember]
		ImportAsSourceSegment,
		[EnumMember]
		ImportAsTargetSegment,
		[EnumMember]
		ImportAsSubject,
		[EnumMember]
		ImportAsDomain,
		[EnumMember]
		ImportAsClient,
		[EnumMember]
		ImportAsProject,
		[EnumMember]
		ImportAsUserName,
		[EnumMember]
		ImportAsModified
	}

	/// <summary>
	/// Context types a TM may have
	/// </summary>
	[DataContract]
	public enum TMContextType
	{
		[EnumMember]
		Undefined,
		[EnumMember]
		NoContext,
		[EnumMember]
		SimpleContext,
		[EnumMember]
		DoubleContext
	}

	[DataContract]
	public enum TMOptimizationPreference
	{
		[EnumMember]
		None,
		[EnumMember]
		Recall,
		[EnumMember]
		Mixed,
		[EnumMember]
		Fast
	}

	[DataContract]
	public enum TMPermission
	{
		[EnumMember]
		Admin,
		[EnumMember]
		Update,
		[EnumMember]
		Lookup
	}
}
