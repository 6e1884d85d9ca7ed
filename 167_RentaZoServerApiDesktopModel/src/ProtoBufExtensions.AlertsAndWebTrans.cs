/*
 * Builds part of a hand-written protobuf-net schema for alert details, alert source info, project
 * templates, licensing and online translation messages. Each member is mapped to a fixed wire tag,
 * and the code declares which derived types may stand in for a base type. Each private extension
 * method configures one type on the RuntimeTypeModel it is called on. None of them returns
 * anything or touches anything other than that model. Types are added with default behaviour
 * turned off, so members are not discovered automatically: only the members listed here are
 * serialized, under the numbers given. Two linked inheritance levels are declared, with
 * AlertDetailsBase at the root and AutomationAlertDetailsBase under it, so automation alerts are
 * nested two levels deep on the wire.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
	public static partial class ProtoBufExtensions
	{
		/// <summary>
		/// Registered with no fields of its own. Its data travels only through the four fields it
		/// inherits from AutomationAlertDetailsBase, and its concrete type is marked by tag 10 in
		/// that base's subtype list.
		/// </summary>
		private static void RegisterExportDeliveredCustomerPortalFilesDetails(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.ExportDeliveredCustomerPortalFilesDetails), false);
		}

		/// <summary>
		/// Calling Add again for a type already in the model returns the existing entry, so these
		/// AddField calls all build up one MetaType rather than several. AddField looks the member
		/// up by the exact string given, so renaming a member without changing the string here
		/// breaks the mapping. The tag numbers are the wire format: changing one makes data written
		/// under the old number unreadable.
		/// </summary>
		private static void RegisterAutomationAlertDetailsBase(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.AutomationAlertDetailsBase), false).AddField(1, "triggerType");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.AutomationAlertDetailsBase), false).AddField(2, "actionType");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.AutomationAlertDetailsBase), false).AddField(3, "problemId");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.AutomationAlertDetailsBase), false).AddField(4, "exception");
			// Subtype tags share one number space with the base's own fields 1 to 4. That is why
			// they start at 5, and a later field on this base needs a number above 10. A
			// DeliverToCustomerPortalDetails, for example, is written inside this message under
			// tag 9, next to triggerType, actionType, problemId and exception at tags 1 to 4. This
			// whole message is in turn nested under tag 1 of AlertDetailsBase.
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.AutomationAlertDetailsBase), false)
				.AddSubType(5, typeof(RentaZo.Networking.Common.ServerProject.AutomationCorpusAlertDetails))
				.AddSubType(6, typeof(RentaZo.Networking.Common.ServerProject.AutomationDocumentAlertDetails))
				.AddSubType(7, typeof(RentaZo.Networking.Common.ServerProject.AutomationTBAlertDetails))
				.AddSubType(8, typeof(RentaZo.Networking.Common.ServerProject.AutomationTMAlertDetails))
				.AddSubType(9, typeof(RentaZo.Networking.Common.ServerProject.DeliverToCustomerPortalDetails))
				.AddSubType(10, typeof(RentaZo.Networking.Common.ServerProject.ExportDeliveredCustomerPortalFilesDetails));
		}

		/// <summary>
		/// No fields are registered for this type. On the wire it carries only its identity,
		/// selected by tag 2 in AlertDetailsBase's subtype list.
		/// </summary>
		private static void RegisterContentConnectorDisconnectedDetails(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.ContentConnectorDisconnectedDetails), false);
		}

		/// <summary>
		/// Like the type above, it has no fields here and is identified only by tag 3 under
		/// AlertDetailsBase.
		/// </summary>
		private static void RegisterNewCustomerPortalProjectDetails(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.NewCustomerPortalProjectDetails), false);
		}

		/// <summary>
		/// Tag 4 under AlertDetailsBase selects this type. Its six members are numbered 1 to 6
		/// within its own nested message, so they cannot clash with the base's subtype numbers.
		/// </summary>
		private static void RegisterDeadlineMissedDetails(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DeadlineMissedDetails), false).AddField(1, "userOrSVGroupGuid");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DeadlineMissedDetails), false).AddField(2, "userOrSVGroupName");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DeadlineMissedDetails), false).AddField(3, "document");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DeadlineMissedDetails), false).AddField(4, "roleId");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DeadlineMissedDetails), false).AddField(5, "deadline");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DeadlineMissedDetails), false).AddField(6, "subvendor");
		}

		/// <summary>
		/// Tag 5 under AlertDetailsBase selects this type. Its tags 1 to 5 are numbered
		/// independently of AutomationAlertDetailsBase, even though both types map members named
		/// exception and problemId.
		/// </summary>
		private static void RegisterDocumentImportProblemAlertDetails(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentImportProblemAlertDetails), false).AddField(1, "sourceFilePath");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentImportProblemAlertDetails), false).AddField(2, "targetLangCodes");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentImportProblemAlertDetails), false).AddField(3, "importAction");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentImportProblemAlertDetails), false).AddField(4, "exception");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentImportProblemAlertDetails), false).AddField(5, "problemId");
		}

		/// <summary>
		/// A single field is mapped. How the collection in documents is encoded depends on that
		/// member's own type, which protobuf-net resolves when it serializes.
		/// </summary>
		private static void RegisterDocumentReadyForExportDetails(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentReadyForExportDetails), false).AddField(1, "documents");
		}

		/// <summary>
		/// Tag 7 under AlertDetailsBase selects this type. Only the document and roleId members are
		/// mapped; any other members are left off the wire.
		/// </summary>
		private static void RegisterFirstAcceptFailedDetails(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.FirstAcceptFailedDetails), false).AddField(1, "document");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.FirstAcceptFailedDetails), false).AddField(2, "roleId");
		}

		/// <summary>
		/// Unlike most alert types in this code, members here are mapped by PascalCase names. The
		/// strings must match the member names exactly, including case, for the lookup to succeed.
		/// </summary>
		private static void RegisterJobFailedAlertDetails(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.JobFailedAlertDetails), false).AddField(1, "JobTypeId");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.JobFailedAlertDetails), false).AddField(2, "InitiatorUser");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.JobFailedAlertDetails), false).AddField(3, "Exception");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.JobFailedAlertDetails), false).AddField(4, "Documents");
		}

		/// <summary>
		/// Tag 10 under AlertDetailsBase selects this type. Three members are mapped, in the order
		/// userGuid, userName, firstDeadline.
		/// </summary>
		private static void RegisterProjectNotCheckedOutDetails(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.ProjectNotCheckedOutDetails), false).AddField(1, "userGuid");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.ProjectNotCheckedOutDetails), false).AddField(2, "userName");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.ProjectNotCheckedOutDetails), false).AddField(3, "firstDeadline");
		}

		/// <summary>
		/// This type has the largest field list among the alert details (six members). It is
		/// selected by tag 11, the highest subtype number under AlertDetailsBase.
		/// </summary>
		private static void RegisterSlowProgressDetails(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.SlowProgressDetails), false).AddField(1, "userGuid");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.SlowProgressDetails), false).AddField(2, "userName");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.SlowProgressDetails), false).AddField(3, "documents");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.SlowProgressDetails), false).AddField(4, "roleId");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.SlowProgressDetails), false).AddField(5, "segmentStatistics");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.SlowProgressDetails), false).AddField(6, "lastDeadline");
		}

		/// <summary>
		/// This is the root of the alert hierarchy: a derived instance written as AlertDetailsBase
		/// carries the subtype tag of its concrete type. Number 9 is not assigned in this list.
		/// Assigning any of these numbers to a different type would make stored or in-flight
		/// payloads decode as the wrong class.
		/// </summary>
		private static void RegisterAlertDetailsBase(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.AlertDetailsBase), false)
				.AddSubType(1, typeof(RentaZo.Networking.Common.ServerProject.AutomationAlertDetailsBase))
				.AddSubType(2, typeof(RentaZo.Networking.Common.ServerProject.ContentConnectorDisconnectedDetails))
				.AddSubType(3, typeof(RentaZo.Networking.Common.ServerProject.NewCustomerPortalProjectDetails))
				.AddSubType(4, typeof(RentaZo.Networking.Common.ServerProject.DeadlineMissedDetails))
				.AddSubType(5, typeof(RentaZo.Networking.Common.ServerProject.DocumentImportProblemAlertDetails))
				.AddSubType(6, typeof(RentaZo.Networking.Common.ServerProject.DocumentReadyForExportDetails))
				.AddSubType(7, typeof(RentaZo.Networking.Common.ServerProject.FirstAcceptFailedDetails))
				.AddSubType(8, typeof(RentaZo.Networking.Common.ServerProject.JobFailedAlertDetails))
				.AddSubType(10, typeof(RentaZo.Networking.Common.ServerProject.ProjectNotCheckedOutDetails))
				.AddSubType(11, typeof(RentaZo.Networking.Common.ServerProject.SlowProgressDetails));
		}

		/// <summary>
		/// The four source-info types below are added as standalone types. No subtype links are
		/// declared for them in this code, so each is serialized only as its own message.
		/// </summary>
		private static void RegisterCorpusAlertSourceInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.CorpusAlertSourceInfo), false).AddField(1, "corpusGuid");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.CorpusAlertSourceInfo), false).AddField(2, "corpusName");
		}

		/// <summary>
		/// firstRowIndex and lastRowIndex are mapped as separate fields at tags 4 and 5. Nothing in
		/// this registration enforces any relation between them.
		/// </summary>
		private static void RegisterDocumentOrDivisionAlertSourceInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentOrDivisionAlertSourceInfo), false).AddField(1, "documentOrDivisionGuid");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentOrDivisionAlertSourceInfo), false).AddField(2, "documentName");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentOrDivisionAlertSourceInfo), false).AddField(3, "languageCode");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentOrDivisionAlertSourceInfo), false).AddField(4, "firstRowIndex");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentOrDivisionAlertSourceInfo), false).AddField(5, "lastRowIndex");
		}

		/// <summary>
		/// languageCodes sits at tag 3. Its encoding as a repeated field or otherwise depends on
		/// the member's declared type.
		/// </summary>
		private static void RegisterTBAlertSourceInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.TBAlertSourceInfo), false).AddField(1, "tbGuid");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.TBAlertSourceInfo), false).AddField(2, "tbName");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.TBAlertSourceInfo), false).AddField(3, "languageCodes");
		}

		/// <summary>
		/// Mirrors the TB registration above with its own tags 1 to 3. A single
		/// assignmentLanguageCode replaces the list of language codes.
		/// </summary>
		private static void RegisterTMAlertSourceInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.TMAlertSourceInfo), false).AddField(1, "tmGuid");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.TMAlertSourceInfo), false).AddField(2, "tmName");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.TMAlertSourceInfo), false).AddField(3, "assignmentLanguageCode");
		}

		/// <summary>
		/// Registers the project details type from the WebPM namespace. Its five members are mapped
		/// in declaration order, 1 to 5.
		/// </summary>
		private static void RegisterProjectDetails(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebPM.ProjectDetails), false).AddField(1, "ProjectInfo");
			model.Add(typeof(RentaZo.Networking.Common.WebPM.ProjectDetails), false).AddField(2, "Documents");
			model.Add(typeof(RentaZo.Networking.Common.WebPM.ProjectDetails), false).AddField(3, "Users");
			model.Add(typeof(RentaZo.Networking.Common.WebPM.ProjectDetails), false).AddField(4, "PeopleMatrix");
			model.Add(typeof(RentaZo.Networking.Common.WebPM.ProjectDetails), false).AddField(5, "TimeZoneInfo");
		}

		/// <summary>
		/// Thirteen members are mapped, tags 1 to 13. A new member must take 14 or above, because
		/// reusing a number would misread older payloads.
		/// </summary>
		private static void RegisterProjectSpecificValueContainer(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(1, "TemplateResourceName");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(2, "ProjectName");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(3, "SourceLanguageCode");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(4, "TargetLanguageCodes");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(5, "ProjectId");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(6, "ClientId");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(7, "Domain");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(8, "Subject");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(9, "Description");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(10, "TranslationMemories");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(11, "TermBases");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(12, "LiveDocs");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer), false).AddField(13, "Users");
		}

		/// <summary>
		/// ProjectTMInfo is a nested type inside ProjectSpecificValueContainer. It is registered on
		/// its own, so it needs its own Add call; registering the container does not cover it here.
		/// </summary>
		private static void RegisterProjectTMInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer.ProjectTMInfo), false).AddField(1, "Name");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer.ProjectTMInfo), false).AddField(2, "LanguageCode");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer.ProjectTMInfo), false).AddField(3, "IsWorking");
			model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer.ProjectTMInfo), false).AddField(4, "IsMaster");
		}

		/// <summary>
		/// Maps three resource collections. The member is spelled Termbases here, and AddField
		/// needs that exact spelling to find it.
		/// </summary>
		private static void RegisterProjectHeavyResources(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebPM.ProjectHeavyResources), false).AddField(1, "TranslationMemories");
			model.Add(typeof(RentaZo.Networking.Common.WebPM.ProjectHeavyResources), false).AddField(2, "Termbases");
			model.Add(typeof(RentaZo.Networking.Common.WebPM.ProjectHeavyResources), false).AddField(3, "LiveDocs");
		}

		/// <summary>
		/// Maps eight members, tags 1 to 8. QAErrorCount is mapped at tag 7 and
		/// PreventDeliveryOnQAError at tag 8.
		/// </summary>
		private static void RegisterDeliveryChecksResult(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryChecksResult), false).AddField(1, "DocumentNotAssigned");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryChecksResult), false).AddField(2, "DifferentWorkflowStatus");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryChecksResult), false).AddField(3, "HasPreviousActor");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryChecksResult), false).AddField(4, "HasFollowingActor");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryChecksResult), false).AddField(5, "AllSegmentsConfirmedProofread");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryChecksResult), false).AddField(6, "UserIsLastUserInRole");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryChecksResult), false).AddField(7, "QAErrorCount");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryChecksResult), false).AddField(8, "PreventDeliveryOnQAError");
		}

		/// <summary>
		/// Five members are mapped, tags 1 to 5, covering project, document and division GUIDs and
		/// two flags.
		/// </summary>
		private static void Register_RentaZoNetworkingCommonWebTrans_DeliveryRequest(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryRequest), false).AddField(1, "ServerProjectGuid");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryRequest), false).AddField(2, "DocumentGuid");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryRequest), false).AddField(3, "DivisionGuid");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryRequest), false).AddField(4, "ReturnDocsToPreviousActor");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DeliveryRequest), false).AddField(5, "CheckDocumentCanBeDelivered");
		}

		/// <summary>
		/// Six members are mapped. The string CannotAddWordsToIngoreList must match the member's
		/// actual spelling, because AddField resolves members by name.
		/// </summary>
		private static void RegisterBeginGetDocumentResult(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.BeginGetDocumentResult), false).AddField(1, "GetDocumentJobId");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.BeginGetDocumentResult), false).AddField(2, "DocumentWorkflowProperties");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.BeginGetDocumentResult), false).AddField(3, "DocumentDivisions");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.BeginGetDocumentResult), false).AddField(4, "CurrentUsersPackageWorkflowType");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.BeginGetDocumentResult), false).AddField(5, "CannotAddWordsToIngoreList");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.BeginGetDocumentResult), false).AddField(6, "RelativePath");
		}

		/// <summary>
		/// Nine members are mapped. Each of the three roles is covered by a names member followed
		/// by its deadline member, tags 3 to 8.
		/// </summary>
		private static void RegisterDocumentWorkflowData(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DocumentWorkflowData), false).AddField(1, "WorkflowStatus");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DocumentWorkflowData), false).AddField(2, "Deadline");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DocumentWorkflowData), false).AddField(3, "AssignedTranslatorNames");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DocumentWorkflowData), false).AddField(4, "TranslatorDeadline");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DocumentWorkflowData), false).AddField(5, "AssignedReviewer1Names");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DocumentWorkflowData), false).AddField(6, "Reviewer1Deadline");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DocumentWorkflowData), false).AddField(7, "AssignedReviewer2Names");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DocumentWorkflowData), false).AddField(8, "Reviewer2Deadline");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DocumentWorkflowData), false).AddField(9, "CanEdit");
		}

		/// <summary>
		/// Maps the two members of DocumentDivisions. DivisionMargin, registered just below, is a
		/// type of the same name as the member at tag 1.
		/// </summary>
		private static void RegisterDocumentDivisions(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DocumentDivisions), false).AddField(1, "DivisionMargin");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DocumentDivisions), false).AddField(2, "DocWorkflowData");
		}

		/// <summary>
		/// Tags 2 and 4 hold the first and last row indexes. Tags 3 and 5 hold the matching row
		/// GUIDs.
		/// </summary>
		private static void RegisterDivisionMargin(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DivisionMargin), false).AddField(1, "DivisionGuid");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DivisionMargin), false).AddField(2, "FirstRowIndex");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DivisionMargin), false).AddField(3, "FirstRowGuid");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DivisionMargin), false).AddField(4, "LastRowIndex");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DivisionMargin), false).AddField(5, "LastRowGuid");
		}

		/// <summary>
		/// Comes from the ServerProject.Versioning namespace. Its three lower-case member names,
		/// ending with the rowGuids collection, are mapped at tags 1 to 3.
		/// </summary>
		private static void RegisterGetSegmentHistoriesRequest(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.Versioning.GetSegmentHistoriesRequest), false).AddField(1, "serverProjectGuid");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.Versioning.GetSegmentHistoriesRequest), false).AddField(2, "documentGuid");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.Versioning.GetSegmentHistoriesRequest), false).AddField(3, "rowGuids");
		}

		/// <summary>
		/// DocumentDiscussionChanges at tag 3 refers to the type registered just below.
		/// </summary>
		private static void RegisterSaveRowResponse(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.SaveRowResponse), false).AddField(1, "FallenBackFromFastSave");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.SaveRowResponse), false).AddField(2, "SaveRowResult");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.SaveRowResponse), false).AddField(3, "DocumentDiscussionChanges");
		}

		/// <summary>
		/// The member strings name the hidden storage fields behind the auto-properties
		/// NewRowTopics, DeletedRowTopics and CurrentServerTimeUtc, so those fields are serialized
		/// directly. Turning any of these into a property with an explicit field changes that name
		/// and breaks the mapping.
		/// </summary>
		private static void RegisterDocumentDiscussionChanges(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.Discussion.DocumentDiscussionChanges), false).AddField(1, "<NewRowTopics>k__BackingField");
			model.Add(typeof(RentaZo.Networking.Common.Discussion.DocumentDiscussionChanges), false).AddField(2, "<DeletedRowTopics>k__BackingField");
			model.Add(typeof(RentaZo.Networking.Common.Discussion.DocumentDiscussionChanges), false).AddField(3, "<CurrentServerTimeUtc>k__BackingField");
		}

		/// <summary>
		/// Only the two members SaveRowRequestBytes and QuickSyncRequestBytes are mapped, at tags 1
		/// and 2.
		/// </summary>
		private static void RegisterSaveRowFastRequest(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.SaveRowFastRequest), false).AddField(1, "SaveRowRequestBytes");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.SaveRowFastRequest), false).AddField(2, "QuickSyncRequestBytes");
		}

		/// <summary>
		/// Three members are mapped, tags 1 to 3. NoLicenseReason sits at tag 3, after the two
		/// identifier fields.
		/// </summary>
		private static void RegisterDynamicLicenseInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DynamicLicenseInfo), false).AddField(1, "LicenseId");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DynamicLicenseInfo), false).AddField(2, "LicenseGuid");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DynamicLicenseInfo), false).AddField(3, "NoLicenseReason");
		}

		/// <summary>
		/// Maps SessionId and Edition.
		/// </summary>
		private static void RegisterDynamicLicenseIdentifier(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DynamicLicenseIdentifier), false).AddField(1, "SessionId");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DynamicLicenseIdentifier), false).AddField(2, "Edition");
		}

		/// <summary>
		/// Maps LicenseType and ProjectGuid.
		/// </summary>
		private static void RegisterDynamicLicenseRequest(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DynamicLicenseRequest), false).AddField(1, "LicenseType");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.DynamicLicenseRequest), false).AddField(2, "ProjectGuid");
		}

		/// <summary>
		/// Maps LicenseIdentifiers and SupportsWebLicenses.
		/// </summary>
		private static void RegisterRenewDynamicLicensesRequest(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.RenewDynamicLicensesRequest), false).AddField(1, "LicenseIdentifiers");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.RenewDynamicLicensesRequest), false).AddField(2, "SupportsWebLicenses");
		}

		/// <summary>
		/// A single member, Licenses, is mapped at tag 1.
		/// </summary>
		private static void RegisterRenewDynamicLicensesResponse(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.RenewDynamicLicensesResponse), false).AddField(1, "Licenses");
		}

		private static void RegisterWebTransTranslationParam(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// Tags 1 to 3 are mapped to the project, document and division GUID members.
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransTranslationParam), false).AddField(1, "ProjectGuid");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransTranslationParam), false).AddField(2, "DocumentGuid");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransTranslationParam), false).AddField(3, "DivisionGuid");
		}

		/// <summary>
		/// Seven members are mapped. DocumentBiddingInformation at tag 6 and DiscussionChanges at
		/// tag 4 carry nested structured data.
		/// </summary>
		private static void RegisterWebTransTranslationClientData(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransTranslationClientData), false).AddField(1, "ProjectHeadersRaw");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransTranslationClientData), false).AddField(2, "Users");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransTranslationClientData), false).AddField(3, "DeliverVisible");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransTranslationClientData), false).AddField(4, "DiscussionChanges");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransTranslationClientData), false).AddField(5, "ServerProjectInfo");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransTranslationClientData), false).AddField(6, "DocumentBiddingInformation");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransTranslationClientData), false).AddField(7, "ChangeTrackingSettings");
		}

		/// <summary>
		/// Comes from the ServerProject.DocumentSync namespace. Its four members are mapped at tags
		/// 1 to 4.
		/// </summary>
		private static void RegisterDocumentBiddingInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentSync.DocumentBiddingInfo), false).AddField(1, "Role");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentSync.DocumentBiddingInfo), false).AddField(2, "BiddingStatus");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentSync.DocumentBiddingInfo), false).AddField(3, "UserCanBid");
			model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentSync.DocumentBiddingInfo), false).AddField(4, "Rejected");
		}

		/// <summary>
		/// Five filter members are mapped, tags 1 to 5. CheckIfUserHasPackages, the last, is at tag
		/// 5.
		/// </summary>
		private static void RegisterOnlineTaskFilter(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.OnlineTaskFilter), false).AddField(1, "GroupByProjects");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.OnlineTaskFilter), false).AddField(2, "SearchText");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.OnlineTaskFilter), false).AddField(3, "TaskTypes");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.OnlineTaskFilter), false).AddField(4, "DeliveryDate");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.OnlineTaskFilter), false).AddField(5, "CheckIfUserHasPackages");
		}

		/// <summary>
		/// Three members are mapped. HiddenMissedDeadlineTaskCount is at tag 3, after the task list
		/// and the incomplete-package flag.
		/// </summary>
		private static void RegisterWebTransOnlineTasksClientData(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransOnlineTasksClientData), false).AddField(1, "OnlineTaskInfos");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransOnlineTasksClientData), false).AddField(2, "HasIncompletePackageTasks");
			model.Add(typeof(RentaZo.Networking.Common.WebTrans.WebTransOnlineTasksClientData), false).AddField(3, "HiddenMissedDeadlineTaskCount");
		}
	}
}
