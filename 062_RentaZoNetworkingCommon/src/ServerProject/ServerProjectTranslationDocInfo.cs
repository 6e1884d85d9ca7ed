using System;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// (In no part of the first commit; written from its callers, 238's ServerProjectDAL.) A document of a server project in the
	/// older server document model: its target language, status and row counts, and the translator and the two reviewers with
	/// their deadlines and handoff states. Only the members its callers use.
	/// </summary>
	[Serializable]
	public class ServerProjectTranslationDocInfo
	{
		public ServerProjectTranslationDocInfo(Guid documentGuid, string name, string targetLangCode, DocumentStatus documentStatus,
			int numOfRows, int confirmedCount, int proofreadCount,
			Guid? translatorId, string translatorName, DateTime? translatorDeadline, DocHandoffDeliveryStatus? translatorHoStatus,
			Guid? reviewer1Id, string reviewer1Name, DateTime? reviewer1Deadline, DocHandoffDeliveryStatus? reviewer1HoStatus,
			Guid? reviewer2Id, string reviewer2Name, DateTime? reviewer2Deadline, DocHandoffDeliveryStatus? reviewer2HoStatus,
			string originalPath, string exportPath, int flags, string bilingualPath)
		{
			DocumentGuid = documentGuid;
			Name = name;
			TargetLangCode = targetLangCode;
			DocumentStatus = documentStatus;
			NumOfRows = numOfRows;
			ConfirmedCount = confirmedCount;
			ProofreadCount = proofreadCount;
			TranslatorId = translatorId;
			TranslatorName = translatorName;
			TranslatorDeadline = translatorDeadline;
			TranslatorHoStatus = translatorHoStatus;
			Reviewer1Id = reviewer1Id;
			Reviewer1Name = reviewer1Name;
			Reviewer1Deadline = reviewer1Deadline;
			Reviewer1HoStatus = reviewer1HoStatus;
			Reviewer2Id = reviewer2Id;
			Reviewer2Name = reviewer2Name;
			Reviewer2Deadline = reviewer2Deadline;
			Reviewer2HoStatus = reviewer2HoStatus;
			OriginalPath = originalPath;
			ExportPath = exportPath;
			Flags = flags;
			BilingualPath = bilingualPath;
		}

		public Guid DocumentGuid { get; set; }
		public string Name { get; set; }
		public string TargetLangCode { get; set; }
		public DocumentStatus DocumentStatus { get; set; }
		public int NumOfRows { get; set; }
		public int ConfirmedCount { get; set; }
		public int ProofreadCount { get; set; }
		public Guid? TranslatorId { get; set; }
		public string TranslatorName { get; set; }
		public DateTime? TranslatorDeadline { get; set; }
		public DocHandoffDeliveryStatus? TranslatorHoStatus { get; set; }
		public Guid? Reviewer1Id { get; set; }
		public string Reviewer1Name { get; set; }
		public DateTime? Reviewer1Deadline { get; set; }
		public DocHandoffDeliveryStatus? Reviewer1HoStatus { get; set; }
		public Guid? Reviewer2Id { get; set; }
		public string Reviewer2Name { get; set; }
		public DateTime? Reviewer2Deadline { get; set; }
		public DocHandoffDeliveryStatus? Reviewer2HoStatus { get; set; }
		public string OriginalPath { get; set; }
		public string ExportPath { get; set; }
		public int Flags { get; set; }
		public string BilingualPath { get; set; }

		// (Written from 237's ServerProjectManager.ChangeWorkflowStatus, which sets the documents' workflow step by hand.) The
		// document's workflow step as read (the Document row's WorkFlowStatus) and the step it is to be set to.
		public byte WorkflowStatus { get; set; }
		public byte NewWorkflowStatus { get; set; }
		// The document's state on the client against the server (the older record's InfoState, which the server-project document
		// handlers read): Unchanged for a document the server lists (the default), New for one the client has added and not yet
		// uploaded, Updated for one the client has changed since.
		public InfoState InfoState { get; set; }
	}
}
