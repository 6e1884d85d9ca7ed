/*
 * Defines the serializable data exchanged about discussion topics: the topic record, saved
 * filters, permission details and settings, relation data, update parameters, user descriptions
 * and history entries. Each type sets its values once in a constructor and exposes them through
 * private setters, so instances are read-only after creation. Three history entry types can also
 * be rebuilt from a byte[] of stored history data, each reading its fields from a BinaryReader in
 * a fixed order. Container types such as TopicRelationsClientData and TopicPermissionsClientData
 * group arrays of the smaller types.
 */
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.Common.Enums;
using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
  /// <summary>
  /// Snapshot of one topic; the constructor copies every argument straight to its property without
  /// checks or defaults, so nulls and empty strings pass through.
  /// </summary>
  [DataContract]
  public class TopicEntry
  {
    [DataMember]
    public System.Guid Guid { get; private set; }

    [DataMember]
    public string UniqueId { get; private set; }

    [DataMember]
    public ForumType ForumType { get; private set; }

    [DataMember]
    public string ForumName { get; private set; }

    [DataMember]
    public System.Guid ForumGuid { get; private set; }

    /// <summary>
    /// Nullable, and PrimaryRelation is stored independently of it, so nothing here forces the two
    /// to agree.
    /// </summary>
    [DataMember]
    public RelationType? PrimaryRelationType { get; private set; }

    [DataMember]
    public PrimaryRelationReference PrimaryRelation { get; private set; }

    [DataMember]
    public string Summary { get; private set; }

    [DataMember]
    public string Problem { get; private set; }

    [DataMember]
    public string Answer { get; private set; }

    [DataMember]
    public TopicStatus Status { get; private set; }

    [DataMember]
    public bool IsStarred { get; private set; }

    [DataMember]
    public bool IsPinned { get; private set; }

    /// <summary>
    /// Stored as passed in rather than counted from any comment list.
    /// </summary>
    [DataMember]
    public int NumberOfComments { get; private set; }

    [DataMember]
    public UserInfo AssignedUser { get; private set; }

    /// <summary>
    /// LastActivity may be null, while CreationDate below is a non-nullable DateTime.
    /// </summary>
    [DataMember]
    public System.DateTime? LastActivity { get; private set; }

    /// <summary>
    /// Language codes are plain strings here and, unlike LanguagePair, are not validated.
    /// </summary>
    [DataMember]
    public string SourceLangCode { get; private set; }

    [DataMember]
    public string TargetLangCode { get; private set; }

    [DataMember]
    public string CreatedByUsername { get; private set; }

    [DataMember]
    public System.DateTime CreationDate { get; private set; }

    public TopicEntry(
      System.Guid guid, string uniqueId,
      ForumType forumType, string forumName, System.Guid forumGuid,
      RelationType? primaryRelationType, PrimaryRelationReference primaryRelation,
      string summary, string problem, string answer, TopicStatus status,
      bool isStarred, bool isPinned, int numberOfComments,
      UserInfo assignedUser, System.DateTime? lastActivity,
      string sourceLangCode, string targetLangCode,
      string createdByUsername, System.DateTime creationDate
      )
    {
      Guid = guid;
      UniqueId = uniqueId;
      ForumType = forumType;
      ForumName = forumName;
      ForumGuid = forumGuid;
      PrimaryRelationType = primaryRelationType;
      PrimaryRelation = primaryRelation;
      Summary = summary;
      Problem = problem;
      Answer = answer;
      Status = status;
      IsStarred = isStarred;
      IsPinned = isPinned;
      NumberOfComments = numberOfComments;
      AssignedUser = assignedUser;
      LastActivity = lastActivity;
      SourceLangCode = sourceLangCode;
      TargetLangCode = targetLangCode;
      CreatedByUsername = createdByUsername;
      CreationDate = creationDate;
    }
  }

  /// <summary>
  /// Records a text field's old and new values; it can be built from the values or from stored
  /// binary history data.
  /// </summary>
  [DataContract]
  public class TopicFieldChangedHistoryEntry : HistoryEntry
  {
    [DataMember]
    public string FromValue { get; private set; }

    [DataMember]
    public string ToValue { get; private set; }

    public TopicFieldChangedHistoryEntry(
      System.Guid topicGuid, HistoryEvent @event, System.DateTime createdDateUtc, UserInfo createdByUserInfo,
      string fromValue, string toValue
      )
      : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
    {
      FromValue = fromValue;
      ToValue = toValue;
    }

    /// <summary>
    /// Decodes historyData written as two BinaryReader strings, FromValue first and ToValue second.
    /// </summary>
    public TopicFieldChangedHistoryEntry(
      System.Guid topicGuid, HistoryEvent @event, System.DateTime createdDateUtc, UserInfo createdByUserInfo,
      byte[] historyData
      )
      : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
    {
      // MemoryStream throws ArgumentNullException on null data; both usings dispose reader and
      // stream even when a read fails.
      using (var stream = new System.IO.MemoryStream(historyData))
      using (var reader = new System.IO.BinaryReader(stream))
      {
        // ReadString reads a length prefix and then that many UTF-8 bytes, so "ab" is read from
        // 0x02 followed by two bytes; data that ends early throws EndOfStreamException, and bytes
        // after the second string are ignored.
        FromValue = reader.ReadString();
        ToValue = reader.ReadString();
      }
    }
  }

  /// <summary>
  /// Adds search criteria to the name, id and built-in flag held by TopicFilterNameAndID.
  /// </summary>
  [DataContract]
  public class TopicFilter : TopicFilterNameAndID
  {
    [DataMember]
    public string Keyword { get; private set; }

    [DataMember]
    public string CreatedByUserSID { get; private set; }

    [DataMember]
    public string AssignedToUserSID { get; private set; }

    /// <summary>
    /// StatusShow and StatusHide are nullable and stored independently, so either, both or neither
    /// may be set.
    /// </summary>
    [DataMember]
    public TopicStatus? StatusShow { get; private set; }

    [DataMember]
    public TopicStatus? StatusHide { get; private set; }

    [DataMember]
    public bool PriorityForStarred { get; private set; }

    [DataMember]
    public bool ShowOnlyStarredByMe { get; private set; }

    public TopicFilter(
      string name, System.Guid guid, bool isBuiltIn,
      string keyword,
      string createdByUserSID, string assignedToUserSID,
      TopicStatus? statusShow, TopicStatus? statusHide,
      bool priorityForStarred, bool showOnlyStarredByMe
      )
      : base(name, guid, isBuiltIn)
    {
      Keyword = keyword;
      CreatedByUserSID = createdByUserSID;
      AssignedToUserSID = assignedToUserSID;

      StatusShow = statusShow;
      StatusHide = statusHide;

      PriorityForStarred = priorityForStarred;
      ShowOnlyStarredByMe = showOnlyStarredByMe;
    }
  }

  /// <summary>
  /// Holds a filter's name, id and built-in flag; KnownType lets DataContractSerializer accept a
  /// TopicFilter where this base type is declared, keeping the subclass's extra fields.
  /// </summary>
  [DataContract]
  [KnownType(typeof(TopicFilter))]
  public class TopicFilterNameAndID
  {
    [DataMember]
    public string Name { get; private set; }

    [DataMember]
    public System.Guid Guid { get; private set; }

    [DataMember]
    public bool IsBuiltIn { get; private set; }

    public TopicFilterNameAndID(string name, System.Guid guid, bool isBuiltIn)
    {
      Name = name;
      Guid = guid;
      IsBuiltIn = isBuiltIn;
    }
  }

  /// <summary>
  /// Points to a note by its Guid; it can be built from the Guid or from stored binary history
  /// data.
  /// </summary>
  [DataContract]
  public class TopicNoteHistoryEntry : HistoryEntry
  {
    [DataMember]
    public System.Guid NoteGuid { get; private set; }

    public TopicNoteHistoryEntry(
      System.Guid topicGuid, HistoryEvent @event, System.DateTime createdDateUtc, UserInfo createdByUserInfo,
      System.Guid noteGuid
      )
      : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
    {
      NoteGuid = noteGuid;
    }

    public TopicNoteHistoryEntry(
      System.Guid topicGuid, HistoryEvent @event, System.DateTime createdDateUtc, UserInfo createdByUserInfo,
      byte[] historyData
      )
      : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
    {
      using (var stream = new System.IO.MemoryStream(historyData))
      using (var reader = new System.IO.BinaryReader(stream))
      {
        // Takes the next 16 bytes as a Guid; if fewer remain, ReadBytes returns a shorter array
        // and the Guid constructor throws ArgumentException.
        NoteGuid = new System.Guid(reader.ReadBytes(16));
      }
    }
  }

  /// <summary>
  /// One explicit permission on a topic, with the user or group it applies to, its UserOrGroup
  /// kind, the permission level and a nullable expiration date.
  /// </summary>
  [DataContract]
  public class TopicPermissionDetails
  {
    [DataMember]
    public int Id { get; private set; }

    [DataMember]
    public System.Guid Sid { get; private set; }

    [DataMember]
    public string Name { get; private set; }

    [DataMember]
    public string FullName { get; private set; }

    [DataMember]
    public string Domain { get; private set; }

    [DataMember]
    public string Description { get; private set; }

    [DataMember]
    public UserOrGroup UserOrGroup { get; private set; }

    [DataMember]
    public DiscussionTopicPermission Permission { get; private set; }

    [DataMember]
    public System.DateTime? ExpirationDate { get; private set; }

    public TopicPermissionDetails(
      int id, System.Guid sid, string name, string fullName, string domain, string description,
      UserOrGroup userOrGroup,
      DiscussionTopicPermission permission, System.DateTime? expirationDate
      )
    {
      Id = id;
      Sid = sid;
      Name = name;
      FullName = fullName;
      Domain = domain;
      Description = description;
      UserOrGroup = userOrGroup;
      Permission = permission;
      ExpirationDate = expirationDate;
    }
  }

  /// <summary>
  /// Groups a topic's permission settings with an array of users and groups; both are kept by
  /// reference as passed.
  /// </summary>
  [DataContract]
  public class TopicPermissionsClientData
  {
    [DataMember]
    public TopicPermissionSettings PermissionSettings { get; private set; }

    [DataMember]
    public UserAndGroupInfo[] UsersAndGroups { get; private set; }

    public TopicPermissionsClientData(
      TopicPermissionSettings permissionSettings, UserAndGroupInfo[] usersAndGroups
      )
    {
      PermissionSettings = permissionSettings;
      UsersAndGroups = usersAndGroups;
    }
  }

  /// <summary>
  /// Pairs the permission type with the array of explicit grants, stored by reference and possibly
  /// null or empty.
  /// </summary>
  [DataContract]
  public class TopicPermissionSettings
  {
    [DataMember]
    public TopicPermissionType PermissionType { get; private set; }

    [DataMember]
    public TopicPermissionDetails[] ExplicitPermissions { get; private set; }

    public TopicPermissionSettings(
      TopicPermissionType permissionType, TopicPermissionDetails[] explicitPermissions
      )
    {
      PermissionType = permissionType;
      ExplicitPermissions = explicitPermissions;
    }
  }

  /// <summary>
  /// Groups relation entries with topic entries in one message; the two arrays are independent, and
  /// nothing here checks that they match.
  /// </summary>
  [DataContract]
  public class TopicRelationsClientData
  {
    [DataMember]
    public RelationEntry[] Relations { get; private set; }

    [DataMember]
    public TopicEntry[] Topics { get; private set; }

    public TopicRelationsClientData(
      RelationEntry[] relations, TopicEntry[] topics
      )
    {
      Relations = relations;
      Topics = topics;
    }
  }

  /// <summary>
  /// Unlike TopicFieldChangedHistoryEntry, this keeps old and new values as TopicStatus rather than
  /// strings.
  /// </summary>
  [DataContract]
  public class TopicStatusChangedHistoryEntry : HistoryEntry
  {
    [DataMember]
    public TopicStatus FromValue { get; private set; }

    [DataMember]
    public TopicStatus ToValue { get; private set; }

    public TopicStatusChangedHistoryEntry(
      System.Guid topicGuid, HistoryEvent @event, System.DateTime createdDateUtc, UserInfo createdByUserInfo,
      TopicStatus fromValue, TopicStatus toValue
      )
      : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
    {
      FromValue = fromValue;
      ToValue = toValue;
    }

    /// <summary>
    /// Decodes two status names written as BinaryReader strings, the old status first, then the new
    /// one.
    /// </summary>
    public TopicStatusChangedHistoryEntry(
      System.Guid topicGuid, HistoryEvent @event, System.DateTime createdDateUtc, UserInfo createdByUserInfo,
      byte[] historyData
      )
      : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
    {
      using (var stream = new System.IO.MemoryStream(historyData))
      using (var reader = new System.IO.BinaryReader(stream))
      {
        // Enum.Parse is case-sensitive here and accepts names or numeric text: a name not in
        // TopicStatus throws ArgumentException, while a numeric string such as "99" parses even if
        // no member has that value.
        FromValue = (TopicStatus)System.Enum.Parse(typeof(TopicStatus), reader.ReadString());
        ToValue = (TopicStatus)System.Enum.Parse(typeof(TopicStatus), reader.ReadString());
      }
    }
  }

  /// <summary>
  /// Changes one existing explicit permission, identified by PermissionId, using the same
  /// Permission and ExpirationDate shapes as TopicPermissionDetails.
  /// </summary>
  [DataContract]
  public class UpdateTopicExplicitPermissionParam
  {
    [DataMember]
    public int PermissionId { get; private set; }

    [DataMember]
    public DiscussionTopicPermission Permission { get; private set; }

    [DataMember]
    public System.DateTime? ExpirationDate { get; private set; }

    public UpdateTopicExplicitPermissionParam(
      int permissionId, DiscussionTopicPermission permission, System.DateTime? expirationDate
      )
    {
      PermissionId = permissionId;
      Permission = permission;
      ExpirationDate = expirationDate;
    }
  }

  /// <summary>
  /// Carries every editable topic property in one update; the constructor has no optional
  /// parameters, so each value must be supplied.
  /// </summary>
  [DataContract]
  public class UpdateTopicPropertiesParam
  {
    [DataMember]
    public string Summary { get; private set; }

    [DataMember]
    public string Problem { get; private set; }

    [DataMember]
    public string Answer { get; private set; }

    [DataMember]
    public string SourceLangCode { get; private set; }

    [DataMember]
    public string TargetLangCode { get; private set; }

    /// <summary>
    /// A non-nullable Guid, unlike TopicEntry.AssignedUser, which is a reference that can be null.
    /// </summary>
    [DataMember]
    public System.Guid AssignedUserSid { get; private set; }

    [DataMember]
    public TopicStatus Status { get; private set; }

    public UpdateTopicPropertiesParam(
      string summary, string problem, string answer, string sourceLangCode, string targetLangCode,
      System.Guid assignedUserSid, TopicStatus status
      )
    {
      Summary = summary;
      Problem = problem;
      Answer = answer;
      SourceLangCode = sourceLangCode;
      TargetLangCode = targetLangCode;
      AssignedUserSid = assignedUserSid;
      Status = status;
    }
  }

  /// <summary>
  /// Describes a user or group by Sid, names, domain and UserOrGroup kind.
  /// </summary>
  [DataContract]
  public class UserAndGroupInfo
  {
    [DataMember]
    public System.Guid Sid { get; private set; }

    [DataMember]
    public string Name { get; private set; }

    [DataMember]
    public string FullName { get; private set; }

    [DataMember]
    public string Domain { get; private set; }

    [DataMember]
    public UserOrGroup UserOrGroup { get; private set; }

    public UserAndGroupInfo(
      System.Guid sid, string name, string fullName, string domain, UserOrGroup userOrGroup
      )
    {
      Sid = sid;
      Name = name;
      FullName = fullName;
      Domain = domain;
      UserOrGroup = userOrGroup;
    }
  }

  /// <summary>
  /// Describes a user by Sid, username and full name, plus a domain and an email.
  /// </summary>
  [DataContract]
  public class UserInfo
  {
    [DataMember]
    public System.Guid UserSid { get; private set; }

    [DataMember]
    public string Username { get; private set; }

    [DataMember]
    public string FullName { get; private set; }

    /// <summary>
    /// IsRequired = false lets incoming data omit Domain and Email; an omitted member leaves the
    /// property null.
    /// </summary>
    [DataMember(IsRequired = false)]
    public string Domain { get; private set; }

    [DataMember(IsRequired = false)]
    public string Email { get; private set; }

    public UserInfo(
      System.Guid userSid, string username, string fullName, string domain, string email
      )
    {
      UserSid = userSid;
      Username = username;
      FullName = fullName;
      Domain = domain;
      Email = email;
    }
  }

  /// <summary>
  /// Unlike the other three history entries here, this one has no byte[] constructor, so it is
  /// built only from values.
  /// </summary>
  [DataContract]
  public class UserPermissionChangedHistoryEntry : HistoryEntry
  {
    [DataMember]
    public string UserOrGroupName { get; private set; }

    [DataMember]
    public UserOrGroup UserOrGroup { get; private set; }

    [DataMember]
    public DiscussionTopicPermission FromValue { get; private set; }

    [DataMember]
    public DiscussionTopicPermission ToValue { get; private set; }

    public UserPermissionChangedHistoryEntry(
      System.Guid topicGuid, HistoryEvent @event, System.DateTime createdDateUtc, UserInfo createdByUserInfo,
      string userOrGroupName, UserOrGroup userOrGroup,
      DiscussionTopicPermission fromValue, DiscussionTopicPermission toValue
      )
      : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
    {
      UserOrGroupName = userOrGroupName;
      UserOrGroup = userOrGroup;
      FromValue = fromValue;
      ToValue = toValue;
    }
  }
}
