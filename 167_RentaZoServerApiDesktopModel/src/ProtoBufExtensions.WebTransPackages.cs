/*
 * Extends a protobuf-net RuntimeTypeModel with the WebTrans package and online-task types. Each
 * method maps one type's member names to fixed field tags, and the base task type also declares
 * its two subtypes. Tags identify members on the wire, so peers and stored data must agree on
 * them.
 */
using System;
using System.Xml.Serialization;
using RentaZo.Networking.Common.WebTrans;
using ProtoBuf;
using ProtoBuf.Meta;

namespace RentaZo.Server.Api.Desktop.Model
{
    public static partial class ProtoBufExtensions
    {
	    /// <summary>
	    /// After the first call, Add returns the MetaType already known for OnlineTaskInfo. The
	    /// repeated lines therefore add fields to one definition rather than replacing it.
	    /// </summary>
	    private static void RegisterOnlineTaskInfo(this RuntimeTypeModel model)
	    {
	    	// Passing false skips protobuf-net's default member discovery, so only the members
	    	// named here are serialized.
	    	model.Add(typeof(OnlineTaskInfo), false).AddField(1,"ProjectGuid");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(2,"DocumentGuid");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(3,"RoleOfUser");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(4,"WorkFlowStatus");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(5,"SourceLangCode");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(6,"TargetLangCode");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(7,"TranslationDocName");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(8,"DeadlineForCurrentWorkflowStatus");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(9,"DeliveryDate");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(10,"ProjectName");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(11,"HasDiscussionTopics");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(12,"CanBid");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(13,"CanDeliver");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(14,"HasComments");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(15,"HasAnalysisReports");
	    		// From tag 16 on, a field key needs two varint bytes. For example, 16 << 3 = 128
	    		// exceeds the one-byte limit of 127, while tag 15 gives at most 15 << 3 | 7 = 127.
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(16,"AllowOverlappingWorkflow");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(17,"TaskType");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(18,"BiddingStatus");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(19,"BiddingDeadline");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(20,"UsersOfBidding");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(21,"IsDivision");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(22,"WebTransEnabled");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(23,"SegmentStatistics");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(24,"DivisionInfo");
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(25,"CommunicationDisabled");
	    		// New members need unused numbers after 26; renumbering would make existing data
	    		// and peers read values into the wrong members.
	    		model.Add(typeof(OnlineTaskInfo), false).AddField(26,"TranslationDocRelativePath");
	     }

	    /// <summary>
	    /// Member names are looked up on the type when registered, so renaming a TaskDivisionInfo
	    /// property without updating its string here makes registration fail.
	    /// </summary>
	    private static void RegisterTaskDivisionInfo(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(TaskDivisionInfo), false).AddField(1,"DivisionGuid");
	    		model.Add(typeof(TaskDivisionInfo), false).AddField(2,"FirstRowGuid");
	    		model.Add(typeof(TaskDivisionInfo), false).AddField(3,"LastRowGuid");
	    		model.Add(typeof(TaskDivisionInfo), false).AddField(4,"FirstRowIndex");
	    		model.Add(typeof(TaskDivisionInfo), false).AddField(5,"LastRowIndex");
	    		model.Add(typeof(TaskDivisionInfo), false).AddField(6,"SegmentStatistics");
	     }

