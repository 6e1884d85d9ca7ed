using RentaZo.Networking.Common.Discussion;

#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Discussion
{
  /// <summary>
  /// Updates whether a topic is monitored or not by the current user.
  /// </summary>
  public record UpdateTopicMonitored_REQUEST(
    System.Guid topicGuid,
    bool isMonitored)
  {
    /// <summary>
    /// A positional record has no parameterless constructor of its own, so this one lets code
    /// create an instance first and fill its properties afterwards. Until then the topic is the
    /// empty Guid and the flag is false.
    /// </summary>
    public UpdateTopicMonitored_REQUEST()
      : this(default(System.Guid), false)
    {
    }
  }
  /// <summary>
  /// Updates the topic permission settings for a topic by its uniqueID.
  /// </summary>
  public record UpdateTopicPermissionSettings2_REQUEST(
    string topicUniqueID,
    TopicPermissionSettings permissionSettings)
  {
    /// <summary>
    /// Both fields start as null, so a request built this way names no topic and carries no
    /// settings until they are set.
    /// </summary>
    public UpdateTopicPermissionSettings2_REQUEST()
      : this((string) null, (TopicPermissionSettings) null)
    {
    }
  }
  /// <summary>
  /// Updates the topic permission settings for a topic.
  /// </summary>
  public record UpdateTopicPermissionSettings_REQUEST(
    System.Guid topicGuid,
    TopicPermissionSettings permissionSettings)
  {
    public UpdateTopicPermissionSettings_REQUEST()
      : this(default(System.Guid), (TopicPermissionSettings) null)
    {
    }
  }
  /// <summary>
  /// Updates permission type for a topic by its uniqueID.
  /// </summary>
  public record UpdateTopicPermissionType2_REQUEST(
    string topicUniqueID,
    TopicPermissionType permissionType)
  {
    /// <summary>
    /// The type starts as the zero value of TopicPermissionType, which is not necessarily a value
    /// the enum names.
    /// </summary>
    public UpdateTopicPermissionType2_REQUEST()
      : this((string) null, default(TopicPermissionType))
    {
    }
  }
  /// <summary>
  /// Assigns the topic to another user.
  /// </summary>
  public record UpdateTopicsAssignedTo_REQUEST(
    System.Collections.Generic.List<System.Guid> topicGuids,
    System.Guid assignedToUserSID)
  {
    /// <summary>
    /// The list starts as null, not as an empty list, so code reading topicGuids must handle null.
    /// </summary>
    public UpdateTopicsAssignedTo_REQUEST()
      : this((System.Collections.Generic.List<System.Guid>) null, default(System.Guid))
    {
    }
  }
  /// <summary>
  /// Updates the topic status to the given status.
  /// </summary>
  public record UpdateTopicsStatus_REQUEST(
    System.Collections.Generic.List<System.Guid> topicGuids,
    TopicStatus status)
  {
    /// <summary>
    /// The list starts as null and the status as the zero value of TopicStatus.
    /// </summary>
    public UpdateTopicsStatus_REQUEST()
      : this((System.Collections.Generic.List<System.Guid>) null, default(TopicStatus))
    {
    }
  }
  /// <summary>
  /// Updates whether a topic is starred or not by the current user.
  /// </summary>
  public record UpdateTopicStarred_REQUEST(
    System.Guid topicGuid,
    bool isStarred)
  {
    public UpdateTopicStarred_REQUEST()
      : this(default(System.Guid), false)
    {
    }
  }
  /// <summary>
  /// Updates whether a topic is sticky or not.
  /// </summary>
  public record UpdateTopicSticky_REQUEST(System.Guid topicGuid, bool isSticky)
  {
    public UpdateTopicSticky_REQUEST()
      : this(default(System.Guid), false)
    {
    }
  }
}
