/*
 * Holds this filter's settings: a common WorldServer configuration and an optional configuration
 * of the non-paragraph-based WorldServer converter, exposed through OrigConfig. The constructor
 * fills both. The original configuration's type is looked up by name at runtime. Settings are
 * saved as XML: a header element carrying the filter name and version, then the common content,
 * then an optional OrigConfig element. Loading checks those markers in the same order and throws
 * InvalidDataException on any mismatch. CopyData either copies into the existing original
 * configuration or replaces it through SetOrigConfig.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using RentaZo.DocConverters.WorldServer.Common;

namespace RentaZo.DocConverters.WorldServerPB;

[Serializable]
public class WorldServerPBConverterConfiguration : ParagraphBasedConverterConfigBase, IMultiDocConfig, ICommonWorldServerConfigProvider
{
  /// <summary>
  /// Must equal the name the converter's IsMyConfiguration accepts; LoadDataContent rejects any
  /// other filtername.
  /// </summary>
  const string Val_FilterName = "WorldServerSdlXliff filter";
  const string Att_Version = "version";

  const string Tag_OrigConfig = "OrigConfig";

  /// <summary>
  /// Only V1 exists, and LoadDataContent rejects any other version string.
  /// </summary>
  internal enum WorldServerPBConfigurationVersions
  {
    V1
  }

  public CommonWorldServerConverterConfiguration GetCommonConfig()
  {
    return this.commonConfig;
  }

  public CommonWorldServerConverterConfiguration commonConfig;

  /// <summary>
  /// Data serialized without this field still deserializes; the field is then null and OrigConfig
  /// falls back to this object.
  /// </summary>
  [OptionalField]
  private DocumentConverterConfigurationBase origConfig = null;

  /// <summary>
  /// A new ChainingInformation is built on every access.
  /// </summary>
  public override ChainingInformation ChainingInformation => new ChainingInformation(
    true
    , false
    , false, false
    , true, false
    , true);


  public override bool IsTargetLanguageDependent => true;

  public override DocumentConverterConfigurationBase OrigConfig
  {
    get
    {
      // With no original configuration the object stands in for itself, so the getter never
      // returns null.
      if (this.origConfig != null)
      {
        return this.origConfig;
      }
      return this;
    }
  }

  public void SetOrigConfig(DocumentConverterConfigurationBase config)
  {
    if (config != null)
    {
      // The check is an exact string comparison on ConverterName. What is stored is
      // config.Clone(), not the argument.
      if (config.ConverterName != "RentaZo.DocConverters.WorldServer.WorldServerConverter")
        throw new Exception("For paragraph based WorldServer converter the origConverter value must be a WorldServerConverter.");

      this.origConfig = config.Clone();
    }
    else
    {
      this.origConfig = null;
    }
  }

  public WorldServerPBConverterConfiguration() : base(true, false, false)
  {
    this.commonConfig = new CommonWorldServerConverterConfiguration();

    // The WorldServer configuration type is named as a string with its assembly and created
    // through ConstructionHelper, not referenced by type.
    Type t = Type.GetType("RentaZo.DocConverters.WorldServer.WorldServerConverterConfiguration, RentaZo.DocConverters.WorldServer");
    this.origConfig = (DocumentConverterConfigurationBase)ConstructionHelper.ConstructObject(t, null, null);
  }

  WorldServerPBConfigurationVersions CurrentVersion
  {
    get { return WorldServerPBConfigurationVersions.V1; }
  }

  public override void LoadDataContent(Stream stream)
  {
    using (XmlTextReader xtr = new XmlTextReader(stream))
    {
      // Significant keeps whitespace that is part of content and drops ignorable formatting
      // whitespace.
      xtr.WhitespaceHandling = WhitespaceHandling.Significant;
      xtr.XmlResolver = null;

      // Each check below (header element, filtername present, its value, version present) fails
      // with the same message.
      if (!xtr.ReadToFollowing("RentaZoFilterConfiguration"))
      {
        throw new InvalidDataException(
          "Filter configuration resource data file is corrupt or does not match filter.");
      }

      if (!xtr.MoveToAttribute("filtername"))
      {
        throw new InvalidDataException(
          "Filter configuration resource data file is corrupt or does not match filter.");
      }

      if (xtr.Value != Val_FilterName)
      {
        throw new InvalidDataException(
          "Filter configuration resource data file is corrupt or does not match filter.");
      }

      if (!xtr.MoveToAttribute(Att_Version))
      {
        throw new InvalidDataException(
          "Filter configuration resource data file is corrupt or does not match filter.");
      }

      WorldServerPBConfigurationVersions version;
      switch (xtr.Value)
      {
        case "V1":
          version = WorldServerPBConfigurationVersions.V1;
          break;

        default:
          throw new InvalidDataException(
            "Filter configuration resource data file is corrupt or does not match filter.");
      }

      switch (version)
      {
        case WorldServerPBConfigurationVersions.V1:
          this.commonConfig.LoadDataContent(xtr);

          // OrigConfig is optional. If the element is absent, origConfig keeps what it held before
          // loading, such as the constructor's default.
          if (xtr.ReadToFollowing(Tag_OrigConfig))
          {
            this.origConfig = InnerConfigHandler.LoadInnerConfig(xtr, Tag_OrigConfig);
          }

          break;

        default:
          return;
      }
    }
  }

  public override void SaveDataContent(Stream stream)
  {
    using (NonClosingStream ncs = new NonClosingStream(stream))
    using (XmlTextWriter xtw = new XmlTextWriter(ncs, Encoding.UTF8))
    {
      xtw.Formatting = Formatting.Indented;

      xtw.WriteStartElement("RentaZoFilterConfiguration");

      xtw.WriteAttributeString("filtername", Val_FilterName);
      // Writes "V1", the exact string the load switch accepts.
      xtw.WriteAttributeString(Att_Version, this.CurrentVersion.ToString());

      this.commonConfig.SaveDataContent(xtw);

      // With no original configuration the element is left out, and a later load keeps whatever
      // origConfig it already had.
      if (this.origConfig != null)
      {
        InnerConfigHandler.SaveInnerConfig(xtw, Tag_OrigConfig, this.origConfig);
      }

      xtw.WriteFullEndElement();
    }
  }

  public override void CopyData(DocumentConverterConfigurationBase config)
  {
    WorldServerPBConverterConfiguration realConfig = config as WorldServerPBConverterConfiguration;
    if (realConfig == null) return;

    // Copying an object onto itself is a no-op.
    if (object.ReferenceEquals(this, realConfig)) return;

    baseCopyData(realConfig);

    commonConfig.CopyData(realConfig.commonConfig);

    // If both sides have an original configuration, its data is copied in place. Otherwise
    // SetOrigConfig sets this one to null or to a clone of the source, and it throws if that
    // source is not a WorldServerConverter configuration.
    if (this.origConfig != null && realConfig.origConfig != null)
    {
      this.origConfig.CopyData(realConfig.OrigConfig);
    }
    else
    {
      SetOrigConfig(realConfig.origConfig);
    }
  }

  public void CopyCommonConfig(CommonWorldServerConverterConfiguration origCommonConfig)
  {
    commonConfig.CopyData(origCommonConfig);
  }

  public void UniteExports(string targetFilePath, List<ExportUnitBase.Document> files,
    IProgressContext progressContext)
  {
    // The per-document exports are merged into targetFilePath by the common configuration's static
    // helper; progressContext is not passed on.
    CommonWorldServerConverterConfiguration.UniteExports(targetFilePath, files);
  }
}
