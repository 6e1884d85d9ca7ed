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
	public class ServerProjectTranslationDocInfo : RentaZo.CoreStructures.IDocumentInfo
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

		/// <summary>
		/// (Written from 120's ServerProjectTranslationDocImportContoller, which keeps the documents' names, languages and
		/// assignments before an import to give them back to the re-imported documents.) A record of the name, the target
		/// language and the assignments only.
		/// </summary>
		public ServerProjectTranslationDocInfo(string name, string targetLangCode,
			Guid? translatorId, string translatorName, DateTime? translatorDeadline,
			Guid? reviewer1Id, string reviewer1Name, DateTime? reviewer1Deadline,
			Guid? reviewer2Id, string reviewer2Name, DateTime? reviewer2Deadline)
			: this(Guid.Empty, name, targetLangCode, default(DocumentStatus), 0, 0, 0,
				translatorId, translatorName, translatorDeadline, null, reviewer1Id, reviewer1Name, reviewer1Deadline, null,
				reviewer2Id, reviewer2Name, reviewer2Deadline, null, null, null, 0, null)
		{
		}

		/// <summary>
		/// (Written from 120's ServerProjectTranslationDocImportContoller.) The record of a document imported on the client
		/// into a server project and not yet uploaded (InfoState New): its guid, name, target language, original, export and
		/// bilingual (.mbd, the upload) paths, whether it has no skeleton files and whether the project is a live-docs one.
		/// </summary>
		public ServerProjectTranslationDocInfo(Guid documentGuid, string name, string targetLangCode, string originalPath, string exportPath,
			string bilingualPath, bool isAbstractDocument, bool liveDocument)
			: this(documentGuid, name, targetLangCode, default(DocumentStatus), 0, 0, 0, null, null, null, null, null, null, null, null,
				null, null, null, null, originalPath, exportPath, 0, bilingualPath)
		{
			IsAbstractDocument = isAbstractDocument;
			LiveDocument = liveDocument;
			InfoState = InfoState.New;
		}

		/// <summary>
		/// (Written from 120's server import controller, which gives an imported document to every target language.) The
		/// record of the same document in another target language: a new document (new guid, InfoState New) of the same
		/// name, row count and paths, with no assignments, nothing confirmed and no workflow step yet.
		/// </summary>
		public ServerProjectTranslationDocInfo CloneForLang(string targetLangCode)
		{
			ServerProjectTranslationDocInfo clone = new ServerProjectTranslationDocInfo(Guid.NewGuid(), Name, targetLangCode, OriginalPath, ExportPath,
				BilingualPath, IsAbstractDocument, LiveDocument);
			clone.NumOfRows = NumOfRows;
			clone.Flags = Flags;
			return clone;
		}

		/// <summary>(Written from 120's server import controller.) A document without skeleton files (read from a bilingual file).</summary>
		public bool IsAbstractDocument { get; set; }
		/// <summary>(Written from 120's server import controller.) The document is of a live-docs project.</summary>
		public bool LiveDocument { get; set; }
		/// <summary>(The older record's TotalSegmentCount.) The document's row count.</summary>
		public int TotalSegmentCount { get { return NumOfRows; } set { NumOfRows = value; } }

		// 071's IDocumentInfo (the older record was one; the import controllers read the server project's documents so):
		// the whole document, its counts as the server lists them.
		public string DisplayName { get { return Name; } }
		public Guid IdentifyingGuid { get { return DocumentGuid; } }
		public Guid LangIndependentGroupId { get { return Guid.Empty; } }
		public RentaZo.CoreStructures.SegmentCounts ProgressInfo
		{
			get { return new RentaZo.CoreStructures.SegmentCounts(ConfirmedCount, 0, 0, ProofreadCount, 0, 0, NumOfRows, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0); }
		}
		public string SourceFilePath { get { return OriginalPath; } }
		public int MajorVersion { get { return 0; } }
		public int MinorVersion { get { return 0; } }
		public int FirstRowIndex { get { return 0; } }
		public int LastRowIndex { get { return NumOfRows - 1; } }
		public bool IsThisDivision() { return false; }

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

		/// <summary>
		/// (Written from 237's ServerDocumentClientUpdateJob, which sends the user the deadline of their work on the document.) The
		/// deadline of the user's role in the document: of the first role the user holds in workflow order (translator, reviewer 1,
		/// reviewer 2), or with earliestOfRoles the earliest deadline of the roles the user holds; DateTime.MinValue when the user
		/// holds none or it has no deadline.
		/// </summary>
		public DateTime GetDeadlineForUser(Guid userGuid, bool earliestOfRoles)
		{
			DateTime? result = null;
			var roles = new[] { new { Id = TranslatorId, Deadline = TranslatorDeadline }, new { Id = Reviewer1Id, Deadline = Reviewer1Deadline },
				new { Id = Reviewer2Id, Deadline = Reviewer2Deadline } };
			foreach (var role in roles)
			{
				if (role.Id != userGuid)
					continue;
				if (!earliestOfRoles)
					return role.Deadline ?? DateTime.MinValue;
				if (role.Deadline.HasValue && (result == null || role.Deadline.Value < result.Value))
					result = role.Deadline;
			}
			return result ?? DateTime.MinValue;
		}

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
