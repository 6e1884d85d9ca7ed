/*
 * Installs convenience resources shipped under the common application data folder into the local
 * resource store and, for some entries, assigns them as defaults. CheckResources first protects
 * the shipped project templates listed in resourcesToSkip. If one still has its shipped name but
 * its file has changed, it is renamed to free that name, and all renames are reported in one
 * message box. It then walks resourceTypes in order, reads each type folder's settings.xml into
 * ConvenienceResourceSettings, and peeks at each listed file's header. A file is imported only
 * when its Guid is not already present, and may then be assigned as a default. Any exception
 * outside the per-import catch is logged and ends the whole check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.GUI;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using Bridarix.Utils;

namespace RentaZo.Controls.ResFx
{
  /// <summary>
  /// Reached through Instance; it keeps no per-instance state, since every list it uses is static.
  /// </summary>
  public class ConvenienceResourceManager
  {
    private static ConvenienceResourceManager instance;
    /// <summary>
    /// Resource Guids per type that the import loop never imports; the project template ones are
    /// handled instead by the rename pass at the top of CheckResources.
    /// </summary>
    private static Dictionary<string, HashSet<Guid>> resourcesToSkip = new Dictionary<string, HashSet<Guid>>
    {
      { "ProjectTemplate", ProjectTemplateConvenienceResourceHelper.ConvenienceResourceGuids }
    };
    /// <summary>
    /// Subfolder names under the base folder, each also used as the resource type name; folders not
    /// on this list are never read.
    /// </summary>
    private static List<string> resourceTypes = new List<string>
    {
      "AutoCorrect",
      "VeldeVik",
      "FilterConfigs",
      "IgnoreLists",
      "KeyboardShortcuts",
      "KeyboardShortcuts2",
      "NonTrans",
      "PathRules",
      "QASettings",
      "SegRules",
      "TMSettings",
      "Stopwords",
      "LQA",
      "WebSearch",
      "ProjectTemplate"
    };

    /// <summary>
    /// Private so the only instance comes from Instance.
    /// </summary>
    private ConvenienceResourceManager()
    { }

    public static ConvenienceResourceManager Instance
    {
      get
      {
        // Created on first access.
        if (instance == null)
        {
          instance = new ConvenienceResourceManager();
        }

        return instance;
      }
    }

    private string BaseConvenienceResourceFolder
    {
      get
      {
        // Each resource type has its own subfolder beneath this folder.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"RentaZo\Resources\Convenience");
      }
    }

    public void CheckResources(Form parentForm)
    {
      try
      {
        // Without the base folder nothing is checked, not even the template rename pass.
        if (!Directory.Exists(this.BaseConvenienceResourceFolder))
        {
          Log.WriteInfo("Convenience resource folder does not exist");

          return;
        }

        // All project templates are listed once, so the Guid lookup and the name collision search
        // below work on the same snapshot.
        var projectTemplateResources = ResourceManager.Instance.ListResources("ProjectTemplate", (ResourceFilterInfo)null);
        var convenienceTemplateGuids = resourcesToSkip["ProjectTemplate"];
        var changedResources = new Dictionary<string, string>();
        // SingleOrDefault yields null when a shipped template is not installed, and that Guid is
        // skipped.
        foreach (Guid convenienceTemplateGuid in convenienceTemplateGuids)
        {
          var resInfo = projectTemplateResources.SingleOrDefault(t => t.Guid == convenienceTemplateGuid);
          // Only a template that still carries its shipped name, looked up by Guid in
          // ConvenienceResourceNames, is renamed; a template whose name differs is left alone.
          if (resInfo != null && resInfo.Name == ProjectTemplateConvenienceResourceHelper.ConvenienceResourceNames[resInfo.Guid])
          {
            string folder;
            string fileName;

            // The handler resolves where the template's file is stored so its content can be
            // checked for changes.
            ResourceManager.Instance.GetHandler("ProjectTemplate").GetPathInfo(resInfo, out folder, out fileName);
            FileInfo resourceFile = new FileInfo(Path.Combine(folder, fileName));
            if (ProjectTemplateConvenienceResourceHelper.ResourceHasChanged(resourceFile))
            {
              // Change the name if the resource has changed but name not
              int i = 2;
              // Picks the lowest free numeric suffix starting at 2: with "Foo" and "Foo 2" already
              // present, i ends at 3 and the new name is "Foo 3".
              while (projectTemplateResources.Any(t => t.Name.Equals(string.Format("{0} {1}", resInfo.Name, i))))
              {
                i++;
              }

              var newName = string.Format("{0} {1}", resInfo.Name, i);
              // Old and new names are collected for the single summary message shown after the
              // loop.
              changedResources.Add(resInfo.Name, newName);
              resInfo.Name = newName;

              // Writes the renamed info back so later listings see the new name.
              ResourceManager.Instance.UpdateResourceProperties("ProjectTemplate", resInfo, false);
            }
          }
        }

        // The message lists one "old -> new" line per renamed template.
        if (changedResources.Count > 0)
        {
          var caption = RentaZoResourceManager.Instance.GetString("ConvenienceResourceManager.ConvenientTemplateNameCollision.Caption");
          var message = string.Format(RentaZoResourceManager.Instance.GetString("ConvenienceResourceManager.ConvenientTemplateNameCollision.Text"),
                                      string.Join("\n", changedResources.Select(m => string.Format("{0} -> {1}", m.Key, m.Value))));

          // When called from a thread other than the form's, the box is shown through Invoke,
          // which blocks until the user closes it.
          if (parentForm.InvokeRequired)
          {
            parentForm.Invoke(new Action(() =>
            {
              MessageBox.Show(parentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }));
          }
          else
          {
            MessageBox.Show(parentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
        }

        foreach (string resourceType in resourceTypes)
        {
          string resourceTypeFolder = Path.Combine(this.BaseConvenienceResourceFolder, resourceType);
          // A missing type folder is skipped silently; a folder without settings.xml is logged and
          // skipped.
          if (!Directory.Exists(resourceTypeFolder))
          {
            continue;
          }

          string resourceSettingFile = Path.Combine(resourceTypeFolder, "settings.xml");
          if (!File.Exists(resourceSettingFile))
          {
            Log.WriteInfo(string.Format("Resource settings file does not exist in folder {0}", resourceTypeFolder));
            continue;
          }

          // Each ConvenienceResource element of settings.xml becomes one SettingsElement naming a
          // file in the same folder.
          ConvenienceResourceSettings resourceSetting = (ConvenienceResourceSettings)SerializationHelper.DeserializeXML(typeof(ConvenienceResourceSettings), resourceSettingFile);
          foreach (SettingsElement resourceSetElement in resourceSetting.Elements)
          {
            string resurceFilePathName = Path.Combine(resourceTypeFolder, resourceSetElement.FileName);
            ResourceInfo resourceInfo = null;
            // A listed but absent file is logged and skipped without stopping the other entries.
            if (!File.Exists(resurceFilePathName))
            {
              Log.WriteInfo(string.Format("Resource file {0} does not exist", resurceFilePathName));
              continue;
            }

            // Reads only the file header, to get the Guid and name without importing.
            using (Stream fileStream = new FileStream(resurceFilePathName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
              resourceInfo = ResourceManager.Instance.GetImportFileHeader(resourceType, fileStream, true);
            }

            // An unreadable header is logged and the entry is not imported.
            if (resourceInfo == null)
            {
              Log.WriteInfo(string.Format("Resource file header is incorrect in file {0}", resurceFilePathName));
            }
            else
            {
              // Types without an entry in resourcesToSkip import every file; for ProjectTemplate
              // the shipped Guids are skipped here.
              var skipResourceList = resourcesToSkip.ContainsKey(resourceType) ? resourcesToSkip[resourceType] : null;
              if (skipResourceList == null || !skipResourceList.Contains(resourceInfo.Guid))
              {
                // A filter configuration with this Guid whose AdditionalProperty field is null or
                // empty is deleted, so the existence check below can treat it as missing and
                // import the shipped file in its place. The field is read by reflection, and
                // nothing is deleted when the info type has no such public field.
                if (resourceInfo.Name == "AuthorIT"
                    && ResourceManager.Instance.ResourceExists("FilterConfigs", resourceInfo.Guid))
                {
                  ResourceInfo fidConfigInfo = ResourceManager.Instance.GetResourceInfo("FilterConfigs", resourceInfo.Guid, false);
                  System.Reflection.FieldInfo fidConfigInfoField = fidConfigInfo.GetType().GetField("AdditionalProperty");
                  if (fidConfigInfoField != null)
                  {
                    string fidPropreties = (string)fidConfigInfoField.GetValue(fidConfigInfo);
                    if (string.IsNullOrEmpty(fidPropreties))
                    {
                      ResourceManager.Instance.DeleteResource("FilterConfigs", new GuidWithTimestamp(resourceInfo.Guid, resourceInfo.TimeStamp), true);
                    }
                  }
                }

                // A resource whose Guid already exists locally is neither reimported nor
                // reassigned, so running the check again adds nothing for it.
                if (!ResourceManager.Instance.ResourceExists(resourceType, resourceInfo.Guid))
                {
                  if (!File.Exists(resurceFilePathName))
                  {
                    Log.WriteInfo(string.Format("Resource file {0} does not exist", resurceFilePathName));
                  }
                  else
                  {
                    try
                    {
                      ResourceManager.Instance.ImportNewBasedOnFileHeader(resourceType, resurceFilePathName);
                      // Only default entries are assigned. A missing AssignmentObjectId is
                      // accepted only for TMSettings, which always uses "project". The continue
                      // statements here and below skip the assignment, but the import above has
                      // already happened.
                      if (resourceSetElement.IsDefault)
                      {
                        if (resourceSetElement.AssignmentObjectId == null && resourceType != "TMSettings")
                        {
                          Log.WriteInfo(string.Format("Assignment object id is missing in configuration file {0} for resource file {1}", resourceSettingFile, Path.GetFileName(resurceFilePathName)));
                          continue;
                        }

                        ProjectResourceRegistry registry = null;
                        // Each type loads its default registry with its own object ids: TMSettings
                        // uses "project" and PathRules uses "File" and "Folder". NonTrans,
                        // FilterConfigs and both keyboard shortcut types get no assignment.
                        if (resourceType == "TMSettings")
                        {
                          registry = ProjectResourceRegistry.LoadDefaultResourcesConfig(resourceType, DefaultResourcesMode.FromAppSettings, new List<string> { "project" });
                        }
                        else if (resourceType == "PathRules")
                        {
                          registry = ProjectResourceRegistry.LoadDefaultResourcesConfig(resourceType, DefaultResourcesMode.FromAppSettings, new List<string> { "File", "Folder" });
                        }
                        else if (resourceType != "NonTrans"
                                 && resourceType != "FilterConfigs" &&
                                 resourceType != "KeyboardShortcuts" &&
                                 resourceType != "KeyboardShortcuts2")
                        {
                          registry = ProjectResourceRegistry.LoadDefaultResourcesConfigForAllLang(resourceType, DefaultResourcesMode.FromAppSettings);
                        }
                        else
                        {
                          continue;
                        }

                        ResourceTypeInfo resourceTypeInfo = ResourceManager.Instance.GetResourceType(resourceType);
                        // "alllang", compared case-insensitively, assigns the resource to every
                        // language in LanguageData.Languages.
                        if (resourceSetElement.AssignmentObjectId != null && resourceSetElement.AssignmentObjectId.ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("alllang"))
                        {
                          foreach (string lang in LanguageData.Languages)
                          {
                            // For types that allow one resource per object, the current one is
                            // removed before adding, so the object never holds two.
                            if (resourceTypeInfo.AssociationMultiplicity == ResourceAssociationMultiplicity.One)
                            {
                              ResourceRef removableRef = registry.GetSingleResource(lang);
                              if (removableRef != null)
                              {
                                registry.RemoveFromProject(removableRef.Url, removableRef.Guid, lang);
                              }
                            }

                            registry.AddToProject(resourceInfo, lang);
                          }
                        }
                        else
                        {
                          string assignmentObjectId;
                          if (resourceType == "TMSettings")
                          {
                            assignmentObjectId = "project";
                          }
                          else if (resourceType == "PathRules")
                          {
                            // Normalises the id to an initial capital and a lower-case rest, so
                            // "FILE" or "folder" become "File" or "Folder", matching the ids the
                            // PathRules registry was loaded with.
                            assignmentObjectId = String.Concat(resourceSetElement.AssignmentObjectId.ToUpper(System.Globalization.CultureInfo.InvariantCulture)[0], resourceSetElement.AssignmentObjectId.ToLower(System.Globalization.CultureInfo.InvariantCulture).Substring(1));
                          }
                          else
                          {
                            assignmentObjectId = resourceSetElement.AssignmentObjectId;
                          }
                          if (resourceTypeInfo.AssociationMultiplicity == ResourceAssociationMultiplicity.One)
                          {
                            ResourceRef removableRef = registry.GetSingleResource(assignmentObjectId);
                            if (removableRef != null)
                            {
                              registry.RemoveFromProject(removableRef.Url, removableRef.Guid, assignmentObjectId);
                            }
                          }

                          registry.AddToProject(resourceInfo, assignmentObjectId);
                        }

                        // The registry changes take effect only once saved to the application
                        // settings.
                        registry.SaveApplicationSettings();
                      }
                    }
                    catch (ResouceAlreadyExistsException)
                    {
                      // A name clash skips only this entry; other exceptions fall to the outer
                      // catch and end the whole check.
                      Log.WriteInfo(string.Format("Convenience resource check: resource with the same name {0} already exists", resourceInfo.Name));
                    }
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Only the message is logged, and CheckResources returns normally to its caller.
        Log.WriteInfo(string.Format("An error occurred during checking of the convenience resources: {0}", ex.Message));
      }
    }
  }

  /// <summary>
  /// XML root of settings.xml; each ConvenienceResource child element is one SettingsElement.
  /// </summary>
  public class ConvenienceResourceSettings
  {
    /// <summary>
    /// Starts with an empty list, so a fresh object never has null Elements.
    /// </summary>
    public ConvenienceResourceSettings()
    {
      elements = new List<SettingsElement>();
    }

    [System.Xml.Serialization.XmlElement(ElementName = "ConvenienceResource")]
    public List<SettingsElement> Elements
    {
      get { return elements; }
      set { elements = value; }
    }

    private List<SettingsElement> elements; 
  }

  /// <summary>
  /// One file entry: FileName is relative to the type folder, and IsDefault requests assignment to
  /// AssignmentObjectId.
  /// </summary>
  public class SettingsElement
  {
    public SettingsElement()
    { }

    [System.Xml.Serialization.XmlAttribute]
    public string FileName
    {
      get { return fileName; }
      set { fileName = value; }
    }

    [System.Xml.Serialization.XmlAttribute]
    public bool IsDefault
    {
      get { return isDefault; }
      set { isDefault = value; }
    }

    [System.Xml.Serialization.XmlAttribute]
    public string AssignmentObjectId
    {
      get { return assignmentObjectId; }
      set { assignmentObjectId = value; }
    }

    [System.Xml.Serialization.XmlAttribute]
    public bool IsPrimary
    {
      get { return isPrimary; }
      set { isPrimary = value; }
    }

    private string fileName;
    private bool isDefault;
    private string assignmentObjectId;
    private bool isPrimary;

    /// <summary>
    /// Collects attributes that have no matching property, so unknown attributes in settings.xml
    /// are kept when the file is read.
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttribute]
    public System.Xml.XmlAttribute[] __forwardCompatibleAttributes;
  }
}
