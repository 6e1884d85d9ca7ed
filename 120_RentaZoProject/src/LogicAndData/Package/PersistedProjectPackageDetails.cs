/*
 * Base of the persisted package details; XmlInclude registers both subclasses so a base-typed list
 * can hold either one when serialized.
 */
using RentaZo.Networking.Common;
using System;
using System.Xml;
using System.Xml.Serialization;

#nullable disable
namespace RentaZo.Project.LogicAndData.Package;

[XmlInclude(typeof (PersistedProjectSDLPackageDetails))]
[XmlInclude(typeof (PersistedProjectHandoffPackageDetails))]
#nullable disable
public class PersistedProjectPackageDetails
{
  /// <summary>
  /// Collects XML elements the serializer does not recognize, so they can be written back.
  /// </summary>
  [XmlAnyElement]
  public XmlElement[] __forwardCompatibleElements;

  public Guid PackageId { get; set; }

  public string PackageName { get; set; }

  public DateTime ImportDate { get; set; }
}