	    /// <summary>
	    /// The filter travels as a nested message under tag 1, laid out by the PackageFilter
	    /// mapping.
	    /// </summary>
	    private static void RegisterListPackagesParams(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(ListPackagesParams), false).AddField(1,"Filter");
	    		model.Add(typeof(ListPackagesParams), false).AddField(2,"CheckIfUserHasOnlineTasks");
	     }

	    /// <summary>
	    /// Only DeliveryDate is mapped, so any other PackageFilter member is left out of the
	    /// serialized form.
	    /// </summary>
	    private static void RegisterPackageFilter(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(PackageFilter), false).AddField(1,"DeliveryDate");
	     }

	    private static void RegisterWebTransPackagesClientData(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(WebTransPackagesClientData), false).AddField(1,"Packages");
	    		model.Add(typeof(WebTransPackagesClientData), false).AddField(2,"HasIncompleteOnlineTasks");
	     }

	    /// <summary>
	    /// Packages and Deliveries are kept in separate tags 7 and 8.
	    /// </summary>
	    private static void RegisterPackageProjectInfo(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(PackageProjectInfo), false).AddField(1,"Completed");
	    		model.Add(typeof(PackageProjectInfo), false).AddField(2,"ProjectId");
	    		model.Add(typeof(PackageProjectInfo), false).AddField(3,"ProjectName");
	    		model.Add(typeof(PackageProjectInfo), false).AddField(4,"SrcLang");
	    		model.Add(typeof(PackageProjectInfo), false).AddField(5,"FirstDeadline");
	    		model.Add(typeof(PackageProjectInfo), false).AddField(6,"LastDeadline");
	    		model.Add(typeof(PackageProjectInfo), false).AddField(7,"Packages");
	    		model.Add(typeof(PackageProjectInfo), false).AddField(8,"Deliveries");
	     }

	    /// <summary>
	    /// Version and DownloadedAt follow PackageId at tags 2 and 3.
	    /// </summary>
	    private static void RegisterPackageInfo(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(PackageInfo), false).AddField(1,"PackageId");
	    		model.Add(typeof(PackageInfo), false).AddField(2,"Version");
	    		model.Add(typeof(PackageInfo), false).AddField(3,"DownloadedAt");
	     }

	    private static void RegisterDeliveryInfo(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(DeliveryInfo), false).AddField(1,"DeliveryId");
	    		model.Add(typeof(DeliveryInfo), false).AddField(2,"SequenceNumber");
	    		model.Add(typeof(DeliveryInfo), false).AddField(3,"DeliveredAt");
	    		model.Add(typeof(DeliveryInfo), false).AddField(4,"Result");
	     }

	    /// <summary>
	    /// Like the other request types below, it carries a single identifier at tag 1.
	    /// </summary>
	    private static void RegisterGetPackageContentParams(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(GetPackageContentParams), false).AddField(1,"PackageId");
	     }

	    /// <summary>
	    /// Tasks is tag 1 in both PackageContent and DeliveryContent, and each message keeps its
	    /// own tag space.
	    /// </summary>
	    private static void RegisterPackageContent(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(PackageContent), false).AddField(1,"Tasks");
	     }

	    /// <summary>
	    /// This tag 1 is numbered inside the subtype's nested message, so it does not clash with
	    /// the base type's DocumentId, which is also tag 1.
	    /// </summary>
	    private static void RegisterPackageDocTaskInfo(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(PackageDocTaskInfo), false).AddField(1,"ReportIsAvailable");
	     }

	    private static void RegisterDeliveryDocTaskInfo(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(DeliveryDocTaskInfo), false).AddField(1,"Result");
	     }

	    /// <summary>
	    /// Holds the members shared by both task kinds at tags 1 to 5, which both subtypes inherit
	    /// through the subtype tags.
	    /// </summary>
	    private static void RegisterPackageDocTaskBaseInfo(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(PackageDocTaskBaseInfo), false).AddField(1,"DocumentId");
	    		model.Add(typeof(PackageDocTaskBaseInfo), false).AddField(2,"DocumentName");
	    		model.Add(typeof(PackageDocTaskBaseInfo), false).AddField(3,"RoleOfUser");
	    		model.Add(typeof(PackageDocTaskBaseInfo), false).AddField(4,"TargLang");
	    		model.Add(typeof(PackageDocTaskBaseInfo), false).AddField(5,"Deadline");
	    		// Subtype tags share the base type's number space, so they must stay clear of 1 to
	    		// 5. A DeliveryDocTaskInfo is written with its Result inside a nested message
	    		// under tag 6, and a PackageDocTaskInfo under tag 7; the reader uses that tag to
	    		// choose which derived type to build.
	    		model.Add(typeof(PackageDocTaskBaseInfo), false).AddSubType(6, typeof(DeliveryDocTaskInfo)).AddSubType(7, typeof(PackageDocTaskInfo));
	     }

	    /// <summary>
	    /// Mirrors GetPackageContentParams, but with the delivery identifier.
	    /// </summary>
	    private static void RegisterGetDeliveryContentParams(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(GetDeliveryContentParams), false).AddField(1,"DeliveryId");
	     }

	    private static void RegisterDeliveryContent(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(DeliveryContent), false).AddField(1,"Tasks");
	     }

	    /// <summary>
	    /// The request sends ProjectId at tag 1, and the matching result returns Packages at tag 1
	    /// of its own message.
	    /// </summary>
	    private static void RegisterGetProjectPackagesParams(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(GetProjectPackagesParams), false).AddField(1,"ProjectId");
	     }

	    private static void RegisterGetProjectPackagesResult(this RuntimeTypeModel model)
	    {
	    	model.Add(typeof(GetProjectPackagesResult), false).AddField(1,"Packages");
	     }
	}
	
}
