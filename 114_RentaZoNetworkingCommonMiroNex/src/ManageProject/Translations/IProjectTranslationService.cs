/*
 * WCF service contract for working on a project's documents. Only GetTranslationsData and
 * GetPreTranslateData return data objects. Every other operation takes one request object and
 * returns only a Guid, so its reply holds no outcome beyond that Guid.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Export;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate;
using System;
using System.ServiceModel;
using System.Threading.Tasks;


namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	[ServiceContract]
	public interface IProjectTranslationService
	{
		[OperationContract]
		Task<TranslationsData> GetTranslationsData(GetDocumentsRequest request);

		[OperationContract]
		Task<Guid> StartDeleteDocuments(DeleteDocumentsRequest request);

		[OperationContract]
		Task<Guid> StartExportDocuments(ExportDocumentsRequest request);

		[OperationContract]
		Task<Guid> StartChangeDocumentAssignment(AssignmentChangeRequest request);

		[OperationContract]
		Task<Guid> StartChangeDocumentWorkflowStatus(WorkflowStatusChangeRequest request);

		[OperationContract]
		Task<Guid> StartChangeDeadline(DeadlineChangeRequest request);

		[OperationContract]
		Task<Guid> StartExamineUploads(ExamineRequest request);

		/// <summary>
		/// Import and PreTranslate return a Guid like the Start operations, though their names lack
		/// that prefix.
		/// </summary>
		[OperationContract]
		Task<Guid> Import(ImportDocumentsRequest request);

		[OperationContract]
		Task<Guid> PreTranslate(PreTranslateRequest request);

		[OperationContract]
		Task<PreTranslateData> GetPreTranslateData(GetPreTranslateDataRequest request);
	}
}
