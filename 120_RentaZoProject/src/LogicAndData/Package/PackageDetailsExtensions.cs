/*
 * Converts package details between the in-memory model and the XML-persisted model, in both
 * directions. The two general methods dispatch on the runtime subtype to the SDL or handoff
 * overloads, which copy each property one to one. Import dates are stored in UTC, and handoff
 * target language codes are turned from a read-only collection into an array and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#nullable disable
namespace RentaZo.Project.LogicAndData.Package;

public static class PackageDetailsExtensions
{
  /// <summary>
  /// Only the two known subtypes are handled. Any other subtype, and also null, reaches default and
  /// throws ApplicationException, so each new subtype needs a case here and in ToLocal.
  /// </summary>
  public static PersistedProjectPackageDetails ToPersisted(this ProjectPackageDetails details)
  {
    switch (details)
    {
      case ProjectSDLPackageDetails _:
        return (PersistedProjectPackageDetails) ((ProjectSDLPackageDetails) details).ToPersisted();
      case ProjectHandoffPackageDetails _:
        return (PersistedProjectPackageDetails) ((ProjectHandoffPackageDetails) details).ToPersisted();
      default:
        throw new ApplicationException("Unknown package details type.");
    }
  }

  /// <summary>
  /// An instance of the base persisted class itself matches neither case and throws, as does null.
  /// </summary>
  public static ProjectPackageDetails ToLocal(this PersistedProjectPackageDetails details)
  {
    switch (details)
    {
      case PersistedProjectSDLPackageDetails _:
        return (ProjectPackageDetails) ((PersistedProjectSDLPackageDetails) details).ToLocal();
      case PersistedProjectHandoffPackageDetails _:
        return (ProjectPackageDetails) ((PersistedProjectHandoffPackageDetails) details).ToLocal();
      default:
        throw new ApplicationException("Unknown package details type.");
    }
  }

  /// <summary>
  /// ImportDate and Deadline are converted with ToUniversalTime, which treats an Unspecified-kind
  /// value as local time; a missing deadline stays null.
  /// </summary>
  public static PersistedProjectSDLPackageDetails ToPersisted(
    this ProjectSDLPackageDetails details)
  {
    return new PersistedProjectSDLPackageDetails()
    {
      PackageId = details.PackageId,
      PackageName = details.PackageName,
      ImportDate = details.ImportDate.ToUniversalTime(),
      OriginalPackageGuid = details.OriginalPackageGuid,
      ProjectName = details.ProjectName,
      Task = details.Task,
      Deadline = details.Deadline.HasValue ? new DateTime?(details.Deadline.Value.ToUniversalTime()) : new DateTime?(),
      AssignedBy = details.AssignedBy,
      AssignedTo = details.AssignedTo,
      Customer = details.Customer,
      Comment = details.Comment,
      FileCount = details.FileCount
    };
  }

  /// <summary>
  /// Dates are copied as stored, with no conversion back to local time.
  /// </summary>
  public static ProjectSDLPackageDetails ToLocal(
    this PersistedProjectSDLPackageDetails details)
  {
    return new ProjectSDLPackageDetails()
    {
      PackageId = details.PackageId,
      PackageName = details.PackageName,
      ImportDate = details.ImportDate,
      OriginalPackageGuid = details.OriginalPackageGuid,
      ProjectName = details.ProjectName,
      Task = details.Task,
      Deadline = details.Deadline,
      AssignedBy = details.AssignedBy,
      AssignedTo = details.AssignedTo,
      Customer = details.Customer,
      Comment = details.Comment,
      FileCount = details.FileCount
    };
  }

  /// <summary>
  /// Only ImportDate is converted to UTC, and DueDate is copied unchanged. A null TargetLangCodes
  /// is stored as an empty array, and ToArray gives the persisted object an array of its own.
  /// </summary>
  public static PersistedProjectHandoffPackageDetails ToPersisted(
    this ProjectHandoffPackageDetails details)
  {
    return new PersistedProjectHandoffPackageDetails()
    {
      PackageId = details.PackageId,
      PackageName = details.PackageName,
      ImportDate = details.ImportDate.ToUniversalTime(),
      OriginalPackageGuid = details.OriginalPackageGuid,
      DueDate = details.DueDate,
      AssignedTo = details.AssignedTo,
      MasterProjectGuid = details.MasterProjectGuid,
      MasterProjectName = details.MasterProjectName,
      Description = details.Description,
      Subject = details.Subject,
      Domain = details.Domain,
      Client = details.Client,
      Project = details.Project,
      NumberOfDocuments = details.NumberOfDocuments,
      HandoffVersion = details.HandoffVersion,
      HandoffRole = details.HandoffRole,
      TargetLangCodes = ((IEnumerable<string>) (details.TargetLangCodes ?? Array.Empty<string>())).ToArray<string>(),
      ServerUrl = details.ServerUrl,
      HandoffStoryId = details.HandoffStoryId,
      HandoffUserId = details.HandoffUserId,
      DeliverySequence = details.DeliverySequence
    };
  }

  /// <summary>
  /// Dates are copied as stored. The language codes are wrapped in a ReadOnlyArray over a fresh
  /// array, which is empty when the stored array is null, and the stored DeliverySequence replaces
  /// the model's default of 1.
  /// </summary>
  public static ProjectHandoffPackageDetails ToLocal(
    this PersistedProjectHandoffPackageDetails details)
  {
    return new ProjectHandoffPackageDetails()
    {
      PackageId = details.PackageId,
      PackageName = details.PackageName,
      ImportDate = details.ImportDate,
      OriginalPackageGuid = details.OriginalPackageGuid,
      DueDate = details.DueDate,
      AssignedTo = details.AssignedTo,
      MasterProjectGuid = details.MasterProjectGuid,
      MasterProjectName = details.MasterProjectName,
      Description = details.Description,
      Subject = details.Subject,
      Domain = details.Domain,
      Client = details.Client,
      Project = details.Project,
      NumberOfDocuments = details.NumberOfDocuments,
      HandoffVersion = details.HandoffVersion,
      HandoffRole = details.HandoffRole,
      TargetLangCodes = new ReadOnlyArray<string>(((IEnumerable<string>) (details.TargetLangCodes ?? Array.Empty<string>())).ToArray<string>()),
      ServerUrl = details.ServerUrl,
      HandoffStoryId = details.HandoffStoryId,
      HandoffUserId = details.HandoffUserId,
      DeliverySequence = details.DeliverySequence
    };
  }
}
