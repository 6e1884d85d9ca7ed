/*
 * XML-persisted form of handoff package details, matching the in-memory handoff model field for
 * field. The target language codes are held as a plain array so XmlSerializer can write them, and
 * the package details extension methods convert to and from the model.
 */
using RentaZo.Networking.Common;
using System;

#nullable disable
namespace RentaZo.Project.LogicAndData.Package;

#nullable disable
public class PersistedProjectHandoffPackageDetails : PersistedProjectPackageDetails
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

  public string[] TargetLangCodes { get; set; }

  public string ServerUrl { get; set; }

  public Guid HandoffStoryId { get; set; }

  public string HandoffUserId { get; set; }

  public int DeliverySequence { get; set; }
}
