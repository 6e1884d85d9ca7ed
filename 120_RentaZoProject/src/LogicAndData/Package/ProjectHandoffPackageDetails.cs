/*
 * In-memory handoff package details, the model form behind IProjectHandoffPackageDetails, which is
 * converted to its persisted form for the package details XML file.
 */
using RentaZo.Networking.Common.PackageHub;
using System;
using System.Collections.Generic;

#nullable disable
namespace RentaZo.Project.LogicAndData.Package;

#nullable disable
public class ProjectHandoffPackageDetails : ProjectPackageDetails, IProjectHandoffPackageDetails
{
  public Guid OriginalPackageGuid { get; set; }

  public DateTime DueDate { get; set; }

  public string AssignedTo { get; set; }

  public Guid MasterProjectGuid { get; set; }

  public string MasterProjectName { get; set; }

  public string Description { get; set; }

  public string Subject { get; set; }

  public string Domain { get; set; }

  public string Client { get; set; }

  public string Project { get; set; }

  public int NumberOfDocuments { get; set; }

  public int HandoffVersion { get; set; }

  public ushort HandoffRole { get; set; }

  /// <summary>
  /// Held as a read-only collection; conversion to the persisted form turns null into an empty
  /// array.
  /// </summary>
  public IReadOnlyCollection<string> TargetLangCodes { get; set; }

  public string ServerUrl { get; set; }

  public Guid HandoffStoryId { get; set; }

  public string HandoffUserId { get; set; }

  /// <summary>
  /// Starts at 1 for a new instance; loading from the file replaces it with the stored value.
  /// </summary>
  public int DeliverySequence { get; set; } = 1;
}
