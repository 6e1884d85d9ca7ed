/*
 * Base of in-memory package details; a new instance gets a fresh ID and the current UTC import
 * date.
 */
using System;

#nullable disable
namespace RentaZo.Project.LogicAndData.Package;

#nullable disable
public abstract class ProjectPackageDetails
{
  public Guid PackageId { get; set; } = Guid.NewGuid();

  public string PackageName { get; set; }

  public DateTime ImportDate { get; set; } = DateTime.UtcNow;
}
