/*
 * XML-persisted form of SDL package details, with the same fields as the in-memory SDL model; the
 * deadline is nullable and is stored in UTC when present.
 */
using RentaZo.Networking.Common;
using System;

#nullable disable
namespace RentaZo.Project.LogicAndData.Package;

#nullable disable
public class PersistedProjectSDLPackageDetails : PersistedProjectPackageDetails
{
  public Guid OriginalPackageGuid { get; set; }

  public string ProjectName { get; set; }

  public string Task { get; set; }

  public DateTime? Deadline { get; set; }

  public string AssignedBy { get; set; }

  public string AssignedTo { get; set; }

  public string Customer { get; set; }

  public string Comment { get; set; }

  public int FileCount { get; set; }
}
