/*
 * In-memory SDL package details, converted one to one to and from the persisted SDL form; a
 * missing deadline is held as null.
 */
using System;

#nullable disable
namespace RentaZo.Project.LogicAndData.Package;

#nullable disable
public class ProjectSDLPackageDetails : ProjectPackageDetails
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
