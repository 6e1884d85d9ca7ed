/*
 * Builds a protobuf-net schema by hand for the discussion messages (forums, topics, filters,
 * relation references and data) and for the row tag, row meta and sub-segment types. Each private
 * extension method adds one type to a RuntimeTypeModel with default behaviour switched off, so
 * only the members named in AddField are serialized, each under the fixed number given. AddSubType
 * calls link inheritance chains, such as TopicEntryShort to TopicEntry to TopicEntryDetailed. A
 * derived object is then written as its base message, with the derived part nested under the
 * subtype number. The numbers are the wire contract: data written with one mapping reads back
 * correctly only through a model that uses the same numbers.
 */
using RentaZo.Networking.Common.Discussion;

namespace RentaZo.Server.Api.Desktop.Model
{
	public static partial class ProtoBufExtensions
	{
		private static void RegisterAlignmentRowTag(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// Passing false to Add skips protobuf-net's default member discovery, so
			// AlignmentRowTag carries exactly the twelve members listed below and nothing else.
			var meta = model.Add(typeof(RentaZo.ReferenceDocuments.Common.AlignmentRowTag), false);
			// AddField finds the member by this exact string, so it must match the declared name,
			// spelling included. On the wire the number, not the name, identifies the value.
			meta.AddField(1, "crossGuid");
			meta.AddField(2, "type");
			meta.AddField(3, "confidence");
			meta.AddField(4, "sourceMeta");
			meta.AddField(5, "targetMeta");
			meta.AddField(6, "splitJoinByUser");
			meta.AddField(7, "sourceSplitPositions");
			meta.AddField(8, "targetSplitPositions");
			meta.AddField(9, "sourceSideSubSegmLookupInfos");
			meta.AddField(10, "targetSideSugSegmLookupInfos");
			meta.AddField(11, "originalRowGuid");
			meta.AddField(12, "originalSourceSegment");
		}

		private static void RegisterBiLingRowTag(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// BiLingRowTag is also subtype 4 of RowTagBase, so its numbers 1 to 8 live in its own
			// nested message and do not clash with UserName and LastChanged at 1 and 2 of the
			// base.
			var meta = model.Add(typeof(RentaZo.ReferenceDocuments.Common.BiLingRowTag), false);
			meta.AddField(1, "RowID");
			meta.AddField(2, "Status");
			meta.AddField(3, "Comment");
			meta.AddField(4, "ContextID");
			meta.AddField(5, "FirstStructuralTagLabel");
			meta.AddField(6, "LastStructuralTagLabel");
			meta.AddField(7, "StartingWhitespaces");
			meta.AddField(8, "EndingWhitespaces");
		}

		private static void RegisterMonoLingRowTag(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// MonoLingRowTag lists the same members as BiLingRowTag without Status, so every
			// number from Comment onward is one lower than in BiLingRowTag; the two layouts are
			// not interchangeable.
			var meta = model.Add(typeof(RentaZo.ReferenceDocuments.Common.MonoLingRowTag), false);
			meta.AddField(1, "RowID");
			meta.AddField(2, "Comment");
			meta.AddField(3, "ContextID");
			meta.AddField(4, "FirstStructuralTagLabel");
			meta.AddField(5, "LastStructuralTagLabel");
			meta.AddField(6, "StartingWhitespaces");
			meta.AddField(7, "EndingWhitespaces");
		}

		private static void RegisterRowTagBase(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(RentaZo.ReferenceDocuments.Common.RowTagBase), false);
			meta.AddField(1, "UserName");
			meta.AddField(2, "LastChanged");
			// Subtype tags share the number space of RowTagBase's own fields, so they start at 3,
			// after its two fields. A row tag is written as a RowTagBase message whose field 3, 4
			// or 5 carries the derived part, and the tag found on read decides which concrete
			// class is built.
			meta.AddSubType(3, typeof(RentaZo.ReferenceDocuments.Common.AlignmentRowTag))
				.AddSubType(4, typeof(RentaZo.ReferenceDocuments.Common.BiLingRowTag))
				.AddSubType(5, typeof(RentaZo.ReferenceDocuments.Common.MonoLingRowTag));
		}

