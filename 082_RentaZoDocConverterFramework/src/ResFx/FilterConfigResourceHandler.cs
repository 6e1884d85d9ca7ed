/*
 * Manages filter configuration resources by tying each one to a document converter chosen by its
 * filter name. New and loaded configurations both start from that converter's default
 * configuration, and the resource name is then set on them. Data file names are built as
 * "folder#name", and SetDefaultResourceParams reads that form back to recover the name. The filter
 * name comes from the file content, and the GUID comes from a hash of the name. Registration XML
 * is written and read in a fixed element order, and lists of stored objects go through a binary
 * formatter with a compatibility binder.
 */
using RentaZo.Common;
using RentaZo.Common.ResFx;

using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.DocConverterFramework.Sdk;

using Bridarix.Utils;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;
using RentaZo.Security.Model.WCF;

namespace RentaZo.DocConverterFramework.ResFx
{
  public class FilterConfigResourceHandler : ResourceHandlerBase
  {
    /// <summary>
    /// Registers the type as "FilterConfigs" with FilterConfigResourceInfo as its info class; the
    /// remaining arguments are passed to ResourceTypeInfo as they stand.
    /// </summary>
    public FilterConfigResourceHandler()
      : base(new ResourceTypeInfo(
          "FilterConfigs", ResourceSharingMode.ViaServerToClient, LanguageMode.NotApplicable, typeof(FilterConfigResourceInfo),
          null, true, ResourceAssociationType.Solution, ResourceAssociationMultiplicity.Composite, false, true, null, ResourceTypeInfo.DefaultDataVersion, 7))
    {
    }

    public override object CreateDefaultResourceObject(ResourceInfo resInfo)
    {
      FilterConfigResourceInfo fcri = (FilterConfigResourceInfo)resInfo;
      // The converter is looked up by the configuration's FilterName; a null result means no
      // installed filter matches, and the lookup fails with FilterWasNotFoundException.
      IDocumentConverter converter = DocumentConverterFactory.GetConverterByFilterName(fcri.FilterName, null);
      if (converter == null)
        throw new FilterWasNotFoundException("The given filter was not found. Update your rentaZo server to get the latest filters.");
      
      // The converter's default configuration is the returned object, renamed to the resource's
      // name.
      DocumentConverterConfigurationBase dcc = converter.GetDefaultConfiguration(null, null);

      dcc.Name = resInfo.Name;
      return dcc;
    }

    public override ResourceInfo CreateResourceInfo(params object[] pars)
    {
      // No arguments gives an empty info; one argument is cast to string and used as the filter
      // name, so a non-string throws InvalidCastException; two or more throw
      // NotSupportedException.
      if (pars == null || pars.Length == 0)
      {
        return new FilterConfigResourceInfo();
      }
      else if (pars.Length == 1)
      {
        return 
          new FilterConfigResourceInfo
          {
            FilterName = (string)pars[0]
          };
      }
      else
        throw new NotSupportedException();
    }

    protected override string GetDataFileNameForNew(ResourceInfo resourceInfo)
    {
      FilterConfigResourceInfo resInfo = resourceInfo as FilterConfigResourceInfo;
      // For example, a filter name of "RentaZo.DocConverters.Word.Docx" with resource name
      // "MyConfig" gives folder "Docx" and file name "Docx#" plus the cleaned name. A name such as
      // "RentaZo.Docx" has only two parts and is rejected.
      string[] filterParts = resInfo.FilterName.Split('.');
      if (filterParts[0] != "RentaZo" || filterParts.Length < 3)
        throw new System.ApplicationException("Cannot determine which filter this configuration belongs to. The name of the converter is supposed to be RentaZo.DocConverters.XXX.YYY");

      string folderName = filterParts[filterParts.Length - 1];

      // The '#' separator is what SetDefaultResourceParams splits on to get the name back.
      return string.Format("{0}#{1}", folderName, removeInvalidCharsFromName(resourceInfo.Name));
    }

