/*
 * Loads and saves a project's package details in a PackageDetails.xml file in the project folder.
 * The folder comes either from a project document or from the registry entry whose ID matches the
 * given GUID. Saving rewrites the whole file from the given list and carries over the unknown XML
 * elements kept with each package already stored.
 */
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#nullable disable
namespace RentaZo.Project.LogicAndData.Package;

#nullable disable
internal class ProjectPackageDetailsManager
{
  private const string PackageDetailsFileName = "PackageDetails.xml";
  private readonly string packageDetailsFilePath;

  public ProjectPackageDetailsManager(ProjectDocument project)
  {
    this.packageDetailsFilePath = Path.Combine(project.ProjectDirectory, "PackageDetails.xml");
  }

  public ProjectPackageDetailsManager(Guid projectGuid)
  {
    // First throws InvalidOperationException when no registered project has this ID.
    ProjectAdminInfoBlock projectAdminInfoBlock = ProjectRegisty.projectList.First<ProjectAdminInfoBlock>((Func<ProjectAdminInfoBlock, bool>) (p => p.CoreInfo.ID == projectGuid));
    this.packageDetailsFilePath = Path.Combine(projectAdminInfoBlock.ProjectFolderFullPath, "PackageDetails.xml");
  }

  /// <summary>
  /// A missing file, or one that deserializes to null, gives an empty list; an entry of unknown
  /// type makes the conversion throw.
  /// </summary>
  public List<ProjectPackageDetails> LoadPackageDetails()
  {
    return this.LoadPersistedPackageDetailsCollection().PackageDetails.Select<PersistedProjectPackageDetails, ProjectPackageDetails>(new Func<PersistedProjectPackageDetails, ProjectPackageDetails>(PackageDetailsExtensions.ToLocal)).ToList<ProjectPackageDetails>();
  }

  public void SavePackageDetails(IReadOnlyCollection<ProjectPackageDetails> packageDetails)
  {
    // Keys the stored entries by package ID to find their unknown elements; two stored entries
    // with the same ID make ToDictionary throw.
    Dictionary<Guid, PersistedProjectPackageDetails> originalDetails = this.LoadPersistedPackageDetailsCollection().PackageDetails.ToDictionary<PersistedProjectPackageDetails, Guid>((Func<PersistedProjectPackageDetails, Guid>) (x => x.PackageId));
    // A null list writes a file with no packages, and packages stored before but absent from the
    // list are dropped.
    IReadOnlyCollection<ProjectPackageDetails> projectPackageDetailses = packageDetails ?? (IReadOnlyCollection<ProjectPackageDetails>) new List<ProjectPackageDetails>();
    PersistedProjectPackageDetailsCollection serializableObject = new PersistedProjectPackageDetailsCollection(projectPackageDetailses.Select<ProjectPackageDetails, PersistedProjectPackageDetails>((Func<ProjectPackageDetails, PersistedProjectPackageDetails>) (x =>
    {
      PersistedProjectPackageDetails persisted = x.ToPersisted();
      PersistedProjectPackageDetails existingDetails;
      if (originalDetails.TryGetValue(x.PackageId, out existingDetails))
        persisted.__forwardCompatibleElements = existingDetails.__forwardCompatibleElements;
      return persisted;
    })));
    // The collection constructor has already converted every entry, so the file is written only
    // after all conversions succeed.
    SerializationHelper.SerializeXML((object) serializableObject, this.packageDetailsFilePath);
  }

  private PersistedProjectPackageDetailsCollection LoadPersistedPackageDetailsCollection()
  {
    if (!File.Exists(this.packageDetailsFilePath))
      return new PersistedProjectPackageDetailsCollection();
    return SerializationHelper.DeserializeXML<PersistedProjectPackageDetailsCollection>(this.packageDetailsFilePath) ?? new PersistedProjectPackageDetailsCollection();
  }
}
