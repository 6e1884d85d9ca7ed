using RentaZo.Common.ResFx;
using RentaZo.TermbaseOperations;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
	/// <summary>
	/// The termbase service shares the project service namespace URI, so operation names must stay
	/// unique within each contract.
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface ITermbasesService
	{
		[OperationContract]
		Task<TermbaseLightInfo[]> ListTermbases(HeavyResourceFilterInfo filter);

		[OperationContract]
		Task<TermbaseLightDetailsInfo> GetTermbase(Guid id);

		[OperationContract]
		Task<Guid> CreateAndPublishTermbase(TermbaseLightCreateParams data);

		[OperationContract]
		Task UpdateTermbaseProperties(TermbaseLightUpdatePropertyParams data);

		[OperationContract]
		Task UpdateTermbaseMetaInformation(TermbaseLightUpdateMetaInfoParams data);

		[OperationContract]
		Task DeleteTermbase(TermbaseLightDeleteParams data);

		/// <summary>
		/// Bulk counterpart of DeleteTermbase, taking its own parameter type.
		/// </summary>
		[OperationContract]
		Task DeleteTermbases(TermbasesLightDeleteParams data);

		[OperationContract]
		Task<TermbaseExportInfo> GetExportInfo(Guid id);

		[OperationContract]
		Task<TermbaseExportPreviewInfo> GetExportPreviewInfo(Guid id, TermbaseExportPreviewParams previewParams);

		/// <summary>
		/// Each export format has its own options type and returns the job ID of the export.
		/// </summary>
		[OperationContract]
		Task<Guid> StartExportToCsv(TermbaseCsvExportOptions options);

		[OperationContract]
		Task<Guid> StartExportToXlsx(TermbaseXlsxExportOptions options);

		[OperationContract]
		Task<Guid> StartExportToMultiTerm(TermbaseMultiTermExportOptions options);

		/// <summary>
		/// Creates preview of the selected file and tries to assign sensible import types to the columns.
		/// </summary>
		[OperationContract]
		Task<TermbasePreviewAndFields> CreateImportPreview(TermbaseImportPreviewOptions options);

		/// <summary>
		/// Checks whether the specified termbase exists on the server.
		/// </summary>
		[OperationContract]
		Task CheckTermbaseAvailability(Guid id);

		/// <summary>
		/// Starts the import job.
		/// </summary>
		/// <remarks>The temporary file will be deleted by the job; the client delegates its responsibility to the server.</remarks>
		[OperationContract]
		Task<Guid> StartImportFromCsv(TermbaseCsvImportOptions options);

		/// <summary>
		/// Starts the import job.
		/// </summary>
		/// <remarks>The temporary file will be deleted by the job; the client delegates its responsibility to the server.</remarks>
		[OperationContract]
		Task<Guid> StartImportFromMultitermXml(TermbaseMultitermXmlImportOptions options);

		/// <summary>
		/// Starts the queryInfo job.
		/// </summary>
		[OperationContract]
		Task<Guid> GetImportInfo(TermbaseImportInfoOptions options);
	}

	/// <summary>
	/// All termbase import types our UI offers.
	/// </summary>
	/// <remarks>
	/// <para>Some import types are fake "enricher" import types that only work with another import type.</para>
	/// <para>This enum and the functionality can be expanded anytime, if we need to.</para>
	/// </remarks>
	[DataContract]
	public enum TermbaseImportType
	{
		[EnumMember]
		DoNotImport,
		[EnumMember]
		ImportAsTerm,
		[EnumMember]
		ImportAsDefinition,
		[EnumMember]
		ImportAsNote,
		[EnumMember]
		ImportAsSubject,
		[EnumMember]
		ImportAsDomain,
		[EnumMember]
		ImportAsClient,
		[EnumMember]
		ImportAsProject,
		[EnumMember]
		ImportAsCreated,
		[EnumMember]
		ImportAsCreator,
		[EnumMember]
		ImportAsLastModified,
		[EnumMember]
		ImportAsModifier,
		[EnumMember]
		ImportAsEntryID,
		[EnumMember]
		ImportAsTermInfo,
		[EnumMember]
		ImportAsTermExample,
		[EnumMember]
		ImportAsImage,
		[EnumMember]
		ImportAsOther,
	}

	/// <summary>
	/// Termbase permissions include Review, which TMPermission does not have, so the two enums
	/// cannot be mapped one to one.
	/// </summary>
	[DataContract]
	public enum TermbasePermission
	{
		[EnumMember]
		Admin,
		[EnumMember]
		Update,
		[EnumMember]
		Lookup,
		[EnumMember]
		Review
	}
}