    public override void SaveDataContent(Stream stream, object data)
    {
      ((DocumentConverterConfigurationBase)data).SaveDataContent(stream);
    }

    public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
    {
      FilterConfigResourceInfo fcri = (FilterConfigResourceInfo)resourceInfo;
      IDocumentConverter converter = DocumentConverterFactory.GetConverterByFilterName(fcri.FilterName, null);

      // Unlike CreateDefaultResourceObject, a missing converter here raises a plain
      // ApplicationException.
      if (converter == null)
        throw new System.ApplicationException("Unknown converter type.");

      DocumentConverterConfigurationBase dcc = converter.GetDefaultConfiguration(null, null);

      // Stored content is loaded over the default configuration first, and Name is set afterwards,
      // so the registered resource name is the one the result carries.
      dcc.LoadDataContent(stream);
      dcc.Name = resourceInfo.Name;

      return dcc;
    }

    public override void LoadExtraRegistrationInfo(XmlReader xmlReader, ResourceInfo resourceInfo)
    {
      FilterConfigResourceInfo resInfo = resourceInfo as FilterConfigResourceInfo;
      
      // FilterName is required. If the reader is not already on it, the reader skips forward to
      // it, and a missing element fails the load.
      if (xmlReader.NodeType != XmlNodeType.Element || xmlReader.Name != "FilterName")
      {
        if (!xmlReader.ReadToFollowing("FilterName"))
          throw new System.ApplicationException("Unexpected resource registration file format.");
      }

      // This reads past the FilterName element, so each optional check below tests the next
      // element. The optional elements must appear in the order SaveExtraRegistrationInfo writes
      // them; an element out of that order is not read.
      resInfo.FilterName = xmlReader.ReadElementContentAsString();

      if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "AdditionalProperty")
      {
        resInfo.AdditionalProperty = xmlReader.ReadElementContentAsString();
      }
      if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "AdditionalPropertyExtensions")
      {
        if (xmlReader.ReadToDescendant("Item"))
        {
          // Each Item becomes one inner list, even when it has no SubItem children, and SubItem
          // texts are kept in document order.
          do
          {
            List<string> extensions = new List<string>();
            resInfo.AdditionalPropertyExtensions.Add(extensions);

            if (xmlReader.ReadToDescendant("SubItem"))
            {
              do
              {
                extensions.Add(xmlReader.ReadString());
              }
              while (xmlReader.ReadToNextSibling("SubItem"));
            }
          }
          while (xmlReader.ReadToNextSibling("Item"));
        }
        // This consumes the closing AdditionalPropertyExtensions tag so the reader can move on to
        // the next optional element.
        xmlReader.ReadEndElement();
      }
      if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "FirstFilterConfigurationConverterName")
      {
        resInfo.FirstFilterConfigurationConverterName = xmlReader.ReadElementContentAsString();
      }
    }

    public override void SaveExtraRegistrationInfo(XmlWriter xmlWriter, ResourceInfo resourceInfo, bool isExport)
    {
      FilterConfigResourceInfo resInfo = resourceInfo as FilterConfigResourceInfo;
      // FilterName is always written. The other elements are written only when they have content,
      // which is why the reader treats them as optional.
      xmlWriter.WriteElementString("FilterName", resInfo.FilterName);
      if (!string.IsNullOrEmpty(resInfo.AdditionalProperty))
      {
        xmlWriter.WriteElementString("AdditionalProperty", resInfo.AdditionalProperty);
      }
      if (resInfo.AdditionalPropertyExtensions != null && resInfo.AdditionalPropertyExtensions.Count > 0)
      {
        xmlWriter.WriteStartElement("AdditionalPropertyExtensions");
        foreach (List<string> subExtensions in resInfo.AdditionalPropertyExtensions)
        {
          xmlWriter.WriteStartElement("Item");
          foreach (string extension in subExtensions)
          {
            xmlWriter.WriteElementString("SubItem", extension);
          }
          xmlWriter.WriteEndElement();
        }
        // A full end tag is written, so the element is never self-closed.
        xmlWriter.WriteFullEndElement();
      }
      if (!string.IsNullOrEmpty(resInfo.FirstFilterConfigurationConverterName))
      {
        xmlWriter.WriteElementString("FirstFilterConfigurationConverterName", resInfo.FirstFilterConfigurationConverterName);
      }
    }

    protected override void SetDefaultResourceParams(string resourceTypeName, string filePath, ResourceInfo resourceInfo)
    {
      // For example, a file named "Docx#MyConfig" gives the name "MyConfig". A file name with no
      // '#' or with more than one '#' is used whole as the name.
      string fileName = Path.GetFileNameWithoutExtension(filePath);

      string[] filterParts = fileName.Split('#');
      resourceInfo.Name = filterParts.Length == 2 ? filterParts[1] : fileName;

      // Getting filter
      string filter;
      // The filter name is read from the file's content, not from the folder prefix of its name.
      // An ArgumentException from that read becomes an ApplicationException.
      using (FileStream fileStream = new FileStream(filePath, FileMode.Open))
      {
        try
        {
          filter = DocumentConverterFactory.GetConverterNameForFilterConfigurationStream(fileStream);
        }
        catch (ArgumentException)
        {
          throw new System.ApplicationException("Unknown converter type.");
        }
      }
      (resourceInfo as FilterConfigResourceInfo).FilterName = filter;
      // The configuration's own properties (an XML DTD or namespace, its root tag), which the import examination matches;
      // none in a program that has not loaded the filter (the backup tool).
      var config = DocumentConverterFactory.GetConverterConfigFromXmlText(File.ReadAllText(filePath));
      (resourceInfo as FilterConfigResourceInfo).AdditionalProperty = config?.AdditionalResourceInfoProperty;
      (resourceInfo as FilterConfigResourceInfo).AdditionalPropertyExtensions = config?.AdditionalResourceInfoPropertyExtensions?.Select(x => x.ToList()).ToList();

      // Generating unique GUID.
      string guid = string.Format("{0:d2}{1:x30}", 7, Bridarix.Utils.StringHasher.GetHash(resourceInfo.Name)); // 30 hex digits ~ 120 bits.
      // The string is "07" followed by the name's hash formatted as 30 hex digits, so two
      // resources with the same name get the same GUID.
      resourceInfo.Guid = new Guid(guid);
    }


    #region serialization
    public override byte[] SerializeList(List<IDataWithTimestamp> objToSerialize, bool useBinaryFormatter)
    {
      // The useBinaryFormatter flag is not consulted here. DeserializeList must use the same
      // formatter source and binder for the bytes to round-trip.
      IFormatter b = DocConverterFrameworkSdkExtensions.GetBinaryFormatter(MSDependencyContainer.Instance.ServiceProvider);
      MemoryStream resultStream =
       SerializationHelper.SerializeToMemory(objToSerialize, CompatibilitySerializationBinder.Instance, b);
      return resultStream.ToArray();
    }

    /// <summary>
    /// Deserializes the data from the given bytes.
    /// </summary>
    /// <param name="bytes">The serialized data.</param>
    /// <param name="useBinaryFormatter">Not used.</param>
    /// <returns>The deserialized data.</returns>
    public override List<IDataWithTimestamp> DeserializeList(byte[] bytes, bool useBinaryFormatter)
    {
      using (MemoryStream str = new MemoryStream(bytes))
      {
        IFormatter b = DocConverterFrameworkSdkExtensions.GetBinaryFormatter(MSDependencyContainer.Instance.ServiceProvider);
        // The cast throws InvalidCastException if the payload is not a List<IDataWithTimestamp>.
        return (List<IDataWithTimestamp>)SerializationHelper.DeserializeFromMemory(str, CompatibilitySerializationBinder.Instance, b);
      }
    }
    #endregion
  }
}
