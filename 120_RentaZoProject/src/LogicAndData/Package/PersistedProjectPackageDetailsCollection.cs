/*
 * Root object of the package details XML file, holding the list of persisted package details.
 */
using RentaZo.Networking.Common;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

#nullable disable
namespace RentaZo.Project.LogicAndData.Package;

#nullable disable
public class PersistedProjectPackageDetailsCollection
{
  /// <summary>
  /// Keeps unrecognized XML elements found at the root level when the file is read.
  /// </summary>
  [XmlAnyElement]
  public XmlElement[] __forwardCompatibleElements;

  public PersistedProjectPackageDetailsCollection()
  {
    this.PackageDetails = new List<PersistedProjectPackageDetails>();
  }

  /// <summary>
  /// Copies the sequence into a new list; a null sequence makes the List constructor throw.
  /// </summary>
  public PersistedProjectPackageDetailsCollection(
    IEnumerable<PersistedProjectPackageDetails> packageDetails)
  {
    this.PackageDetails = new List<PersistedProjectPackageDetails>(packageDetails);
  }

  public List<PersistedProjectPackageDetails> PackageDetails { get; set; }
}