		private static void RegisterRowMeta(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(RentaZo.CoreStructures.RowMeta), false);
			// RowMeta has no base or subtype link here. Its order also differs from the row tags:
			// StructuralPosition takes 3, and both whitespace members come before the structural
			// tag labels.
			meta.AddField(1, "RowID");
			meta.AddField(2, "ContextId");
			meta.AddField(3, "StructuralPosition");
			meta.AddField(4, "StartingWhitespaces");
			meta.AddField(5, "EndingWhitespaces");
			meta.AddField(6, "FirstStructuralTagLabel");
			meta.AddField(7, "LastStructuralTagLabel");
		}

		private static void RegisterSubSegmentLookupInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(RentaZo.CoreStructures.RowDecorations.SubSegmentLookupInfo), false);
			// The angle-bracket names are the backing fields of auto-properties, so serialization
			// bypasses the property accessors. Renaming the property changes its backing field
			// name, and this lookup would no longer find it.
			meta.AddField(1, "<StartPos>k__BackingField");
			meta.AddField(2, "<Length>k__BackingField");
			meta.AddField(3, "<Id>k__BackingField");
		}

		private static void RegisterDiscussionConfig(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(DiscussionConfig), false);
			// The four DiscussionConfig switches are numbered 1 to 4 in the order listed.
			meta.AddField(1, "EnableDiscussions");
			meta.AddField(2, "EnableGenericDiscussions");
			meta.AddField(3, "EnableQTermDiscussions");
			meta.AddField(4, "EnableEmailNotifications");
		}

		private static void RegisterForumEntry(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ForumEntry), false);
			meta.AddField(1, "<Guid>k__BackingField");
			meta.AddField(2, "<Name>k__BackingField");
			meta.AddField(3, "<TopicCount>k__BackingField");
			meta.AddField(4, "<Type>k__BackingField");
		}

		private static void RegisterNewTopic(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(NewTopic), false);
			meta.AddField(1, "forumGuid");
			meta.AddField(2, "summary");
			meta.AddField(3, "problem");
			meta.AddField(4, "answer");
			meta.AddField(5, "assignedToUserSID");
			meta.AddField(6, "sourceLanguage");
			meta.AddField(7, "targetLanguage");
			meta.AddField(8, "primaryRelationType");
		}

		private static void RegisterNewTopicResult(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(NewTopicResult), false);
			meta.AddField(1, "Guid");
			meta.AddField(2, "UniqueID");
		}

		private static void RegisterFilterTopicsParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(FilterTopicsParam), false);
			// Filter and SelectTopicParam are nested objects serialized through their own
			// registrations in this file, so their inner numbering is independent of the 1 and 2
			// used here.
			meta.AddField(1, "<Filter>k__BackingField");
			meta.AddField(2, "<SelectTopicParam>k__BackingField");
		}

		private static void RegisterTopicFilter(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(TopicFilter), false);
			// Sort settings sit at 12 and 13 and paging at 14 and 15. Because TopicFilter is also
			// subtype 3 of TopicFilterNameAndID, these fields are written inside that nested
			// message.
			meta.AddField(1, "<Keyword>k__BackingField");
			meta.AddField(2, "<Forums>k__BackingField");
			meta.AddField(3, "<Projects>k__BackingField");
			meta.AddField(4, "<TermBases>k__BackingField");
			meta.AddField(5, "<Documents>k__BackingField");
			meta.AddField(6, "<CreatedByUserSID>k__BackingField");
			meta.AddField(7, "<AssignedToUserSID>k__BackingField");
			meta.AddField(8, "<StatusShow>k__BackingField");
			meta.AddField(9, "<StatusHide>k__BackingField");
			meta.AddField(10, "<PriorityForStarred>k__BackingField");
			meta.AddField(11, "<ShowOnlyStarredByMe>k__BackingField");
			meta.AddField(12, "<SortColumn>k__BackingField");
			meta.AddField(13, "<SortDirection>k__BackingField");
			meta.AddField(14, "<PageSize>k__BackingField");
			meta.AddField(15, "<Page>k__BackingField");
		}

		private static void RegisterSelectTopicParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// SelectTopicParam has one member, so the AddField call is chained straight onto Add.
			model.Add(typeof(SelectTopicParam), false).AddField(1, "<CalculateHasNote>k__BackingField");
		}

		private static void RegisterTopicFilterNameAndID(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(TopicFilterNameAndID), false);
			meta.AddField(1, "<Name>k__BackingField");
			meta.AddField(2, "<Guid>k__BackingField");
			// Subtype 3 follows Name and Guid at 1 and 2, so a TopicFilter is written as a
			// TopicFilterNameAndID message with Name and Guid at 1 and 2 and the filter fields
			// nested under 3.
			meta.AddSubType(3, typeof(TopicFilter));
		}

		private static void RegisterTopicsResult(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(TopicsResult), false);
			meta.AddField(1, "<Topics>k__BackingField");
			meta.AddField(2, "<Total>k__BackingField");
		}

		private static void RegisterTopicEntryDetailed(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// The PrimaryRelationData value at 1 is polymorphic and is resolved through the seven
			// subtypes registered for PrimaryRelationData.
			model.Add(typeof(TopicEntryDetailed), false).AddField(1, "<PrimaryRelationData>k__BackingField");
		}

		private static void RegisterTopicEntry(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(TopicEntry), false);
			meta.AddField(1, "<IsStarred>k__BackingField");
			meta.AddField(2, "<IsMonitored>k__BackingField");
			meta.AddField(3, "<IsSticky>k__BackingField");
			meta.AddField(4, "<CanEdit>k__BackingField");
			meta.AddField(5, "assignedToUserDomain");
			// Number 6 follows this type's five fields. With subtype 26 on TopicEntryShort this
			// makes a three-level chain: a TopicEntryDetailed is written as a TopicEntryShort
			// message, holding a TopicEntry at 26, which holds the detailed part at 6.
			meta.AddSubType(6, typeof(TopicEntryDetailed));
		}

		private static void RegisterTopicEntryShort(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(TopicEntryShort), false);
			meta.AddField(1, "<Guid>k__BackingField");
			meta.AddField(2, "<Summary>k__BackingField");
			meta.AddField(3, "<Problem>k__BackingField");
			meta.AddField(4, "<Answer>k__BackingField");
			meta.AddField(5, "<Status>k__BackingField");
			meta.AddField(6, "<StatusInt>k__BackingField");
			meta.AddField(7, "<LastMofidiedByUserSID>k__BackingField");
			meta.AddField(8, "<LastModifiedDateUtc>k__BackingField");
			meta.AddField(9, "<CreatedByUserSID>k__BackingField");
			meta.AddField(10, "<CreatedDateUtc>k__BackingField");
			meta.AddField(11, "<AssignedToUserSID>k__BackingField");
			meta.AddField(12, "<SourceLang>k__BackingField");
			meta.AddField(13, "<TargetLang>k__BackingField");
			meta.AddField(14, "<UniqueID>k__BackingField");
			meta.AddField(15, "<ForumGuid>k__BackingField");
			meta.AddField(16, "<ForumName>k__BackingField");
			meta.AddField(17, "<PermissionType>k__BackingField");
			meta.AddField(18, "<PrimaryRelationType>k__BackingField");
			meta.AddField(19, "<PrimaryRelatedObjectName>k__BackingField");
			meta.AddField(20, "<PrimaryRelationReference>k__BackingField");
			meta.AddField(21, "<AssignedToUserName>k__BackingField");
			meta.AddField(22, "<CreatedByUserName>k__BackingField");
			meta.AddField(23, "<LastModifiedByUserName>k__BackingField");
			meta.AddField(24, "<HasNote>k__BackingField");
			meta.AddField(25, "<Permission>k__BackingField");
			// Subtype 26 takes the first number after the 25 fields, so a new TopicEntryShort
			// field would need 27 or higher.
			meta.AddSubType(26, typeof(TopicEntry));
		}

		private static void RegisterPrimaryRelationData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// PrimaryRelationData registers no fields of its own, so its seven subtypes take
			// numbers 1 to 7 directly, and a plain PrimaryRelationData instance carries no data on
			// the wire.
			model.Add(typeof(PrimaryRelationData), false)
				.AddSubType(1, typeof(ProjectRelationData))
				.AddSubType(2, typeof(DocumentRelationData))
				.AddSubType(3, typeof(DocumentRowRelationData))
				.AddSubType(4, typeof(TermbaseRelationData))
				.AddSubType(5, typeof(TBEntryRelationData))
				.AddSubType(6, typeof(TBTermRelationData))
				.AddSubType(7, typeof(LQARelationData));
		}

		private static void RegisterDocumentRowReference(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(DocumentRowReference), false).AddField(1, "<RowGuid>k__BackingField");
		}

		private static void RegisterDocumentReference(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(DocumentReference), false);
			meta.AddField(1, "<DocumentGuid>k__BackingField");
			// DocumentRowReference extends DocumentReference, so a row reference carries
			// DocumentGuid at 1 of this level and RowGuid at 1 of the nested level under 2.
			meta.AddSubType(2, typeof(DocumentRowReference));
		}

		private static void RegisterProjectReference(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ProjectReference), false);
			meta.AddField(1, "<ProjectGuid>k__BackingField");
			meta.AddSubType(2, typeof(DocumentReference));
		}

		private static void RegisterLQAReference(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// LQAReference is a direct subtype of PrimaryRelationReference, outside the project
			// chain, so it repeats ProjectGuid, DocumentGuid and RowGuid as its own flat fields 1
			// to 3 and adds LQAGuid at 4.
			var meta = model.Add(typeof(LQAReference), false);
			meta.AddField(1, "<ProjectGuid>k__BackingField");
			meta.AddField(2, "<DocumentGuid>k__BackingField");
			meta.AddField(3, "<RowGuid>k__BackingField");
			meta.AddField(4, "<LQAGuid>k__BackingField");
		}

		private static void RegisterTBTermReference(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(TBTermReference), false).AddField(1, "<TermID>k__BackingField");
		}

		private static void RegisterTBEntryReference(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(TBEntryReference), false);
			meta.AddField(1, "<EntryID>k__BackingField");
			// The termbase chain mirrors the project chain: TermbaseReference with TbGuid, then
			// TBEntryReference with EntryID, then TBTermReference with TermID, each level nesting
			// the next at subtype 2.
			meta.AddSubType(2, typeof(TBTermReference));
		}

		private static void RegisterTermbaseReference(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(TermbaseReference), false);
			meta.AddField(1, "<TbGuid>k__BackingField");
			meta.AddSubType(2, typeof(TBEntryReference));
		}

		private static void RegisterPrimaryRelationReference(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// Worked trace: a DocumentRowReference is written as a PrimaryRelationReference. Its
			// field 1 holds a ProjectReference (ProjectGuid at 1), whose field 2 holds a
			// DocumentReference (DocumentGuid at 1), whose field 2 holds RowGuid at 1.
			model.Add(typeof(PrimaryRelationReference), false)
				.AddSubType(1, typeof(ProjectReference))
				.AddSubType(2, typeof(LQAReference))
				.AddSubType(3, typeof(TermbaseReference));
		}

		private static void RegisterProjectRelationData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ProjectRelationData), false);
			meta.AddField(1, "<ProjectName>k__BackingField");
			meta.AddField(2, "<SrourceLang>k__BackingField");
			meta.AddField(3, "<TargetLangs>k__BackingField");
		}

		private static void RegisterDocumentRelationData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(DocumentRelationData), false);
			// DocumentRelationData repeats ProjectName and the language members instead of
			// deriving from ProjectRelationData, because all relation data types are siblings
			// under PrimaryRelationData. TargetLang here is a single member at 4, where
			// ProjectRelationData has TargetLangs at 3.
			meta.AddField(1, "<ProjectName>k__BackingField");
			meta.AddField(2, "<DocumentName>k__BackingField");
			meta.AddField(3, "<SrourceLang>k__BackingField");
			meta.AddField(4, "<TargetLang>k__BackingField");
		}

		private static void RegisterDocumentRowRelationData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(DocumentRowRelationData), false);
			meta.AddField(1, "<ProjectName>k__BackingField");
			meta.AddField(2, "<DocumentName>k__BackingField");
			meta.AddField(3, "<SrourceLang>k__BackingField");
			meta.AddField(4, "<TargetLang>k__BackingField");
			// DocumentRowRelationData keeps the first four numbers of DocumentRelationData and
			// adds SourceSegment at 5.
			meta.AddField(5, "<SourceSegment>k__BackingField");
		}

		private static void RegisterTermbaseRelationData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(TermbaseRelationData), false);
			// The three termbase relation data types all put TermbaseName at 1 and differ only in
			// field 2: Languages, Entry or Term.
			meta.AddField(1, "<TermbaseName>k__BackingField");
			meta.AddField(2, "<Languages>k__BackingField");
		}

		private static void RegisterTBEntryRelationData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(TBEntryRelationData), false);
			meta.AddField(1, "<TermbaseName>k__BackingField");
			meta.AddField(2, "<Entry>k__BackingField");
		}

		private static void RegisterTBTermRelationData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(TBTermRelationData), false);
			meta.AddField(1, "<TermbaseName>k__BackingField");
			meta.AddField(2, "<Term>k__BackingField");
		}

		private static void RegisterLQARelationData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(LQARelationData), false);
			meta.AddField(1, "<ProjectName>k__BackingField");
			meta.AddField(2, "<DocumentName>k__BackingField");
			meta.AddField(3, "<SrourceLang>k__BackingField");
			meta.AddField(4, "<TargetLang>k__BackingField");
			// LQARelationData shares numbers 1 to 4 with the document relation data types. It then
			// adds the four index members at 5 to 8 and OriginalText at 9.
			meta.AddField(5, "<RowIdx>k__BackingField");
			meta.AddField(6, "<CategoryIdx>k__BackingField");
			meta.AddField(7, "<SubCategoryIdx>k__BackingField");
			meta.AddField(8, "<SeverityIdx>k__BackingField");
			meta.AddField(9, "<OriginalText>k__BackingField");
		}

		private static void RegisterTBEntryExtract(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(TBEntryExtract), false).AddField(1, "<Terms>k__BackingField");
		}

		private static void Register_RentaZoNetworkingCommonDiscussion_TBTermExtract(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// TBTermExtract is numbered on its own, with Language at 1 and Text at 2, independent
			// of TBEntryExtract's Terms at 1.
			var meta = model.Add(typeof(TBTermExtract), false);
			meta.AddField(1, "<Language>k__BackingField");
			meta.AddField(2, "<Text>k__BackingField");
		}

		private static void RegisterFilterTopicsAndSaveSettingsParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(FilterTopicsAndSaveSettingsParam), false);
			// Filter and SelectTopicParam use the same numbers, 1 and 2, as in FilterTopicsParam,
			// and ProfileDbKey and profileData follow at 3 and 4. The two types are registered as
			// unrelated, not as base and subtype.
			meta.AddField(1, "<Filter>k__BackingField");
			meta.AddField(2, "<SelectTopicParam>k__BackingField");
			meta.AddField(3, "<ProfileDbKey>k__BackingField");
			meta.AddField(4, "<profileData>k__BackingField");
		}

		private static void RegisterListDocRowTopicsWithNotesParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ListDocRowTopicsWithNotesParam), false);
			// ProjectGuid and DocumentGuid take 1 and 2 here, as in
			// ListDocumentTopicsWithNotesParam, with RowGuid added at 3.
			meta.AddField(1, "<ProjectGuid>k__BackingField");
			meta.AddField(2, "<DocumentGuid>k__BackingField");
			meta.AddField(3, "<RowGuid>k__BackingField");
		}

		private static void RegisterListTbEntryTopicsParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ListTbEntryTopicsParam), false);
			// TermbaseGuid at 1 and EntryID at 2 match HasTbEntryTopicParam; only this type adds
			// SelectTopicParam at 3.
			meta.AddField(1, "<TermbaseGuid>k__BackingField");
			meta.AddField(2, "<EntryID>k__BackingField");
			meta.AddField(3, "<SelectTopicParam>k__BackingField");
		}

		private static void RegisterListTbEntryTopicsResult(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ListTbEntryTopicsResult), false);
			// Entry-level and term-level topic lists travel as separate fields, EntryTopics at 1
			// and TermTopics at 2.
			meta.AddField(1, "<EntryTopics>k__BackingField");
			meta.AddField(2, "<TermTopics>k__BackingField");
		}

		private static void RegisterListTopicsOfPrimaryRelationParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// RelationRef at 1 is resolved polymorphically through the PrimaryRelationReference
			// subtypes, so any project, LQA or termbase reference can be passed here.
			model.Add(typeof(ListTopicsOfPrimaryRelationParam), false).AddField(1, "<RelationRef>k__BackingField");
		}

		private static void RegisterListDocumentTopicsWithNotesParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ListDocumentTopicsWithNotesParam), false);
			meta.AddField(1, "<ProjectGuid>k__BackingField");
			meta.AddField(2, "<DocumentGuid>k__BackingField");
		}

		private static void RegisterHasTbEntryTopicParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(HasTbEntryTopicParam), false);
			meta.AddField(1, "<TermbaseGuid>k__BackingField");
			meta.AddField(2, "<EntryID>k__BackingField");
		}
	}
}
