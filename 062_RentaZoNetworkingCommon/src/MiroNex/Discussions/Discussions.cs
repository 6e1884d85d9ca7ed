/*
 * Defines the data-contract types exchanged with the discussions web service: request parameters,
 * forum, topic and note listings, topic history entries, and the references that tie a topic to a
 * project, document, row, LQA item, termbase entry or term. Constructors set every value once, and
 * every field except HistoryEntry.CreatedByUserInfo is readonly. The KnownType lists on
 * HistoryEntry and PrimaryRelationReference let a DataContractSerializer carry subclass instances
 * where the base type is declared. Several history entry types have a second constructor that
 * rebuilds their values from a byte array read with BinaryReader in a fixed field order.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Timers;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
	#region "Web service data structures"
	/// <summary>
	/// Request for the users a topic can be assigned to. The forum type is required, and the
	/// relation guid is nullable, so a caller can send the type alone.
	/// </summary>
	[DataContract]
	public class GetAssignableUsersParam
	{
		[DataMember]
		public readonly ForumType Type;
		[DataMember]
		public readonly Guid? RelationGuid;

		public GetAssignableUsersParam(ForumType type, Guid? relationGuid)
		{
			Type = type;
			RelationGuid = relationGuid;
		}
	}

	/// <summary>
	/// One row of a forum listing: identity, display name, topic count and forum type. LastActivity
	/// is nullable, so a forum can be listed without an activity time.
	/// </summary>
	[DataContract]
	public class ForumEntry
	{
		[DataMember]
		public readonly Guid Guid;
		[DataMember]
		public readonly String Name;
		[DataMember]
		public readonly int TopicCount;
		[DataMember]
		public readonly ForumType Type;
		[DataMember]
		public readonly DateTime? LastActivity;

		public ForumEntry(Guid guid, string name, int topicCount, ForumType type, DateTime? lastActivity)
		{
			Guid = guid;
			Name = name;
			TopicCount = topicCount;
			Type = type;
			LastActivity = lastActivity;
		}
	}

	/// <summary>
	/// One selectable target that a topic can be placed under, tagged by ForumType. The language
	/// arrays are stored as the references passed in, so later changes to those arrays show through
	/// this object.
	/// </summary>
	[DataContract]
	public class GenericForumOrPrimaryRelation
	{
		[DataMember]
		public readonly ForumType Type;
		[DataMember]
		public readonly String Name;
		[DataMember]
		public readonly Guid Guid;
		[DataMember]
		public readonly string[] SourceLangs;
		[DataMember]
		public readonly string[] TargetLangs;

		public GenericForumOrPrimaryRelation(ForumType type, string name, Guid guid, string[] sourceLangs, string[] targetLangs)
		{
			Type = type;
			Name = name;
			Guid = guid;
			SourceLangs = sourceLangs;
			TargetLangs = targetLangs;
		}
	}

	/// <summary>
	/// Reply from the server to GetTopicDetails()
	/// </summary>
	[DataContract]
	public class TopicDetails : TopicEntry
	{
		/// <summary>
		/// These three members are the per-user additions that TopicDetails makes to the TopicEntry
		/// summary data.
		/// </summary>
		[DataMember]
		public readonly bool IsMonitored;
		[DataMember]
		public readonly DiscussionTopicPermission Permission;
		[DataMember]
		public readonly int NumberOfLinkedDiscussions;

		/// <summary>
		/// The first twenty arguments go to TopicEntry unchanged and in the same order, and only
		/// the last three are stored here. A new TopicEntry parameter must therefore be threaded
		/// through this signature as well.
		/// </summary>
		public TopicDetails(Guid guid, string uniqueId, ForumType forumType, string forumName, Guid forumGuid, RelationType? primaryRelationType, PrimaryRelationReference primaryRelation, string summary, string problem, string answer, TopicStatus status, bool isStarred, bool isPinned, int numberOfComments, UserInfo assignedUser, DateTime? lastActivity, string sourceLangCode, string targetLangCode, string createdByUsername, DateTime creationDate, bool isMonitored, DiscussionTopicPermission permission, int numberOfLinkedDiscussions)
			: base(guid, uniqueId, forumType, forumName, forumGuid, primaryRelationType, primaryRelation, summary, problem, answer, status, isStarred, isPinned, numberOfComments, assignedUser, lastActivity, sourceLangCode, targetLangCode, createdByUsername, creationDate)
		{
			IsMonitored = isMonitored;
			Permission = permission;
			NumberOfLinkedDiscussions = numberOfLinkedDiscussions;
		}
	}

	/// <summary>
	/// Payload for a topic-management view that bundles the topic list with the forums or relations
	/// the topics can be moved to or filed under.
	/// </summary>
	[DataContract]
	public class ManageTopicsClientData
	{
		[DataMember]
		public readonly TopicEntry[] Topics;
		[DataMember]
		public readonly GenericForumOrPrimaryRelation[] GenericForumOrPrimaryRelations;

		public ManageTopicsClientData(TopicEntry[] topics, GenericForumOrPrimaryRelation[] genericForumOrPrimaryRelations)
		{
			Topics = topics;
			GenericForumOrPrimaryRelations = genericForumOrPrimaryRelations;
		}
	}

	/// <summary>
	/// Base class for log history entry. That is, description of an event.
	/// </summary>
	[KnownType(typeof(TopicCreatedHistoryEntry))]
	[KnownType(typeof(TopicStatusChangedHistoryEntry))]
	[KnownType(typeof(TopicFieldChangedHistoryEntry))]
	[KnownType(typeof(TopicNoteHistoryEntry))]
	[KnownType(typeof(SecondaryRelationHistoryEntry))]
	[KnownType(typeof(PermissionTypeChangedHistoryEntry))]
	[KnownType(typeof(PermissionChangedHistoryEntry))]
	[KnownType(typeof(PermissionExpiryChangedHistoryEntry))]
	[KnownType(typeof(UserPermissionChangedHistoryEntry))]
	[DataContract]
	public abstract class HistoryEntry
	{
		[DataMember]
		public readonly Guid TopicGuid;
		[DataMember]
		public readonly HistoryEvent Event;
		[DataMember]
		public readonly DateTime CreatedDateUtc;
		/// <summary>
		/// This is the only non-readonly field in the document, so code can replace the author info
		/// after construction, for example after a user lookup.
		/// </summary>
		[DataMember]
		public UserInfo CreatedByUserInfo;

		/// <summary>
		/// Protected, so only the subclasses build entries. The event value is stored as given and
		/// is never checked against the subclass that carries it.
		/// </summary>
		protected HistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo)
		{
			TopicGuid = topicGuid;
			Event = @event;
			CreatedDateUtc = createdDateUtc;
			CreatedByUserInfo = createdByUserInfo;
		}
	}

	/// <summary>
	/// Carries nothing beyond the common fields, because creating a topic has no before and after
	/// values.
	/// </summary>
	[DataContract]
	public class TopicCreatedHistoryEntry : HistoryEntry
	{
		public TopicCreatedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo) { }
	}

	[DataContract]
	public class TopicStatusChangedHistoryEntry : HistoryEntry
	{
		[DataMember]
		public readonly TopicStatus FromValue;
		[DataMember]
		public readonly TopicStatus ToValue;

		public TopicStatusChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, TopicStatus fromValue, TopicStatus toValue)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			FromValue = fromValue;
			ToValue = toValue;
		}

		/// <summary>
		/// Rebuilds the change from stored bytes: two length-prefixed strings as written by
		/// BinaryWriter.Write(string), where a five-character name is one length byte of 5 followed
		/// by its characters. Enum.Parse turns each string into a TopicStatus. It is case-sensitive
		/// and also accepts numeric text. An unknown name throws ArgumentException, and data that
		/// ends early throws EndOfStreamException.
		/// </summary>
		public TopicStatusChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, byte[] historyData)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			// Disposing the BinaryReader also disposes the stream it wraps. The outer using is
			// still correct but adds nothing.
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(historyData))
			{
				using (System.IO.BinaryReader reader = new System.IO.BinaryReader(ms))
				{
					// The read order must match the write order: the old value first, then the new
					// one. Swapping them would invert the recorded change.
					FromValue = (TopicStatus)Enum.Parse(typeof(TopicStatus), reader.ReadString());
					ToValue = (TopicStatus)Enum.Parse(typeof(TopicStatus), reader.ReadString());
				}
			}
		}
	}

	[DataContract]
	public class TopicFieldChangedHistoryEntry : HistoryEntry
	{
		[DataMember]
		public readonly string FromValue;
		[DataMember]
		public readonly string ToValue;

		public TopicFieldChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, String fromValue, String toValue)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			FromValue = fromValue;
			ToValue = toValue;
		}

		/// <summary>
		/// Reads two raw length-prefixed strings, old value then new. ReadString never returns
		/// null, so values rebuilt this way are never null, unlike values passed to the other
		/// constructor.
		/// </summary>
		public TopicFieldChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, byte[] historyData)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(historyData))
			{
				using (System.IO.BinaryReader reader = new System.IO.BinaryReader(ms))
				{
					FromValue = reader.ReadString();
					ToValue = reader.ReadString();
				}
			}
		}
	}

	[DataContract]
	public class TopicNoteHistoryEntry : HistoryEntry
	{
		[DataMember]
		public readonly Guid NoteGuid;

		public TopicNoteHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, Guid noteGuid)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			NoteGuid = noteGuid;
		}

		/// <summary>
		/// The stored data is a bare 16-byte guid with no length prefix.
		/// </summary>
		public TopicNoteHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, byte[] historyData)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(historyData))
			{
				using (System.IO.BinaryReader reader = new System.IO.BinaryReader(ms))
				{
					// ReadBytes returns fewer bytes if the stream is short, and the Guid
					// constructor then throws ArgumentException because it needs exactly 16. The
					// bytes are taken in the layout that Guid.ToByteArray produces.
					NoteGuid = new Guid(reader.ReadBytes(16));
				}
			}
		}
	}

	[DataContract]
	public class SecondaryRelationHistoryEntry : HistoryEntry
	{
		[DataMember]
		public readonly String ForumName;
		[DataMember]
		public readonly String TopicName;

		public SecondaryRelationHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, string forumName, string topicName)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			ForumName = forumName;
			TopicName = topicName;
		}

		/// <summary>
		/// Expects the forum name first and the topic name second, both as length-prefixed strings.
		/// </summary>
		public SecondaryRelationHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, byte[] historyData)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(historyData))
			{
				using (System.IO.BinaryReader reader = new System.IO.BinaryReader(ms))
				{
					ForumName = reader.ReadString();
					TopicName = reader.ReadString();
				}
			}
		}
	}

	[DataContract]
	public class PermissionTypeChangedHistoryEntry : HistoryEntry
	{
		[DataMember]
		public readonly TopicPermissionType FromValue;
		[DataMember]
		public readonly TopicPermissionType ToValue;

		public PermissionTypeChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, TopicPermissionType fromValue, TopicPermissionType toValue)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			FromValue = fromValue;
			ToValue = toValue;
		}

		/// <summary>
		/// Same layout as the status change: two length-prefixed enum names, old then new, parsed
		/// case-sensitively into TopicPermissionType.
		/// </summary>
		public PermissionTypeChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, byte[] historyData)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(historyData))
			{
				using (System.IO.BinaryReader reader = new System.IO.BinaryReader(ms))
				{
					FromValue = (TopicPermissionType)Enum.Parse(typeof(TopicPermissionType), reader.ReadString());
					ToValue = (TopicPermissionType)Enum.Parse(typeof(TopicPermissionType), reader.ReadString());
				}
			}
		}
	}

	[DataContract]
	public class PermissionChangedHistoryEntry : HistoryEntry
	{
		[DataMember]
		public readonly String UserOrGroupName;
		[DataMember]
		public readonly UserOrGroup UserOrGroup;

		public PermissionChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, String userOrGroupName, UserOrGroup userOrGroup)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			UserOrGroupName = userOrGroupName;
			UserOrGroup = userOrGroup;
		}

		/// <summary>
		/// The stored layout is a length-prefixed name followed by a four-byte little-endian
		/// integer that identifies whether the name is a user or a group.
		/// </summary>
		public PermissionChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, byte[] historyData)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(historyData))
			{
				using (System.IO.BinaryReader reader = new System.IO.BinaryReader(ms))
				{
					UserOrGroupName = reader.ReadString();
					// The cast does not validate the value, so any integer is accepted, even one
					// that names no UserOrGroup member. For example, the bytes 01 00 00 00 become
					// (UserOrGroup)1.
					UserOrGroup = (UserOrGroup)reader.ReadInt32();
				}
			}
		}
	}

	/// <summary>
	/// Has no byte-array constructor, so it can only be built from explicit values. Both dates are
	/// nullable, so a change to or from having no expiry can be recorded.
	/// </summary>
	[DataContract]
	public class PermissionExpiryChangedHistoryEntry : HistoryEntry
	{
		[DataMember]
		public readonly String UserOrGroupName;
		[DataMember]
		public readonly UserOrGroup UserOrGroup;
		[DataMember]
		public readonly DateTime? FromValue;
		[DataMember]
		public readonly DateTime? ToValue;

		public PermissionExpiryChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, String userOrGroupName, UserOrGroup userOrGroup, DateTime? fromValue, DateTime? toValue)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			UserOrGroupName = userOrGroupName;
			UserOrGroup = userOrGroup;
			FromValue = fromValue;
			ToValue = toValue;
		}
	}

	/// <summary>
	/// Records one user's or group's permission before and after a change, keeping the name for
	/// display alongside the kind of principal.
	/// </summary>
	[DataContract]
	public class UserPermissionChangedHistoryEntry : HistoryEntry
	{
		[DataMember]
		public readonly String UserOrGroupName;
		[DataMember]
		public readonly UserOrGroup UserOrGroup;
		[DataMember]
		public readonly DiscussionTopicPermission FromValue;
		[DataMember]
		public readonly DiscussionTopicPermission ToValue;

		public UserPermissionChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, String userOrGroupName, UserOrGroup userOrGroup, DiscussionTopicPermission fromValue, DiscussionTopicPermission toValue)
			: base(topicGuid, @event, createdDateUtc, createdByUserInfo)
		{
			UserOrGroupName = userOrGroupName;
			UserOrGroup = userOrGroup;
			FromValue = fromValue;
			ToValue = toValue;
		}
	}

	/// <summary>
	/// Data a client needs to fill a new-topic form: the places a topic can be filed under and the
	/// generic language codes to choose from.
	/// </summary>
	[DataContract]
	public class NewTopicClientData
	{
		[DataMember]
		public readonly GenericForumOrPrimaryRelation[] GenericForumOrPrimaryRelations;
		[DataMember]
		public readonly string[] GenericLanguages;

		public NewTopicClientData(GenericForumOrPrimaryRelation[] genericForumOrPrimaryRelations, string[] genericLanguages)
		{
			GenericForumOrPrimaryRelations = genericForumOrPrimaryRelations;
			GenericLanguages = genericLanguages;
		}
	}

	/// <summary>
	/// ForumOrRelationGuid is a single guid that goes with ForumType. AssignedUserSid is not
	/// nullable, so every request carries some assignee value.
	/// </summary>
	[DataContract]
	public class CreateTopicParam
	{
		[DataMember]
		public readonly ForumType ForumType;
		[DataMember]
		public readonly Guid ForumOrRelationGuid;
		[DataMember]
		public readonly String Summary;
		[DataMember]
		public readonly String Problem;
		[DataMember]
		public readonly String Answer;
		[DataMember]
		public readonly String SourceLangCode;
		[DataMember]
		public readonly String TargetLangCode;
		[DataMember]
		public readonly Guid AssignedUserSid;

		public CreateTopicParam(ForumType forumType, Guid forumOrRelationGuid, string summary, string problem, string answer, string sourceLangCode, string targetLangCode, Guid assignedUserSid)
		{
			ForumType = forumType;
			ForumOrRelationGuid = forumOrRelationGuid;
			Summary = summary;
			Problem = problem;
			Answer = answer;
			SourceLangCode = sourceLangCode;
			TargetLangCode = targetLangCode;
			AssignedUserSid = assignedUserSid;
		}
	}

	/// <summary>
	/// Grants a permission to a user or group identified by Sid. ExpirationDate is nullable, so a
	/// grant can be sent without an end date.
	/// </summary>
	[DataContract]
	public class AddTopicExplicitPermissionParam
	{
		[DataMember]
		public readonly Guid Sid;
		[DataMember]
		public readonly UserOrGroup UserOrGroup;
		[DataMember]
		public readonly DiscussionTopicPermission Permission;
		[DataMember]
		public readonly DateTime? ExpirationDate;

		public AddTopicExplicitPermissionParam(Guid sid, UserOrGroup userOrGroup, DiscussionTopicPermission permission, DateTime? expirationDate)
		{
			Sid = sid;
			UserOrGroup = userOrGroup;
			Permission = permission;
			ExpirationDate = expirationDate;
		}
	}

	/// <summary>
	/// Both changes are nullable, so one call can send a note with a status change, a reassignment,
	/// both or neither.
	/// </summary>
	[DataContract]
	public class AddTopicNoteAndUpdateParam
	{
		[DataMember]
		public readonly NewTopicNote NewNote;
		[DataMember]
		public readonly TopicStatus? TopicStatusChange;
		[DataMember]
		public readonly Guid? AssignedToUserChange;

		public AddTopicNoteAndUpdateParam(NewTopicNote newNote, TopicStatus? topicStatusChange, Guid? assignedToUserChange)
		{
			NewNote = newNote;
			TopicStatusChange = topicStatusChange;
			AssignedToUserChange = assignedToUserChange;
		}
	}

	[DataContract]
	public class NewTopicNote
	{
		[DataMember]
		public readonly String Content;

		public NewTopicNote(string content)
		{
			this.Content = content;
		}
	}

	/// <summary>
	/// A stored note as returned by the service, linked back to its topic through TopicGuid.
	/// </summary>
	[DataContract]
	public class NoteEntry
	{
		[DataMember]
		public readonly Guid NoteGuid;
		[DataMember]
		public readonly Guid TopicGuid;
		[DataMember]
		public readonly UserInfo CreatedByUserInfo;
		[DataMember]
		public readonly DateTime CreatedDateUtc;
		[DataMember]
		public readonly String Content;

		public NoteEntry(Guid noteGuid, Guid topicGuid, UserInfo createdByUserInfo, DateTime createdDateUtc, string content)
		{
			NoteGuid = noteGuid;
			TopicGuid = topicGuid;
			this.CreatedByUserInfo = createdByUserInfo;
			this.CreatedDateUtc = createdDateUtc;
			Content = content;
		}
	}

	/// <summary>
	/// Every subclass, including deeper ones such as LQAReference, must appear in this list.
	/// Otherwise DataContractSerializer rejects an instance sent where PrimaryRelationReference is
	/// declared.
	/// </summary>
	[KnownType(typeof(ProjectReference))]
	[KnownType(typeof(DocumentReference))]
	[KnownType(typeof(DocumentRowReference))]
	[KnownType(typeof(LQAReference))]
	[KnownType(typeof(TermbaseReference))]
	[KnownType(typeof(TBEntryReference))]
	[KnownType(typeof(TBTermReference))]
	[DataContract]
	public class PrimaryRelationReference
	{
		/// <summary>
		/// ProjectReference and TermbaseReference chain to this constructor implicitly, which is
		/// why it must stay accessible.
		/// </summary>
		public PrimaryRelationReference()
		{
		}
	}

	[DataContract]
	public class ProjectReference : PrimaryRelationReference
	{
		[DataMember]
		public readonly Guid ProjectGuid;
		[DataMember]
		public readonly String ProjectName;

		public ProjectReference(Guid projectGuid, string projectName)
		{
			ProjectGuid = projectGuid;
			ProjectName = projectName;
		}
	}

	/// <summary>
	/// Forms a chain from ProjectReference to DocumentReference to DocumentRowReference to
	/// LQAReference. Each constructor passes its ancestors' arguments first and in the same order,
	/// so a change higher up must be carried down through every level.
	/// </summary>
	[DataContract]
	public class DocumentReference : ProjectReference
	{
		[DataMember]
		public readonly Guid DocumentGuid;
		[DataMember]
		public readonly String DocumentName;
		[DataMember]
		public readonly String SourceLang;
		[DataMember]
		public readonly String TargetLang;

		public DocumentReference(Guid projectGuid, string projectName, Guid documentGuid, string documentName, string sourceLang, string targetLang)
			: base(projectGuid, projectName)
		{
			DocumentGuid = documentGuid;
			DocumentName = documentName;
			SourceLang = sourceLang;
			TargetLang = targetLang;
		}
	}

	[DataContract]
	public class DocumentRowReference : DocumentReference
	{
		[DataMember]
		public readonly Guid RowGuid;
		[DataMember]
		public readonly String SourceSegment;

		public DocumentRowReference(Guid projectGuid, string projectName, Guid documentGuid, string documentName, string sourceLang, string targetLang, Guid rowGuid, string sourceSegment)
			: base(projectGuid, projectName, documentGuid, documentName, sourceLang, targetLang)
		{
			RowGuid = rowGuid;
			SourceSegment = sourceSegment;
		}
	}

	[DataContract]
	public class LQAReference : DocumentRowReference
	{
		[DataMember]
		public readonly Guid LQAGuid;

		/// <summary>
		/// All arguments before the last go unchanged to DocumentRowReference. Only the LQA guid is
		/// stored here.
		/// </summary>
		public LQAReference(Guid projectGuid, string projectName, Guid documentGuid, string documentName, string sourcelang, string targetLang, Guid rowGuid, string sourceSegment, Guid lQAGuid)
			: base(projectGuid, projectName, documentGuid, documentName, sourcelang, targetLang, rowGuid, sourceSegment)
		{
			LQAGuid = lQAGuid;
		}
	}

	[DataContract]
	public class TermbaseReference : PrimaryRelationReference
	{
		[DataMember]
		public readonly Guid TbGuid;
		[DataMember]
		public readonly String TbName;

		public TermbaseReference(Guid tbGuid, string tbName)
		{
			TbGuid = tbGuid;
			TbName = tbName;
		}
	}

	/// <summary>
	/// Points at a termbase entry by ID and carries an extract of its terms for display, so a
	/// client can show them without loading the termbase.
	/// </summary>
	[DataContract]
	public class TBEntryReference : TermbaseReference
	{
		[DataMember]
		public readonly int EntryID;
		[DataMember]
		public readonly TBEntryExtract Entry;

		public TBEntryReference(Guid tbGuid, string tbName, int entryId, TBEntryExtract entry)
			: base(tbGuid, tbName)
		{
			EntryID = entryId;
			Entry = entry;
		}
	}

	/// <summary>
	/// Holds the terms of an entry as language and text pairs. The array is kept as passed.
	/// </summary>
	[DataContract]
	public class TBEntryExtract
	{
		[DataMember]
		public readonly TBTermExtract[] Terms;

		public TBEntryExtract(TBTermExtract[] terms)
		{
			Terms = terms;
		}
	}

	[DataContract]
	public class TBTermExtract
	{
		[DataMember]
		public readonly String Language;
		[DataMember]
		public readonly String Text;

		public TBTermExtract(string language, string text)
		{
			Language = language;
			Text = text;
		}
	}

	/// <summary>
	/// Points at one term inside a termbase entry and needs both IDs, because a term is addressed
	/// within its entry.
	/// </summary>
	[DataContract]
	public class TBTermReference : TermbaseReference
	{
		[DataMember]
		public readonly int EntryID;
		[DataMember]
		public readonly int TermID;
		[DataMember]
		public readonly TBTermExtract Term;

		public TBTermReference(Guid tbGuid, string tbName, int entryId, int termId, TBTermExtract term)
			: base(tbGuid, tbName)
		{
			EntryID = entryId;
			TermID = termId;
			Term = term;
		}
	}

	[DataContract]
	public class MoveTopicParam
	{
		[DataMember]
		public readonly MoveTopicOption Option;
		/// <summary>
		/// IsRequired = false is also the default for DataMember. A message that leaves this member
		/// out deserializes with it as null.
		/// </summary>
		[DataMember(IsRequired = false)]
		public readonly Guid? ForumOrRelationGuid;

		public MoveTopicParam(MoveTopicOption option, Guid? forumOrRelationGuid)
		{
			Option = option;
			ForumOrRelationGuid = forumOrRelationGuid;
		}
	}

	/// <summary>
	/// One linked discussion as shown in a topic's relation list, identified by guid and by its
	/// unique ID string.
	/// </summary>
	[DataContract]
	public class RelationEntry
	{
		[DataMember]
		public readonly Guid RelatedTopicGuid;
		[DataMember]
		public readonly String RelatedTopicUniqueId;
		[DataMember]
		public readonly String RelatedTopicName;
		[DataMember]
		public readonly String RelatedForumName;

		public RelationEntry(Guid relatedTopicGuid, string relatedTopicUniqueId, string relatedTopicName, string relatedForumName)
		{
			RelatedTopicGuid = relatedTopicGuid;
			RelatedTopicUniqueId = relatedTopicUniqueId;
			RelatedTopicName = relatedTopicName;
			RelatedForumName = relatedForumName;
		}
	}

	#endregion
}
