using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RentaZo.Termbase.Common.Server
{
  // It's nice to see the default setting in the XML, and it's not a dictionary, so XmlSerializer can do it.
  public class QTermDefinitionSetting
  {
    /// <summary>
    /// Default order of the metas at each level; IsOrderDefault compares the lists against these
    /// element by element, so both the names and their order must match.
    /// </summary>
    static readonly string[] DefaultEntryMetas = new[] { "Modifier", "LastModified", "Creator", "CreateTime", "Domain", "Subject", "Client", "Project", "ImageCaption", "Image" };
    static readonly string[] DefaultLanguageMetas = new[] { "Definition" };
    static readonly string[] DefaultTermMetas = new[] { "CaseSense", "PartialTreshold", "Forbidden", "PrefixBoundaries" };

    public Guid TbGuid { get; set; }

    [XmlArray("Entry")]
    public List<string> EntryMetas { get; set; }

    [XmlArray("Language")]
    public List<string> LanguageMetas { get; set; }

    [XmlArray("Term")]
    public List<string> TermMetas { get; set; }

    [XmlElement("Required")]
    public List<QTermDefinitionRequiredSetting> RequiredBuiltInMetas { get; set; }

    Dictionary<string, QTermDefinitionRequiredSetting> requiredBuiltInMetasByName;
    [XmlIgnore]
    public Dictionary<string, QTermDefinitionRequiredSetting> RequiredBuiltInMetasByName
    {
      // Built once on first read and then cached, so later changes to RequiredBuiltInMetas are not
      // reflected here; a null list gives an empty dictionary, and duplicate Name values make
      // ToDictionary throw ArgumentException.
      get { return requiredBuiltInMetasByName ?? (requiredBuiltInMetasByName = RequiredBuiltInMetas?.ToDictionary(m => m.Name, m => m) ?? new Dictionary<string, QTermDefinitionRequiredSetting>()); }
    }

    public bool IsOrderDefault
    {
      get
      {
        // A null list counts as default at its level, so a setting with no lists, or one read from
        // XML without them, is default; the same names in a different order are not.
        return (EntryMetas == null || EntryMetas.SequenceEqual(DefaultEntryMetas)) &&
          (LanguageMetas == null || LanguageMetas.SequenceEqual(DefaultLanguageMetas)) &&
          (TermMetas == null || TermMetas.SequenceEqual(DefaultTermMetas));
      }
    }

    public bool IsDefault
    {
      // Also requires that no required-meta settings are present, whether the list is null or
      // empty.
      get { return IsOrderDefault && (RequiredBuiltInMetas == null || !RequiredBuiltInMetas.Any()); }
    }

    public QTermDefinitionSetting()
    {
    }

    public QTermDefinitionSetting(Guid tbGuid)
    {
      TbGuid = tbGuid;
    }

    QTermDefinitionSetting(Guid tbGuid, List<string> entryMetas, List<string> languageMetas, List<string> termMetas, List<QTermDefinitionRequiredSetting> requiredBuiltInMetas)
    {
      TbGuid = tbGuid;
      EntryMetas = entryMetas;
      LanguageMetas = languageMetas;
      TermMetas = termMetas;
      RequiredBuiltInMetas = requiredBuiltInMetas;
    }

    /// <summary>
    /// Setting the lists to null returns all levels to the default order under IsOrderDefault,
    /// while RequiredBuiltInMetas is left as it is.
    /// </summary>
    public void ClearMetasOnAllLevel()
    {
      EntryMetas = null;
      LanguageMetas = null;
      TermMetas = null;
    }

    public static QTermDefinitionSetting CreateWithDefaults(Guid tbGuid)
    {
      // With every list null, IsDefault is true for the result.
      return new QTermDefinitionSetting(tbGuid, null, null, null, null);
    }
  }

  public class QTermDefinitionSettings
  {
    public static readonly string DBKey = "QTerm.TB.Definition";

    [XmlArray("Definition")]
    public List<QTermDefinitionSetting> DefinitionSettings { get; set; }

    Dictionary<Guid, QTermDefinitionSetting> definitionSettingsByGuid;
    [XmlIgnore]
    public Dictionary<Guid, QTermDefinitionSetting> DefinitionSettingsByGuid
    {
      // Cached after the first read like RequiredBuiltInMetasByName, so settings added to
      // DefinitionSettings afterwards are missed; two settings with the same TbGuid make
      // ToDictionary throw.
      get { return definitionSettingsByGuid ?? (definitionSettingsByGuid = DefinitionSettings?.ToDictionary(s => s.TbGuid, s => s) ?? new Dictionary<Guid, QTermDefinitionSetting>()); }
    }

    public QTermDefinitionSettings()
    {
    }

    public QTermDefinitionSettings(List<QTermDefinitionSetting> definitionSettings)
    {
      DefinitionSettings = definitionSettings;
    }

    public static QTermDefinitionSettings CreateWithDefaults()
    {
      return new QTermDefinitionSettings(new List<QTermDefinitionSetting>());
    }
  }
}
