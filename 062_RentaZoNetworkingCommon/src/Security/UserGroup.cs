/*
 * Carries group membership and user-listing data between callers.
 * UserHaveActiveAssignmentException adds an effect and a list of user names to UserException, and
 * writes both into SerializationInfo and reads them back. AssociationsOfGroup exposes a group's
 * users and worker groups and never returns null arrays. GroupWithAssociationsParameter pairs a
 * GroupInfo with Sid arrays and converts Guids to Sids when given them. The
 * ListUsersAndGroupsTargetObject subclasses name either resource Guids with a chosen PCREnum or
 * topic identifiers, which always get DiscussionTopic.
 */
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.Security;

namespace RentaZo.Networking.Common.Security
{
  [System.Serializable]
  public class UserHaveActiveAssignmentException : UserException
  {
    public readonly string[] UserNamesWithActiveAssignments;
    public readonly ExceptionEffect Effect;

    public enum ExceptionEffect
    {
      UserCannotLooseICRMembership,
      UserCannotGainICRMembership
    }

    #region ctors

    /// <summary>
    /// Leaves Effect at its zero value, UserCannotLooseICRMembership, and
    /// UserNamesWithActiveAssignments null.
    /// </summary>
    public UserHaveActiveAssignmentException(ExceptionMessageSources messageSource, string stringID)
        : base(messageSource, stringID)
    {
    }

    /// <summary>
    /// The message source, string ID and arguments go only to the base constructor; effect and
    /// names are kept here.
    /// </summary>
    public UserHaveActiveAssignmentException(ExceptionEffect effect, string[] userNamesWithActiveAssignments, ExceptionMessageSources messageSource, string stringID, params string[] arguments)
        : base(messageSource, stringID, arguments)
    {
      Effect = effect;
      UserNamesWithActiveAssignments = userNamesWithActiveAssignments;
    }

    protected UserHaveActiveAssignmentException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
      // A payload written without these entries leaves the defaults.
      try
      {
        // GetValue throws SerializationException for a missing entry, so a missing Effect skips
        // reading the names too, while missing names still keep a read Effect.
        Effect = (ExceptionEffect)info.GetValue("Effect", typeof(ExceptionEffect));
        UserNamesWithActiveAssignments = (string[])info.GetValue("UserNamesWithActiveAssignments", typeof(string[]));
      }
      catch (SerializationException)
      {
      }
    }

    /// <summary>
    /// The base data is written first; the entry names must match those read in the protected
    /// constructor.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("Effect", Effect, typeof(ExceptionEffect));
      info.AddValue("UserNamesWithActiveAssignments", UserNamesWithActiveAssignments, typeof(string[]));
    }

    #endregion ctors
  }

  [System.Serializable]
  public class AssociationsOfGroup
  {
    /// <summary>
    /// Passing nulls makes the constructor substitute empty arrays, so both properties return
    /// zero-length arrays.
    /// </summary>
    public static AssociationsOfGroup CreateEmpty()
    {
      return new AssociationsOfGroup(null, null);
    }

    public AssociationsOfGroup(UserInfo[] usersOfGroup, GroupInfo[] workerGroups)
    {
      // Non-null arrays are stored as given, without copying, so later changes by the caller show
      // through the properties.
      this.usersOfGroup = usersOfGroup != null ? usersOfGroup : new UserInfo[0];
      this.workerGroupsOfPmGroup = workerGroups != null ? workerGroups : new GroupInfo[0];
    }

    public UserInfo[] UsersOfGroup
    {
      get { return usersOfGroup; }
    }
    private readonly UserInfo[] usersOfGroup;

    public GroupInfo[] WorkerGroupsOfPmGroup
    {
      get { return workerGroupsOfPmGroup; }
    }
    private readonly GroupInfo[] workerGroupsOfPmGroup;
  }

  [System.Serializable]
  public class GroupWithAssociationsParameter
  {
    /// <summary>
    /// Stores both arrays as given, null included, unlike AssociationsOfGroup.
    /// </summary>
    public GroupWithAssociationsParameter(GroupInfo groupInfo, Sid[] usersOfGroup, Sid[] workerGroupsOfPmGroup)
    {
      this.groupInfo = groupInfo;
      this.usersOfGroup = usersOfGroup;
      this.workerGroupsOfPmGroup = workerGroupsOfPmGroup;
    }

    public GroupWithAssociationsParameter(GroupInfo groupInfo, System.Guid[] usersOfGroup, Sid[] workerGroupsOfPmGroup)
    {
      this.groupInfo = groupInfo;
      // Each Guid becomes a Sid through new Sid(g); a null usersOfGroup makes Select throw
      // ArgumentNullException.
      this.usersOfGroup = usersOfGroup.Select(g => new Sid(g)).ToArray();
      this.workerGroupsOfPmGroup = workerGroupsOfPmGroup;
    }

    public GroupInfo GroupInfo
    {
      get { return groupInfo; }
    }
    private readonly GroupInfo groupInfo;

    public Sid[] UsersOfGroup
    {
      get { return usersOfGroup; }
    }
    private readonly Sid[] usersOfGroup;

    public Sid[] WorkerGroupsOfPmGroup
    {
      get { return workerGroupsOfPmGroup; }
    }
    private readonly Sid[] workerGroupsOfPmGroup;
  }

  /// <summary>
  /// KnownType lets a data contract serializer accept both derived types where this abstract base
  /// is declared.
  /// </summary>
  [System.Serializable]
  [KnownType(typeof(ListUsersAndGroupsTargetResource))]
  [KnownType(typeof(ListUsersAndGroupsTargetTopic))]
  public abstract class ListUsersAndGroupsTargetObject
  {
    public readonly PCREnum PCREnum;

    public ListUsersAndGroupsTargetObject(PCREnum pcrEnum)
    {
      PCREnum = pcrEnum;
    }
  }

  [System.Serializable]
  public class ListUsersAndGroupsTargetResource : ListUsersAndGroupsTargetObject
  {
    public readonly System.Collections.Generic.List<System.Guid> ResourceGuids;

    /// <summary>
    /// Wraps the single Guid in a one-element list and delegates to the list constructor.
    /// </summary>
    public ListUsersAndGroupsTargetResource(System.Guid resourceGuid, PCREnum pcrEnum)
        : this(new System.Collections.Generic.List<System.Guid>() { resourceGuid }, pcrEnum)
    {
    }

    public ListUsersAndGroupsTargetResource(System.Collections.Generic.List<System.Guid> resourceGuids, PCREnum pcrEnum)
        : base(pcrEnum)
    {
      // Only the reference is readonly; the list itself can still be changed by whoever holds it.
      ResourceGuids = resourceGuids;
    }
  }

  [System.Serializable]
  public class ListUsersAndGroupsTargetTopic : ListUsersAndGroupsTargetObject
  {
    public readonly System.Collections.Generic.List<string> TopicIdentifiers;

    public ListUsersAndGroupsTargetTopic(string topicIdentifier)
        : this(new System.Collections.Generic.List<string>() { topicIdentifier })
    {
    }

    /// <summary>
    /// Topic targets always use PCREnum.DiscussionTopic; callers cannot choose another value.
    /// </summary>
    public ListUsersAndGroupsTargetTopic(System.Collections.Generic.List<string> topicIdentifiers)
        : base(PCREnum.DiscussionTopic)
    {
      TopicIdentifiers = topicIdentifiers;
    }
  }
}
