/*
 * Declares the project translation operations as a WCF service contract that sets no namespace, so
 * the default contract namespace applies. Each operation is task-based and named after its method,
 * so renaming a method changes what clients call. GetTranslationsData and GetPreTranslateData
 * return data objects, while the Start operations, Import and PreTranslate return only a Guid.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Export;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate;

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

		[OperationContract]
		Task<Guid> Import(ImportDocumentsRequest request);

		[OperationContract]
		Task<Guid> PreTranslate(PreTranslateRequest request);

		[OperationContract]
		Task<PreTranslateData> GetPreTranslateData(GetPreTranslateDataRequest request);
	}
}
