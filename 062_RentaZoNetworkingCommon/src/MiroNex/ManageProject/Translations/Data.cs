/*
 * Defines the data contracts for managing a project's translation documents: versions, filter
 * choices, document and workflow requests, role assignments and the overall translations view. The
 * RoleAssignment hierarchy is the central piece. FromServer turns a server-side
 * DocumentAssignmentInfo into one of the client subclasses by its runtime type, and ToServer maps
 * a subclass back to a ModifyProject DocAssignment for sending changes. Each subclass exposes its
 * assignees through GetAssignees. The role travels as an AssignmentRole enum on the client and as
 * a ushort RoleId on the server side, cast in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations;

[DataContract]
public struct DocumentVersion {
  public DocumentVersion(int major, int minor) {
    this.Major = major;
    this.Minor = minor;
  }

  [DataMember]
  public readonly int Major;

  [DataMember]
  public readonly int Minor;
}

[DataContract]
public class FilterAndConfig {
  public FilterAndConfig(string filterName, Guid filterConfigId, FilterConfigType metaDataType) {
    FilterName = filterName;
    ConfigId = filterConfigId;
    MetaDataType = metaDataType;
  }

  [DataMember]
  public string FilterName;

  [DataMember]
  public Guid ConfigId;

  [DataMember]
  public FilterConfigType MetaDataType;
};

[DataContract]
public class GetDocumentsRequest {
  public GetDocumentsRequest(Guid projectGuid) {
    ProjectGuid = projectGuid;
  }

  [DataMember]
  public readonly Guid ProjectGuid;
}

/// <summary>
/// Each concrete subclass that crosses the wire must be listed as a KnownType, or the serializer
/// rejects it when sent as a RoleAssignment.
/// </summary>
[DataContract]
[KnownType(typeof(NoUserAssignment))]
[KnownType(typeof(SingleUserAssignment))]
[KnownType(typeof(ChaotsourcingAssignment))]
[KnownType(typeof(BiddingAssignment))]
[KnownType(typeof(SubvendorAssignment))]
[KnownType(typeof(DistributeAssignment))]
public abstract class RoleAssignment {
  [DataMember]
  public AssignmentRole Role;

  /// <summary>
  /// The base case returns a shared empty array, so a caller always gets a non-null result and
  /// NoUserAssignment needs no override.
  /// </summary>
  public virtual Guid[] GetAssignees() {
    return Array.Empty<Guid>();
  }

  /// <summary>
  /// Dispatches on the runtime type of the server info. The RoleId number is cast directly to
  /// AssignmentRole, so both sides must keep the same numbering. No case yields a
  /// DistributeAssignment. Any unlisted info type throws ArgumentException.
  /// </summary>
  public static RoleAssignment FromServer(DocumentAssignmentInfo documentAssignmentInfo) {
    switch (documentAssignmentInfo) {
      case NoUserAssignmentInfo:
        return new NoUserAssignment((AssignmentRole)documentAssignmentInfo.RoleId);
      case SingleUserRoleAssignmentDetailsInfo:
        return new SingleUserAssignment(
          (SingleUserRoleAssignmentDetailsInfo)documentAssignmentInfo);
      case ChaotsourcingDocumentAssignmentDetailsInfo:
        return new ChaotsourcingAssignment(
          (ChaotsourcingDocumentAssignmentDetailsInfo)documentAssignmentInfo);
      case BiddingDocumentAssignmentDetailsInfo:
        return new BiddingAssignment((BiddingDocumentAssignmentDetailsInfo)documentAssignmentInfo);
      case SubvendorAssignmentDetailsInfo:
        return new SubvendorAssignment(
          (SubvendorAssignmentDetailsInfo)documentAssignmentInfo);
      default:
        throw new ArgumentException("Unknown assignment type");
    }
  }

  /// <summary>
  /// The server-side types are written with full names because the short names resolve to this
  /// namespace's classes. The `case NoUserAssignment` patterns therefore match the client types.
  /// </summary>
  public static DocAssignment ToServer(RoleAssignment roleAssignment) {
    switch (roleAssignment) {
      case NoUserAssignment:
        return new RentaZo.Networking.Common.ServerProject.ModifyProject.NoUserAssignment((ushort)roleAssignment.Role);
      case SingleUserAssignment singleUserAssignment:
        return new RentaZo.Networking.Common.ServerProject.ModifyProject.SingleUserAssignment {
          RoleId = (ushort)singleUserAssignment.Role,
          AssignedUser = singleUserAssignment.AssignedUser,
          Deadline = singleUserAssignment.Deadline
        };
      // DistributeAssignment is sent as a single-user assignment holding only AssignedUsers[0]. An
      // empty array throws IndexOutOfRangeException here, and UseWeightedCounts is not passed on.
      case DistributeAssignment distributeAssignment:
        return new RentaZo.Networking.Common.ServerProject.ModifyProject.SingleUserAssignment {
          RoleId = (ushort)distributeAssignment.Role,
          AssignedUser = distributeAssignment.AssignedUsers[0],
          Deadline = distributeAssignment.Deadline
        };
      case ChaotsourcingAssignment chaotsourcingAssignment:
        return new RentaZo.Networking.Common.ServerProject.ModifyProject.ChaotsourcingAssignment {
          RoleId = (ushort)chaotsourcingAssignment.Role,
          Deadline = chaotsourcingAssignment.Deadline,
          AssignedUsers = chaotsourcingAssignment.AssignedUsers
        };
      case SubvendorAssignment subvendorAssignment:
        return new RentaZo.Networking.Common.ServerProject.ModifyProject.SubvendorAssignment {
          RoleId = (ushort)subvendorAssignment.Role,
          Deadline = subvendorAssignment.Deadline,
          GroupGuid = subvendorAssignment.SubvendorGroup
        };
      // Only the role, deadline, bidding users and bidding deadline are mapped. AssignedUser,
      // BiddingGuid and BiddingStatus stay on the client object.
      case BiddingAssignment biddingAssignment:
        return new RentaZo.Networking.Common.ServerProject.ModifyProject.BiddingAssignment {
          RoleId = (ushort)biddingAssignment.Role,
          Deadline = biddingAssignment.Deadline,
          BiddingUsers = biddingAssignment.BiddingUsers,
          BiddingDeadline = biddingAssignment.BiddingDeadline
        };
      default:
        throw new ArgumentException("Unknown assignment type");
    }
  }
}

[DataContract]
public class NoUserAssignment : RoleAssignment {
  public NoUserAssignment(AssignmentRole role) {
    Role = role;
  }
}

[DataContract]
public class SingleUserAssignment : RoleAssignment {
  /// <summary>
  /// Expects assignment.User to be non-null, because its UserGuid is read without a null check.
  /// </summary>
  public SingleUserAssignment(SingleUserRoleAssignmentDetailsInfo assignment) {
    Deadline = assignment.Deadline;
    Role = (AssignmentRole)assignment.RoleId;
    AssignedUser = assignment.User.UserGuid;
  }

  public SingleUserAssignment(Guid assignedUser, AssignmentRole assignmentRole, DateTime deadline) {
    AssignedUser = assignedUser;
    Role = assignmentRole;
    Deadline = deadline;
  }

  [DataMember]
  public Guid AssignedUser;

  [DataMember]
  public DateTime Deadline;

  public override Guid[] GetAssignees() {
    return new[] { AssignedUser };
  }
}

[DataContract]
public class ChaotsourcingAssignment : RoleAssignment {
  /// <summary>
  /// ToArray copies UserGuids, so later changes to the server info's collection do not reach this
  /// object.
  /// </summary>
  public ChaotsourcingAssignment(ChaotsourcingDocumentAssignmentDetailsInfo assignment) {
    Deadline = assignment.Deadline;
    Role = (AssignmentRole)assignment.RoleId;
    AssignedUsers = assignment.UserGuids.ToArray();
  }

  public ChaotsourcingAssignment(
    Guid[] assignedUsers,
    AssignmentRole assignmentRole,
    DateTime deadline) {
    AssignedUsers = assignedUsers;
    Role = assignmentRole;
    Deadline = deadline;
  }

  [DataMember]
  public Guid[] AssignedUsers;

  [DataMember]
  public DateTime Deadline;

  /// <summary>
  /// Returns the stored array itself rather than a copy, so a caller that writes into it changes
  /// this assignment.
  /// </summary>
  public override Guid[] GetAssignees() {
    return AssignedUsers;
  }
}

[DataContract]
public class BiddingAssignment : RoleAssignment {
  [DataMember]
  public Guid BiddingGuid;

  [DataMember]
  public BiddingStatus BiddingStatus;

  [DataMember]
  public DateTime BiddingDeadline;

  /// <summary>
  /// Null when the server info has no AssignedUser, via the null-conditional read in the server
  /// constructor.
  /// </summary>
  [DataMember]
  public Guid? AssignedUser;

  [DataMember]
  public Guid[] BiddingUsers;

  [DataMember]
  public DateTime Deadline;

  /// <summary>
  /// BiddingStatus is cast numerically from the server value, and each bidding user is reduced to
  /// its UserGuid.
  /// </summary>
  public BiddingAssignment(BiddingDocumentAssignmentDetailsInfo assignment) {
    Deadline = assignment.Deadline;
    Role = (AssignmentRole)assignment.RoleId;
    AssignedUser = assignment.AssignedUser?.UserGuid;
    BiddingDeadline = assignment.BiddingDeadline;
    BiddingGuid = assignment.BiddingGuid;
    BiddingStatus = (BiddingStatus)assignment.BiddingStatus;
    BiddingUsers = assignment
      .BiddingUsers
      .Select(x => x.UserGuid)
      .ToArray();
  }

  /// <summary>
  /// This constructor leaves BiddingGuid, BiddingStatus, BiddingDeadline and AssignedUser at their
  /// defaults. When sent through ToServer, BiddingDeadline goes out as default(DateTime).
  /// </summary>
  public BiddingAssignment(Guid[] biddingUsers, AssignmentRole assignmentRole, DateTime deadline) {
    BiddingUsers = biddingUsers;
    Role = assignmentRole;
    Deadline = deadline;
  }

  public override Guid[] GetAssignees() {
    return BiddingUsers;
  }
}

[DataContract]
public class DistributeAssignment : RoleAssignment {
  public DistributeAssignment(
    Guid[] assignedUsers,
    AssignmentRole assignmentRole,
    DateTime deadline,
    bool useWeightedCounts) {
    AssignedUsers = assignedUsers;
    Role = assignmentRole;
    Deadline = deadline;
    UseWeightedCounts = useWeightedCounts;
  }

  /// <summary>
  /// Not a DataMember, so the choice is kept here but does not cross the wire.
  /// </summary>
  public bool UseWeightedCounts;

  [DataMember]
  public Guid[] AssignedUsers;

  [DataMember]
  public DateTime Deadline;

  public override Guid[] GetAssignees() {
    return AssignedUsers;
  }
}

[DataContract]
public class SubvendorAssignment : RoleAssignment {
  public SubvendorAssignment(SubvendorAssignmentDetailsInfo assignment) {
    Deadline = assignment.Deadline;
    Role = (AssignmentRole)assignment.RoleId;
    SubvendorGroup = assignment.Group.GroupGuid;
  }

  public SubvendorAssignment(
    DateTime deadline,
    AssignmentRole role,
    Guid groupSid) {
    Deadline = deadline;
    Role = role;
    SubvendorGroup = groupSid;
  }

  [DataMember]
  public Guid SubvendorGroup;

  [DataMember]
  public DateTime Deadline;

  /// <summary>
  /// Returns the group Guid rather than user Guids. Callers treating assignees as users get the
  /// subvendor group's id here.
  /// </summary>
  public override Guid[] GetAssignees() {
    return new[] { SubvendorGroup };
  }
}

[DataContract]
public class RoleAssignmentChange {
  /// <summary>
  /// Describes a change to one role by pairing the role with separate assignment and deadline
  /// changes. Either change type is defined outside this file.
  /// </summary>
  public RoleAssignmentChange(
    AssignmentRole role,
    AssignmentChange assignmentChange,
    DeadlineChange deadlineChange) {
    Role = role;
    AssignmentChange = assignmentChange;
    DeadlineChange = deadlineChange;
  }

  [DataMember]
  public readonly AssignmentRole Role;

  [DataMember]
  public readonly AssignmentChange AssignmentChange;

  [DataMember]
  public readonly DeadlineChange DeadlineChange;
}

[DataContract]
public class TranslationsData {
  /// <summary>
  /// Bundles the documents, the people and role data, the launch flag and the available filters
  /// into one response. All fields are readonly after construction.
  /// </summary>
  public TranslationsData(
    DocumentInfo[] documents,
    PeopleAndAssignedRoleData peopleAndAssignedRoleData,
    bool isProjectLaunched,
    FilterInfo[] filterInfos) {
    Documents = documents;
    PeopleAndAssignedRoleData = peopleAndAssignedRoleData;
    IsProjectLaunched = isProjectLaunched;
    FilterInfos = filterInfos;
  }

  [DataMember]
  public readonly DocumentInfo[] Documents;

  [DataMember]
  public readonly PeopleAndAssignedRoleData PeopleAndAssignedRoleData;

  [DataMember]
  public readonly bool IsProjectLaunched;

  [DataMember]
  public readonly FilterInfo[] FilterInfos;
}

[DataContract]
public class WeightedCounts {
  /// <summary>
  /// CountsAvailable is carried beside Words and Chars so a receiver can tell whether the float
  /// values were filled.
  /// </summary>
  public WeightedCounts(float words, float chars, bool countsAvailable) {
    Words = words;
    Chars = chars;
    CountsAvailable = countsAvailable;
  }

  [DataMember]
  public readonly float Words;

  [DataMember]
  public readonly float Chars;

  [DataMember]
  public readonly bool CountsAvailable;
}

[DataContract]
public class WorkflowStatusChangeRequest {
  public WorkflowStatusChangeRequest(
    Guid projectId,
    IEnumerable<DocumentOrDivisionId> documentOrDivisionIds,
    WorkflowStatus workflowStatus) {
    ProjectId = projectId;
    // ToArray runs the enumerable once at construction. A deferred query is therefore fixed here,
    // and a null argument throws ArgumentNullException.
    DocumentOrDivisionIds = documentOrDivisionIds.ToArray();
    WorkflowStatus = workflowStatus;
  }

  [DataMember]
  public readonly Guid ProjectId;

  [DataMember]
  public readonly DocumentOrDivisionId[] DocumentOrDivisionIds;

  [DataMember]
  public readonly WorkflowStatus WorkflowStatus;
}
